/*
 * Extends the Eyeshot ViewportLayout with a styled view cube, a bindable request source whose
 * Invalidate and ZoomFit events redraw or refit the viewport, and routed Disposing and Disposed
 * events raised around disposal. Changes to RequestSource move the event subscriptions from the
 * old source to the new one. Disposal clears that source, which drops the handlers. Each render
 * turns off planar reflections, silhouettes and shadows before base drawing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using devDept.Eyeshot;


namespace RalroTia.Windows.Controls
{
    /// <summary>
    /// Interaction logic for View3DViewportLayout.xaml
    /// </summary>
    public partial class View3DViewportLayout : ViewportLayout
    {
        /// <summary>
        /// Set on the first Dispose call so any later call returns at once and neither event fires
        /// twice.
        /// </summary>
        bool m_isDisposed;

        /// <summary>
        /// Raised only when Dispose runs with disposing true, before DataContext and RequestSource
        /// are cleared.
        /// </summary>
        public static readonly RoutedEvent DisposingEvent =
       EventManager.RegisterRoutedEvent("Disposing", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(View3DViewportLayout));

        /// <summary>
        /// Raised once, after base.Dispose, for either value of disposing.
        /// </summary>
        public static readonly RoutedEvent DisposedEvent =
          EventManager.RegisterRoutedEvent("Disposed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(View3DViewportLayout));


        /// <summary>
        /// Defaults to null; every change is handled in OnPropertyChanged, which rewires the
        /// source's events.
        /// </summary>
        public static readonly DependencyProperty RequestSourceProperty =
            DependencyProperty.Register(
                "RequestSource",
                typeof(ViewModels.IRequestSource),
                typeof(View3DViewportLayout),
                new PropertyMetadata(null));
        
        
        public View3DViewportLayout()
            : base()
        {
            InitializeComponent();

            GetViewCubeIcon().Lighting = true;

            // Same blue for both brushes; shadeColor1 has alpha 175 of 255 and is partly
            // see-through, shadeColor2 is opaque, and TopColor below uses 125, the most
            // transparent.
            var shadeColor1 = new SolidColorBrush(Color.FromArgb(175, 0, 97, 174));
            var shadeColor2 = new SolidColorBrush(Color.FromArgb(255, 0, 97, 174));


            GetViewCubeIcon().HighlightColor = new SolidColorBrush(Colors.Yellow);
            GetViewCubeIcon().TopColor = new SolidColorBrush(Color.FromArgb(125, 0, 97, 174));
            GetViewCubeIcon().BottomColor = shadeColor1;
            GetViewCubeIcon().LeftColor = shadeColor1;
            GetViewCubeIcon().RightColor = shadeColor1;
            GetViewCubeIcon().FrontColor = shadeColor1;
            GetViewCubeIcon().BackColor = shadeColor1;


            GetViewCubeIcon().FrontRingColor = shadeColor2;
            GetViewCubeIcon().BackRingColor = shadeColor2;
            GetViewCubeIcon().LeftRingColor = shadeColor2;
            GetViewCubeIcon().RightRingColor = shadeColor2;


        }

        public ViewModels.IRequestSource RequestSource
        {
            get { return (ViewModels.IRequestSource)GetValue(RequestSourceProperty); }
            set
            {
                SetValue(RequestSourceProperty, value);
            }
        }


        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Runs the rewiring before base handling so the handlers match the new value.
            if (e.Property == RequestSourceProperty)
            {
                OnRequestSourceChanged(e);
            }

            base.OnPropertyChanged(e);
        }

        protected void OnRequestSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            // Detaching the old source first keeps a replaced source from still redrawing or
            // zooming this view; a null new value only detaches.
            if (e.OldValue != null)
            {
                var oSrc = (ViewModels.IRequestSource)e.OldValue;
                oSrc.Invalidate -= OnInvalidateRequested;
                oSrc.ZoomFit -= OnZoomFitRequested;
            }

            if (e.NewValue != null)
            {
                var nSrc = (ViewModels.IRequestSource)e.NewValue;

                nSrc.Invalidate += OnInvalidateRequested;
                nSrc.ZoomFit += OnZoomFitRequested;

            }
        }

        private void OnInvalidateRequested(object sender, EventArgs e)
        {
            Invalidate();
        }
        private void OnZoomFitRequested(object sender, EventArgs e)
        {
            // Fit requests that arrive before the handle exists are dropped, not queued;
            // Invalidate has no such check.
            if (IsHandleCreated)
            {
                ZoomFit();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by this control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        public override void Dispose(bool disposing)
        {
            if (m_isDisposed == true)
            {
                return;
            }

            if (disposing == true)
            {
                // Fire Disposing events
                fireDisposing();

                // Clearing RequestSource goes through OnRequestSourceChanged, which unsubscribes
                // both handlers from the bound source.
                DataContext = null;

                RequestSource = null;

            }
            // Marked before base.Dispose so a reentrant call during base cleanup returns early.
            m_isDisposed = true;

            base.Dispose(disposing);

            // Fire Disposed Events.
            fireDisposed();
        }

        /// <summary>
        /// Fire the Disposing event.
        /// </summary>
        private void fireDisposing()
        {
            RoutedEventArgs args = new RoutedEventArgs(DisposingEvent);
            RaiseEvent(args);
        }

        /// <summary>
        /// Fire the Disposed event.
        /// </summary>
        private void fireDisposed()
        {
            RoutedEventArgs args = new RoutedEventArgs(DisposedEvent);
            RaiseEvent(args);
        }

        protected override void OnRender(DrawingContext dc)
        {
            // Applied on every render, so any change to these settings made elsewhere is
            // overwritten before drawing.
            Rendered.PlanarReflections = false;
            Rendered.SilhouettesDrawingMode = silhouettesDrawingType.None;
            Rendered.ShadowMode = devDept.Graphics.shadowType.None;
            base.OnRender(dc);
        }
    }
}
