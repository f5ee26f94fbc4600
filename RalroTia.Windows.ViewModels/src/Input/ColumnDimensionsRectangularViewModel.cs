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
    /// Represents a viewmodel to edit rectangular column dimensions.
    /// </summary>
    public class ColumnDimensionsRectangularViewModel : AbstractColumnDimensionViewModel<Data.IRectangularColumnDimensions>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnDimensionsRectangularViewModel"/> class.
        /// </summary>
        public ColumnDimensionsRectangularViewModel() : base()
        {
            // The converter must exist before the bindings below capture it in their conversion
            // lambdas.
            m_valueConverter = new ValueSIConverter();

            // Width is labelled y and height z. Swapping the symbols alone would relabel the axes
            // without changing which model value each field edits.
            HeaderWidth = ViewModelFactory.CreateHeader("Dimension", Linear.mm, "y");
            HeaderHeight = ViewModelFactory.CreateHeader("Dimension", Linear.mm, "z");
            ContentWidth = ViewModelFactory.CreateTwoWayText<double>(null, null);
            ContentHeight = ViewModelFactory.CreateTwoWayText<double>(null, null);

            // Width is kept in SI units in the model and shown in millimetres; entering 250 stores
            // 0.25.
            m_bindings.AddTwoWay(() => Dimensions.Width.Value, () => ContentWidth.Value,
                modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm));
            // Height goes through the same millimetre-to-SI conversion, so both sides of the
            // rectangle stay in one unit.
            m_bindings.AddTwoWay(() => Dimensions.Height.Value, () => ContentHeight.Value,
                modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnDimensionsRectangularViewModel"/> class.
        /// </summary>
        /// <param name="dimensions">The rectangular column dimensions.</param>
        [Obsolete]
        public ColumnDimensionsRectangularViewModel(Data.IRectangularColumnDimensions dimensions) : this()
        {
            // Null is rejected so the bindings never read through an empty model.
            Dimensions = dimensions.ThrowIfNull(nameof(dimensions));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a viewmodel representing the width header of this <see cref="ColumnDimensionsRectangularViewModel"/>.
        /// </summary>
        public HeaderViewModel HeaderWidth { get; }

        /// <summary>
        /// Gets a viewmodel representing the height header of this <see cref="ColumnDimensionsRectangularViewModel"/>.
        /// </summary>
        public HeaderViewModel HeaderHeight { get; }

        /// <summary>
        /// Gets a viewmodel representing the width content of this <see cref="ColumnDimensionsRectangularViewModel"/>.
        /// </summary>
        public TwoWayTextViewModel<double> ContentWidth { get; }

        /// <summary>
        /// Gets a viewmodel representing the height content of this <see cref="ColumnDimensionsRectangularViewModel"/>.
        /// </summary>
        public TwoWayTextViewModel<double> ContentHeight { get; }

        #endregion

        #region Fields

        private readonly ValueSIConverter m_valueConverter;

        #endregion
    }
}
