// Stand-in for devDept Eyeshot (devDept.Graphics), third party that can't be had, written from RalroTia.Graphic3D's
// callers: only what they use. The 3D viewport of this stand-in shows nothing.
using System.Drawing;

namespace devDept.Graphics
{
    /// <summary>
    /// How shadows are drawn; RalroTia.Graphic3D switches them off.
    /// </summary>
    public enum shadowType
    {
        None,
    }

    /// <summary>
    /// A material, referenced by the name under which it is kept in the viewport's table. Keeps only
    /// what RalroTia.Graphic3D sets; nothing draws it.
    /// </summary>
    public class Material
    {
        public Material(Color diffuse)
        {
            Diffuse = diffuse;
        }

        public Material(Color diffuse, Color specular, float shininess, float reflectivity, Bitmap texture)
        {
            Diffuse = diffuse;
        }

        public Color Diffuse { get; set; }

        public double Density { get; set; }
    }
}
