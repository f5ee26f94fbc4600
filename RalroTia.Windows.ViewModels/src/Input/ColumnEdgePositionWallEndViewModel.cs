/*
 * Presents a wall-end column's EdgePosition as four radio buttons, one for each single direction.
 * Checking a button writes its Content into EdgePosition. Any EdgePosition change, from the user
 * or from the two-way bindings to a column, checks the button whose Content equals it. Two flags
 * keep the handlers from feeding each other's changes back.
 */
using System.Collections.Generic;
using System.Linq;
using static RalroTia.Contracts.EColumnEdge;
using FentaVan.Extensions;
using RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ColumnEdgePositionWallEndViewModel : AbstractColumnEdgePositionViewModel
    {
        #region Private fields

        private readonly RadioButtonViewModel<EColumnEdge> m_isUp;
        private readonly RadioButtonViewModel<EColumnEdge> m_isDown;
        private readonly RadioButtonViewModel<EColumnEdge> m_isLeft;
        private readonly RadioButtonViewModel<EColumnEdge> m_isRight;

        /// <summary>
        /// True while the buttons are set from EdgePosition; OnRadioButtonIsCheckedChangedToTrue
        /// then ignores the button changes this causes.
        /// </summary>
        private bool m_isProcessingEdgePositionChanged;
        private bool m_isProcessingRadioButtonChanged;

        #endregion Private fields

        #region Public constructors

        public ColumnEdgePositionWallEndViewModel() : base()
        {
            // Content is both the direction a button writes into EdgePosition and the key
            // SetEdgeInputFromEnum uses to find it; all four share one group name.
            m_isUp = new RadioButtonViewModel<EColumnEdge> { Content = Up, GroupName = "EdgePositionWallEnd" };
            m_isDown = new RadioButtonViewModel<EColumnEdge> { Content = Down, GroupName = "EdgePositionWallEnd" };
            m_isLeft = new RadioButtonViewModel<EColumnEdge> { Content = Left, GroupName = "EdgePositionWallEnd" };
            m_isRight = new RadioButtonViewModel<EColumnEdge> { Content = Right, GroupName = "EdgePositionWallEnd" };

            this.AddHandler(OnEdgePositionChanged, m_edgePositionArgs.PropertyName);

            m_isUp.AddHandler(OnRadioButtonIsCheckedChanged, nameof(m_isUp.IsChecked));
            m_isDown.AddHandler(OnRadioButtonIsCheckedChanged, nameof(m_isDown.IsChecked));
            m_isLeft.AddHandler(OnRadioButtonIsCheckedChanged, nameof(m_isLeft.IsChecked));
            m_isRight.AddHandler(OnRadioButtonIsCheckedChanged, nameof(m_isRight.IsChecked));
        }

        public ColumnEdgePositionWallEndViewModel(IColumn column) : this()
        {
            column.ThrowIfNull(nameof(column));

            m_bindings.AddTwoWay(() => column.Shape, () => Shape);
            m_bindings.AddTwoWay(() => column.Location, () => Location);
            m_bindings.AddTwoWay(() => column.Edge.EdgePosition, () => EdgePosition);

            // Forces an initial update on every binding so the values match the column at
            // construction. The handlers are already attached, so a resulting EdgePosition change
            // also checks a button.
            foreach (var binding in m_bindings)
            {
                binding.ForceTargetUpdate();
            }
        }

        #endregion Public constructors

        #region Public properties

        public RadioButtonViewModel<EColumnEdge> IsUp => m_isUp;
        public RadioButtonViewModel<EColumnEdge> IsDown => m_isDown;
        public RadioButtonViewModel<EColumnEdge> IsLeft => m_isLeft;
        public RadioButtonViewModel<EColumnEdge> IsRight => m_isRight;

        #endregion Public properties

        #region Private methods

        private void OnEdgePositionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (m_isProcessingEdgePositionChanged) //Avoid circular dependencies when RadioButtons check OnRadioButtonIsCheckedChanged
                return;
            m_isProcessingEdgePositionChanged = true;

            SetEdgeInputFromEnum(EdgePosition);

            m_isProcessingEdgePositionChanged = false;
        }

        private void OnRadioButtonIsCheckedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (m_isProcessingRadioButtonChanged) //Avoid circular dependencies when Bindings call OnEdgePositionChanged
                return;
            m_isProcessingRadioButtonChanged = true;

            if (sender != null && typeof(RadioButtonViewModel<EColumnEdge>).IsAssignableFrom(sender.GetType()))
            {
                var senderRadioButton = (RadioButtonViewModel<EColumnEdge>)sender;
                // Only a change to true acts, and the notification for a button becoming unchecked
                // is ignored, so switching buttons gives one update.
                if (senderRadioButton.IsChecked)
                {
                    OnRadioButtonIsCheckedChangedToTrue(senderRadioButton);
                }
            }

            m_isProcessingRadioButtonChanged = false;
        }

        private void OnRadioButtonIsCheckedChangedToTrue(RadioButtonViewModel<EColumnEdge> radioButton)
        {
            if (!m_isProcessingEdgePositionChanged)
            {
                EColumnEdge newEdgeValue = radioButton.Content;

                // May raise OnEdgePositionChanged, which checks the same button again; the
                // explicit call below keeps the buttons in step even without that event.
                EdgePosition = newEdgeValue;
                SetEdgeInputFromEnum(newEdgeValue);
            }
        }

        private void SetEdgeInputFromEnum(EColumnEdge edge)
        {
            // Selects by exact equality with Content, so a combined value such as Up|Left, or
            // None, matches no button and leaves every button as it was.
            IEnumerable<RadioButtonViewModel<EColumnEdge>> radioButtonToCheck =
               new[] { m_isUp, m_isDown, m_isLeft, m_isRight }
               .Where(radioButton => radioButton.Content == edge);

            // The contents are distinct, so the match count is zero or one; this method only sets
            // a button to true and clears none.
            if (radioButtonToCheck.Count() == 1)
            {
                radioButtonToCheck.Single().IsChecked = true;
            }
        }

        #endregion Private methods
    }
}
