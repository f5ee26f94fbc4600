/*
 * Hosts one viewport in the ViewPortPlaceHolder panel and swaps in a fresh one whenever the
 * current viewport raises Disposing. Each assignment to Viewport runs OnViewportChanged, which
 * takes the old viewport out of the panel and unhooks it, then binds, inserts and hooks the new
 * one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalroTia.Windows.Controls
{
    /// <summary>
    /// Interaction logic for Graphic3DView.xaml
    /// </summary>
    public partial class Graphic3DView : UserControl
    {
        public static readonly DependencyProperty ViewportProperty = DependencyProperty.Register("Viewport", typeof(View3DViewportLayout), typeof(Graphic3DView), new PropertyMetadata(null));

        public Graphic3DView() : base()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because assigning Viewport inserts into
            // ViewPortPlaceHolder, which the XAML creates.
            Viewport = new View3DViewportLayout();
        }

        internal RalroTia.Graphic3D.Controller.Graphic3DController Controller { get; set; }

        public View3DViewportLayout Viewport
        {
            get
            {
                return (View3DViewportLayout)GetValue(ViewportProperty);
            }
            set
            {
                SetValue(ViewportProperty, value);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == ViewportProperty)
            {
                OnViewportChanged((View3DViewportLayout)e.OldValue, (View3DViewportLayout)e.NewValue);
            }

            base.OnPropertyChanged(e);
        }

        private void OnViewportChanged(View3DViewportLayout oldValue, View3DViewportLayout newValue)
        {
            if (oldValue != null)
            {
                ViewPortPlaceHolder.Children.Remove(oldValue);
                oldValue.RemoveHandler(View3DViewportLayout.DisposingEvent, new RoutedEventHandler(OnViewportDisposing));
            }

            if (newValue != null)
            {
                // A Binding with no path or source yields the DataContext itself, so the
                // viewport's RequestSource follows the data context it inherits inside the panel.
                newValue.SetBinding(View3DViewportLayout.RequestSourceProperty, new System.Windows.Data.Binding());
                ViewPortPlaceHolder.Children.Add(newValue);
                Viewport.AddHandler(View3DViewportLayout.DisposingEvent, new RoutedEventHandler(OnViewportDisposing));
            }
        }

        private void OnViewportDisposing(object sender, RoutedEventArgs e)
        {
            // With no main window, no replacement viewport is made.
            if (System.Windows.Application.Current.MainWindow == null)
            {
                return;
            }

            // Re-enters OnViewportChanged, which removes the disposing viewport and its handler.
            Viewport = new View3DViewportLayout();

            // Deferred through the dispatcher so the zoom runs after this handler returns and the
            // new viewport is in the panel. Any failure is ignored.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (Application.Current.MainWindow != null)
                {
                    try
                    {
                        Viewport.ZoomFit();
                    }
                    catch { }
                }

            }));
        }
    }
}
