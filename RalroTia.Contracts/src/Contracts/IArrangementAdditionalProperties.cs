/*
 * Arrangement switches exposed by IGeometryModel.ArrangementAdditionalProperties.
 * IsFutherRailsAllowed is read-only, so a caller cannot change it through this interface; the
 * other two are settable.
 */
namespace RalroTia.Contracts
{
    public interface IArrangementAdditionalProperties
    {   
        bool IsFutherRailsAllowed
        {
            get;           
        }

        bool IsRailsToEdgeAllowed
        {
            get;
            set;
        }

        /// <summary>
        /// Forces the older single-strategy arrangement search.
        /// </summary>
        bool UseOldArrangement
        {
            get;
            set;
        }
    }
}
