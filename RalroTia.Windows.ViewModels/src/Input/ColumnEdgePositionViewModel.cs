/*
 * Keeps four direction check boxes and the flag-valued EdgePosition of a column in step both ways.
 * A change to EdgePosition, made directly or through the two-way bindings to a column, rewrites
 * the boxes. A tick or untick becomes one direction, which is merged into EdgePosition according
 * to Location; the boxes are then rewritten from the result. Two flags stop each handler from
 * reacting to the changes the other one makes.
 */
using static RalroTia.Contracts.EColumnEdge;
using FentaVan.Extensions;
using RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ColumnEdgePositionViewModel : AbstractColumnEdgePositionViewModel
    {
        #region Private fields

        private CheckBoxViewModel m_isUpCheckbox;
        private CheckBoxViewModel m_isDownCheckbox;
        private CheckBoxViewModel m_isLeftCheckbox;
        private CheckBoxViewModel m_isRightCheckbox;

        /// <summary>
        /// True while OnEdgePositionChanged rewrites the boxes, so the box handler does not read
        /// those changes back as user input.
        /// </summary>
        private bool m_isProcessingEdgePositionChanged;
        /// <summary>
        /// True while a box change is handled, so the box changes that the handler itself makes
        /// return at once.
        /// </summary>
        private bool m_isProcessingCheckBoxChanged;

        #endregion Private fields

        #region Public constructors

        public ColumnEdgePositionViewModel() : base()
        {
            IsUpCheckBox = new CheckBoxViewModel();
            IsDownCheckBox = new CheckBoxViewModel();
            IsLeftCheckBox = new CheckBoxViewModel();
            IsRightCheckBox = new CheckBoxViewModel();

            this.AddHandler(OnEdgePositionChanged, m_edgePositionArgs.PropertyName);

            // Only these four instances are subscribed, and GetSenderAsFlag matches a sender
            // against whatever the four properties hold when the event fires.
            IsUpCheckBox.AddHandler(OnCheckBoxIsCheckedChanged, nameof(IsUpCheckBox.IsChecked));
            IsDownCheckBox.AddHandler(OnCheckBoxIsCheckedChanged, nameof(IsDownCheckBox.IsChecked));
            IsLeftCheckBox.AddHandler(OnCheckBoxIsCheckedChanged, nameof(IsLeftCheckBox.IsChecked));
            IsRightCheckBox.AddHandler(OnCheckBoxIsCheckedChanged, nameof(IsRightCheckBox.IsChecked));
        }

        public ColumnEdgePositionViewModel(IColumn column) : this()
        {
            column.ThrowIfNull(nameof(column));

            m_bindings.AddTwoWay(() => column.Shape, () => Shape);
            m_bindings.AddTwoWay(() => column.Location, () => Location);
            m_bindings.AddTwoWay(() => column.Edge.EdgePosition, () => EdgePosition);

            // Forces an initial target update on every binding so both sides agree at
            // construction. The handlers are already attached at this point, so an EdgePosition
            // change raised here also sets the boxes.
            foreach (var binding in m_bindings)
            {
                binding.ForceTargetUpdate();
            }
        }

        #endregion Public constructors

        #region Public properties

        #region IsU|D|L|RCheckBox

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_isUpCheckboxArgs = EventExtensions.CreatePropertyChangedArgs<ColumnEdgePositionViewModel>(o => o.IsUpCheckBox);
        public CheckBoxViewModel IsUpCheckBox
        {
            get => m_isUpCheckbox;
            set
            {
                if (m_isUpCheckbox != value)
                {
                    m_isUpCheckbox = value;
                    firePropertyChangedEvent(m_isUpCheckboxArgs);
                }
            }
        }

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_isDownCheckboxArgs = EventExtensions.CreatePropertyChangedArgs<ColumnEdgePositionViewModel>(o => o.IsDownCheckBox);
        public CheckBoxViewModel IsDownCheckBox
        {
            get => m_isDownCheckbox;
            set
            {
                if (m_isDownCheckbox != value)
                {
                    m_isDownCheckbox = value;
                    firePropertyChangedEvent(m_isDownCheckboxArgs);
                }
            }
        }

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_isLeftCheckboxArgs = EventExtensions.CreatePropertyChangedArgs<ColumnEdgePositionViewModel>(o => o.IsLeftCheckBox);
        public CheckBoxViewModel IsLeftCheckBox
        {
            get => m_isLeftCheckbox;
            set
            {
                if (m_isLeftCheckbox != value)
                {
                    m_isLeftCheckbox = value;
                    firePropertyChangedEvent(m_isLeftCheckboxArgs);
                }
            }
        }

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_isRightCheckboxArgs = EventExtensions.CreatePropertyChangedArgs<ColumnEdgePositionViewModel>(o => o.IsRightCheckBox);
        public CheckBoxViewModel IsRightCheckBox
        {
            get => m_isRightCheckbox;
            set
            {
                if (m_isRightCheckbox != value)
                {
                    m_isRightCheckbox = value;
                    firePropertyChangedEvent(m_isRightCheckboxArgs);
                }
            }
        }

        #endregion IsU|D|L|RCheckBox

        #endregion Public properties

        #region Private methods

        private void OnEdgePositionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (m_isProcessingEdgePositionChanged) //Avoid circular dependencies when Checkboxes check OnCheckBoxIsCheckedChanged
                return;
            // Set before the rewrite so that OnCheckBoxIsCheckedChanged skips every box change
            // made by SetEdgeInputFromEnum.
            m_isProcessingEdgePositionChanged = true;

            SetEdgeInputFromEnum(EdgePosition);

            m_isProcessingEdgePositionChanged = false;
        }

        private void OnCheckBoxIsCheckedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (m_isProcessingCheckBoxChanged) //Avoid circular dependencies when Bindings call OnEdgePositionChanged
                return;
            m_isProcessingCheckBoxChanged = true;

            if (!m_isProcessingEdgePositionChanged)
            {
                EColumnEdge edgeFromHome = EdgePosition;
                // An unticked box counts as the opposite direction: clearing Up yields Down, and
                // clearing Left yields Right.
                EColumnEdge checkBox = GetSenderAsFlag(sender);

                switch (Location)
                {
                    // An internal column has no edge, so any click resolves to None and the
                    // rewrite below clears the box again.
                    case EColumnLocation.Internal:
                        edgeFromHome = None;
                        break;
                    case EColumnLocation.Edge:
                    case EColumnLocation.WallEnd:
                        // Edge and wall-end columns take only the clicked direction and drop
                        // whatever was set before.
                        edgeFromHome = checkBox;
                        break;
                    case EColumnLocation.Corner:
                    case EColumnLocation.ReentrantCorner:
                    case EColumnLocation.WallCorner:
                        // Corner columns swap only the part on the clicked axis. For example,
                        // Up|Left with Down ticked becomes Down|Left, and unticking Left then
                        // gives Down|Right. With no part on that axis, as when the value is only
                        // Left and Up is clicked, the value stays the same.
                        if (edgeFromHome.HasFlag(Up) || edgeFromHome.HasFlag(Down))
                        {
                            if (checkBox == Up || checkBox == Down)
                            {
                                edgeFromHome &= ~Up;
                                edgeFromHome &= ~Down;
                                edgeFromHome |= checkBox;
                            }
                        }
                        if (edgeFromHome.HasFlag(Left) || edgeFromHome.HasFlag(Right))
                        {
                            if (checkBox == Left || checkBox == Right)
                            {
                                edgeFromHome &= ~Left;
                                edgeFromHome &= ~Right;
                                edgeFromHome |= checkBox;
                            }
                        }
                        break;
                    default:
                        break;
                }

                // This assignment may raise OnEdgePositionChanged; the box changes it makes
                // re-enter this handler and return under the flag.
                EdgePosition = edgeFromHome;
                // The boxes are rewritten directly rather than relying on EdgePosition raising a
                // change. That way the clicked box is set back to match even when the computed
                // value equals the old one, as in the Internal case.
                SetEdgeInputFromEnum(edgeFromHome);
            }

            m_isProcessingCheckBoxChanged = false;
        }

        /// <summary>
        /// Matches the sender by reference against the four current box properties. Null is
        /// rejected through ThrowIfNull; any other object, or a box that is none of the four,
        /// throws ArgumentException.
        /// </summary>
        private EColumnEdge GetSenderAsFlag(object checkBox)
        {
            checkBox.ThrowIfNull(nameof(checkBox));

            if (typeof(CheckBoxViewModel).IsAssignableFrom(checkBox.GetType()))
            {
                CheckBoxViewModel sender = (CheckBoxViewModel)checkBox;

                if (sender == IsUpCheckBox)
                {
                    return sender.IsChecked ? Up : Down;
                }
                else if (sender == IsDownCheckBox)
                {
                    return sender.IsChecked ? Down : Up;
                }
                else if (sender == IsLeftCheckBox)
                {
                    return sender.IsChecked ? Left : Right;
                }
                else if (sender == IsRightCheckBox)
                {
                    return sender.IsChecked ? Right : Left;
                }
            }

            throw new System.ArgumentException();
        }

        /// <summary>
        /// Each box follows its own flag: a combined value such as Up|Left ticks two boxes, and
        /// None clears all four.
        /// </summary>
        private void SetEdgeInputFromEnum(EColumnEdge edge)
        {
            IsUpCheckBox.IsChecked = edge.HasFlag(Up);
            IsDownCheckBox.IsChecked = edge.HasFlag(Down);
            IsLeftCheckBox.IsChecked = edge.HasFlag(Left);
            IsRightCheckBox.IsChecked = edge.HasFlag(Right);
        }

        #endregion Private methods
    }
}
