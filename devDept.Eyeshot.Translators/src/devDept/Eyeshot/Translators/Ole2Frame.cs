/*
 * Shows a linked or embedded object as an unlit picture on the given plane and size, with a
 * generated placeholder image: a white square with "OLE Object" centred in black. Clone copies it
 * through the protected copy constructor.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Drawing;

namespace devDept.Eyeshot.Translators
{
    /// <summary>
    /// Utility derived from <see cref="Picture"/> class used to represent each instance of linked or embedded object.
    /// </summary>
    [Serializable]
    public class Ole2Frame : Picture
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public Ole2Frame(Plane plane, double width, double height)
            : base(plane, width, height, null, false)
        {
            // The base constructor receives a null image, so the placeholder bitmap is generated
            // here.
            Image = CreateBitmap();
            Lighted = false;
        }

        protected Ole2Frame(Ole2Frame another)
            : base(another)
        {
        }

        #endregion

        #region Methods

        private Bitmap CreateBitmap()
        {
            const int bitmapSize = 256;
            // The bitmap is always 256 by 256 pixels, whatever width and height the frame was
            // given.
            Bitmap bmp = new Bitmap(bitmapSize, bitmapSize, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                using (Font font = new Font("Calibri", 10f, FontStyle.Regular))
                {
                    Rectangle rect = new Rectangle(0, 0, bitmapSize, bitmapSize);
                    StringFormat format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                    // The background is filled before the text is drawn, because filling
                    // afterwards would paint over the label.
                    g.FillRectangle(Brushes.White, rect);
                    g.DrawString("OLE Object", font, Brushes.Black, rect, format);
                }
            }
            return bmp;
        }

        public override object Clone()
        {
            // Cloning through the copy constructor keeps the copy typed as Ole2Frame rather than
            // as a plain Picture.
            return new Ole2Frame(this);
        }

        #endregion
    }
}
