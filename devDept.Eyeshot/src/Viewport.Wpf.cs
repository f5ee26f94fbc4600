/*
 * Adds a control size to the base render parameters, stored through SetSize and read back
 * unchanged through GetSize.
 */
using System.Drawing;

#region RenderParams

internal sealed class ViewportRenderParams : devDept.Eyeshot.RenderParams {
    /// <summary>
    /// Stays the default 0 by 0 size until SetSize is first called.
    /// </summary>
    private System.Drawing.Size controlSize;

    /// <summary>
    /// Constructor
    /// </summary>
    public ViewportRenderParams(devDept.Eyeshot.ViewportLayout viewports, devDept.Eyeshot.Viewport viewport) : base(viewports, viewport) {
    }
    public System.Drawing.Size GetSize() {
        return controlSize;
    }
    public void SetSize(System.Drawing.Size val) {
        controlSize = val;
    }
}

#endregion
