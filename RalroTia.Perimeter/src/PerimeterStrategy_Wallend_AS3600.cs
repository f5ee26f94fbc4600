/*
 * Builds the perimeter around a column at the end of a wall, offset by ls. Only a wall-end model
 * with exactly one of EdgeX and EdgeY set is handled, and that edge's direction picks the side.
 * The top case is built directly as three sides with no line across the top. The bottom, left and
 * right cases pass that result through a matrix, and any other input gives null.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_Wallend_AS3600 : PerimeterStrategy_Base
    {
        #region CONSTRUCTOR

        ///<summary> 
        ///Constructor
        ///</summary>
        public PerimeterStrategy_Wallend_AS3600()
        {
            
        }

        #endregion

        #region FUNCTION

        ///<summary> 
        ///Creates the perimeter of a wall end.
        ///</summary>
        ///<returns>The perimeter, or null if the model does not fit.</returns>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            if (model is IColumnWallendModel == false || model.EdgeType != EColumnLocation.WallEnd)
                return null;

            IColumnWallendModel m = model as IColumnWallendModel;

            // Each branch needs exactly one edge, so models with both edges or neither fall
            // through to null.
            if (m.EdgeX != null && m.EdgeY == null && m.EdgeX.Direction == EMathDirection.Positive)
                return CreatePerimeter_EdgeTop(m, ls);

            if (m.EdgeX != null && m.EdgeY == null && m.EdgeX.Direction == EMathDirection.Negative)
                return CreatePerimeter_EdgeBottom(m, ls);

            if (m.EdgeY != null && m.EdgeX == null && m.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_EdgeLeft(m, ls);

            if (m.EdgeY != null && m.EdgeX == null && m.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_EdgeRight(m, ls);

            return null;
        }

        /// <summary>
        /// Lays out sides around the origin with half width Wallthickness/2 and half height
        /// LengthOfInfluence/2, offset by ls. Only the bottom and the two vertical sides are drawn.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop(IColumnWallendModel model, double ls)
        {
            Perimeter p = new Perimeter();

            double alpha = 0;

            double x = model.Wallthickness / 2;
            double y = model.LengthOfInfluence / 2;
            // change is true when the wall thickness equals the reduced thickness within 1e-4,
            // which gives one full bottom line. Otherwise the bottom is split with a middle gap of
            // Wallthickness − ReducedWallthickness. For 0.3, 0.1 and ls = 0.05, the pieces run
            // from −0.2 to −0.1 and from 0.1 to 0.2.
            bool change = (Math.Abs(model.Wallthickness - model.ReducedWallthickness) < 0.0001);
            bool haschange = true;

            ILineSection l;
            if (change)
            {
                double _y = -(y + ls);
                l = new LineSection(-x - ls, _y, x + ls, _y);
                p.Sections.Add(l);
            }
            else
            {
                double _x = model.ReducedWallthickness / 2;
                double _y = -(y + ls);
                l = new LineSection(-x - ls, _y, -x + _x, _y);
                p.Sections.Add(l);

                l = new LineSection(+x - _x, _y, x + ls, _y);
                p.Sections.Add(l);
            }

            // haschange is always true and alpha is 0, so both side lines are always added and end
            // exactly at y, with no line closing the top.
            if (haschange)
            {
                double _x = -(x + ls);
                l = new LineSection(_x, -y - ls, _x, y + alpha);
                p.Sections.Add(l);

                _x = -_x;
                l = new LineSection(_x, -y - ls, _x, y + alpha);
                p.Sections.Add(l);
            }

            return p;
        }

        private IPerimeter CreatePerimeter_EdgeBottom(IColumnWallendModel model, double ls)
        {
            IPerimeter p = CreatePerimeter_EdgeTop(model, ls);

            // The matrix maps (x, y) to (−x, −y), a half-turn that moves the open side from the
            // top to the bottom.
            System.Windows.Media.Matrix mx = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);

            var arrangedSections = p.Sections;
            foreach (ISection section in arrangedSections)
            {
                if (section is ILineSection)
                {
                    ILineSection m = section as ILineSection;

                    mx.TransformVector2D((Vector2D)m.DirectionVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
                else if (section is IArcSection)
                {
                    // EdgeTop adds only line sections, so this arc branch is not reached for its
                    // output.
                    IArcSection m = section as IArcSection;

                    mx.TransformVector2D(m.CenterVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
            }

            return p;
        }

        private IPerimeter CreatePerimeter_EdgeLeft(IColumnWallendModel model, double ls)
        {
            IPerimeter p = CreatePerimeter_EdgeTop(model, ls);

            System.Windows.Media.Matrix mx = System.Windows.Media.Matrix.Identity;
            // Rotate(90) appended to the identity maps (x, y) to (−y, x), so the open side at +y
            // moves to −x.
            mx.Rotate(90);

            var arrangedSections = p.Sections;
            foreach (ISection section in arrangedSections)
            {
                if (section is ILineSection)
                {
                    ILineSection m = section as ILineSection;

                    mx.TransformVector2D((Vector2D)m.DirectionVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection m = section as IArcSection;

                    mx.TransformVector2D(m.CenterVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
            }

            return p;
        }

        private IPerimeter CreatePerimeter_EdgeRight(IColumnWallendModel model, double ls)
        {
            IPerimeter p = CreatePerimeter_EdgeTop(model, ls);

            System.Windows.Media.Matrix mx = System.Windows.Media.Matrix.Identity;
            mx.Rotate(90);
            // The rotation followed by the half-turn maps (x, y) to (y, −x), which puts the open
            // side at +x.
            mx *= new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);

            var arrangedSections = p.Sections;
            foreach (ISection section in arrangedSections)
            {
                if (section is ILineSection)
                {
                    ILineSection m = section as ILineSection;

                    mx.TransformVector2D((Vector2D)m.DirectionVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection m = section as IArcSection;

                    mx.TransformVector2D(m.CenterVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
            }

            return p;
        }

        #endregion
    }
}
