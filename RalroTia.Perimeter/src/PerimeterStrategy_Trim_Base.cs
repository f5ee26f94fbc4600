/*
 * Cuts perimeters built from arc and line sections, either at a straight trim line
 * (TrimPerimeterOnEdge) or inside a wedge between two rays from one point (Trim). Each call walks
 * the sections in order and fills a new Perimeter: a section the cut leaves alone is carried over
 * as the same object, a cut section is replaced by its remaining pieces, and a section with no
 * piece left is dropped. Calls can be chained by passing one result to the next, as the corner
 * cruciform strategy does for its two edges.
 */
namespace RalroTia.Perimeter
{
    using SellaVia.Math;
    using RalroTia.Contracts;

    /// <summary>
    /// Trimming helpers shared by the plain strategies (PerimeterStrategy_Base) and the angular
    /// ones (PerimeterStrategy_Angular_Base).
    /// </summary>
    internal abstract class PerimeterStrategy_Trim_Base
    {
        #region protected methods

        /// <summary>
        /// The trim line passes through trimLineStartVector along trimLineDirection; each geometry
        /// call returns true when it cuts or removes the section and false when the section is kept
        /// whole.
        /// </summary>
        protected Perimeter TrimPerimeterOnEdge(IPerimeter perimeter, Vector2D trimLineStartVector
            , Vector2D trimLineDirection)
        {
            var perimeterNew = new Perimeter();
            foreach (ISection section in perimeter.Sections)
            {
                if (section is IArcSection)
                {
                    var arcSection = section as IArcSection;
                    // Two start/end pairs, because one arc can leave two separate pieces when the
                    // line crosses it twice.
                    var tResult = new Vector2D[4];
                    if (VectorGeo.ArcTrimLeftOrDelete(arcSection.CenterVector
                        , arcSection.StartVector, arcSection.EndVector, trimLineStartVector
                        , trimLineDirection, ref tResult))
                    {
                        // A pair left null means there is no piece there; if both pairs are null,
                        // the arc disappears.
                        if (tResult[0] != null && tResult[1] != null)
                            perimeterNew.Sections.Add(new ArcSection(arcSection.CenterVector, tResult[0], tResult[1], arcSection.Radius));
                        if (tResult[2] != null && tResult[3] != null)
                            perimeterNew.Sections.Add(new ArcSection(arcSection.CenterVector, tResult[2], tResult[3], arcSection.Radius));
                    }
                    else
                        perimeterNew.Sections.Add(section);
                }
                else
                {
                    var lineSection = section as ILineSection;
                    var tResult = new Vector2D[2];
                    if (VectorGeo.LineTrimLeftOrDelete(lineSection.StartVector
                        , lineSection.EndVector, trimLineStartVector, trimLineDirection
                        , ref tResult))
                    {
                        // One pair is enough for a line, which keeps at most one piece.
                        if (tResult[0] != null && tResult[1] != null)
                            perimeterNew.Sections.Add(new LineSection(tResult[0], tResult[1]));
                    }
                    else
                        perimeterNew.Sections.Add(section);
                }
            }
            return perimeterNew;
        }

        /// <summary>
        /// Trimmen an einer 45-Grad Geraden mit Resultanten.
        /// </summary>
        /// <param name="perimeter">Das orthogonale Resultat.</param>
        /// <param name="nullVector">Der Nullpunkt der Röhre (X, Y &lt;- M).</param>
        /// <param name="nP1">Umgelegter Punkt von M aus.</param>
        /// <param name="nP2">Umgelegter Punkt von M aus.</param>
        protected Perimeter Trim(Perimeter perimeter, Vector2D nullVector
            , Vector2D nP1, Vector2D nP2)
        {
            var perimeterNeu = new Perimeter();
            // vD and vN are the two rays of the wedge, both starting at nullVector.
            Vector2D vD = nP1 - nullVector;
            Vector2D vN = nP2 - nullVector;
            // Both rays get the same length, twice the length of vD: a vD of length 4 gives 8 for
            // each ray.
            double lR = vD.Length + vD.Length;
            foreach (ISection section in perimeter.Sections)
            {
                // Only line sections are cut here; an arc falls to the else branch and is kept
                // unchanged.
                ILineSection lSec = section as ILineSection;
                var rR = new Vector2D[4];
                if (lSec != null && VectorGeo.LineTrimMidOrDelete(lSec.StartVector, lSec.EndVector, nullVector
                    , vD, lR, nullVector, vN, lR, ref rR))
                {
                    // A line crossing the wedge can keep one piece on each side of it, hence the
                    // two pairs.
                    if (rR[0] != null && rR[1] != null)
                        perimeterNeu.Sections.Add(new LineSection(rR[0], rR[1]));
                    if (rR[2] != null && rR[3] != null)
                        perimeterNeu.Sections.Add(new LineSection(rR[2], rR[3]));
                }
                else
                    perimeterNeu.Sections.Add(section);
            }
            return perimeterNeu;
        }

        #endregion protected methods
    }
}
