using System.ComponentModel;
using SellaVia.Common;
using SellaVia.Measurement;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IRalroTiaConfiguartion : INotifyPropertyChanged
    {
        /// <summary>
        /// Available layouts depend on the column shape; see GetRalroTiaLayouts.
        /// </summary>
        ERalrotiaLayout RalrotiaLayout { get; set; }        
        IMeasurementProperty<Linear> RalrotiaStudDiameter { get; }
        ERailPlacing RailPlacing { get; set; }
        /// <summary>
        /// Plain double without a unit, unlike RalrotiaStudDiameter.
        /// </summary>
        double DistanceToFirstStud { get; set; }
        ERalroTiaColumnType LargeAndElongatedColumns { get; set; }
        /// <summary>
        /// When false, only main rails are laid out.
        /// </summary>
        bool IncludeDistributionRails { get; set; }
        double StudYieldCapacity { get; set; }    
    }
}
