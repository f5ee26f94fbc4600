namespace RalroTia.Windows.ViewModels.DockPanels
{
    /// <summary>
    /// Names of the dock containers of the main window. A pane's Tag names the container the
    /// docking service puts it in.
    /// </summary>
    public static class DockContainerTags
    {
        public const string View = "View";
        public const string Info = "Info";
        public const string Result = "Result";
        public const string Input = "Input";
        public const string ProjectExplorer = "ProjectExplorer";
    }
}
