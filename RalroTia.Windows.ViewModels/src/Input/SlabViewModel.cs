/*
 * Presents the slab data of an IPosition for editing. The constructor first builds one labelled
 * input per value through ViewModelFactory, each pairing a HeaderViewModel with a text box, combo
 * box or editable combo box, plus two radio buttons for the thickness split direction. It then
 * registers two-way bindings from paths under Position.Slab to those inputs. Depths, distance and
 * covers are bound with millimetres as the display unit, and the three pre-compressions with MPa.
 * A second, sealed class builds pre-compression inputs with United States labels on top of
 * AustraliaSlabViewModel.
 */
using FentaVan.Documents;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using FentaVan.WPF.Controls;
using SellaVia.Measurement;
using SellaVia.WPF.Controlls;
using RalroTia.Contracts;
using System;
using static FentaVan.Extensions.EventExtensions;

namespace RalroTia.Windows.ViewModels.Input
{
    /// <summary>
    /// Besides Position, Header and two flags, every property holds an input view model; the slab
    /// values themselves sit in the Position model and reach the inputs only through the bindings
    /// registered in the constructor.
    /// </summary>
    public class SlabViewModel : AbstractBindableViewModel, ITabItemViewModel
    {
        // property arguments.
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_headerArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.Header);
        
        /// <summary>
        /// Each args object is built once per type from the property expression and reused by every
        /// setter call of every instance.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_constantThicknessArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.ConstantThickness);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_isConstantThicknessArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.IsConstantThickness);

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_thickness1Args =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.Thickness1);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_thickness2Args =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.Thickness2);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_thicknessSplitDirectionVerticalArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.ThicknessSplitDirectionVertical);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_thicknessSplitDirectionHorizontalArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.ThicknessSplitDirectionHorizontal);

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_distanceCeilingArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.DistanceCeiling);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_stepSurfaceArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.StepSurface);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_concreteGradeArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.ConcreteGrade);

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_topConcreteCoverArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.TopConcreteCover);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_bottomConcreteCoverArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.BottomConcreteCover);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_isPreCompressionSplittedArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.IsPreCompressionSplitted);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_preCompressionArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.PreCompression);

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_preCompressionXArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.PreCompressionX);
        
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_preCompressionYArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.PreCompressionY);

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_positionArgs =
            CreatePropertyChangedArgs<SlabViewModel>(o => o.Position);

        // support variables.
        private string m_header = string.Empty;
        /// <summary>
        /// Starts null; every binding path begins at Position.Slab, so the bindings have a model to
        /// follow only once Position is set.
        /// </summary>
        private IPosition m_position;

        /// <summary>
        /// Starts false; it follows the slab thickness of Position.
        /// </summary>
        private bool m_isConstantThickness;
        /// <summary>
        /// Each input pairs a header, built from a caption, a unit and two short strings, with the
        /// editing control; these fields are assigned once in the constructor.
        /// </summary>
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_constantThickness;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_thickness1;
        
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_thickness2;

        /// <summary>
        /// Both radio buttons mirror the single Direction value of the slab thickness, through the
        /// two bindings in the constructor.
        /// </summary>
        private RadioButtonViewModel m_thicknessSplitDirectionVertical;
        private RadioButtonViewModel m_thicknessSplitDirectionHorizontal;
        
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_distanceCeiling;
        private InputViewModel<HeaderViewModel, ComboBoxViewModel<ESlabThicknessSplitStepSurface>> m_stepSurface;
        private InputViewModel<HeaderViewModel, EditableStringComboBox> m_concreteGrade;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_topConcreteCover;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_bottomConcreteCover;

        /// <summary>
        /// Mirrors PreCompression.IsSplitted of the slab through a two-way binding.
        /// </summary>
        private bool m_isPreCompressionSplitted;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_preCompression;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_preCompressionX;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_preCompressionY;

        /// <summary>
        /// All inputs are assigned before the first binding is registered, so every target path
        /// such as Thickness1.Content.Value leads to an existing object when its binding is added.
        /// </summary>
        public SlabViewModel()
        {
            Header = "Slab";

            // slab basic data
            ConstantThickness = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Constant depth", Linear.mm, "h", ""),
                () => ViewModelFactory.CreateTwoWayText<double>());

            // Thickness1 and Thickness2 differ only in the last header string, 1 or 2, and are
            // bound to Thickness1 and Thickness2 of the slab thickness.
            Thickness1= ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Depth", Linear.mm, "h", "1"),
                () => ViewModelFactory.CreateTwoWayText<double>());

            Thickness2 = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Depth", Linear.mm, "h", "2"),
                () => ViewModelFactory.CreateTwoWayText<double>());

            // Sharing one GroupName lets the view treat the two buttons as one exclusive group,
            // which matches the two bindings that write the same Direction value.
            ThicknessSplitDirectionVertical = new RadioButtonViewModel { GroupName = "ThicknessSplitDirection" };
            ThicknessSplitDirectionHorizontal = new RadioButtonViewModel { GroupName = "ThicknessSplitDirection" };

            // Its caption is generic and its header has no symbol or subscript; it is bound to
            // DistanceCeiling of the slab thickness.
            DistanceCeiling = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Dimension", Linear.mm, "", ""),
                () => ViewModelFactory.CreateTwoWayText<double>());
            // Only this input has its ValueType set, to Length.
            DistanceCeiling.Content.ValueType = ValueTypeOf.Length;

            // The generic arguments are inferred here; the combo box shows each
            // ESlabThicknessSplitStepSurface value through ConvertToString, which throws for
            // anything other than Top and Bottom.
            StepSurface = ViewModelFactory.CreateInput(
                () => ViewModelFactory.CreateHeader("Surface with step", "", "", ""),
                () => ViewModelFactory.CreateComboBox<ESlabThicknessSplitStepSurface>(ConvertToString));

            // An editable combo box: its Text, not a selected item, is bound, so any typed grade
            // reaches Position.Slab.ConcreteGrade.
            ConcreteGrade = ViewModelFactory.CreateInput<HeaderViewModel, EditableStringComboBox>(
                () => ViewModelFactory.CreateHeader("Concrete grade", "", "", ""),
                () => new EditableStringComboBox());

            // Top and bottom cover share the c symbol and differ only in the subscript, nom,t or
            // nom,b; both are bound in millimetres below.
            TopConcreteCover = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Top cover", Linear.mm, "c", "nom,t"),
                () => ViewModelFactory.CreateTwoWayText<double>());

            BottomConcreteCover = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Bottom cover", Linear.mm, "c", "nom,b"),
                () => ViewModelFactory.CreateTwoWayText<double>());

            // pre-compression
            PreCompression = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Pre-compression", Distributedload.MPa, "σ", "cp"),
                () => ViewModelFactory.CreateTwoWayText<double>());
            // PreCompressionX and PreCompressionY use the same caption and unit as PreCompression
            // and differ only in the subscript string.
            PreCompressionX = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Pre-compression", Distributedload.MPa, "σ", "cy"),
                () => ViewModelFactory.CreateTwoWayText<double>());
            PreCompressionY = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Pre-compression", Distributedload.MPa, "σ", "cz"),
                () => ViewModelFactory.CreateTwoWayText<double>());

            // The fields follow the slab of Position.
            m_bindings.AddTwoWay(() => Position.Slab.Thickness.IsConstant, () => IsConstantThickness);
            // Each BindValueSI call couples a model Value with an input's Content.Value and is
            // given the display unit: Linear.mm here, as for the other depths, the distance and
            // both covers.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.Thickness.Constant.Value, () => ConstantThickness.Content.Value, Linear.mm);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.Thickness.Thickness1.Value, () => Thickness1.Content.Value, Linear.mm);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.Thickness.Thickness2.Value, () => Thickness2.Content.Value, Linear.mm);
            // Worked case: Direction Vertical shows Vertical checked and Horizontal unchecked.
            // Checking Horizontal writes Horizontal through the next binding; if Vertical is then
            // unchecked, its back conversion here also writes Horizontal, so the two bindings
            // never write opposite values for one change.
            m_bindings.AddTwoWay(() => Position.Slab.Thickness.Direction, () => ThicknessSplitDirectionVertical.IsChecked,
                direction => direction == ESlabThicknessSplitDirection.Vertical,
                isChecked => isChecked ? ESlabThicknessSplitDirection.Vertical : ESlabThicknessSplitDirection.Horizontal);
            // Mirror image of the binding above: true maps to Horizontal and false to Vertical.
            m_bindings.AddTwoWay(() => Position.Slab.Thickness.Direction, () => ThicknessSplitDirectionHorizontal.IsChecked,
                direction => direction == ESlabThicknessSplitDirection.Horizontal,
                isChecked => isChecked ? ESlabThicknessSplitDirection.Horizontal : ESlabThicknessSplitDirection.Vertical);
            // The ceiling distance, like the depths, belongs to the slab thickness and not to the
            // slab itself.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.Thickness.DistanceCeiling.Value, () => DistanceCeiling.Content.Value, Linear.mm);
            // SelectedItem is bound straight to the enum value, with no conversion.
            m_bindings.AddTwoWay(() => Position.Slab.Thickness.StepSurface, () => StepSurface.Content.SelectedItem);
            m_bindings.AddTwoWay(() => Position.Slab.ConcreteGrade, () => ConcreteGrade.Content.Text);
            // The covers sit directly on Position.Slab, one level above the thickness values.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.TopConcreteCover.Value, () => TopConcreteCover.Content.Value, Linear.mm);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.BottomConcreteCover.Value, () => BottomConcreteCover.Content.Value, Linear.mm);
            // The split flag and all three pre-compression values are bound at once, whatever the
            // flag's state.
            m_bindings.AddTwoWay(() => Position.Slab.PreCompression.IsSplitted, () => IsPreCompressionSplitted);
            // Pre-compressions use Distributedload.MPa as the display unit.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.PreCompression.PreCompression.Value, () => PreCompression.Content.Value, Distributedload.MPa);
            // X and Y are bound the same way as the single value, to PreCompressionX and
            // PreCompressionY of the slab's pre-compression data.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.PreCompression.PreCompressionX.Value, () => PreCompressionX.Content.Value, Distributedload.MPa);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.PreCompression.PreCompressionY.Value, () => PreCompressionY.Content.Value, Distributedload.MPa);
        }

        public IPosition Position
        {
            get => m_position;
            set
            {
                // IPosition is an interface type, so != compares references: a different object
                // with the same data still notifies.
                if (m_position != value)
                {
                    m_position = value;
                    firePropertyChangedEvent(m_positionArgs);
                }
            }
        }

        public string Header
        {
            get => m_header;
            set
            {
                // string.Equals compares ordinally and accepts null, so setting the same text
                // again raises nothing.
                if (!string.Equals(m_header, value))
                {
                    m_header = value;
                    firePropertyChangedEvent(m_headerArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> ConstantThickness
        {
            get => m_constantThickness;
            set
            {
                // As in every input setter, only a different instance notifies; the bindings are
                // not registered again here.
                if (!ReferenceEquals(m_constantThickness, value))
                {
                    m_constantThickness = value;
                    firePropertyChangedEvent(m_constantThicknessArgs);
                }
            }
        }

        public bool IsConstantThickness
        {
            get => m_isConstantThickness;
            set
            {
                // Equals compares the two bool values, so only a real change from false to true or
                // back raises the event.
                if (!Equals(m_isConstantThickness, value))
                {
                    m_isConstantThickness = value;
                    firePropertyChangedEvent(m_isConstantThicknessArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> Thickness1
        {
            get => m_thickness1;
            set
            {
                if (!ReferenceEquals(m_thickness1, value))
                {
                    m_thickness1 = value;
                    firePropertyChangedEvent(m_thickness1Args);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> Thickness2
        {
            get => m_thickness2;
            set
            {
                if (!ReferenceEquals(m_thickness2, value))
                {
                    m_thickness2 = value;
                    firePropertyChangedEvent(m_thickness2Args);
                }
            }
        }

        public RadioButtonViewModel ThicknessSplitDirectionVertical
        {
            get => m_thicknessSplitDirectionVertical;
            set
            {
                if (!ReferenceEquals(m_thicknessSplitDirectionVertical, value))
                {
                    m_thicknessSplitDirectionVertical = value;
                    firePropertyChangedEvent(m_thicknessSplitDirectionVerticalArgs);
                }
            }
        }

        public RadioButtonViewModel ThicknessSplitDirectionHorizontal
        {
            get => m_thicknessSplitDirectionHorizontal;
            set
            {
                if (!ReferenceEquals(m_thicknessSplitDirectionHorizontal, value))
                {
                    m_thicknessSplitDirectionHorizontal = value;
                    firePropertyChangedEvent(m_thicknessSplitDirectionHorizontalArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> DistanceCeiling
        {
            get => m_distanceCeiling;
            set
            {
                if (!ReferenceEquals(m_distanceCeiling, value))
                {
                    m_distanceCeiling = value;
                    firePropertyChangedEvent(m_distanceCeilingArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, ComboBoxViewModel<ESlabThicknessSplitStepSurface>> StepSurface
        {
            get => m_stepSurface;
            set
            {
                if (!ReferenceEquals(m_stepSurface, value))
                {
                    m_stepSurface = value;
                    firePropertyChangedEvent(m_stepSurfaceArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, EditableStringComboBox> ConcreteGrade
        {
            get => m_concreteGrade;
            set
            {
                if (!ReferenceEquals(m_concreteGrade, value))
                {
                    m_concreteGrade = value;
                    firePropertyChangedEvent(m_concreteGradeArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> TopConcreteCover
        {
            get => m_topConcreteCover;
            set
            {
                if (!ReferenceEquals(m_topConcreteCover, value))
                {
                    m_topConcreteCover = value;
                    firePropertyChangedEvent(m_topConcreteCoverArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> BottomConcreteCover
        {
            get => m_bottomConcreteCover;
            set
            {
                if (!ReferenceEquals(m_bottomConcreteCover, value))
                {
                    m_bottomConcreteCover = value;
                    firePropertyChangedEvent(m_bottomConcreteCoverArgs);
                }
            }
        }

        public bool IsPreCompressionSplitted
        {
            get => m_isPreCompressionSplitted;
            set
            {
                if (!Equals(m_isPreCompressionSplitted, value))
                {
                    m_isPreCompressionSplitted = value;
                    firePropertyChangedEvent(m_isPreCompressionSplittedArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> PreCompression
        {
            get => m_preCompression;
            set
            {
                if (!ReferenceEquals(m_preCompression, value))
                {
                    m_preCompression = value;
                    firePropertyChangedEvent(m_preCompressionArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> PreCompressionX
        {
            get => m_preCompressionX;
            set
            {
                if (!ReferenceEquals(m_preCompressionX, value))
                {
                    m_preCompressionX = value;
                    firePropertyChangedEvent(m_preCompressionXArgs);
                }
            }
        }

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> PreCompressionY
        {
            get => m_preCompressionY;
            set
            {
                if (!ReferenceEquals(m_preCompressionY, value))
                {
                    m_preCompressionY = value;
                    firePropertyChangedEvent(m_preCompressionYArgs);
                }
            }
        }
        /// <summary>
        /// Supplies the display text for each step-surface value: Top gives "top", Bottom gives
        /// "bottom", and any other value throws ArgumentException.
        /// </summary>
        private string ConvertToString(ESlabThicknessSplitStepSurface stepSurface)
        {
            switch (stepSurface)
            {
                case ESlabThicknessSplitStepSurface.Top:
                    return "top";
                case ESlabThicknessSplitStepSurface.Bottom:
                    return "bottom";
                default:
                    throw new ArgumentException("Unbekannter Enum-Wert");
            }
        }
    }

    /// <summary>
    /// Built on AustraliaSlabViewModel, whose constructor runs before this one. The three
    /// pre-compression inputs are assigned here after that constructor has finished, and
    /// BindPreCompression is called only after all three are assigned.
    /// </summary>
    public sealed class UnitedStatesSlabViewModel : AustraliaSlabViewModel
    {
        public UnitedStatesSlabViewModel()
        {
            // The three inputs share the caption and the MPa unit and differ only in the subscript
            // string: pc,x, pc,y and pc.
            PreCompressionHorizontal = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Pre-compression", Distributedload.MPa, "f", "pc,x"),
                () => ViewModelFactory.CreateTwoWayText<double>());
            // Horizontal and vertical pre-compression start at 0.0 in the display.
            PreCompressionHorizontal.Content.Value = 0.0;

            PreCompressionVertical = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Pre-compression", Distributedload.MPa, "f", "pc,y"),
                () => ViewModelFactory.CreateTwoWayText<double>());
            PreCompressionVertical.Content.Value = 0.0;

            PreCompressionAverage = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(
                () => ViewModelFactory.CreateHeader("Pre-compression", Distributedload.MPa, "f", "pc"),
                () => ViewModelFactory.CreateTwoWayText<double>());
            // PreCompressionVerticalCritical is not created in this constructor, so this line
            // needs the base constructor, which has already run, to have assigned it; its header
            // is made visible.
            PreCompressionVerticalCritical.Header.IsVisible = true;
            // Called last, once the three inputs and the visible header are in place.
            BindPreCompression();
        }
    }
}
