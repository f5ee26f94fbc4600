/*
 * Implements part of the viewport layout control: off-screen scene rendering, resize and focus
 * handling, hover cleanup on mouse leave, scene persistence, text extrusion and designer property
 * plumbing. Rendering runs from UpdateDesignModeScene into RenderBackBuffer. That method refreshes
 * each viewport, recompiles UI elements when any of them changed, and then draws through
 * RenderSceneLayer into a locked 32-bit bitmap. Saving and loading write and read seven objects in
 * one fixed sequence (blocks, materials, entities, layers, groups, text styles, line types), so
 * writer and reader must change together. Most graphics members check renderContext for null
 * before touching it and make it current before issuing drawing work.
 */
namespace devDept.Eyeshot
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Input;
    using System.Windows.Media;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;
    using devDept.Graphics;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;

    public partial class ViewportLayout : ViewportLayoutBase
    {
        /// <summary>
        /// Builds a closed outline from four quarter-circle arcs joined by edges; each arc lies in
        /// a square of side 2*radius sitting in one corner of bounds. For example, bounds
        /// (0,0,100,50) with radius 10 gives 20x20 arc squares at (0,0), (80,0), (80,30) and
        /// (0,30). With start angles 180, 270, 0 and 90 and a 90-degree sweep each, the corners are
        /// visited top-left, top-right, bottom-right, bottom-left, which is clockwise on screen.
        /// </summary>
        private GraphicsPath CreateRoundedRectPath(System.Drawing.Rectangle bounds, int radius)
        {
            //variabile
            GraphicsPath path = new GraphicsPath();
            //codice
            path.AddArc(bounds.X, bounds.Y, radius * 2, radius * 2, 180.0f, 90);
            path.AddLine(bounds.X + radius, bounds.Y, bounds.Right - radius * 2, bounds.Y);
            path.AddArc(bounds.X + bounds.Width - radius * 2, bounds.Y, radius * 2, radius * 2, 270.0f, 90);
            path.AddLine(bounds.Right, bounds.Y + radius * 2, bounds.Right, bounds.Y + bounds.Height - radius * 2);
            path.AddArc(bounds.X + bounds.Width - radius * 2, bounds.Y + bounds.Height - radius * 2, radius * 2, radius * 2, 0f, 90);
            path.AddLine(bounds.Right - radius * 2, bounds.Bottom, bounds.X + radius * 2, bounds.Bottom);
            path.AddArc(bounds.X, bounds.Bottom - radius * 2, radius * 2, radius * 2, 90f, 90f);
            path.AddLine(bounds.X, bounds.Bottom - radius * 2, bounds.X, bounds.Y + radius * 2);
            // Closing the figure joins the last edge back to the first arc, so the path can be
            // filled as one region.
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Traces an outline from the top-left corner along a fixed 80-pixel tab on the top edge
        /// and down 20 pixels. It then runs down the right side, across the bottom and back up the
        /// left side.
        /// </summary>
        private GraphicsPath CreateNotchedRectPath(System.Drawing.Rectangle bounds, int radius)
        {
            int notchWidth = 80;
            int notchHeight = 20;
            GraphicsPath path = new GraphicsPath();
            path.AddLine(bounds.X, bounds.Y, bounds.X + notchWidth, bounds.Y);
            path.AddLine(bounds.X + notchWidth, bounds.Y, bounds.X + notchWidth, bounds.Y + notchHeight);
            // Within one figure, GraphicsPath joins each new line to the end of the previous one.
            // The step from the tab's lower corner across to the right edge at notch height is
            // therefore drawn implicitly.
            path.AddLine(bounds.Right, bounds.Y + notchHeight, bounds.Right, bounds.Y + bounds.Height);
            path.AddLine(bounds.Right, bounds.Bottom, bounds.X, bounds.Bottom);
            path.AddLine(bounds.X, bounds.Bottom, bounds.X, bounds.Y);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are kept only where the
        /// WINFORMS symbol is defined at the call site.
        /// </summary>
        [Conditional("WINFORMS")]
        public void UpdateDesignModeScene()
        {
            // A nested call made while an update is already running, for example from one of the
            // pre- or post-render callbacks, returns at once, so only the outermost call renders.
            if (this.isUpdatingDesignScene)
                return;
            if (this.designTimeDisabled)
                return;
            // The flag is set before the optional pre-render callback runs and cleared after the
            // post-render callback, so it covers both callbacks and the render between them.
            this.isUpdatingDesignScene = true;
            if (this.designTimePreRender != null)
                this.designTimePreRender();
            this.RenderBackBuffer();
            if (this.designTimePostRender != null)
                this.designTimePostRender();
            this.isUpdatingDesignScene = false;
        }

        /// <summary>
        /// Returns false without drawing while the control is initializing, has no render context,
        /// or has a zero lvu() or lvv() value. Otherwise it updates every viewport, draws the scene
        /// into a new frameBitmap and returns true.
        /// </summary>
        internal bool RenderBackBuffer()
        {
            if (this.isInitializing || this.renderContext == null)
                return false;
            this.Entities.jhc(this.Viewports.Count);
            this.renderContext.MakeCurrent();
            bool uiChanged = false;
            // The |= operator evaluates both sides, so every viewport is still visited after one
            // reports a change, and a single change is enough to recompile the UI elements.
            for (int i = 0; i < this.Viewports.Count; i++)
            {
                Viewport viewport = this.Viewports[i];
                viewport.lih(this.lvu(), this.renderContext, true);
                uiChanged |= viewport.lkc();
            }
            // The object manipulator's result feeds the same flag, so a change there alone also
            // triggers the recompile.
            uiChanged |= this.ObjectManipulator.__n95d53ac55be24dd98e5b355f();
            if (uiChanged)
                this.CompileUserInterfaceElements();
            // The entity bounding box is refreshed only when at least one viewport exists.
            if (this.Viewports.Count > 0)
                this.EntityCollection.UpdateBoundingBox();
            int width = this.lvv();
            int height = this.lvu();
            // This check comes after the viewport and UI updates, so those still run for a
            // zero-sized control; only the bitmap work is skipped, because a Bitmap cannot be
            // created with a zero dimension.
            if (this.lvu() == 0 || this.lvv() == 0)
                return false;
            // The previous frame bitmap is disposed before being replaced, so its GDI+ memory is
            // released on every render rather than left for collection.
            if (this.frameBitmap != null) this.frameBitmap.Dispose();
            this.frameBitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
            this.hasFocus = true;
            // The bits are locked write-only in the bitmap's own 32bppArgb format, which matches
            // the Bpp of 4 passed to the renderer below.
            System.Drawing.Imaging.BitmapData bitmapData = this.frameBitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, this.frameBitmap.PixelFormat);
            this.RenderSceneLayer(new DrawSceneParams()
            {
                DrawScale = 1f,
                LineWeightFactor = 1f,
                DrawOverlay = true,
                mig = true,
                mif = false,
                Entities = this.EntityCollection,
                RenderContext = this.renderContext,
                Bpp = 4,
            }, 0, 0, width, height, bitmapData, null, ExecuteDrawScene);
            // The bitmap must be unlocked before any GDI+ operation on it, such as the RotateFlip
            // that follows.
            frameBitmap.UnlockBits(bitmapData);
            // Rotate180FlipX is equivalent to a pure vertical flip, so this reverses the row order
            // of the captured image without mirroring it left to right.
            this.frameBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            return true;
        }

        /// <summary>
        /// Draws the scene either into the given texture or into the locked bitmap. With no
        /// texture, the byte stride is converted to pixels by dividing by Bpp: a 1920-pixel-wide
        /// 32-bit bitmap has a Stride of 7680, giving 1920. With a texture, the texture becomes the
        /// target and stride stays 0.
        /// </summary>
        internal void RenderSceneLayer(DrawSceneParams sceneParams, int x, int y, int width, int height, System.Drawing.Imaging.BitmapData bitmapData, TextureBase texture, RenderContextBase.drawSceneFuncDelegate drawFunc)
        {
            Viewport viewport = sceneParams.Viewport;
            int stride = 0;
            TextureBase target = null;
            if (texture == null)
                stride = bitmapData.Stride / sceneParams.Bpp;
            else
                target = texture;
            System.Drawing.Point savedLocation = default(System.Drawing.Point);
            // When a viewport is given, it is moved so its bottom edge meets the bottom of the
            // lvu() extent; with lvu() of 600 and a viewport height of 300, the location becomes
            // (0,300). The original location is restored after drawing.
            if (viewport != null)
            {
                savedLocation = viewport.Location;
                viewport.Location = new System.Drawing.Point(0, this.lvu() - viewport.Size.Height);
                sceneParams.mix();
            }
            this.renderContext.DrawOnTextureOrBitmap(target, null, bitmapData, stride, this.IsAntiAliasingAvailable, this.AskForAntiAliasing, this.controlData.RealAntialiasingSamples, width, height, drawFunc, sceneParams, sceneParams.Bpp, false);
            if (viewport != null)
                viewport.Location = savedLocation;
        }

        /// <summary>
        /// Scales the image uniformly by the larger of the two ratios, so it covers the whole area,
        /// and centers it; the longer dimension spills past both edges equally. For an 800x600 area
        /// and a 400x400 image, scaleX is 2 and scaleY is 1.5, so scale is 2 and the image is drawn
        /// at 800x800 from (0,-100).
        /// </summary>
        internal void DrawImageFitted(int width, int height, System.Drawing.Graphics graphics, Image image)
        {
            float scale;
            float imageWidth = image.Width;
            float imageHeight = image.Height;
            int centerX = width / 2;
            int centerY = height / 2;
            float scaleX = width / imageWidth;
            float scaleY = height / imageHeight;
            scale = Math.Max(scaleX, scaleY);
            graphics.DrawImage(image, centerX - imageWidth / 2.0f * scale, centerY - imageHeight / 2.0f * scale, imageWidth * scale, imageHeight * scale);
        }
        /// <summary>
        /// Does nothing without a render context; otherwise it calls lwl and then resizes the
        /// capture surfaces, which repeats its own size check.
        /// </summary>
        private void RefreshRenderSurfaces()
        {
            if (this.renderContext == null)
                return;
            this.lwl();
            this.ResizeCaptureSurfaces();
        }
        private static void ValidateFlagPair(bool first, bool second)
        {
            if (second)
            {
                if (!first)
                { 
                }
            }
            else if (!first)
            { 
            }
        }
        /// <summary>
        /// Fills three texture slots in a fixed order: 0 holds the title at 20pt, 1 the subtitle
        /// and 2 the footer, both at 10pt. Each text is rendered white on transparent, aligned
        /// bottom-left and flipped vertically before upload. Each source image is disposed in a
        /// finally block once its texture has been created.
        /// </summary>
        private void CreateLabelTextures()
        {
            // The context is made current first, so the textures are created in this control's
            // render context.
            this.renderContext.MakeCurrent();
            this.labelTextures = new TextureBase[3];
            Font titleFont = new Font(LocalizedStrings.ddq(-478861561), 20f);
            Font textFont = new Font(LocalizedStrings.ddq(-478861561), 10f);
            Image titleImage = this.GetTextImage(this.titleText, titleFont, System.Drawing.Color.White, System.Drawing.Color.Transparent, System.Drawing.ContentAlignment.BottomLeft, RotateFlipType.Rotate180FlipX, true);
            try
            {
                this.labelTextures[0] = this.renderContext.CreateTexture2D(titleImage);
            }
            finally
            {
                if (titleImage != null)
                    ((IDisposable)(titleImage)).Dispose();
            }
            Image subtitleImage = this.GetTextImage(this.subtitleText, textFont, System.Drawing.Color.White, System.Drawing.Color.Transparent, System.Drawing.ContentAlignment.BottomLeft, RotateFlipType.Rotate180FlipX, true);
            try
            {
                this.labelTextures[1] = this.renderContext.CreateTexture2D(subtitleImage);
            }
            finally
            {
                if (subtitleImage != null)
                    ((IDisposable)(subtitleImage)).Dispose();
            }
            Image footerImage = this.GetTextImage(this.footerText, textFont, System.Drawing.Color.White, System.Drawing.Color.Transparent, System.Drawing.ContentAlignment.BottomLeft, RotateFlipType.Rotate180FlipX, true);
            try
            {
                this.labelTextures[2] = this.renderContext.CreateTexture2D(footerImage);
            }
            finally
            {
                if (footerImage != null)
                    ((IDisposable)(footerImage)).Dispose();
            }
            // Only the two fonts remain to release here, because each intermediate image was
            // already disposed in its finally block.
            titleFont.Dispose();
            textFont.Dispose();
        }
        protected override void OnResize(EventArgs e)
        {
            // When lwf reports the resize as handled, the method returns before base.OnResize, so
            // the Resize event is not raised for that call.
            bool handled = this.lwf();
            if (handled)
                return;
            if (this.renderContext != null)
            {
                this.renderContext.MakeCurrent();
                // The render context is resized to the new control size before the viewports are
                // recalculated.
                this.renderContext.Resize(this.Size);
            }
            // ResizeViewports compares against lastSize, which is only updated further down. The
            // zoom ratio therefore uses the previous stored height.
            this.ResizeViewports();
            // Sizes of 2 or less on either axis skip the per-viewport update, and lastSize is left
            // unchanged.
            if (this.lvv() > 2 && this.lvu() > 2 && this.viewportList != null)
            {
                for (int i = 0; i < this.Viewports.Count; i++)
                {
                    Viewport viewport = this.Viewports[i];
                    viewport.lih(this.lvu(), this.renderContext, false);
                    if (this.renderContext != null)
                        viewport.CompileBackground();
                }
                this.RefreshRenderSurfaces();
                // lastSize is stored only after a usable size, so the next zoom ratio is measured
                // against the last height larger than 2.
                this.lastSize = this.Size;
            }
            if (this.Viewports != null && this.Viewports.Count != 0)
                this.UpdateViewportsSizeAndLocation();
            // The effective condition is a render context that exists while the control is neither
            // in design mode nor loaded; only then is a full redraw started and needsRepaint set.
            if (!(this.IsDesignMode() || this.isLoaded) || this.renderContext == null)
            {
                if (this.renderContext != null)
                {
                    this.BeginFullRedraw();
                    this.needsRepaint = true;
                }
            }
            // An immediate paint and buffer swap happen only when doRender is set and both
            // dimensions are larger than 2.
            if (this.renderContext != null && this.lvv() > 2 && this.lvu() > 2 && this.doRender)
            {
                this.PaintBackBuffer();
                this.SwapBuffers();
            }
            base.OnResize(e);
        }

        /// <summary>
        /// Runs only where the WPF symbol is defined. It builds an opacity mask from the union of
        /// every viewport's outline, using the border corner radius, so only the viewport areas are
        /// shown. The brush color matters only through its alpha, which is opaque.
        /// </summary>
        [Conditional("WPF")]
        protected void ApplyOpacityMask()
        {
            DrawingBrush maskBrush = new DrawingBrush();
            GeometryDrawing drawing = new GeometryDrawing();
            GeometryGroup group = new GeometryGroup();
            for (int i = 0; i < this.Viewports.Count; i++)
            {
                PathGeometry path = new PathGeometry();
                PathGeometry viewportGeometry = this.Viewports[i].lip(this.borderSettings.CornerRadius);
                // A viewport without geometry still adds an empty path to the group, so the group
                // keeps one child per viewport.
                if (viewportGeometry != null)
                    path.AddGeometry(viewportGeometry);
                group.Children.Add(path);
            }
            drawing.Geometry = group;
            drawing.Brush = System.Windows.Media.Brushes.Blue;
            maskBrush.Drawing = drawing;
            // Pixel snapping and aliased edges keep the mask boundaries hard-edged instead of
            // partially transparent.
            this.SnapsToDevicePixels = true;
            this.VisualEdgeMode = EdgeMode.Aliased;
            this.OpacityMask = maskBrush;
        }

        /// <summary>
        /// Needs a render context and both dimensions positive; the surfaces are sized to the
        /// control and to the current antialiasing setting.
        /// </summary>
        private void ResizeCaptureSurfaces()
        {
            if (this.renderContext == null)
                return;
            if (this.lvv() <= 0 || this.lvu() <= 0)
                return;
            this.renderContext.ResizeSurfacesForCapture(this.Size, this.controlData.IsAntiAliasingEnabled());
        }

        /// <summary>
        /// The value is stored without validation. Layout is recomputed only when more than one
        /// viewport exists, since a single viewport has no gap to apply.
        /// </summary>
        [Category("ViewportLayout - Viewports"), DescriptionAttribute("Gap between Viewports in pixels.")]
        public int ViewportsGap
        {
            get
            {
                return this.viewportsGapPixels;
            }
            set
            {
                this.viewportsGapPixels = value;
                if (this.Viewports.Count > 1)
                {
                    this.UpdateViewportsSizeAndLocation();
                    this.UpdateViewportLayout();
                }
            }
        }
        private bool IsDefaultViewportsGap()
        {
            return 4 != this.ViewportsGap;
        }
        private void ResetViewportsGap()
        {
            // 4 pixels is the value the reset restores.
            this.ViewportsGap = 4;
        }

        /// <summary>
        /// Multiplies each camera's zoom by the ratio of lvu() to the stored lastSize height. For a
        /// stored height of 400 and a new value of 600, the ratio is 1.5 and a ZoomFactor of 2
        /// becomes 3. Viewports whose smaller side is 2 or less are left unchanged.
        /// </summary>
        protected void ResizeViewports()
        {
            if (Math.Min(this.lvv(), this.lvu()) <= 2 || this.viewportList == null)
                return;
            float zoomRatio = (float)this.lvu() / this.lastSize.Height;
            foreach (Viewport viewport in this.Viewports)
            {
                if (Math.Min(viewport.Size.Width, viewport.Size.Height) > 2)
                    viewport.Camera.ZoomFactor *= zoomRatio;
            }
        }
        /// <summary>
        /// A null viewport refreshes every viewport; otherwise only the given one is refreshed.
        /// </summary>
        private void UpdateViewportToolBars(Viewport viewport)
        {
            // Nothing is done while the layout holds no viewports.
            if (this.viewportList.Count == 0)
                return;
            if (viewport == null)
            {
                foreach (Viewport current in this.Viewports)
                    this.UpdateViewportToolsAndProgress(current);
            }
            else
                this.UpdateViewportToolsAndProgress(viewport);
        }
        /// <summary>
        /// Refreshes every toolbar of the viewport. The progress bar is refreshed only when the
        /// viewport at its ViewportIndex is this same instance.
        /// </summary>
        private void UpdateViewportToolsAndProgress(Viewport viewport)
        {
            foreach (ToolBar toolBar in viewport.ToolBars)
                toolBar.__n4ffa483c0eb5abba9d6b32c7(this, viewport);
            if (this.Viewports[this.progressBarControl.ViewportIndex] == viewport)
                this.progressBarControl.__n4ffa483c0eb5abba9d6b32c7(this, viewport);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Clearing the focus flag and invalidating makes the next paint reflect the unfocused
            // state.
            this.hasFocus = false;
            this.Invalidate();
            mkd.drm();
            mke.fkq();
            base.OnLostFocus(e);
        }
        /// <summary>
        /// Clears hover state that a departing pointer leaves behind: the view cube highlight,
        /// entered toolbar buttons and the progress bar's cancel button. It then repaints once, and
        /// only when something changed and no redraw is already pending, to avoid a double paint.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            bool needsRedraw = false;
            if (this.Viewports.Count > 0)
            {
                ViewCubeIcon viewCube = this.GetViewCubeIcon();
                if (viewCube != null && viewCube.Visible && viewCube.PickedEntity != null)
                {
                    viewCube.PickedEntity = null;
                    needsRedraw = true;
                }
                foreach (ToolBar toolBar in this.GetToolBars())
                {
                    if (toolBar.Visible)
                    {
                        foreach (ToolBarButton button in toolBar.Buttons)
                        {
                            if (button.kpr() == ToolBarButton.ButtonState.Entered)
                            {
                                button.kpk(ToolBarButton.ButtonState.Normal);
                                needsRedraw = true;
                            }
                        }
                    }
                }
                // The cancel button is reset only while the progress bar reports kjl() and the
                // button is visible.
                if (this.ProgressBar.kjl() && this.ProgressBar.CancelButton.Visible)
                    if (this.progressBarControl.CancelButton.kpr() == ToolBarButton.ButtonState.Entered)
                    {
                        this.progressBarControl.CancelButton.kpk(ToolBarButton.ButtonState.Normal);
                        needsRedraw = true;
                    }
            }
            // In magnifying-glass mode a redraw is always requested after jyf(true).
            if (this.ActionMode == actionType.MagnifyingGlass)
            {
                MagnifyingGlass.jyf(true);
                needsRedraw = true;
            }
            if (needsRedraw && !this.RedrawRequested)
            {
                this.PaintBackBuffer();
                this.SwapBuffers();
            }
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }
        protected override void OnGotFocus(EventArgs e)
        {
            // The focus flag is set before RefreshScene so the refreshed scene draws in the
            // focused state.
            this.hasFocus = true;
            this.RefreshScene();
            base.OnGotFocus(e);
        }
        /// <summary>
        /// Reorders two opposite corners so the first holds the minimum X and Y and the second the
        /// maximum. For example, (10,50) and (30,20) become (10,20) and (30,50).
        /// </summary>
        internal static void NormalizePointBounds(ref System.Drawing.Point topLeft, ref System.Drawing.Point bottomRight)
        {
            int minX = Math.Min(topLeft.X, bottomRight.X);
            int minY = Math.Min(topLeft.Y, bottomRight.Y);
            int maxX = Math.Max(topLeft.X, bottomRight.X);
            int maxY = Math.Max(topLeft.Y, bottomRight.Y);
            topLeft.X = minX;
            topLeft.Y = minY;
            bottomRight.X = maxX;
            bottomRight.Y = maxY;
        }

        protected void FireProgressChanged(ProgressChangedEventArgs e)
        {
            // The event is raised only when at least one handler is attached.
            if (this.progressChangedHandler != null)
                this.progressChangedHandler(this, e);
        }

        /// <summary>
        /// Writes the seven scene objects with BinaryFormatter in the same sequence OpenFile reads
        /// them. Any exception is wrapped in an EyeshotException whose message is a localized
        /// prefix followed by the inner exception text.
        /// </summary>
        [Obsolete("This method is deprecated.")]
        public virtual void SaveFile(string fileName)
        {
            this.ActionMode = actionType.None;
            Stream stream = null;
            Cursor previousCursor = this.lvd(cursorType.Wait);
            try
            {
                System.IO.FileInfo info = new System.IO.FileInfo(fileName);
                stream = info.OpenWrite();
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, blocks);
                formatter.Serialize(stream, materials);
                formatter.Serialize(stream, EntityCollection);
                formatter.Serialize(stream, layers);
                formatter.Serialize(stream, entityGroups);
                formatter.Serialize(stream, textStyles);
                formatter.Serialize(stream, lineTypes);
                stream.Close();
            }
            catch (Exception ex)
            {
                throw new EyeshotException(LocalizedStrings.ddq(-478881174) + ex);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            this.Cursor = previousCursor;
        }

        /// <summary>
        /// Clears blocks, materials and entities, then deserializes the seven objects in the
        /// sequence SaveFile wrote them, casting each to its expected type. A type mismatch or a
        /// short stream therefore throws and is wrapped.
        /// </summary>
        [Obsolete("This method is deprecated.")]
        public virtual void OpenFile(string fileName)
        {
            this.ActionMode = actionType.None;
            this.blocks.Clear();
            this.materials.Clear();
            this.EntityCollection.Clear();
            Stream stream = null;
            Cursor previousCursor = this.lvd(cursorType.Wait);
            try
            {
                System.IO.FileInfo info = new System.IO.FileInfo(fileName);
                stream = info.OpenRead();
                BinaryFormatter formatter = new BinaryFormatter();
                this.blocks = (BlockDictionary)formatter.Deserialize(stream);
                this.materials = (MaterialDictionary)formatter.Deserialize(stream);
                this.EntityCollection = (EntityList)formatter.Deserialize(stream);
                this.layers = (LayerList)formatter.Deserialize(stream);
                this.entityGroups = (List<List<int>>)formatter.Deserialize(stream);
                this.textStyles = (TextStyleDictionary)formatter.Deserialize(stream);
                this.lineTypes = (LineTypeDictionary)formatter.Deserialize(stream);
                stream.Close();
                // The deserialized collections are handed this control, and materials the render
                // context, before Regen runs, so regeneration works on the attached collections.
                this.EntityCollection.__n0943d28787e1caa46a7bb3d6(this);
                this.blocks.jht(this);
                this.layers.jvq(this);
                this.textStyles.jhp = this;
                this.materials.jyj(this.renderContext);
                this.EntityCollection.Regen();
                // After regeneration, jgt is set and the entity collection is given the viewport
                // count, matching what RenderBackBuffer does before drawing.
                this.EntityCollection.jgt = true;
                this.Entities.jhc(this.Viewports.Count);
            }
            catch (Exception ex)
            {
                throw new EyeshotException(LocalizedStrings.ddq(-478880883) + ex);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            this.Cursor = previousCursor;
        }

        /// <summary>
        /// Opens the file and delegates to the shared writer; any failure, including failure to
        /// open the file, is wrapped in an EyeshotException, and the stream is closed in finally.
        /// </summary>
        public virtual void SaveScene(string fileName)
        {
            Stream stream = null;
            try
            {
                System.IO.FileInfo info = new System.IO.FileInfo(fileName);
                stream = info.OpenWrite();
                this.WriteSceneToStream(stream);
            }
            catch (Exception ex)
            {
                throw new EyeshotException(LocalizedStrings.ddq(-478880860) + ex);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// The caller owns this stream, and it is not closed here.
        /// </summary>
        public virtual void SaveScene(Stream stream)
        {
            try
            {
                this.WriteSceneToStream(stream);
            }
            catch (Exception ex)
            {
                throw new EyeshotException(LocalizedStrings.ddq(-478880860) + ex);
            }
        }
        /// <summary>
        /// Clears the current entity and the action mode before writing. The sequence must stay
        /// identical to ReadSceneFromStream's; the previous cursor is restored in finally even when
        /// serialization throws.
        /// </summary>
        private void WriteSceneToStream(Stream stream)
        {
            this.Entities.SetCurrent(null, true);
            this.ActionMode = actionType.None;
            Cursor previousCursor = this.lvd(cursorType.Wait);
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, blocks);
                formatter.Serialize(stream, materials);
                formatter.Serialize(stream, EntityCollection);
                formatter.Serialize(stream, layers);
                formatter.Serialize(stream, entityGroups);
                formatter.Serialize(stream, textStyles);
                formatter.Serialize(stream, lineTypes);
            }
            finally
            {
                this.Cursor = previousCursor;
            }
        }

        /// <summary>
        /// Opens the file and delegates to the shared reader, wrapping any failure; the stream is
        /// closed in finally.
        /// </summary>
        public virtual void LoadScene(string fileName)
        {
            Stream stream = null;
            try
            {
                System.IO.FileInfo info = new System.IO.FileInfo(fileName);
                stream = info.OpenRead();
                this.ReadSceneFromStream(stream);
            }
            catch (Exception ex)
            {
                throw new EyeshotException(LocalizedStrings.ddq(-478880802) + ex);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// The caller's stream is read from its current position and left open.
        /// </summary>
        public virtual void LoadScene(Stream stream)
        {
            try
            {
                this.ReadSceneFromStream(stream);
            }
            catch (Exception ex)
            {
                throw new EyeshotException(LocalizedStrings.ddq(-478880802) + ex);
            }
        }
        /// <summary>
        /// Performs the same clear, read and reattach sequence as OpenFile, but restores the cursor
        /// in finally and leaves the stream open.
        /// </summary>
        private void ReadSceneFromStream(Stream stream)
        {
            this.ActionMode = actionType.None;
            this.blocks.Clear();
            this.materials.Clear();
            this.EntityCollection.Clear();
            Cursor previousCursor = this.lvd(cursorType.Wait);
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                this.blocks = (BlockDictionary)formatter.Deserialize(stream);
                this.materials = (MaterialDictionary)formatter.Deserialize(stream);
                this.EntityCollection = (EntityList)formatter.Deserialize(stream);
                this.layers = (LayerList)formatter.Deserialize(stream);
                this.entityGroups = (List<List<int>>)formatter.Deserialize(stream);
                this.textStyles = (TextStyleDictionary)formatter.Deserialize(stream);
                this.lineTypes = (LineTypeDictionary)formatter.Deserialize(stream);
                this.EntityCollection.__n0943d28787e1caa46a7bb3d6(this);
                this.blocks.jht(this);
                this.layers.jvq(this);
                this.textStyles.jhp = this;
                this.materials.jyj(this.renderContext);
                this.EntityCollection.Regen();
                this.EntityCollection.jgt = true;
                this.Entities.jhc(this.Viewports.Count);
            }
            finally
            {
                this.Cursor = previousCursor;
            }
        }

        /// <summary>
        /// Starts with min at Point3D.MaxValue and max at Point3D.MinValue, so the first entity
        /// replaces both on every axis. Each axis is compared on its own, with imj feeding the
        /// minimum and imk the maximum. For x ranges [0,2] and [1,5], the result is min x 0 and max
        /// x 5. An empty collection returns the sentinels unchanged, with min greater than max.
        /// </summary>
        public static void EvaluateBoundingBox(ICollection<Entity> entList, out Point3D globalMin, out Point3D globalMax)
        {
            globalMin = Point3D.MaxValue;
            globalMax = Point3D.MinValue;
            foreach (Entity entity in entList)
            {
                if (entity.imj.X < globalMin.X)
                    globalMin.X = entity.imj.X;
                if (entity.imk.X > globalMax.X)
                    globalMax.X = entity.imk.X;
                if (entity.imj.Y < globalMin.Y)
                    globalMin.Y = entity.imj.Y;
                if (entity.imk.Y > globalMax.Y)
                    globalMax.Y = entity.imk.Y;
                if (entity.imj.Z < globalMin.Z)
                    globalMin.Z = entity.imj.Z;
                if (entity.imk.Z > globalMax.Z)
                    globalMax.Z = entity.imk.Z;
            }
        }

        public override void BeginInit()
        {
            // In design mode, designer interaction is turned off for the duration of
            // initialization.
            if (this.IsDesignMode())
                SetDesignerInteractionEnabled(false);
            // While this flag is set, RenderBackBuffer returns false without drawing.
            this.isInitializing = true;
        }
        public override void EndInit()
        {
            this.isInitializing = false;
            // Recording the size here gives the first later resize a baseline for the zoom ratio
            // in ResizeViewports.
            this.lastSize = this.Size;
        }

        public static void SuspendDesigner(bool suspend)
        {
            // The setter call runs before designerSuspended is assigned, so it checks the previous
            // value of that flag.
            SetDesignerInteractionEnabled(!suspend);
            designerSuspended = !suspend;
        }

        /// <summary>
        /// Sets six static event or interaction flags together across the UI, border, background,
        /// toolbar button, bounding box and camera types. Nothing changes while designerSuspended
        /// is false.
        /// </summary>
        internal static void SetDesignerInteractionEnabled(bool enabled)
        {
            if (designerSuspended)
            {
                UserInterfaceBase.kzx = enabled;
                BorderSettings.huu = enabled;
                BackgroundSettings.RaiseEventEnabled = enabled;
                ToolBarButton.kpj = enabled;
                Eyeshot.BoundingBox.hvh = enabled;
                devDept.Graphics.CameraBase.RaiseEventEnabled = enabled;
            }
        }
        /// <summary>
        /// Works on a clone, so the caller's Text is not modified. The clone is regenerated at the
        /// given tolerance unless its RegenMode is None. jfv then yields the outer contours plus,
        /// for each one, an array of inner contours, and the clone is disposed.
        /// </summary>
        private void GetTextCurves(Text text, double tolerance, out ICurve[] outerContours, out ICurve[][] innerContours)
        {
            this.renderContext.MakeCurrent();
            Text textCopy = (Text)text.Clone();
            RegenParams regenParams = new RegenParams(tolerance, this);
            if (textCopy.RegenMode != regenType.None)
                textCopy.Regen(regenParams);
            textCopy.jfv(tolerance, null, true, false, this, out outerContours, out innerContours);
            textCopy.Dispose();
        }
        public Solid[] ExtrudeText(Text text, double tolerance, double amount, bool endCaps)
        {
            // A scalar amount becomes a vector along the text plane's AxisZ; an amount of 5
            // extrudes 5 units along that axis.
            return this.ExtrudeText(text, tolerance, amount * text.Plane.AxisZ, endCaps);
        }
        /// <summary>
        /// Produces one solid per outer contour, with innerContours[i] as the holes of contour i.
        /// With end caps, the outer contour and its holes form a region on the text plane, which is
        /// extruded as a solid; otherwise Solid.iwh builds the solid from the contours directly.
        /// </summary>
        public Solid[] ExtrudeText(Text text, double tolerance, Vector3D amount, bool endCaps)
        {
            ICurve[] outerContours;
            ICurve[][] innerContours;
            this.GetTextCurves(text, tolerance, out outerContours, out innerContours);
            List<Solid> solids = new List<Solid>();
            for (int i = 0; i < outerContours.Length; i++)
            {
                if (endCaps)
                {
                    List<ICurve> curves = new List<ICurve>();
                    curves.Add(outerContours[i]);
                    curves.AddRange(innerContours[i]);
                    devDept.Eyeshot.Entities.Region region = new devDept.Eyeshot.Entities.Region(curves, text.Plane, false);
                    solids.Add(region.ExtrudeAsSolid(amount, tolerance));
                }
                else
                    solids.Add(Solid.iwh(outerContours[i], innerContours[i], tolerance, amount, endCaps));
            }
            return solids.ToArray();
        }
        public Mesh[] ExtrudeText(Text text, double tolerance, double amount, bool endCaps, Mesh.natureType meshNature)
        {
            // A scalar amount becomes a vector along the text plane's AxisZ, as in the solid
            // overload.
            return this.ExtrudeText(text, tolerance, amount * text.Plane.AxisZ, endCaps, meshNature);
        }
        /// <summary>
        /// Mirrors the solid overload but yields one mesh per outer contour of the requested
        /// nature, via a capped region or Mesh.iqx.
        /// </summary>
        public Mesh[] ExtrudeText(Text text, double tolerance, Vector3D amount, bool endCaps, Mesh.natureType meshNature)
        {
            ICurve[] outerContours;
            ICurve[][] innerContours;
            this.GetTextCurves(text, tolerance, out outerContours, out innerContours);
            List<Mesh> meshes = new List<Mesh>();
            for (int i = 0; i < outerContours.Length; i++)
            {
                if (endCaps)
                {
                    List<ICurve> curves = new List<ICurve>();
                    curves.Add(outerContours[i]);
                    curves.AddRange(innerContours[i]);
                    devDept.Eyeshot.Entities.Region region = new devDept.Eyeshot.Entities.Region(curves, text.Plane, false);
                    meshes.Add(region.ExtrudeAsMesh(amount, tolerance, meshNature));
                }
                else
                    meshes.Add(Mesh.iqx(outerContours[i], innerContours[i], tolerance, amount, endCaps, meshNature));
            }
            return meshes.ToArray();
        }

        /// <summary>
        /// Always unsubscribes first, so repeated calls never attach a handler twice; removing a
        /// handler that is not attached has no effect. Handlers are reattached only while the
        /// control is Enabled.
        /// </summary>
        internal void UpdateMouse3DSubscriptions()
        {
            this.Mouse3DMove -= new Eyeshot.Mouse3D.MoveEventHandler(this.OnMouse3DMove);
            this.Mouse3DButtonDown -= new Eyeshot.Mouse3D.ButtonEventHandler(this.OnMouse3DButtonDown);
            this.Mouse3DButtonUp -= new Eyeshot.Mouse3D.ButtonEventHandler(this.OnMouse3DButtonUp);
            if (!this.Enabled)
                return;
            this.Mouse3DMove += new Eyeshot.Mouse3D.MoveEventHandler(this.OnMouse3DMove);
            this.Mouse3DButtonDown += new Eyeshot.Mouse3D.ButtonEventHandler(this.OnMouse3DButtonDown);
            this.Mouse3DButtonUp += new Eyeshot.Mouse3D.ButtonEventHandler(this.OnMouse3DButtonUp);
        }

        /// <summary>
        /// A fresh instance is returned on each call, so reset never shares an object with the
        /// property.
        /// </summary>
        private static SelectionBoxColorsSettings CreateDefaultSelectionBoxColors()
        {
            return new SelectionBoxColorsSettings();
        }
        [Category("ViewportLayout - Selection"), DescriptionAttribute("The colors used to draw the selection box and polygon.")]
        public SelectionBoxColorsSettings SelectionBoxColors
        {
            get
            {
                return this.selectionBoxColorsSettings;
            }
            set
            {
                this.selectionBoxColorsSettings = value;
            }
        }
        private bool IsDefaultSelectionBoxColors()
        {
            return this.SelectionBoxColors.klp(CreateDefaultSelectionBoxColors());
        }
        private void ResetSelectionBoxColors()
        {
            this.SelectionBoxColors = CreateDefaultSelectionBoxColors();
        }

        public double FaceSelectionAngle
        {
            get
            {
                return this.faceSelectionAngleValue;
            }
            set
            {
                // Assigning the current value does nothing. A new value clears the Faces of every
                // Solid and Mesh, both in the entity list and in each block's entities.
                if (value != this.faceSelectionAngleValue)
                {
                    this.faceSelectionAngleValue = value;
                    ClearEntityFaces(this.Entities.jhe());
                    foreach (KeyValuePair<string, Block> kvp in this.lvx())
                    {
                        ClearEntityFaces(kvp.Value.Entities);
                    }
                }
            }
        }

        /// <summary>
        /// Solid is tested before Mesh; entities of other types, and those whose Faces is null, are
        /// skipped.
        /// </summary>
        private static void ClearEntityFaces(IList<Entity> entities)
        {
            for (int i = 0; i < entities.Count; i++)
            {
                Entity entity = entities[i];
                if (entity is Solid)
                {
                    if (((Solid)entity).Faces != null)
                                ((Solid)entity).Faces.Clear();
                }
                else if (entity is Mesh)
                {
                    if (((Mesh)entity).Faces != null)
                                ((Mesh)entity).Faces.Clear();
                }
            }
        }
        private bool IsDefaultFaceSelectionAngle()
        {
            return 0.5 != this.FaceSelectionAngle;
        }
        private void ResetFaceSelectionAngle()
        {
            // 0.5 is the value the reset restores.
            this.FaceSelectionAngle = 0.5;
        }
        private static MagnifyingGlassSettings CreateDefaultMagnifyingGlass()
        {
            // A fresh instance is returned on each call, for use by the default check and the
            // reset.
            return new MagnifyingGlassSettings();
        }
        [Description("The colors used to draw the selection box and polygon."), Category("ViewportLayout")]
        public MagnifyingGlassSettings MagnifyingGlass
        {
            get
            {
                return this.magnifyingGlassSettings;
            }
            set
            {
                this.magnifyingGlassSettings = value;
            }
        }
        private bool IsDefaultMagnifyingGlass()
        {
            return this.MagnifyingGlass.jyf(CreateDefaultMagnifyingGlass());
        }
        private void ResetMagnifyingGlass()
        {
            this.MagnifyingGlass = CreateDefaultMagnifyingGlass();
        }

        /// <summary>
        /// The flag is always stored. With a render context, changing it also clears the shadow
        /// maps and resizes the capture surfaces before calling lwl, all with the context made
        /// current.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseFrameBufferObject
        {
            get
            {
                return this.controlData.useFrameBufferObject;
            }
            set
            {
                this.controlData.useFrameBufferObject = value;
                if (this.renderContext != null)
                {
                    this.renderContext.MakeCurrent();
                    this.renderContext.ClearShadowMaps();
                    this.ResizeCaptureSurfaces();
                    this.lwl();
                }
            }
        }
        /// <summary>
        /// When shaders are supported, updates planar reflections if they are enabled, then
        /// initializes the standard and blur shaders. A GraphicsException is not propagated: it
        /// turns off ShadersHqrMainSwitch and calls lxl. The Flat shader is selected when no
        /// technique is current, and recompile triggers lyf whether or not shaders are supported.
        /// </summary>
        internal void InitializeShaders(bool recompile)
        {
            if (this.renderContext.ShadersSupported)
            {
                try
                {
                    if (this.Rendered.PlanarReflections)
                        this.UpdatePlanarReflections();
                    this.renderContext.InitStandardShaders(this.Rendered.RealisticShadowQuality, ref this.StandardShaders, renderContext.ActiveLights);
                    this.renderContext.InitBlurShader();
                }
                catch (GraphicsException)
                {
                    this.controlData.ShadersHqrMainSwitch = false;
                    this.lxl();
                }
                if (this.renderContext.CurrentShaderTechnique == null)
                    renderContext.SetShader(shaderType.Flat, null, false);
            }
            if (recompile)
                this.lyf();
        }
        /// <summary>
        /// The context is made current once, then lkn runs for each viewport in order.
        /// </summary>
        internal void UpdatePlanarReflections()
        {
            if (this.renderContext == null)
                return;
            this.renderContext.MakeCurrent();
            for (int i = 0; i < this.Viewports.Count; i++)
                this.Viewports[i].lkn();
        }
        /// <summary>
        /// Handles a single viewport, and additionally returns early when shaders are not
        /// supported.
        /// </summary>
        internal void UpdateViewportReflections(Viewport viewport)
        {
            if (this.renderContext == null)
                return;
            if (!this.renderContext.ShadersSupported)
                return;
            this.renderContext.MakeCurrent();
            viewport.lkn();
        }
    }
}
