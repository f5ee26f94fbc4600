/*
 * Backs a reinforcement tab made of a fixed header, two radio buttons that choose between layer
 * input and ratio-height input, and an Input view model for the chosen kind. All of its state
 * comes from Position. Two two-way bindings tie each button's checked state to the reinforcement's
 * input mode. A one-way binding rebuilds Input from the reinforcement's current input whenever
 * that input changes. The bindings are registered in the constructor, before any Position exists,
 * and reach Position through their source expressions.
 */
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using RalroTia.Contracts;
using System.ComponentModel;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ReinforcementViewModel : AbstractBindableViewModel, ITabItemViewModel
    {
        private string m_header;

        // Inputs
        private RadioButtonViewModel m_layerButton;
        private RadioButtonViewModel m_ratioButton;
        private AbstractControlViewModel m_input;
        private IPosition m_position;

        #region Constructors
        /// <summary>
        /// Neither button is checked and Input stays null until Position is set; then the buttons
        /// follow its input mode and Input is made again for each input of its reinforcement.
        /// </summary>
        public ReinforcementViewModel()
        {
            Header = "Reinforcement";
            LayerButton = new RadioButtonViewModel
            {
                Content = "Layer input",
                GroupName = "Reinforcement Input"
            };
            // Uses the same GroupName as the layer button, so checking one radio button in the
            // view unchecks the other.
            RatioButton = new RadioButtonViewModel
            {
                Content = "Ratio input",
                GroupName = "Reinforcement Input"
            };

            // Checked maps to Layers and unchecked maps to RatioHeight. For example, clicking
            // Ratio input sets RatioButton.IsChecked to true, the next binding writes RatioHeight,
            // and this binding reads RatioHeight back as false for LayerButton. If the view
            // unchecks LayerButton first, this binding also writes RatioHeight, so both paths
            // agree.
            m_bindings.AddTwoWay(() => Position.Reinforcement.InputMode, () => LayerButton.IsChecked,
                mode => mode == EReinforcementInput.Layers,
                isChecked => isChecked ? EReinforcementInput.Layers : EReinforcementInput.RatioHeight);
            // Mirrors the layer binding: the ratio button is checked exactly when the mode is
            // RatioHeight.
            m_bindings.AddTwoWay(() => Position.Reinforcement.InputMode, () => RatioButton.IsChecked,
                mode => mode == EReinforcementInput.RatioHeight,
                isChecked => isChecked ? EReinforcementInput.RatioHeight : EReinforcementInput.Layers);
            // DesignCode is passed as a lambda, so the factory gets Position's design code at the
            // moment it reads it rather than at registration. The current Input is passed along
            // with the new reinforcement input.
            m_bindings.AddOneWay(() => Position.Reinforcement.Input, () => Input,
                input => ViewModelFactory.CreateReinforcementInputViewModel(input, () => Position.DesignCode, Input));
        }
        #endregion

        #region Public Properties
        // Header
        private static readonly PropertyChangedEventArgs m_headerArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementViewModel>(o => o.Header);
        public string Header
        {
            get => m_header;
            set
            {
                if (!string.Equals(m_header, value))
                {
                    m_header = value;
                    firePropertyChangedEvent(m_headerArgs);
                }
            }
        }

        // Reinforcement
        private static readonly PropertyChangedEventArgs m_layerButtonArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementViewModel>(o => o.LayerButton);
        public RadioButtonViewModel LayerButton
        {
            get => m_layerButton;
            set
            {
                if (!ReferenceEquals(m_layerButton, value))
                {
                    m_layerButton = value;
                    firePropertyChangedEvent(m_layerButtonArgs);
                }
            }
        }

        // Reinforcement ratio
        private static readonly PropertyChangedEventArgs m_ratioButtonArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementViewModel>(o => o.RatioButton);
        public RadioButtonViewModel RatioButton
        {
            get => m_ratioButton;
            set
            {
                if (!ReferenceEquals(m_ratioButton, value))
                {
                    m_ratioButton = value;
                    firePropertyChangedEvent(m_ratioButtonArgs);
                }
            }
        }

        // Position
        private static readonly PropertyChangedEventArgs m_positionArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementViewModel>(o => o.Position);
        /// <summary>
        /// All three bindings in the constructor read their source through this property.
        /// </summary>
        public IPosition Position
        {
            get => m_position;
            set
            {
                if (!ReferenceEquals(m_position, value))
                {
                    m_position = value;
                    firePropertyChangedEvent(m_positionArgs);
                }
            }
        }

        // Input
        private static readonly PropertyChangedEventArgs m_inputArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementViewModel>(o => o.Input);
        /// <summary>
        /// Set by the one-way binding and compared by reference, so a newly created view model
        /// raises the change event even if it equals the old one.
        /// </summary>
        public AbstractControlViewModel Input
        {
            get => m_input;
            set
            {
                if (!ReferenceEquals(m_input, value))
                {
                    m_input = value;
                    firePropertyChangedEvent(m_inputArgs);
                }
            }
        }
        #endregion
    }
}
