using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace RalroTia.Contracts
{
    /// <summary>
    ///     Interface, welches die ViewModel-Eigenschaften für die einzelnen Klassen-Felder beinhaltet (z.b. ICollection für Combobox)
    /// </summary>
    public interface IPositionValuesProvider : INotifyPropertyChanged
    {        
        /// <summary>
        /// Gives access to the underlying model, as opposed to the UI lists below.
        /// </summary>
        PositionProvider ModelProvider { get; }

        /// <summary>
        /// Obsolete for UI binding; use GetShapesForLocation so the list fits the column location.
        /// </summary>
        [Obsolete("Nicht für Oberflächenbindungen verwenden")]
        ObservableCollection<EColumnShape> Shapes { get; }

        ObservableCollection<string> Concretes { get; }

        ObservableCollection<double> RalrotiaStudDiameters { get; }

        /// <summary>
        /// Obsolete for UI binding; use GetRalroTiaLayouts, which filters the layouts by column
        /// shape.
        /// </summary>
        [Obsolete("Nicht für Oberflächenbindungen verwenden")]
        ObservableCollection<ERalrotiaLayout> RalrotiaLayouts { get; }        

        [Obsolete("Nicht für Oberflächenbindungen verwenden")]
        ObservableCollection<ELoadIncreaseFactor> LoadIncreaseFactorModes { get; }

        [Obsolete("Nicht für Oberflächenbindungen verwenden")]
        double DefaultLoadIncreaseFactor { get; }

        /// <summary>
        /// Returns only the column shapes allowed at the given location.
        /// </summary>
        ObservableCollection<EColumnShape> GetShapesForLocation(EColumnLocation location);
        ObservableCollection<ELoadIncreaseFactor> GetDefaultLoadIncreaseFactorModes(EColumnLocation location);
        double GetDefaultLoadIncreaseFactor(EColumnLocation location);

        /// <summary>
        /// The layout options depend on the column shape, so the list must be fetched again when
        /// the shape changes.
        /// </summary>
        ObservableCollection<ERalrotiaLayout> GetRalroTiaLayouts(EColumnShape shape);        
    }
}
