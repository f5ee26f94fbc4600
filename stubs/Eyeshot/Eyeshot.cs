// Stand-in for devDept Eyeshot (devDept.Eyeshot and devDept.Eyeshot.Entities), third party that can't
// be had, written from RalroTia.Graphic3D's callers: only what they use. Nothing here renders: the 3D viewport shows
// nothing. The viewport keeps the entities and materials it is given; the entities hold no geometry
// and do no boolean operations.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept.Eyeshot
{
    /// <summary>
    /// How a texture is laid onto a mesh.
    /// </summary>
    public enum textureMappingType
    {
        Cubic,
    }

    /// <summary>
    /// When silhouettes are drawn; RalroTia.Graphic3D switches them off.
    /// </summary>
    public enum silhouettesDrawingType
    {
        None,
    }

    /// <summary>
    /// The entities of a viewport. A null entity is kept like any other (RalroTia.Graphic3D adds the meshes of parts
    /// that have none).
    /// </summary>
    public class EntityList : Collection<Entity>
    {
    }

    /// <summary>
    /// The materials of a viewport, by name.
    /// </summary>
    public class MaterialDictionary : Dictionary<string, Material>
    {
    }

    /// <summary>
    /// The colours of the navigation cube; kept, not drawn.
    /// </summary>
    public class ViewCubeIcon
    {
        public bool Lighting { get; set; }

        public Brush HighlightColor { get; set; }

        public Brush TopColor { get; set; }

        public Brush BottomColor { get; set; }

        public Brush LeftColor { get; set; }

        public Brush RightColor { get; set; }

        public Brush FrontColor { get; set; }

        public Brush BackColor { get; set; }

        public Brush FrontRingColor { get; set; }

        public Brush BackRingColor { get; set; }

        public Brush LeftRingColor { get; set; }

        public Brush RightRingColor { get; set; }
    }

    /// <summary>
    /// The settings of the rendered display mode; kept, not used.
    /// </summary>
    public class DisplayModeSettingsRendered
    {
        public bool PlanarReflections { get; set; }

        public silhouettesDrawingType SilhouettesDrawingMode { get; set; }

        public shadowType ShadowMode { get; set; }
    }

    /// <summary>
    /// The 3D viewport: a plain WPF control that keeps the entities and materials it is given and draws
    /// nothing.
    /// </summary>
    public class ViewportLayout : Control, IDisposable
    {
        private readonly ViewCubeIcon m_viewCubeIcon = new ViewCubeIcon();

        public ViewportLayout()
        {
        }

        public EntityList Entities { get; } = new EntityList();

        public MaterialDictionary Materials { get; } = new MaterialDictionary();

        public DisplayModeSettingsRendered Rendered { get; } = new DisplayModeSettingsRendered();

        /// <summary>
        /// The real viewport has a native window handle; this one counts as having it once loaded.
        /// </summary>
        public bool IsHandleCreated => IsLoaded;

        public ViewCubeIcon GetViewCubeIcon()
        {
            return m_viewCubeIcon;
        }

        /// <summary>
        /// Asks for a redraw (which draws nothing).
        /// </summary>
        public void Invalidate()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Would fit the camera to the entities; there is no camera.
        /// </summary>
        public void ZoomFit()
        {
        }

        /// <summary>
        /// The real product's licence unlock. This stand-in has no licence and no key: it accepts none
        /// and unlocks nothing, whatever it is passed.
        /// </summary>
        public void Unlock(string serialNumber)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Entities.Clear();
                Materials.Clear();
            }
        }
    }
}

namespace devDept.Eyeshot.Entities
{
    /// <summary>
    /// Anything that can be placed into a viewport.
    /// </summary>
    public abstract class Entity
    {
        public virtual void Translate(double dx, double dy, double dz)
        {
        }
    }

    /// <summary>
    /// A curve that can bound a region.
    /// </summary>
    public interface ICurve
    {
    }

    /// <summary>
    /// A polyline through the given points.
    /// </summary>
    public class LinearPath : Entity, ICurve
    {
        public LinearPath(IList<Point3D> points)
        {
        }
    }

    /// <summary>
    /// A flat region bounded by closed curves.
    /// </summary>
    public class Region : Entity
    {
        public Region(IList<ICurve> contours, Plane plane, bool simplify)
        {
        }

        public Mesh ExtrudeAsMesh(double amount, double tolerance, Mesh.natureType meshNature)
        {
            return new Mesh();
        }

        public Solid ExtrudeAsSolid(double x, double y, double z, double tolerance = 0)
        {
            return new Solid();
        }
    }

    /// <summary>
    /// A mesh. It keeps what RalroTia.Graphic3D hands it: the name of its material and how far it is moved.
    /// </summary>
    public class Mesh : Entity
    {
        public enum natureType
        {
            Plain,
        }

        public string MaterialName { get; private set; }

        public Point3D Moved { get; } = new Point3D(0, 0, 0);

        public override void Translate(double dx, double dy, double dz)
        {
            Moved.X += dx;
            Moved.Y += dy;
            Moved.Z += dz;
        }

        public static Mesh CreateCylinder(double radius, double height, int slices)
        {
            return new Mesh();
        }

        public static Mesh CreateCone(double bottomRadius, double topRadius, double height, int slices)
        {
            return new Mesh();
        }

        public void ApplyMaterial(string materialName)
        {
            MaterialName = materialName;
        }

        public void ApplyMaterial(string materialName, textureMappingType mappingType, double scaleU, double scaleV)
        {
            MaterialName = materialName;
        }

        public Solid ConvertToSolid()
        {
            return new Solid();
        }
    }

    /// <summary>
    /// A closed body.
    /// </summary>
    public class Solid : Entity
    {
        /// <summary>
        /// The real product subtracts b from a. This stand-in does no boolean operations and returns
        /// null, which RalroTia.Graphic3D takes as a failed cut: the body stays uncut.
        /// </summary>
        public static Solid[] Difference(Solid a, Solid b)
        {
            return null;
        }

        public Mesh ConvertToMesh()
        {
            return new Mesh();
        }
    }
}
