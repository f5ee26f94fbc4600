/*
 * Presents the loading of one position for editing: eccentricity mode and factor, shear load, two
 * moments, a minimum-moment checkbox and two minimum-moment fields. The parameterless constructor
 * builds every input and binds the editable ones to Position.Loading through m_bindings, so
 * assigning Position fills them. The service-provider constructor runs that first. Then, when an
 * IValueProviderService is available, it binds the mode list to the modes that service reports for
 * the position. Each settable property raises PropertyChanged only on a changed value, using one
 * cached args object per property.
 */
using System;
using System.Collections.Generic;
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
using RalroTia.Services;

using IOperand = FentaVan.Formula.IOperand;
using IConstant = FentaVan.Formula.IConstant;
using IOperation = FentaVan.Formula.IOperation;
using IVarname = FentaVan.Formula.IVarname;

using Measurement = SellaVia.Measurement.Measurement;

namespace RalroTia.Windows.ViewModels.Input
{
    public class LoadingViewModel : AbstractBindableViewModel, ITabItemViewModel
    {
        /// <summary>
        /// Set only by the service-provider constructor; it stays null when the parameterless
        /// constructor is used on its own.
        /// </summary>
        private readonly IServiceProvider m_serviceProvider;
        private string m_header = String.Empty;
        private IPosition m_position;
        /// <summary>
        /// A combo of eccentricity modes, two-way bound to Position.Loading.LoadIncreaseFactorInput
        /// through its SelectedItem.
        /// </summary>
        private InputViewModel<HeaderViewModel, ComboBoxViewModel<ELoadIncreaseFactor>> m_loadIncreaseFactorMode;
        /// <summary>
        /// A bare text editor without a header, unlike the other numeric inputs. It is bound
        /// straight to Position.Loading.LoadIncreaseFactor through Value.
        /// </summary>
        private TwoWayTextViewModel<double> m_loadIncreaseFactor;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_shearLoad;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_momentsHorizontal;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_momentsVertical;
        private CheckBoxViewModel m_applyMinimumMoments;
        /// <summary>
        /// The two minimum-moment inputs are built with formula headers and disabled; the
        /// constructor adds no binding for them.
        /// </summary>
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_minimumMomentX;
        private InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_minimumMomentY;

        /// <summary>
        /// The call to this() runs first, so LoadIncreaseFactorMode and its Content already exist
        /// when the binding below reads LoadIncreaseFactorMode.Content.Items.
        /// </summary>
        public LoadingViewModel(IServiceProvider serviceProvider)
            : this()
        {
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));

            // The modes offered follow the column's location: Default only where it has a default factor.
            var valueService = m_serviceProvider.GetService<IValueProviderService>();
            // Without the service, the mode list gets no binding and the combo keeps the items it
            // was created with.
            if (valueService != null)
            {
                // The explicit IEnumerable<ELoadIncreaseFactor> type argument fixes the binding's
                // value type. The combo's current Items go in as the third argument.
                // ForceTargetUpdate is called on the returned binding as soon as it is added.
                m_bindings.AddOneWay<IEnumerable<ELoadIncreaseFactor>>(() => valueService.PositionValues.LoadIncreaseFactorModes, () => LoadIncreaseFactorMode.Content.Items, LoadIncreaseFactorMode.Content.Items).ForceTargetUpdate();
            }
        }

        /// <summary>
        /// Every input is built before any binding is added, since each binding lambda reaches into
        /// an input's Content or Value.
        /// </summary>
        public LoadingViewModel()
        {
            // Create Properties
            Header = "Loading";

            // The header shows the symbol β. ConvertToString is handed to the combo to turn each
            // mode into its label, and ELoadIncreaseFactor.Calculated is passed along with it.
            LoadIncreaseFactorMode = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Eccentricity factor", String.Empty, "β"),
                                                          () => ViewModelFactory.CreateComboBox(ConvertToString, null, ELoadIncreaseFactor.Calculated));
            LoadIncreaseFactor = ViewModelFactory.CreateTwoWayText<double>();

            // The header symbol is V with index Ed. The unit given here, Pointload.kN, is also the
            // unit passed to BindValueSI for this input, so changing one needs the other changed
            // too.
            ShearLoad = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Shear load", Pointload.kN, "V", "Ed"), () => ViewModelFactory.CreateTwoWayText<double>());
            // MomentsHorizontal carries index Ed,y and MomentsVertical Ed,z. Both use
            // PointMoment.kNm, the same unit their BindValueSI calls pass.
            MomentsHorizontal = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Moments", PointMoment.kNm, "M", "Ed,y"), () => ViewModelFactory.CreateTwoWayText<double>());
            MomentsVertical = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Moments", PointMoment.kNm, "M", "Ed,z"), () => ViewModelFactory.CreateTwoWayText<double>());

            // Only the two moment inputs set ValueType to Other; the shear-load input keeps
            // whatever the factory gave it.
            MomentsHorizontal.Content.ValueType = SellaVia.WPF.Controlls.ValueTypeOf.Other;
            MomentsVertical.Content.ValueType = SellaVia.WPF.Controlls.ValueTypeOf.Other;


            // The header formula is one Operation whose two operands are VarnameOperand objects,
            // so 0.05 is given as a name string and not as a numeric constant. The checkbox itself
            // is bound two-way to Position.Loading.ApplyMinimumMoments.
            ApplyMinimumMoments = new CheckBoxViewModel()
            {
                Content = new HeaderViewModel()
                {
                    Description = "Meldator recommended minimum moments",
                    Operand = new Operation()
                    {
                        Operand1 = new VarnameOperand()
                        {
                            Name = "0.05",
                        },
                        Operator = "*",
                        Operand2 = new VarnameOperand()
                        {
                            Name = "D",
                        },
                    }
                },
            };

            // The header formula has M* with index min,x on the left and an equals operator. The
            // whole right side, 0.05 x V*, is a single name string.
            MinimumMomentX = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Min’m moment", PointMoment.kNm, new Operation()
                                                                                                {
                                                                                                    Operand1 = new VarnameOperand()
                                                                                                    {
                                                                                                        Name = "M*",
                                                                                                        Index = "min,x"
                                                                                                    },
                                                                                                    Operator = "=",
                                                                                                    Operand2 = new VarnameOperand()
                                                                                                    {
                                                                                                        Name = "0.05 x V*",
                                                                                                    },
                                                                                                }), () => ViewModelFactory.CreateTwoWayText<double>());
            // The same layout as MinimumMomentX, with index min,y and the right side 0.05 y V*.
            MinimumMomentY = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Min’m moment", PointMoment.kNm, new Operation()
                                                                                                {
                                                                                                    Operand1 = new VarnameOperand()
                                                                                                    {
                                                                                                        Name = "M*",
                                                                                                        Index = "min,y"
                                                                                                    },
                                                                                                    Operator = "=",
                                                                                                    Operand2 = new VarnameOperand()
                                                                                                    {
                                                                                                        Name = "0.05 y V*",
                                                                                                    },
                                                                                                }), () => ViewModelFactory.CreateTwoWayText<double>());
                                                                                   

            // Both minimum-moment inputs are disabled, so the user cannot type into them.
            MinimumMomentX.Content.IsEnabled = false;
            MinimumMomentY.Content.IsEnabled = false;

            // The inputs follow the loading of Position.
            m_bindings.AddTwoWay(() => Position.Loading.LoadIncreaseFactorInput, () => LoadIncreaseFactorMode.Content.SelectedItem);
            // The mode and the factor are bound separately. Selecting a mode and typing a factor
            // are two independent writes to Position.Loading.
            m_bindings.AddTwoWay(() => Position.Loading.LoadIncreaseFactor, () => LoadIncreaseFactor.Value);
            // Each BindValueSI call pairs a Position.Loading quantity's Value with an editor's
            // Value, using the same unit shown in that editor's header.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Loading.ShearLoad.Value, () => ShearLoad.Content.Value, Pointload.kN);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Loading.MomentHorizontal.Value, () => MomentsHorizontal.Content.Value, PointMoment.kNm);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Loading.MomentVertical.Value, () => MomentsVertical.Content.Value, PointMoment.kNm);
            // IsChecked is bound two-way, so ticking the box writes ApplyMinimumMoments back to
            // the loading of Position.
            m_bindings.AddTwoWay(() => Position.Loading.ApplyMinimumMoments, () => ApplyMinimumMoments.IsChecked);
        }

        /// <summary>
        /// String.Equals compares by value, so assigning an equal header raises nothing; the other
        /// setters compare with != instead.
        /// </summary>
        public string Header { get => m_header; set { if (!String.Equals(m_header, value)) { m_header = value; firePropertyChangedEvent(m_headerArgs); } } }
        private static readonly PropertyChangedEventArgs m_headerArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.Header);

        /// <summary>
        /// The position whose loading the inputs show and edit.
        /// </summary>
        public IPosition Position { get => m_position; set { if (m_position != value) { m_position = value; firePropertyChangedEvent(m_positionArgs); } } }
        private static readonly PropertyChangedEventArgs m_positionArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.Position);

        public InputViewModel<HeaderViewModel, ComboBoxViewModel<ELoadIncreaseFactor>> LoadIncreaseFactorMode { get => m_loadIncreaseFactorMode; set { if (m_loadIncreaseFactorMode != value) { m_loadIncreaseFactorMode = value; firePropertyChangedEvent(m_loadIncreaseFactorModeArgs); } } }
        private static readonly PropertyChangedEventArgs m_loadIncreaseFactorModeArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.LoadIncreaseFactorMode);

        public TwoWayTextViewModel<double> LoadIncreaseFactor { get => m_loadIncreaseFactor; set { if (m_loadIncreaseFactor != value) { m_loadIncreaseFactor = value; firePropertyChangedEvent(m_loadIncreaseFactorArgs); } } }
        private static readonly PropertyChangedEventArgs m_loadIncreaseFactorArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.LoadIncreaseFactor);

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> ShearLoad { get => m_shearLoad; set { if (m_shearLoad != value) { m_shearLoad = value; firePropertyChangedEvent(m_shearLoadArgs); } } }
        private static readonly PropertyChangedEventArgs m_shearLoadArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.ShearLoad);
         
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> MomentsHorizontal { get => m_momentsHorizontal; set { if (m_momentsHorizontal != value) { m_momentsHorizontal = value; firePropertyChangedEvent(m_momentsHorizontalArgs); } } }
        private static readonly PropertyChangedEventArgs m_momentsHorizontalArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.MomentsHorizontal);

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> MomentsVertical { get => m_momentsVertical; set { if (m_momentsVertical != value) { m_momentsVertical = value; firePropertyChangedEvent(m_momentsVerticalArgs); } } }
        private static readonly PropertyChangedEventArgs m_momentsVerticalArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.MomentsVertical);

        public CheckBoxViewModel ApplyMinimumMoments { get => m_applyMinimumMoments; set { if (m_applyMinimumMoments != value) { m_applyMinimumMoments = value; firePropertyChangedEvent(m_applyMinimumMomentsArgs); } } }
        private static readonly PropertyChangedEventArgs m_applyMinimumMomentsArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.ApplyMinimumMoments);

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> MinimumMomentX { get => m_minimumMomentX; set { if (m_minimumMomentX != value) { m_minimumMomentX = value; firePropertyChangedEvent(m_minimumMomentXArgs); } } }
        private static readonly PropertyChangedEventArgs m_minimumMomentXArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.MinimumMomentX);

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> MinimumMomentY { get => m_minimumMomentY; set { if (m_minimumMomentY != value) { m_minimumMomentY = value; firePropertyChangedEvent(m_minimumMomentYArgs); } } }
        private static readonly PropertyChangedEventArgs m_minimumMomentYArgs = EventExtensions.CreatePropertyChangedArgs<LoadingViewModel>(o => o.MinimumMomentY);

        /// <summary>
        /// Supplies the combo label for each mode. Any value outside Calculated, Default and Input
        /// throws ArgumentException, so a new enum member needs a case here before it can show up
        /// in the list.
        /// </summary>
        private string ConvertToString(ELoadIncreaseFactor mode)
        {
            switch (mode)
            {
                case ELoadIncreaseFactor.Calculated: return "Calculated";
                case ELoadIncreaseFactor.Default: return "Default";
                case ELoadIncreaseFactor.Input: return "Input";
                default: throw new System.ArgumentException("Unbekannter Enum-Wert");
            }
        }
    }
}
