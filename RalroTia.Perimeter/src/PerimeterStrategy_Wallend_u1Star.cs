/*
 * Builds an open reduced control perimeter around the end of a wall, using the wall thickness, a
 * reduced thickness and a length of influence in place of column sizes. CreatePerimeter checks the
 * model type and the single edge reference, then picks one of four builders.
 * CreatePerimeter_EdgeTop computes the geometry and is virtual, so a derived class can change the
 * shape for all four cases. The other three builders call it and turn its sections with a WPF
 * Matrix. Unlike the rectangular column strategy, the rotated cases do not swap dimensions on the
 * model, so the model is only read.
 */
using System;

using System.Windows.Media;

using SellaVia.Math;

using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 此类沿墙端布置周边降低环线
    /// </summary>
    internal class PerimeterStrategy_Wallend_u1Star : PerimeterStrategy_Base
    {
        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        public PerimeterStrategy_Wallend_u1Star()
        {
        }

        #endregion // Constructors

        #region Methods Of The Class

        /// <summary>
        /// 实际生成周边降低环线的类
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // The edge type is read from the wall-end model itself. Any other model type or edge
            // type yields null.
            IColumnWallendModel wallendModel = model as IColumnWallendModel;
            if (wallendModel == null || wallendModel.EdgeType != EColumnLocation.WallEnd)
                return null;

            // Exactly one of EdgeX and EdgeY must be set. EdgeX Positive and Negative give the
            // base and 180-degree shapes, and EdgeY Negative and Positive give the two rotated
            // ones.
            if (wallendModel.EdgeX != null 
                && wallendModel.EdgeY == null
                && wallendModel.EdgeX.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_EdgeTop(wallendModel, ls);
            }
            if (wallendModel.EdgeX != null
                && wallendModel.EdgeY == null
                && wallendModel.EdgeX.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_EdgeBottom(wallendModel, ls);
            }
            if (wallendModel.EdgeY != null
                && wallendModel.EdgeX == null
                && wallendModel.EdgeY.Direction == EMathDirection.Negative)
            {

                return CreatePerimeter_EdgeLeft(wallendModel, ls);
            }
            if (wallendModel.EdgeY != null
                && wallendModel.EdgeX == null
                && wallendModel.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_EdgeRight(wallendModel, ls);
            }

            // Having both edges or neither edge set, or another direction, ends here with null.
            return null;
        }

        /// <summary>
        /// 生成周边降低环线
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        protected virtual IPerimeter CreatePerimeter_EdgeTop(IColumnWallendModel model, double ls)
        {
            Perimeter perimeter = new Perimeter();

            double wallthickness = model.Wallthickness;
            double wallthicknessRed = model.ReducedWallthickness;
            double lengthOfInfluence = model.LengthOfInfluence;

            // u1Star is half the smallest of twice the influence length, twice the wall thickness
            // and three times dm. Example: thickness 0.25, influence length 0.5 and dm 0.2 give
            // min(1.0, min(0.5, 0.6)) / 2 = 0.25.
            double u1Star = Math.Min(2.0 * lengthOfInfluence, Math.Min(2.0 * wallthickness, 3.0 * model.dm)) / 2.0;

            // The wall thickness lies along x and the influence length along y, centred on the
            // origin.
            double xp = model.Wallthickness / 2.0;
            double yp = model.LengthOfInfluence / 2.0;

            // 周长 Line Section 1
            LineSection section;
            // Equal thicknesses (within 0.0001) give one line at y = -(yp + ls). Otherwise two end
            // pieces, each half the reduced thickness long, leave a gap of thickness minus reduced
            // thickness. Example: thickness 0.3 and reduced 0.2 give pieces from -0.15 to -0.05
            // and from 0.05 to 0.15.
            if (Math.Abs(model.Wallthickness - model.ReducedWallthickness) < 0.0001)
            {
                double coord = -(yp + ls);
                section = new LineSection(-xp, coord, xp, coord);
                perimeter.Sections.Add(section);
            }
            else
            {
                double xm = model.ReducedWallthickness / 2.0;
                double coord = -(yp + ls);

                // 区段 left
                section = new LineSection(-xp, coord, -xp + xm, coord);
                perimeter.Sections.Add(section);

                // 区段 right
                section = new LineSection(xp - xm, coord, xp, coord);
                perimeter.Sections.Add(section);
            }

            // 周长 Line Section 2
            double xpp = -(xp + ls);
            // Side lines stand at x = ±(xp + ls) and rise by u1Star from -yp. The +y side stays
            // open.
            section = new LineSection(xpp, -yp, xpp, -yp + u1Star);
            perimeter.Sections.Add(section);

            // 周长 Line Section 3
            xpp = -xpp;
            section = new LineSection(xpp, -yp, xpp, -yp + u1Star);
            perimeter.Sections.Add(section);

            // Close
            ArcSection arcSection = new ArcSection(-xp, -yp, ls, 180.0, 270.0);
            // Corner arcs of radius ls are always added here, even when ls is zero, in which case
            // they have zero radius.
            perimeter.Sections.Add(arcSection);
            arcSection = new ArcSection(xp, -yp, ls, -90.0, 0.0);
            perimeter.Sections.Add(arcSection);

            // Final step

            return perimeter;
        }

        /// <summary>
        /// 生成周边降低环线（Edge 为下部）
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        private IPerimeter CreatePerimeter_EdgeBottom(IColumnWallendModel model, double ls)
        {
            // Turning every section by 180 degrees moves the open shape to the opposite side. The
            // perimeter from CreatePerimeter_EdgeTop is returned, not a copy.
            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            Matrix mat = new Matrix(-1.0, 0.0, 0.0, -1.0, 0.0, 0.0);
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    mat.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    mat.TransformVector2D(lineSection.StartVector);
                    mat.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    mat.TransformVector2D(arcSection.CenterVector);
                    mat.TransformVector2D(arcSection.StartVector);
                    mat.TransformVector2D(arcSection.EndVector);
                }
            }
            return perimeter;
        }

        /// <summary>
        /// 生成周边降低环线（Edge 为左侧）
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        private IPerimeter CreatePerimeter_EdgeLeft(IColumnWallendModel model, double ls)
        {
            // The shape is built with the thickness on x and then only rotated by 90 degrees, so
            // in the result the thickness lies along y.
            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            // rotate
            Matrix mat = Matrix.Identity;
            mat.Rotate(90.0);
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    mat.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    mat.TransformVector2D(lineSection.StartVector);
                    mat.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    mat.TransformVector2D(arcSection.CenterVector);
                    mat.TransformVector2D(arcSection.StartVector);
                    mat.TransformVector2D(arcSection.EndVector);
                }
            }

            return perimeter;
        }

        /// <summary>
        /// 生成周边降低环线（Edge 为右侧）
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        private IPerimeter CreatePerimeter_EdgeRight(IColumnWallendModel model, double ls)
        {
            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            // rotate
            Matrix mat = Matrix.Identity;
            mat.Rotate(90.0);
            // The extra 180-degree factor makes the total a 270-degree rotation, which is the left
            // case's shape turned half around.
            mat = new Matrix(-1.0, 0.0, 0.0, -1.0, 0.0, 0.0) * mat;
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    mat.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    mat.TransformVector2D(lineSection.StartVector);
                    mat.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    mat.TransformVector2D(arcSection.CenterVector);
                    mat.TransformVector2D(arcSection.StartVector);
                    mat.TransformVector2D(arcSection.EndVector);
                }
            }

            return perimeter;
        }

        #endregion // Methods Of The Class
    }
}
