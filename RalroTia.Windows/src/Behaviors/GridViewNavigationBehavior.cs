/*
 * Makes the arrow keys and a plain Enter in a RadGridView move to the next cell that is enabled
 * and whose column is not read-only, then select that cell and start editing it. Key presses are
 * caught in PreviewKeyDown and passed to HandleMove with the matching grid command. HandleMove
 * repeats the command past blocked cells and falls back to the starting cell if it finds none.
 * Focusing the editor is deferred through the dispatcher: FocusEditTextBox focuses the editing
 * element if it is loaded, and otherwise subscribes OnCurrentCellGotFocus. That handler selects a
 * text box's content and then removes itself, so it fires once per subscription.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalroTia.Windows.Behaviors
{
    public class GridViewNavigationBehavior : Behavior<RadGridView>
    {
        /// <summary>
        /// Shorthand for AssociatedObject, which is null until the behavior is attached.
        /// </summary>
        private RadGridView GridView => AssociatedObject;

        protected override void OnAttached()
        {
            base.OnAttached();
            GridView.PreviewKeyDown += OnGridPreviewKeyDown;
            GridView.CurrentCellChanged += OnCurrentCellChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            GridView.PreviewKeyDown -= OnGridPreviewKeyDown;
            GridView.CurrentCellChanged -= OnCurrentCellChanged;
        }
        
        /// <summary>
        /// All four handlers run for every key, but each reacts only to its own key, and the keys
        /// do not overlap, so at most one of them moves the cell.
        /// </summary>
        private void OnGridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            HandleKeyDown(e);
            HandleKeyUp(e);
            HandleKeyLeft(e);
            HandleKeyRight(e);
        }

        /// <summary>
        /// Keeps the one-shot focus handler on the current cell only. Removing it before adding it
        /// on the new cell stops a double subscription when the same cell becomes current again.
        /// </summary>
        private void OnCurrentCellChanged(object sender, GridViewCurrentCellChangedEventArgs e)
        {
            if (e.OldCell != null)
                e.OldCell.GotFocus -= OnCurrentCellGotFocus;
            if (e.NewCell != null)
            {
                e.NewCell.GotFocus -= OnCurrentCellGotFocus;
                e.NewCell.GotFocus += OnCurrentCellGotFocus;
            }
        }

        /// <summary>
        /// Runs the move command once, then keeps running it while the current cell is disabled or
        /// sits in a read-only column. For example, moving right past two read-only columns
        /// executes MoveRight three times.
        /// </summary>
        private void HandleMove(ICommand moveCommand)
        {
            GridViewCell prevCell = AssociatedObject.CurrentCell;
            moveCommand.Execute(null);
            GridViewCell lastCell = AssociatedObject.CurrentCell;
            while (AssociatedObject.CurrentCell != null && (!AssociatedObject.CurrentCell.IsEnabled || AssociatedObject.CurrentCell.Column.IsReadOnly))
            {
                moveCommand.Execute(null);
                // If the command left the current cell unchanged, the grid edge has been reached.
                // Without this break the loop would never end when all the remaining cells are
                // blocked.
                if (lastCell == AssociatedObject.CurrentCell)
                    break;
                lastCell = AssociatedObject.CurrentCell;
            }

            // remain focus in previous cell, if we couldn't find next accessible cell (only readonly/disabled remain cells)
            if (prevCell != null && (AssociatedObject.CurrentCell == null || !AssociatedObject.CurrentCell.IsEnabled || AssociatedObject.CurrentCell.Column.IsReadOnly))
            {
                // Making the saved cell current again before focusing it keeps the grid's current
                // cell and keyboard focus on the same cell.
                AssociatedObject.CurrentCellInfo = new GridViewCellInfo(prevCell);
                prevCell.Focus();
            }

            // Both commands are queued so that they act after the grid has handled the move.
            // BeginEdit is queued at Input priority, below the default Normal priority of the
            // first call, so selection runs before editing starts.
            Dispatcher.BeginInvoke(new System.Action(() => RadGridViewCommands.SelectCurrentUnit.Execute(null)));
            Dispatcher.BeginInvoke(new System.Action(() => RadGridViewCommands.BeginEdit.Execute(null)), DispatcherPriority.Input);
        }

        private void HandleKeyRight(KeyEventArgs e)
        {
            // Only Enter with no modifiers counts as Right, so Shift+Enter or Ctrl+Enter are left
            // to the grid's own handling.
            if (e.Key == Key.Right || (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                HandleMove(RadGridViewCommands.MoveRight);
                e.Handled = true;
            }
        }

        private void HandleKeyLeft(KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                HandleMove(RadGridViewCommands.MoveLeft);
                e.Handled = true;
            }
        }

        private void HandleKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                HandleMove(RadGridViewCommands.MoveUp);
                // Only Up and Down focus the editor afterwards; Left and Right rely on BeginEdit
                // alone.
                FocusEditTextBox();
                e.Handled = true;
            }
        }

        private void HandleKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                HandleMove(RadGridViewCommands.MoveDown);
                FocusEditTextBox();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Queued at Normal priority, this runs before the Input-priority BeginEdit that HandleMove
        /// queued. The editing element may therefore not exist or not be loaded yet, and in that
        /// case the GotFocus subscription defers the focusing.
        /// </summary>
        private void FocusEditTextBox()
        {
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (AssociatedObject.CurrentCell == null)
                    return;
                var fe = AssociatedObject.CurrentCell.GetEditingElement() as FrameworkElement;
                if (fe != null && fe.IsLoaded)
                    fe.Focus();
                else
                {
                    AssociatedObject.CurrentCell.GotFocus -= OnCurrentCellGotFocus;
                    AssociatedObject.CurrentCell.GotFocus += OnCurrentCellGotFocus;
                }
            }));
        }

        /// <summary>
        /// The focus work is queued at Input priority so that it runs after edit mode has begun. It
        /// does nothing unless the cell is in edit mode. Selecting all text in a TextBox editor
        /// means that typing replaces the value.
        /// </summary>
        private void OnCurrentCellGotFocus(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.CurrentCell == null)
                return;
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (AssociatedObject.CurrentCell.IsInEditMode)
                {
                    var fe = AssociatedObject.CurrentCell.GetEditingElement() as FrameworkElement;
                    if (fe != null)
                    {
                        var tb = fe as System.Windows.Controls.TextBox;
                        if (tb != null)
                            tb.SelectAll();
                        fe.Focus();
                    }
                }
            }), DispatcherPriority.Input);

            // The handler is removed even before the queued work has run, which makes it fire once
            // per subscription.
            AssociatedObject.CurrentCell.GotFocus -= OnCurrentCellGotFocus;
        }
    }
}
