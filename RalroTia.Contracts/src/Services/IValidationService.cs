using RalroTia.Validation;
using System.ComponentModel;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IValidationService" />
    /// </summary>
    public interface IValidationService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether HasError
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Gets the Result
        /// </summary>
        object Result { get; }
    }
}
