/*
 * Rounds the corners of a perimeter in place. Sections are visited in order, each paired with the
 * next one, and copied into a new list. Where two line sections meet at a real corner, both are
 * shortened and an arc of radius r is inserted between them. The new list then replaces the
 * original sections.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;

namespace RalroTia.Perimeter
{
    class PerimeterBecomeCurvedStrategy
    {
        #region CONSTRUCTOR

        ///<summary> 
        ///Constructor
        ///</summary>
        public PerimeterBecomeCurvedStrategy()
        {
            
        }

        #endregion

        #region FUNCTION

        ///<summary> 
        ///Rounds the corners between adjoining line sections with arcs of the given radius.
        ///</summary>
        ///<returns>None.</returns>
        public void DoCurve(IPerimeter perimeter, double r)
        {
            if (perimeter == null)
                return;

            Perimeter curvedPerimeter = new Perimeter();

            for (int i = 0; i < perimeter.Sections.Count; i++)
            {
                int j = i;
                // The modulo pairs the last section with the first, so the closing corner is
                // rounded too.
                int k = (i + 1) % perimeter.Sections.Count;

                curvedPerimeter.Sections.Add(perimeter.Sections[j]);

                ILineSection section0 = perimeter.Sections[j] as ILineSection;
                ILineSection section1 = perimeter.Sections[k] as ILineSection;

                if (section0 == null || section1 == null)
                    continue;

                // A corner is rounded only where the end of one line lies within 0.01 of the start
                // of the next.
                if (VectorGeo.Distance(section0.EndVector, section1.StartVector) > 0.0100)
                    continue;

                // v points back along the first line from the corner and u points forward along
                // the second. Two lines in a straight run therefore give about 180 degrees and are
                // skipped.
                Vector2D v = section0.StartVector - section0.EndVector;
                Vector2D u = section1.EndVector - section1.StartVector;

                double angle = VectorGeo.GetAngleBetweenTwoVectors(v, u);
                if (angle > 179)
                    continue;

                // The tangent distance from the corner is r · tan(90 − angle/2), which equals r /
                // tan(angle/2). At 90 degrees it is r; at 60 degrees it is about 1.73 r.
                double len = Math.Tan(((90 - (angle / 2)) * Math.PI / 180)) * r;

                v.Normalize();
                v *= len;
                Vector2D v0 = (v + section0.EndVector);

                // If the tangent point would fall past the far end of a line, allowing 1e-3, the
                // corner stays sharp.
                if (len > section0.length + 1e-3)
                    continue;

                u.Normalize();
                u *= len;
                Vector2D v1 = (u + section1.StartVector);

                if (len > section1.length + 1e-3)
                    continue;

                Vector2D vc = new Vector2D((Vector2D)v.Normal);
                vc *= r;

                IArcSection arc = new ArcSection((v0 + vc), v0, v1, r);
                curvedPerimeter.Sections.Add(arc);

                // Trimming after the arc is added works on the section objects already placed in
                // the new list.
                section0.EndVector = v0;
                section1.StartVector = v1;
            }

            perimeter.Sections.Clear();
            perimeter.Sections.AddRange(curvedPerimeter.Sections);
        }

        #endregion
    }
}
