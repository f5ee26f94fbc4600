using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    /// <summary>
    /// Labelled input with a typed header and content: the same pair as <see cref="InputViewModel"/>,
    /// which stores them and raises the change events, so views bind to either alike.
    /// </summary>
    public class InputViewModel<THeader, TContent> : InputViewModel, IContentViewModel<TContent>
    {
        public new TContent Content
        {
            get { return (TContent)base.Content; }
            set { base.Content = value; }
        }

        public new THeader Header
        {
            get { return (THeader)base.Header; }
            set { base.Header = value; }
        }
    }
}
