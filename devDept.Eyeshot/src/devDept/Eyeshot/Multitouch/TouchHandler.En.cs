using devDept.Eyeshot.Multitouch.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace devDept.Eyeshot.Multitouch
{
    /// <summary>
    /// Multitouch implementation for wpf.
    /// </summary>
    public class TouchHandler : Handler
    {
        /// <summary>
        /// Win32 message numbers; 0x0401 is one above WM_USER, so it stays clear of system-defined
        /// messages.
        /// </summary>
        private const int WmDeviceChange = 0x0219;
        private const int WmTouch = 0x0240;
        private const uint WmUserDeviceChanged = 0x0401;

        /// <summary>
        /// Touch input goes only to the first layout in this list whose hasFocus is set.
        /// </summary>
        internal List<ViewportLayout> viewportLayouts = new List<ViewportLayout>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TouchHandler"/> class.
        /// </summary>
        /// <param name="hWndWrapper">The wrapper of the window handle.</param>
        public TouchHandler(IHwndWrapper hWndWrapper) : base(hWndWrapper)
        {
        }

        bool disablePalmRejection;
        /// <summary>
        /// Gets or sets whether to decrease sensitivity of multitouch input when contacts are too big.
        /// </summary>
        public bool DisablePalmRejection
        {
            get
            {
                return disablePalmRejection;
            }
            set
            {
                // Skipping an unchanged value avoids registering the touch window again.
                if (disablePalmRejection == value)
                    return;

                disablePalmRejection = value;
                // The touch flags are read only when the window is registered, so a live handle
                // has to be registered again for the change to apply.
                if (DisplayControl.IsHandleCreated)
                {
                    UnregisterTouchWindow(ControlHandle);
                    SetHWndTouchInfo();
                }
            }
        }

        /// <inheritdoc/>
        protected override bool SetHWndTouchInfo()
        {
            var flag = NativeTouchMethods.TouchWindowFlags.None;
            if (disablePalmRejection)
                flag |= NativeTouchMethods.TouchWindowFlags.DisablePalmRejection;
            return NativeTouchMethods.RegisterTouchWindow(ControlHandle, flag);
        }

        /// <param name="hWnd">The handle of the window.</param>
        /// <param name="wparam">Dependent on message parameter.</param>
        /// <param name="lparam">Dependent on message parameter.</param>
        /// <inheritdoc/>
        [CLSCompliant(false)]
        protected override UInt32 WindowProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            switch (msg)
            {
                case WmDeviceChange:
                    // Posting defers the handling to the message queue instead of running it
                    // inside the device-change notification.
                    PostMessage(hWnd, WmUserDeviceChanged, IntPtr.Zero, IntPtr.Zero);
                    return 1;
                case WmTouch:
                    ViewportLayout vpl = null;
                    foreach (var viewportLayout in viewportLayouts)
                    {
                        if (viewportLayout.hasFocus)
                        {
                            vpl = viewportLayout;
                            break;
                        }
                    }

                    // With no focused layout, 0 is returned and the message counts as unhandled.
                    if (vpl == null)
                        return 0;

                    // The loop must run to its end or be disposed, since only then does the
                    // iterator's finally close the touch input handle.
                    foreach (var e in HandleTouchMessage(hWnd, msg, wparam, lparam, DpiX, DpiY))
                    {
                        vpl.viewportLayout_Touch(e);
                    }
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Extract values from Win32 message.
        /// </summary>
        /// <param name="hWnd">The handle of the window.</param>
        /// <param name="wparam">Dependent on message parameter.</param>
        /// <param name="lparam">Dependent on message parameter.</param>
        /// <param name="dpiX">Horizontal dpi.</param>
        /// <param name="dpiY">Vertical dpi.</param>
        /// <returns>Enumerable collection of <see cref="TouchEventArgs"/>.</returns>
        private IEnumerable<TouchEventArgs> HandleTouchMessage(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam, float dpiX, float dpiY)
        {
            // more than one touch point possible in one message
            int numInputs = NativeTouchMethods.UnpackLowWord(wparam.ToInt32());
            var inputs = new TOUCHINPUT[numInputs];

            // Nothing in this iterator runs until enumeration starts. The finally closes the
            // handle once, whether reading fails, all inputs are yielded or the caller stops
            // early.
            try
            {
                // points gets allocated unmanaged, so pass handle here
                if (!NativeTouchMethods.GetTouchInputInfo(lparam, numInputs, inputs, Marshal.SizeOf(inputs[0])))
                    throw new Exception("Could not get touch input info");

                for (int i = 0; i < numInputs; ++i)
                {
                    var tea = new TouchEventArgs(DisplayControl, dpiX, dpiY, ref inputs[i]);
                    yield return tea;
                }
            }
            finally
            {
                NativeTouchMethods.CloseTouchInputHandle(lparam);
            }
        }

        [DllImport("user32.dll")]
        private static extern Boolean PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern Boolean UnregisterTouchWindow(IntPtr hWnd);
    }

}
