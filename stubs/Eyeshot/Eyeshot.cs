// Stand-in for devDept Eyeshot (devDept.Eyeshot and devDept.Eyeshot.Entities), third party that can't
// be had, written from 013's callers: only what they use. Nothing here renders: the 3D viewport shows
// nothing. The viewport keeps the entities and materials it is given; the entities hold their data
// (outlines, vertices, faces, material names) and do no boolean operations.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
    /// When silhouettes are drawn; 013 switches them off.
    /// </summary>
    public enum silhouettesDrawingType
    {
        None,
    }

    /// <summary>
    /// The entities of a viewport. A null entity is kept like any other (013 adds the meshes of parts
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
    /// A polyline through the given points (closed when the last repeats the first).
    /// </summary>
    public class LinearPath : Entity, ICurve
    {
        public LinearPath(IList<Point3D> points)
        {
            Vertices = points.ToArray();
        }

        public Point3D[] Vertices { get; private set; }

        public override void Translate(double dx, double dy, double dz)
        {
            Vertices = Polyhedron.Moved(Vertices, dx, dy, dz);
        }
    }

    /// <summary>
    /// A flat region bounded by closed curves; the first is the outer outline.
    /// </summary>
    public class Region : Entity
    {
        public Region(IList<ICurve> contours, Plane plane, bool simplify)
        {
            ContourList = contours.ToList();
            Plane = plane;
        }

        public List<ICurve> ContourList { get; }

        public Plane Plane { get; }

        /// <summary>
        /// The prism of the outer outline, moved along the plane's normal by amount.
        /// </summary>
        public Mesh ExtrudeAsMesh(double amount, double tolerance, Mesh.natureType meshNature)
        {
            Vector3D n = Plane.AxisZ;
            Polyhedron.Prism(Outline(), n.X * amount, n.Y * amount, n.Z * amount, out Point3D[] vertices, out List<int[]> faces);
            return new Mesh { Vertices = vertices, Faces = faces };
        }

        /// <summary>
        /// The prism of the outer outline, moved by the vector (x, y, z).
        /// </summary>
        public Solid ExtrudeAsSolid(double x, double y, double z, double tolerance = 0)
        {
            Polyhedron.Prism(Outline(), x, y, z, out Point3D[] vertices, out List<int[]> faces);
            return new Solid { Vertices = vertices, Faces = faces };
        }

        private List<Point3D> Outline()
        {
            List<Point3D> points = ((LinearPath)ContourList[0]).Vertices.ToList();
            // A closed outline repeats its first point (013 appends it, and the outline it is given
            // may already end with it); the prism has each corner once.
            while (points.Count > 1 && Polyhedron.Same(points[0], points[points.Count - 1]))
            {
                points.RemoveAt(points.Count - 1);
            }

            return points;
        }
    }

    /// <summary>
    /// Builds the vertices and polygonal faces (indices into the vertices) of Mesh and Solid.
    /// </summary>
    internal static class Polyhedron
    {
        internal static Point3D[] Moved(Point3D[] points, double dx, double dy, double dz)
        {
            return points.Select(p => new Point3D(p.X + dx, p.Y + dy, p.Z + dz)).ToArray();
        }

        internal static bool Same(Point3D a, Point3D b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        /// <summary>
        /// The outline, the outline moved by (dx, dy, dz), and the faces between them: bottom, top and
        /// one quadrilateral per edge.
        /// </summary>
        internal static void Prism(IList<Point3D> outline, double dx, double dy, double dz, out Point3D[] vertices, out List<int[]> faces)
        {
            int n = outline.Count;
            vertices = outline.Concat(Moved(outline.ToArray(), dx, dy, dz)).ToArray();
            faces = new List<int[]>
            {
                Enumerable.Range(0, n).Reverse().ToArray(),
                Enumerable.Range(n, n).ToArray(),
            };
            for (int i = 0; i < n; i++)
            {
                int j = (i + 1) % n;
                faces.Add(new[] { i, j, n + j, n + i });
            }
        }

        /// <summary>
        /// Two circles about the Z axis, bottom at z = 0 and top at z = height, joined as a prism.
        /// </summary>
        internal static void Frustum(double bottomRadius, double topRadius, double height, int slices, out Point3D[] vertices, out List<int[]> faces)
        {
            Prism(Circle(bottomRadius, slices, 0), 0, 0, height, out vertices, out faces);
            Array.Copy(Circle(topRadius, slices, height), 0, vertices, slices, slices);
        }

        private static Point3D[] Circle(double radius, int slices, double z)
        {
            return Enumerable.Range(0, slices)
                .Select(i => new Point3D(radius * Math.Cos(2 * Math.PI * i / slices), radius * Math.Sin(2 * Math.PI * i / slices), z))
                .ToArray();
        }
    }

    /// <summary>
    /// A polygonal mesh with the name of the material it is drawn with.
    /// </summary>
    public class Mesh : Entity
    {
        public Point3D[] Vertices { get; set; } = new Point3D[0];

        public List<int[]> Faces { get; set; } = new List<int[]>();

        public override void Translate(double dx, double dy, double dz)
        {
            Vertices = Polyhedron.Moved(Vertices, dx, dy, dz);
        }

        public enum natureType
        {
            Plain,
        }

        public string MaterialName { get; private set; }

        public textureMappingType? TextureMapping { get; private set; }

        public static Mesh CreateCylinder(double radius, double height, int slices)
        {
            return CreateCone(radius, radius, height, slices);
        }

        public static Mesh CreateCone(double bottomRadius, double topRadius, double height, int slices)
        {
            Polyhedron.Frustum(bottomRadius, topRadius, height, slices, out Point3D[] vertices, out List<int[]> faces);
            return new Mesh { Vertices = vertices, Faces = faces };
        }

        public void ApplyMaterial(string materialName)
        {
            MaterialName = materialName;
            TextureMapping = null;
        }

        public void ApplyMaterial(string materialName, textureMappingType mappingType, double scaleU, double scaleV)
        {
            MaterialName = materialName;
            TextureMapping = mappingType;
        }

        public Solid ConvertToSolid()
        {
            return new Solid { Vertices = Vertices.ToArray(), Faces = Faces.ToList() };
        }
    }

    /// <summary>
    /// A closed body.
    /// </summary>
    public class Solid : Entity
    {
        public Point3D[] Vertices { get; set; } = new Point3D[0];

        public List<int[]> Faces { get; set; } = new List<int[]>();

        public override void Translate(double dx, double dy, double dz)
        {
            Vertices = Polyhedron.Moved(Vertices, dx, dy, dz);
        }

        /// <summary>
        /// The real product subtracts b from a. This stand-in does no boolean operations and returns
        /// null, which 013 takes as a failed cut: the body stays uncut.
        /// </summary>
        public static Solid[] Difference(Solid a, Solid b)
        {
            return null;
        }

        public Mesh ConvertToMesh()
        {
            return new Mesh { Vertices = Vertices.ToArray(), Faces = Faces.ToList() };
        }
    }
}
