using FentaVan.IO;
using FentaVan.WPF.Bindings;
using SellaVia.Data;
using SellaVia.Measurement;
using RalroTia.Contracts;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels.Input
{
    /// <summary>
    /// Represents a viewmodel to edit a column edge dimensions.
    /// </summary>
    public class ColumnEdgeDimensionsViewModel : AbstractControlViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnEdgeDimensionsViewModel"/> class.
        /// </summary>
        public ColumnEdgeDimensionsViewModel()
        {
            // The two headers carry the same text and have no symbol, so only their placement on
            // screen tells horizontal and vertical apart.
            HeaderHorizontal = new HeaderViewModel()
            {
                Description = "Edge distance",
                Unit = Linear.mm
            };
            // Vertical edge distance is shown in millimetres, the same unit as the horizontal one.
            HeaderVertical = new HeaderViewModel()
            {
                Description = "Edge distance",
                Unit = Linear.mm
            };
            // Neither content box is bound to a model or converted here. Whatever values they hold
            // are not turned into SI units by this class.
            ContentHorizontal = ViewModelFactory.CreateTwoWayText<double>(null, null);
            ContentVertical = ViewModelFactory.CreateTwoWayText<double>(null, null);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a viewmodel representing the horizontal header of the column edge dimensions of this <see cref="ColumnEdgeDimensionsViewModel"/>.
        /// </summary>
        public HeaderViewModel HeaderHorizontal { get; }

        /// <summary>
        /// Gets a viewmodel representing the vertical header of the column edge dimensions of this <see cref="ColumnEdgeDimensionsViewModel"/>.
        /// </summary>
        public HeaderViewModel HeaderVertical { get; }

        /// <summary>
        /// Gets a viewmodel representing the horizontal content of the column edge dimensions of this <see cref="ColumnEdgeDimensionsViewModel"/>.
        /// </summary>
        public TwoWayTextViewModel<double> ContentHorizontal { get; }

        /// <summary>
        /// Gets a viewmodel representing the vertical content of the column edge dimensions of this <see cref="ColumnEdgeDimensionsViewModel"/>.
        /// </summary>
        public TwoWayTextViewModel<double> ContentVertical { get; }

        #endregion
    }
}
