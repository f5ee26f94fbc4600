/*
 * Presents one column position for editing: name, floor level and count inputs, a dimension editor
 * chosen by shape, and edge offset inputs. The constructor builds every child view model, then
 * ties them to Position through m_bindings, so assigning Position is what fills the fields. When a
 * binding writes a new ColumnDimensions, the registered handler OnColumnDimensionsChanged picks
 * one of the four shape view models held in Circular, Oval, Rectangular and Wall, hands it the
 * dimensions and exposes it through Dimensions. Each settable property raises PropertyChanged only
 * when the new value differs, using one cached args object per property.
 */
using System.ComponentModel;

using FentaVan.Bindings;
using FentaVan.Contracts;
using FentaVan.Extensions;
using FentaVan.Forms.Validations;
using FentaVan.Formula;
using FentaVan.Windows.ViewModels;

using SellaVia.Design.ViewModels;
using SellaVia.Measurement;
using SellaVia.Templates;

using RalroTia.Contracts;

using IOperand = FentaVan.Formula.IOperand;
using IConstant = FentaVan.Formula.IConstant;
using IOperation = FentaVan.Formula.IOperation;
using IVarname = FentaVan.Formula.IVarname;

using Validation = FentaVan.Forms.Validations.Validation;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ColumnViewModel : AbstractBindableViewModel, ITabItemViewModel
    {
        private string m_header = string.Empty;
        private InputViewModel<HeaderViewModel, TextViewModel> m_positionName;
        private InputViewModel<HeaderViewModel, TextViewModel> m_floorLevel;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<int>> m_columnCount;
        private string m_dimensionsHeader = string.Empty;
        /// <summary>
        /// OnColumnDimensionsChanged sets this only to one of the four shape instances below or to
        /// null.
        /// </summary>
        private AbstractColumnDimensionViewModel m_dimensions;
        private string m_edgeHeader = string.Empty;
        private bool m_isEdgeInputVisible = true;
        private ColumnEdgeDimensionsViewModel m_edgeDimensions;
        private IColumnEdgePositionViewModel m_edgePosition;
        /// <summary>
        /// Starts null, so Dimensions also stays null until a position whose column has dimensions
        /// is bound.
        /// </summary>
        private IColumnDimensions m_columnDimensions = null;
        private IPosition m_position;

        /// <summary>
        /// The four shape editors are created once per ColumnViewModel and reused. Changing shape
        /// only swaps which instance Dimensions points at and overwrites that instance's
        /// Dimensions. An editor for an earlier shape keeps the last dimensions object it was
        /// given.
        /// </summary>
        public ColumnDimensionsCircularViewModel Circular { get; } = new ColumnDimensionsCircularViewModel();
        public ColumnDimensionsOvalViewModel Oval { get; } = new ColumnDimensionsOvalViewModel();
        public ColumnDimensionsRectangularViewModel Rectangular { get; } = new ColumnDimensionsRectangularViewModel();
        public ColumnDimensionsWallViewModel Wall { get; } = new ColumnDimensionsWallViewModel();

        public ColumnViewModel()
        {
            // Create Properties
            Header = "Column";

            PositionName = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Column name"), () => new TextViewModel());
            FloorLevel = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Floor/Level"), () => new TextViewModel());
            // The count uses an int-typed two-way text editor, while name and floor level use
            // plain text editors; this decides which member each binding below reaches into.
            ColumnCount = ViewModelFactory.CreateInput(() =>  ViewModelFactory.CreateHeader("Number of columns"), () => ViewModelFactory.CreateTwoWayText<int>());

            DimensionsHeader = "Dimensions";
            EdgeHeader = "Orientation";
            // Both edge view models exist before any binding is added. EdgePosition is later
            // replaced by the factory output whenever the column location changes.
            EdgeDimensions = new ColumnEdgeDimensionsViewModel();
            EdgePosition = new ColumnEdgePositionViewModel();

            // Register PropertyChanged
            this.AddHandler(OnColumnDimensionsChanged, m_columnDimensionsArgs.PropertyName);

            // The fields follow the column of Position; its dimensions pick the shape editor and
            // its location the edge view model, made again on each change.
            m_bindings.AddTwoWay(() => Position.Name, () => PositionName.Content.Text);
            m_bindings.AddTwoWay(() => Position.Column.FloorLevel, () => FloorLevel.Content.Text);
            // Binds Content.Value rather than Content.Text, since the count editor is typed int;
            // the two text inputs above bind their Text.
            m_bindings.AddTwoWay(() => Position.Column.ColumnCount, () => ColumnCount.Content.Value);
            m_bindings.AddOneWay(() => Position.Column.Dimensions, () => ColumnDimensions);
            // The conversion builds the new edge view model from Position.Column and the
            // EdgePosition currently held, so the old instance is handed to the factory before the
            // setter replaces it.
            m_bindings.AddOneWay(() => Position.Column.Location, () => EdgePosition,
                location => ViewModelFactory.CreateColumnEdgePositionViewModel(Position.Column, EdgePosition));
            // Both edge offsets pass Linear.mm as the unit of the shown value, and each axis gets
            // its own binding to its own ContentHorizontal or ContentVertical editor.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Column.Edge.Horizontal.Value, () => EdgeDimensions.ContentHorizontal.Value, Linear.mm);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Column.Edge.Vertical.Value, () => EdgeDimensions.ContentVertical.Value, Linear.mm);
        }

        /// <summary>
        /// String.Equals compares by value, so assigning an equal string raises nothing; the
        /// view-model and interface setters below compare with != instead.
        /// </summary>
        public string Header { get => m_header; set { if (!System.String.Equals(m_header, value)) { m_header = value; firePropertyChangedEvent(m_headerArgs); } } }
        private static readonly PropertyChangedEventArgs m_headerArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.Header);

        public InputViewModel<HeaderViewModel, TextViewModel> PositionName { get => m_positionName; set { if (m_positionName != value) { m_positionName = value; firePropertyChangedEvent(m_positionNameArgs); } } }
        private static readonly PropertyChangedEventArgs m_positionNameArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.PositionName);

        public InputViewModel<HeaderViewModel, TextViewModel> FloorLevel { get => m_floorLevel; set { if (m_floorLevel != value) { m_floorLevel = value; firePropertyChangedEvent(m_floorLevelArgs); } } }
        private static readonly PropertyChangedEventArgs m_floorLevelArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.FloorLevel);

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<int>> ColumnCount { get => m_columnCount; set { if (m_columnCount != value) { m_columnCount = value; firePropertyChangedEvent(m_columnCountArgs); } } }
        private static readonly PropertyChangedEventArgs m_columnCountArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.ColumnCount);

        public string DimensionsHeader { get => m_dimensionsHeader; set { if (!System.String.Equals(m_dimensionsHeader, value)) { m_dimensionsHeader = value; firePropertyChangedEvent(m_dimensionsHeaderArgs); } } }
        private static readonly PropertyChangedEventArgs m_dimensionsHeaderArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.DimensionsHeader);

        public AbstractColumnDimensionViewModel Dimensions { get => m_dimensions; set { if (m_dimensions != value) { m_dimensions = value; firePropertyChangedEvent(m_dimensionsArgs); } } }
        private static readonly PropertyChangedEventArgs m_dimensionsArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.Dimensions);

        public string EdgeHeader { get => m_edgeHeader; set { if (!System.String.Equals(m_edgeHeader, value)) { m_edgeHeader = value; firePropertyChangedEvent(m_edgeHeaderArgs); } } }
        private static readonly PropertyChangedEventArgs m_edgeHeaderArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.EdgeHeader);

        /// <summary>
        /// object.Equals boxes both bools and compares them by value. The field starts true and
        /// nothing in this class changes it.
        /// </summary>
        public bool IsEdgeInputVisible { get => m_isEdgeInputVisible; set { if (!object.Equals(m_isEdgeInputVisible, value)) { m_isEdgeInputVisible = value; firePropertyChangedEvent(m_isEdgeInputVisibleArgs); } } }
        private static readonly PropertyChangedEventArgs m_isEdgeInputVisibleArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.IsEdgeInputVisible);

        public ColumnEdgeDimensionsViewModel EdgeDimensions { get => m_edgeDimensions; set { if (m_edgeDimensions != value) { m_edgeDimensions = value; firePropertyChangedEvent(m_edgeDimensionsArgs); } } }
        private static readonly PropertyChangedEventArgs m_edgeDimensionsArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.EdgeDimensions);

        public IColumnEdgePositionViewModel EdgePosition { get => m_edgePosition; set { if (m_edgePosition != value) { m_edgePosition = value; firePropertyChangedEvent(m_edgePositionArgs); } } }
        private static readonly PropertyChangedEventArgs m_edgePositionArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.EdgePosition);

        public IPosition Position { get => m_position; set { if (m_position != value) { m_position = value; firePropertyChangedEvent(m_positionArgs); } } }
        private static readonly PropertyChangedEventArgs m_positionArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.Position);

        /// <summary>
        /// Written by the one-way binding from Position.Column.Dimensions. Each change raises the
        /// event that drives OnColumnDimensionsChanged.
        /// </summary>
        public IColumnDimensions ColumnDimensions { get => m_columnDimensions; set { if (m_columnDimensions != value) { m_columnDimensions = value; firePropertyChangedEvent(m_columnDimensionsArgs); } } }
        /// <summary>
        /// Static initializers run before any instance constructor, so AddHandler in the
        /// constructor can already read this PropertyName.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_columnDimensionsArgs = EventExtensions.CreatePropertyChangedArgs<ColumnViewModel>(o => o.ColumnDimensions);

        /// <summary>
        /// Tests the runtime type against the four shape interfaces in the order oval, circular,
        /// rectangular, wall and takes the first match, so a type implementing both the oval and
        /// the circular interface gets the Oval editor. Example: a circular dimensions object fails
        /// the oval test and matches the second one; Circular.Dimensions receives it, and
        /// Dimensions becomes Circular.
        /// </summary>
        private void OnColumnDimensionsChanged(object sender, PropertyChangedEventArgs args)
        {
            AbstractColumnDimensionViewModel vm = null;
            if (ColumnDimensions != null)
            {
                if(typeof(IOvalColumnDimensions).IsAssignableFrom(ColumnDimensions.GetType()))
                {
                    vm = Oval;
                }
                else if (typeof(ICircularColumnDimensions).IsAssignableFrom(ColumnDimensions.GetType()))
                {
                    vm = Circular;
                }
                else if (typeof(IRectangularColumnDimensions).IsAssignableFrom(ColumnDimensions.GetType()))
                {
                    vm = Rectangular;
                }
                else if (typeof(IWallColumnDimensions).IsAssignableFrom(ColumnDimensions.GetType()))
                {
                    vm = Wall;
                }

                // The chosen editor receives the object before Dimensions is set, so anyone
                // listening to Dimensions sees an editor already holding the new values.
                vm.Dimensions = ColumnDimensions;
            }

            // A null ColumnDimensions leaves vm null and clears Dimensions. Switching between two
            // circular objects reassigns the same Circular instance, so the setter raises nothing
            // and only Circular.Dimensions changes.
            Dimensions = vm;
        }
    }
}
