using System;
using System.Linq.Expressions;
using FentaVan.Documents;
using FentaVan.Extensions;
using FentaVan.IO;
using FentaVan.WPF.Bindings;
using SellaVia.Data;
using SellaVia.Measurement;
using Data = RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    /// <summary>
    /// Represents a viewmodel to edit oval column dimensions.
    /// </summary>
    public class ColumnDimensionsOvalViewModel : AbstractColumnDimensionViewModel<Data.IOvalColumnDimensions>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnDimensionsOvalViewModel"/> class.
        /// </summary>
        public ColumnDimensionsOvalViewModel() : base()
        {
            // The converter is created before the bindings, because their lambdas capture it.
            m_valueConverter = new ValueSIConverter();

            // Both headers share the description "Dimension" and differ only by the axis symbol,
            // so "y" and "z" are what tell the two fields apart on screen.
            HeaderDiameter = ViewModelFactory.CreateHeader("Dimension", Linear.mm, "y");
            HeaderLength = ViewModelFactory.CreateHeader("Dimension", Linear.mm, "z");
            ContentDiameter = ViewModelFactory.CreateTwoWayText<double>(null, null);
            ContentLength = ViewModelFactory.CreateTwoWayText<double>(null, null);

            // Diameter is shown along the y axis. Its value is stored in SI units and shown in
            // millimetres, so 0.3 in the model reads as 300.
            m_bindings.AddTwoWay(() => Dimensions.Diameter.Value, () => ContentDiameter.Value,
                modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm));
            // Length maps to the z axis and uses the same millimetre conversion as the diameter;
            // keep the two converters alike or the axes will disagree in scale.
            m_bindings.AddTwoWay(() => Dimensions.Length.Value, () => ContentLength.Value,
                modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnDimensionsOvalViewModel"/> class.
        /// </summary>
        /// <param name="dimensions">The oval column dimensions.</param>
        [Obsolete]
        public ColumnDimensionsOvalViewModel(Data.IOvalColumnDimensions dimensions) : this()
        {
            // Null is rejected here; every binding dereferences Dimensions, so a null model cannot
            // be allowed through.
            Dimensions = dimensions.ThrowIfNull(nameof(dimensions));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a viewmodel representing the diameter header of this <see cref="ColumnDimensionsOvalViewModel"/>.
        /// </summary>
        public HeaderViewModel HeaderDiameter { get; }

        /// <summary>
        /// Gets a viewmodel representing the length header of this <see cref="ColumnDimensionsOvalViewModel"/>.
        /// </summary>
        public HeaderViewModel HeaderLength { get; }

        /// <summary>
        /// Gets a viewmodel representing the diameter content of this <see cref="ColumnDimensionsOvalViewModel"/>.
        /// </summary>
        public TwoWayTextViewModel<double> ContentDiameter { get; }

        /// <summary>
        /// Gets a viewmodel representing the length content of this <see cref="ColumnDimensionsOvalViewModel"/>.
        /// </summary>
        public TwoWayTextViewModel<double> ContentLength { get; }

        #endregion

        #region Fields

        private readonly ValueSIConverter m_valueConverter;

        #endregion
    }
}
