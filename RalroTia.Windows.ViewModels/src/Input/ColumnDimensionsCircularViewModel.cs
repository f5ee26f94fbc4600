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
    /// Represents a viewmodel to edit circular column dimensions.
    /// </summary>
    public class ColumnDimensionsCircularViewModel : AbstractColumnDimensionViewModel<Data.ICircularColumnDimensions>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnDimensionsCircularViewModel"/> class.
        /// </summary>
        public ColumnDimensionsCircularViewModel() : base()
        {
            // One converter serves both directions of the diameter binding, so display and storage
            // always use the same millimetre scale.
            m_valueConverter = new ValueSIConverter();

            HeaderDiameter = ViewModelFactory.CreateHeader("Diameter", Linear.mm, "D");
            ContentDiameter = ViewModelFactory.CreateTwoWayText<double>(null, null);

            // The model holds the diameter in SI units and the text box shows millimetres; a
            // stored 0.4 appears as 400, and typing 400 writes 0.4 back.
            m_bindings.AddTwoWay(() => Dimensions.Diameter.Value, () => ContentDiameter.Value,
                modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnDimensionsCircularViewModel"/> class.
        /// </summary>
        /// <param name="dimensions">The circular column dimensions.</param>
        [Obsolete]
        public ColumnDimensionsCircularViewModel(Data.ICircularColumnDimensions dimensions) : this()
        {
            // Null is rejected here, before any binding reads the model, rather than surfacing
            // later as a failure inside a binding lambda.
            Dimensions = dimensions.ThrowIfNull(nameof(dimensions));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a viewmodel representing the diameter header of this <see cref="ColumnDimensionsCircularViewModel"/>.
        /// </summary>
        public HeaderViewModel HeaderDiameter { get; }

        /// <summary>
        /// Gets a viewmodel representing the diameter content of this <see cref="ColumnDimensionsCircularViewModel"/>.
        /// </summary>
        public TwoWayTextViewModel<double> ContentDiameter { get; }

        #endregion

        #region Fields

        private readonly ValueSIConverter m_valueConverter;

        #endregion
    }
}
