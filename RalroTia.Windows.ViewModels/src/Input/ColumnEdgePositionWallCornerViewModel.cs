/*
 * Presents a wall-corner column's EdgePosition as four radio buttons, one per combined corner
 * value. Checking a button writes its Content into EdgePosition. Any EdgePosition change, whether
 * from the user or from the two-way bindings to a column, checks the button whose Content equals
 * it. Two flags keep the handlers from feeding each other's changes back.
 */
using System.Collections.Generic;
using System.Linq;
using static RalroTia.Contracts.EColumnEdge;
using FentaVan.Extensions;
using RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ColumnEdgePositionWallCornerViewModel : AbstractColumnEdgePositionViewModel
    {
        #region Private fields

        private readonly RadioButtonViewModel<EColumnEdge> m_isUpLeft;
        private readonly RadioButtonViewModel<EColumnEdge> m_isUpRight;
        private readonly RadioButtonViewModel<EColumnEdge> m_isDownLeft;
        private readonly RadioButtonViewModel<EColumnEdge> m_isDownRight;

        /// <summary>
        /// True while the buttons are set from EdgePosition; OnRadioButtonIsCheckedChangedToTrue
        /// then ignores the button changes this causes.
        /// </summary>
        private bool m_isProcessingEdgePositionChanged;
        private bool m_isProcessingRadioButtonChanged;

        #endregion Private fields

        #region Public constructors

        public ColumnEdgePositionWallCornerViewModel() : base()
        {
            // Content is both the value a button writes into EdgePosition and the key
            // SetEdgeInputFromEnum uses to find it; all four share one group name.
            m_isUpLeft = new RadioButtonViewModel<EColumnEdge> { Content = UpLeft, GroupName = "EdgePositionWallCorner" };
            m_isUpRight = new RadioButtonViewModel<EColumnEdge> { Content = UpRight, GroupName = "EdgePositionWallCorner" };
            m_isDownLeft = new RadioButtonViewModel<EColumnEdge> { Content = DownLeft, GroupName = "EdgePositionWallCorner" };
            m_isDownRight = new RadioButtonViewModel<EColumnEdge> { Content = DownRight, GroupName = "EdgePositionWallCorner" };

            this.AddHandler(OnEdgePositionChanged, m_edgePositionArgs.PropertyName);

            m_isUpLeft.AddHandler(OnRadioButtonIsCheckedChanged, nameof(m_isUpLeft.IsChecked));
            m_isUpRight.AddHandler(OnRadioButtonIsCheckedChanged, nameof(m_isUpRight.IsChecked));
            m_isDownLeft.AddHandler(OnRadioButtonIsCheckedChanged, nameof(m_isDownLeft.IsChecked));
            m_isDownRight.AddHandler(OnRadioButtonIsCheckedChanged, nameof(m_isDownRight.IsChecked));
        }

        public ColumnEdgePositionWallCornerViewModel(IColumn column) : this()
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

        public RadioButtonViewModel<EColumnEdge> IsUpLeft => m_isUpLeft;
        public RadioButtonViewModel<EColumnEdge> IsUpRight => m_isUpRight;
        public RadioButtonViewModel<EColumnEdge> IsDownLeft => m_isDownLeft;
        public RadioButtonViewModel<EColumnEdge> IsDownRight => m_isDownRight;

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
            // Selects by exact equality with Content, so a value other than the four corners, such
            // as None or Up alone, matches nothing and leaves every button as it was.
            IEnumerable<RadioButtonViewModel<EColumnEdge>> radioButtonToCheck =
               new[] { m_isUpLeft, m_isUpRight, m_isDownLeft, m_isDownRight }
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
