// Stand-in for Telerik UI for WPF (third party that can't be had): RadGridView, its cells, columns and
// commands, as far as RalroTia.Windows's GridViewNavigationBehavior calls them.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A column of a grid; the behaviour skips the cells of read-only ones.
    /// </summary>
    public class GridViewColumn : FrameworkContentElement
    {
        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// Names a cell to make current.
    /// </summary>
    public class GridViewCellInfo
    {
        public GridViewCellInfo(GridViewCell cell)
        {
            Cell = cell;
        }

        public GridViewCell Cell { get; }
    }

    /// <summary>
    /// The grid's commands. They are routed commands on the keyboard-focused element; the stand-in
    /// grid has no bindings for them, so executing one leaves the current cell where it is.
    /// </summary>
    public static class RadGridViewCommands
    {
        public static ICommand MoveLeft { get; } = new RoutedUICommand("Move left", "MoveLeft", typeof(RadGridViewCommands));
        public static ICommand MoveRight { get; } = new RoutedUICommand("Move right", "MoveRight", typeof(RadGridViewCommands));
        public static ICommand MoveUp { get; } = new RoutedUICommand("Move up", "MoveUp", typeof(RadGridViewCommands));
        public static ICommand MoveDown { get; } = new RoutedUICommand("Move down", "MoveDown", typeof(RadGridViewCommands));
        public static ICommand SelectCurrentUnit { get; } = new RoutedUICommand("Select current unit", "SelectCurrentUnit", typeof(RadGridViewCommands));
        public static ICommand BeginEdit { get; } = new RoutedUICommand("Begin edit", "BeginEdit", typeof(RadGridViewCommands));
    }

    /// <summary>
    /// The data grid. The stand-in builds no rows or cells of its own; it keeps the current cell
    /// and reports its changes.
    /// </summary>
    public class RadGridView : GridViewDataControl
    {
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// One cell: its column and, while it is edited, its editor.
    /// </summary>
    public class GridViewCell : ContentControl
    {
        public GridViewColumn Column { get; set; }

        public bool IsInEditMode { get; set; }

        /// <summary>
        /// The editor while the cell is edited, else null.
        /// </summary>
        public UIElement EditingElement { get; set; }

        public UIElement GetEditingElement()
        {
            return IsInEditMode ? EditingElement : null;
        }
    }

    public class GridViewCurrentCellChangedEventArgs : EventArgs
    {
        public GridViewCurrentCellChangedEventArgs(GridViewCell oldCell, GridViewCell newCell)
        {
            OldCell = oldCell;
            NewCell = newCell;
        }

        public GridViewCell OldCell { get; }

        public GridViewCell NewCell { get; }
    }

    /// <summary>
    /// A data control with a current cell: setting CurrentCellInfo makes its cell current and
    /// raises CurrentCellChanged.
    /// </summary>
    public class GridViewDataControl : DataControl
    {
        private GridViewCell m_currentCell;

        public event EventHandler<GridViewCurrentCellChangedEventArgs> CurrentCellChanged;

        public GridViewCell CurrentCell => m_currentCell;

        public GridViewCellInfo CurrentCellInfo
        {
            get { return m_currentCell == null ? null : new GridViewCellInfo(m_currentCell); }
            set
            {
                var newCell = value?.Cell;
                if (newCell == m_currentCell)
                {
                    return;
                }
                var oldCell = m_currentCell;
                m_currentCell = newCell;
                CurrentCellChanged?.Invoke(this, new GridViewCurrentCellChangedEventArgs(oldCell, newCell));
            }
        }
    }
}
