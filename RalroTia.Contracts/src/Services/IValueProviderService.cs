using RalroTia.Contracts;
using System.ComponentModel;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IValueProviderService"
    /// />.
    /// </summary>
    public interface IValueProviderService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the PositionValues.
        /// </summary>
        IPositionValuesProvider PositionValues { get; }

        /// <summary>
        /// Gets the OperandProvider.
        /// </summary>
        IOperandProvider OperandProvider { get; }

        /// <summary>
        /// Gets the NationalAnnexParametersEc2.
        /// </summary>
        INationalAnnexParametersEC2 NationalAnnexParametersEc2 { get; set; }

        /// <summary>
        /// Gets the NationalAnnexParametersAs3600.
        /// </summary>
        INationalAnnexParametersAs3600 NationalAnnexParametersAs3600 { get; set; }

        /// <summary>
        /// Gets or sets the FileName.
        /// </summary>
        string FileName { get; set; }
    }
}
