/*
 * Wraps a ratio-and-height reinforcement input in two header-plus-text input view models, one for
 * the ratio and one for the effective depth. The parameterless constructor only builds those two
 * view models. The constructor taking the input chains to it first, then adds two-way bindings
 * between the input's values and the text contents, and then pushes the current input values into
 * the view. The ratio is bound as is, while the depth is converted between the SI value held by
 * the input and the millimetres shown to the user.
 */
using FentaVan.Extensions;
using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ReinforcementInputRatioHeightViewModel : AbstractBindableViewModel
    {
        #region Internal properties
        /// <summary>
        /// Null when built by the parameterless constructor, which adds no bindings.
        /// </summary>
        private readonly IReinforcementInputRatioHeight m_input;
        private readonly ValueSIConverter m_valueConverter;
        #endregion

        #region Private properties
        private readonly InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_ratio;
        private readonly InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_effectiveDepth;
        #endregion

        #region Public Properties
        internal IReinforcementInputRatioHeight Input => m_input;

        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> Ratio => m_ratio;
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> EffectiveDepth => m_effectiveDepth;
        #endregion

        #region Constructors
        public ReinforcementInputRatioHeightViewModel()
        {
            // Created before any binding is added, because the depth converters read it each time
            // they run.
            m_valueConverter = new ValueSIConverter();

            // Reinforcement ratio
            m_ratio = ViewModelFactory.CreateInput(
                () => ViewModelFactory.CreateHeader("Reinforcement ratio", "[%]", "ρ", "l"),
                () => ViewModelFactory.CreateTwoWayText<double>());

            // Effective depth
            m_effectiveDepth = ViewModelFactory.CreateInput(
                () => ViewModelFactory.CreateHeader("Effective depth", Linear.mm, "d"),
                () => ViewModelFactory.CreateTwoWayText<double>());
        }

        /// <summary>
        /// Initializes new instance of <see cref="ReinforcementInputRatioHeightViewModel"/>
        /// </summary>
        /// <param name="input"></param>
        public ReinforcementInputRatioHeightViewModel(IReinforcementInputRatioHeight input) : this()
        {
            // this() has already built Ratio and EffectiveDepth, so the bindings below target view
            // models that exist.
            m_input = input.ThrowIfNull(nameof(input));

            // Ratio
            m_bindings.AddTwoWay<double>(
                source: () => input.ReinforcementRatio,
                target: () => Ratio.Content.Value,
                defaultValue: 0);

            // Effective depth
            m_bindings.AddTwoWay(
                source: () => input.EffectiveHeight.Value,
                target: () => EffectiveDepth.Content.Value,
                convertToTarget: modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                convertToSource: viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm),
                defaultValue: 0);

            // Copies each model value into its text view model once, so the view starts with the
            // input's current ratio and depth.
            foreach (var item in m_bindings)
                item.ForceTargetUpdate();
        }
        #endregion
    }
}
