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
        /// Whether the EC2 calculation runs the previous arrangement algorithm.
        /// </summary>
        bool UseOldArrangement
        {
            get;
            set;
        }
    }
}
