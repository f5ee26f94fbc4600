/*
 * Keeps a minimum and a maximum Point3D as the two corners of a box, read and replaced only
 * through paired get and set methods.
 */
namespace devDept.Eyeshot.Entities
{
     sealed class Box3D
     {
         private devDept.Geometry.Point3D minimum;
         private devDept.Geometry.Point3D maximum;
         /// <summary>
         /// Both corners pass through the setters and are kept as given; nothing checks that min
         /// lies below max in any coordinate.
         /// </summary>
         public Box3D(devDept.Geometry.Point3D min, devDept.Geometry.Point3D max)
         {
             SetMinimum(min);
             SetMaximum(max);
         }
          public devDept.Geometry.Point3D GetMinimum()
          {
              return minimum;
          }
          public void SetMinimum(devDept.Geometry.Point3D value)
          {
              minimum = value;
          }
          public devDept.Geometry.Point3D GetMaximum()
          {
              return maximum;
          }
          public void SetMaximum(devDept.Geometry.Point3D value)
          {
              maximum = value;
          }
     }
}
