using SellaVia.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Lastverteilungs and Richtungsstrategie fuer Stützen und Wänden mit der Anschlussart Radial/Standard
    /// </summary>
    class PositionDirectionStrategy_Wallend_Radial : PositionDirectionStrategy_Rectangular_Base_Radial
    {
        /// <summary>
        /// Angle and secondary rail count are passed to the base unchanged; this class adds only
        /// the wall end layouts.
        /// </summary>
        public PositionDirectionStrategy_Wallend_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        { }

        /// <summary>
        /// Berechnung der Vertielung der Stabdübelelemente ist auch die Richtung der Stabdübelelemente im Bezugsystem des Berechnungsmodell (Stütze oder Wand)
        /// </summary>
        /// <returns>Eine sortierte Liste mit der Position des Elementes im Bezugssystem des
        /// Berechnungsmodell (Stütze oder Wand) und der Richtung der Stabdübelelemente </returns>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // Returns null for any model that is not a wall end, so callers must handle a null
            // list as well as an empty one.
            if (m_model == null || m_model.EdgeType != EColumnLocation.WallEnd)
                return null;

            // Exactly one edge must be set. If both or neither are set, or the direction matches
            // no case, no branch runs and the result stays null.
            List<IPositionAndDirection> result = null;
            if (m_model.EdgeX != null && m_model.EdgeY == null && m_model.EdgeX.Direction == EMathDirection.Positive)
            {
                result =  CreatePositionAndDirection_EdgeTop();
            }
            if (m_model.EdgeX != null && m_model.EdgeY == null && m_model.EdgeX.Direction == EMathDirection.Negative)
            {
                result = CreatePositionAndDirection_EdgeBottom();
            }
            if (m_model.EdgeY != null && m_model.EdgeX == null && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                result = CreatePositionAndDirection_EdgeLeft();
            }
            if (m_model.EdgeY != null && m_model.EdgeX == null && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                result = CreatePositionAndDirection_EdgeRight();
            }

            return result;
        }

        /// <summary>
        /// Berechnung der Vertielung der Stabdübelelemente ist auch die Richtung der Stabdübelelemente im Bezugsystem des Berechnungsmodell (Stütze oder Wand)
        /// für der Fall einer oberen Wandendstruktur
        /// </summary>
        /// <returns>Eine sortierte Liste mit der Position des Elementes im Bezugssystem des
        /// Berechnungsmodell (Stütze oder Wand) und der Richtung der Stabdübelelemente</returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeTop()
        {
            IColumnWallendModel tmodel = m_model as IColumnWallendModel;

            //Zurückgabeliste
            var list = new List<IPositionAndDirection>();
            double eps = 0.00001;


            double headX = tmodel.Wallthickness;
            double headY = tmodel.ReducedWallthickness;
            double lengthX = tmodel.LengthOfInfluence;
            double lengthY = tmodel.LengthOfInfluence;


            // The edge distance is capped by half the reduced thickness, half the influence length
            // and 0.75·dm. For example, headY = 0.2, length = 1.0 and dm = 0.2 give min(0.1, 0.5,
            // 0.15) = 0.1.
            m_c3 = Math.Min(Math.Min(headY / 2, lengthY / 2), 0.75 * tmodel.dm);

            m_c4 = m_c3;

            //Wie lange sind die Ränder?
            double lenghtY2 = lengthX - 2 * m_c3;
            double lenghtX2 = headX - 2 * m_c4;

            //Wie viele Bügel?
            int count = (lenghtY2 > 0) ? MathPlus.RoundUp<int>(lenghtY2 / (1.5 * tmodel.dm) + 1) : 1;
            // A positive length along the edge needs at least two rails, one at each end, so a
            // rounded result of 1 is raised to 2.
            if (lenghtY2 > 0 && count == 1)
                count = 2;
            int count2 = (lenghtX2 > 0) ? MathPlus.RoundUp<int>(lenghtX2 / (1.5 * tmodel.dm) + 1) : 1;

            //Radiusbereich bestimmen
            double radialXRangeMin = -headX / 2;
            double radialXRangeMax = lengthX / 2;
            double radialYRangeMin = -headY / 2;
            double radialYRangeMax = lengthY / 2;

            double diffX = Math.Abs(headX - headY);
            double diffY = Math.Abs(lengthX - lengthY);
            bool x1IsNotZero = diffX > 0.0001;
            bool y0IsNotZero = diffY > 0.0001;

            // This is the spacing between rails when ends are included. For example, a length of
            // 0.6 with count 3 gives 0.3. A single rail has no spacing, so the value is 0.
            double counterDistanceY = ((count - 1 > 0) ? (lenghtY2 / (count - 1)) : (0.0));
            double counterDistanceX = ((count2 - 1 > 0) ? (lenghtX2 / (count2 - 1)) : (0.0));

            //Prüfen wie viele Stäbe Anordbar sind und wie groß die Überschneidung sind
            if (counterDistanceY < 0.75 * tmodel.dm)
                count = 1;

            // When the spacing is below 0.75·dm, only one centred rail is kept, and the spacing is
            // set to 0 so that the loop does not shift it.
            if (counterDistanceX < 0.75 * tmodel.dm)
            {
                count2 = 1;
                counterDistanceX = 0.0;
            }

            Vector2D pos = null;
            Vector2D vec = null;

            //Position E
            pos = new Vector2D(-(headX / 2) + m_c4, -lengthX / 2 + m_c3);
            vec = new Vector2D(-m_c4, 0);
            vec = vec + pos;
            // The first rail sits on the left face at the lower corner and points outward at 180
            // degrees.
            list.Add(new PositionAndDirection(vec, 180));

            //Ecke
            AddConerElements(list, count, count2, true, false, false, true);

            // Abschnitt auf der X-Achse (oben)
            for (int i = 0; i < count2; i++)
            {
                // With a single rail, the offset -pos.X cancels pos.X, so the rail sits at X = 0.
                // Several rails start at pos.X and step by counterDistanceX.
                vec = new Vector2D((count2 == 1) ? (-pos.X) : (0.0), -m_c3);
                vec = vec + pos;
                vec.X += counterDistanceX * (double)i;

                if (x1IsNotZero)
                {
                    // When the wall thickness differs from the reduced thickness, only rails
                    // outside the central band of width diffX count as MainRail. Rails inside that
                    // band are added only as ConstructiveRail, and only when further rails are
                    // allowed.
                    if ((vec.X <= 0 + eps && vec.X <= radialXRangeMin - radialYRangeMin + eps)
                        || (vec.X >= 0 - eps && vec.X >= -radialXRangeMin + radialYRangeMin - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 270)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(vec, 270)
                        {
                            IsTypeOf = EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(vec, 270)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }

            }

            //Position F1
            pos = new Vector2D(headX / 2 - m_c4, -lengthX / 2 + m_c3);

            //Ecke
            AddConerElements(list, count, count2, false, true, false, true);

            // The mirror rail on the right face points outward at 0 degrees.
            vec = new Vector2D(m_c4, 0);
            vec = vec + pos;
            list.Add(new PositionAndDirection(vec, 0));

            //---------------------

            //Position E
            pos = new Vector2D(-(headX / 2) + m_c4, -lengthX / 2 + m_c3);

            //Wie viele Abschnitte
            double nameThresh = 1.5;
            double len2 = 0.75 * tmodel.dm;
            double len1 = (lengthX - m_c3);
            // The number of sections along the side runs from the first rail to the free edge,
            // extended by the edge distance r and less 0.75·dm. The eps term keeps an exact
            // multiple of 1.5·dm from adding an extra section.
            int count3 = MathPlus.RoundDown<int>((len1 + tmodel.EdgeX.r - len2 - eps) / (nameThresh * tmodel.dm)) + 1;
            // delta2 spreads that length evenly. For example, len1 + r - len2 = 0.9 with dm = 0.2
            // gives count3 = floor(0.9/0.3) + 1 = 4 and delta2 = 0.225.
            double delta2 = (len1 + tmodel.EdgeX.r - len2) / count3;

            // When the spacing is under 0.75·dm, no side rails are placed. A count3 of 0 or -1
            // both leave the loops below empty.
            if (delta2 + eps < len2)
            {
                if (len1 + tmodel.EdgeX.r + eps > len2)
                    count3 = 0;
                else
                    count3 = -1;
            }

            // The index starts at 1 because the rail at offset 0 is already added as position E.
            for (int i = 1; i <= count3; i++)
            {
                vec = new Vector2D(-m_c4, 0);
                vec = vec + pos;
                vec.Y += i * delta2;

                if (y0IsNotZero)
                {
                    // When the two influence lengths differ, the MainRail and ConstructiveRail split
                    // applies along Y. Since lengthX equals lengthY here, y0IsNotZero is false and
                    // all side rails are MainRail.
                    if ((vec.Y <= 0 + eps && vec.Y <= -radialXRangeMax + radialYRangeMax + eps)
                        || (vec.Y >= 0 - eps && vec.Y >= radialXRangeMax - radialYRangeMax - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 180)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(vec, 180)
                        {
                            IsTypeOf = EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(vec, 180)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }

            //Position F
            pos = new Vector2D(headX / 2 - m_c4, -lengthX / 2 + m_c3);

            for (int i = 1; i <= count3; i++)
            {
                vec = new Vector2D(m_c4, 0);
                vec = vec + pos;
                vec.Y += i * delta2;

                if (y0IsNotZero)
                {
                    if ((vec.Y <= 0 + eps && vec.Y <= -radialXRangeMax + radialYRangeMax + eps)
                        || (vec.Y >= 0 - eps && vec.Y >= radialXRangeMax - radialYRangeMax - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 0)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(vec, 0)
                        {
                            IsTypeOf = EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(vec, 0)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }

            //Trauchpunkt
            CreateGrapPoint(list);

            //sortieren
            list.Sort();

            return list;
        }

        /// <summary>
        /// Berechnung der Vertielung der Stabdübelelemente ist auch die Richtung der Stabdübelelemente im Bezugsystem des Berechnungsmodell (Stütze oder Wand)
        /// für der Fall einer Wandendstruktur unten
        /// </summary>
        /// <returns>Eine sortierte Liste mit der Position des Elementes im Bezugssystem des
        /// Berechnungsmodell (Stütze oder Wand) und der Richtung der Stabdübelelemente </returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeBottom()
        {
            //Stanradanordung nach oben
            var list = CreatePositionAndDirection_EdgeTop();
            if (list == null)
                return null;

            //Matrix zum Umdrehen
            Matrix matrix = new Matrix(-1, 0, 0, -1, 0, 0);

            //Umdrehen
            foreach (var item in list)
            {
                // Positions and directions are changed in place. A point reflection maps (x, y) to
                // (-x, -y) and a direction of 90 to 270, so the top layout becomes the bottom one.
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            //Sortieren
            list.Sort();

            return list;
        }

        /// <summary>
        /// Berechnung der Vertielung der Stabdübelelemente ist auch die Richtung der Stabdübelelemente im Bezugsystem des Berechnungsmodell (Stütze oder Wand)
        /// für der Fall einer linken Wandendstruktur
        /// </summary>
        /// <returns>Eine sortierte Liste mit der Position des Elementes im Bezugssystem des
        /// Berechnungsmodell (Stütze oder Wand) und der Richtung der Stabdübelelemente </returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeLeft()
        {
            //Stanradanordung nach oben
            IColumnWallendModel model = m_model as IColumnWallendModel;
            IEdgeModel edge = model.EdgeY;
            // The top layout reads only EdgeX, so the Y edge is moved into EdgeX for that call and
            // put back afterwards. If CreatePositionAndDirection_EdgeTop throws, the model keeps
            // the swapped edges.
            model.EdgeX = edge;
            model.EdgeY = null;
            var list = CreatePositionAndDirection_EdgeTop();
            model.EdgeX = null;
            model.EdgeY = edge;

            //Matrix zum Umdrehen
            Matrix matrix = Matrix.Identity;
            matrix.Rotate(90);

            //Umdrehen
            if (list == null)
                return null;

            foreach (var item in list)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            //Sortieren
            list.Sort();

            return list;
        }

        /// <summary>
        /// Berechnung der Vertielung der Stabdübelelemente ist auch die Richtung der Stabdübelelemente im Bezugsystem des Berechnungsmodell (Stütze oder Wand)
        /// für der Fall einer rechten Wandendstruktur
        /// </summary>
        /// <returns>Eine sortierte Liste mit der Position des Elementes im Bezugssystem des
        /// Berechnungsmodell (Stütze oder Wand) und der Richtung der Stabdübelelemente </returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeRight()
        {
            //Stanradanordung nach oben
            IColumnWallendModel model = m_model as IColumnWallendModel;
            IEdgeModel edge = model.EdgeY;
            // Same temporary swap as in the left case. The model must be restored before the null
            // check returns.
            model.EdgeX = edge;
            model.EdgeY = null;
            var list = CreatePositionAndDirection_EdgeTop();
            model.EdgeX = null;
            model.EdgeY = edge;

            //Matrix zum Umdrehen
            Matrix matrix = Matrix.Identity;
            matrix.Rotate(90);

            Matrix matrix2 = new Matrix(-1, 0, 0, -1, 0, 0);
            // Combines a rotation by 90 degrees with a point reflection, which amounts to a
            // rotation by 270 degrees. The right edge layout is therefore the left edge layout
            // turned by a half turn.
            matrix = matrix2 * matrix;

            //Umdrehen
            if (list == null)
                return null;

            foreach (var item in list)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            //Sortieren
            list.Sort();

            return list;
        }

        /// <summary>
        /// Trauch Anordnung
        /// </summary>
        /// <param name="list"></param>
        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            IColumnWallendModel tmodel = m_model as IColumnWallendModel;
            double headX = tmodel.Wallthickness;
            double headY = tmodel.ReducedWallthickness;
            double lengthX = tmodel.LengthOfInfluence;

            double radialXRangeMax = lengthX / 2;

            double diffX = Math.Abs(headX - headY);
            bool x1IsNotZero = diffX > 0.0001;

            //set origin grap points at radial Y starting and ending points
            var point = new PositionAndDirection(new Vector2D(0, radialXRangeMax), 90)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };
            list.Add(point);

            // Two extra grab points are added only when the thicknesses differ. They mark the ends
            // of the central band, at ±diffX/2, on the near side.
            if (x1IsNotZero)
            {
                //set Gramm point
                list.Add(new PositionAndDirection(new Vector2D(-diffX / 2, -radialXRangeMax), 270)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });

                list.Add(new PositionAndDirection(new Vector2D(diffX / 2, -radialXRangeMax), 270)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
            }

            //Trauchpunkte aus Öffnungen hinzufügen
            if (m_model.Openings.Count > 0)
            {
                // Grab points from slab openings are appended unsorted; the callers sort the whole
                // list afterwards.
                var grapPoint = CreatePositionAndDirectionFromOpenings();
                if (grapPoint.Count() > 0)
                {
                    list.AddRange(grapPoint);
                }
            }
        }
    }
}
