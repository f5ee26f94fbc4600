using System.Windows.Input;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    /// <summary>
    /// RoutedUICommands for ToolBar.
    /// 1) ToolBarCommands.NewComponent
    /// 2) ToolBarCommands.NewPosition
    /// 3) ToolBarCommands.Delete
    /// 4) ToolBarCommands.Cut
    /// 5) ToolBarCommands.Copy
    /// 6) ToolBarCommands.Insert
    /// 7) ToolBarCommands.Edit
    /// 8) ToolBarCommands.FindNext
    /// 9) ToolBarCommands.FindPrevious
    /// </summary>
    public static class ToolBarCommands
    {
        static ToolBarCommands()
        {
            // The text argument equals the name, so any UI that shows the command text shows these
            // bare names.
            NewComponent = new RoutedUICommand("NewComponent", "NewComponent", typeof(ToolBarCommands));
            Delete = new RoutedUICommand("Delete", "Delete", typeof(ToolBarCommands));
            Cut = new RoutedUICommand("Cut", "Cut", typeof(ToolBarCommands));
            Copy = new RoutedUICommand("Copy", "Copy", typeof(ToolBarCommands));
            Insert = new RoutedUICommand("Insert", "Insert", typeof(ToolBarCommands));
            Edit = new RoutedUICommand("Edit", "Edit", typeof(ToolBarCommands));
            // F2 runs Edit only when a CommandBinding for Edit is on the route from the focused
            // element.
            Edit.InputGestures.Add(new KeyGesture(Key.F2));
            FindNext = new RoutedUICommand("FindNext", "FindNext", typeof(ToolBarCommands));
            FindPrevious = new RoutedUICommand("FindPrevious", "FindPrevious", typeof(ToolBarCommands));
        }

        public static readonly RoutedUICommand NewComponent;
        /// <summary>
        /// Not created in the static constructor: the program's Project Explorer pane view model
        /// assigns it, a copy of the current position (the "new calculation" button).
        /// </summary>
        public static ICommand NewPosition
        {
            get;
            set;
        }
        public static readonly RoutedUICommand Delete;
        public static readonly RoutedUICommand Cut;
        public static readonly RoutedUICommand Copy;
        public static readonly RoutedUICommand Insert;
        public static readonly RoutedUICommand Edit;
        public static readonly RoutedUICommand FindNext;
        public static readonly RoutedUICommand FindPrevious;
    }
}
