/*
 * Keeps a list of 3D points as a db entity and converts it to and from a comma-separated parameter
 * record. WriteFields emits the count followed by each point's X, Y and Z, and ParseFields reads
 * the same layout back into Vertex points.
 */
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Entities.Solid3D;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed class SolidVertexEntity : db
{
    public devDept.Geometry.Point3D[] Points;

    /// <summary>
    /// Copies each input point into a new Vertex, so later changes to the caller's points do not
    /// reach Points.
    /// </summary>
    internal SolidVertexEntity(devDept.Geometry.Point3D[] points) : base("Shape", colorMethodType.byEntity, 0, Color.Black)
    {
        this.Points = new Point3D[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            devDept.Geometry.Point3D point3D = points[i];
            this.Points[i] = new devDept.Eyeshot.Entities.Solid3D.Vertex(point3D.X, point3D.Y, point3D.Z);
        }
        this.bbp = 502;
        this.bbq = "TRIMMING_BOUNDARY";
        this.bbv = 1;
    }

    /// <summary>
    /// Used when reading; Points stays null until ParseFields fills it.
    /// </summary>
    internal SolidVertexEntity(int entityIndex, int lineCount) : base(entityIndex, 0, 0, 0, true, false, lineCount)
    {
    }

    public override void WriteFields(Dictionary<string, int> keys)
    {
        base.WriteFields(keys);
        int num = this.Points.Length;
        this.bcb(num, ',');
        // Every value is followed by ',' except the last Z, which ends the record with ';'. An
        // empty Points array fails at Points[num - 1].
        for (int i = 0; i < num - 1; i++)
        {
            devDept.Geometry.Point3D point3D = this.Points[i];
            this.bcb(point3D.X, ',');
            this.bcb(point3D.Y, ',');
            this.bcb(point3D.Z, ',');
        }
        devDept.Geometry.Point3D point3D2 = this.Points[num - 1];
        this.bcb(point3D2.X, ',');
        this.bcb(point3D2.Y, ',');
        this.bcb(point3D2.Z, ';');
    }

    internal override void ParseFields(string data, List<db> entities)
    {
        string[] array = db.bcg(data);
        // Field 1 holds the count and points start at field 2, three fields each. For example, 8
        // fields allow at most (8 - 2) / 3 = 2 points, so a count of 3 throws.
        int num = ReadIGES.kra(array[1]);
        if (num > (array.Length - 2) / 3)
        {
            throw new IndexOutOfRangeException();
        }
        this.Points = new Point3D[num];
        for (int i = 0; i < num; i++)
        {
            this.Points[i] = new devDept.Eyeshot.Entities.Solid3D.Vertex(Utility.DoubleParse(array[2 + i * 3]), Utility.DoubleParse(array[3 + i * 3]), Utility.DoubleParse(array[4 + i * 3]));
        }
    }
}
