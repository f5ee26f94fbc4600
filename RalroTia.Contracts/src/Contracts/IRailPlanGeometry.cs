using System.Collections.Generic;
using SellaVia.Math;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    /// <summary>
    /// Das enthält sämtliche Geometrien für den Grundriss
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IRailPlanGeometry
    {
        /// <summary>
        /// die Kontur (nach offset)
        /// </summary>
        IPolygon Contour { get;}

       

        /// <summary>
        /// der Durchmesser der Bolzen
        /// </summary>

        double AnchorDiameter { get; }


#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
        /// <summary>
        /// die Position der Bolzen. z.B. für Rohrbits
        /// </summary>
        List<Vector2D> AnchorPositions { get; }
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
        /// <summary>
        /// Repeats the rail type so plan drawing need not query Rail.
        /// </summary>
        EPositionAndDirection IsTypeOf { get; }
        /// <summary>
        /// Source rail for this plan geometry; it is settable so the geometry can be bound after it
        /// is built.
        /// </summary>
        IRail Rail { get; set; }
        /// <summary>
        /// Die Anordnung mit allen nötigen geometrischen Eigenschaften, z.B. wo sich welcher Anker befindet.
        /// </summary>
        IArrangement Arrangement { get; set; }
    }
}
