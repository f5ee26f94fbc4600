namespace RalroTia.Contracts
{
    /// <summary>
    /// Extra rules governing whether more rails may be added.
    /// </summary>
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
        /// Use the earlier arrangement rules; copied from the geometry service's setting.
        /// </summary>
        bool UseOldArrangement
        {
            get;
            set;
        }
    }
}
