/*
 * Adds further eccentricities, inertias, areas and perimeters, plus a list of points, to the
 * members of IACI318Results_crit. Here ex, ey, Ix, Iy, Ixy, e1, e2, I1 and I2 sit directly on the
 * interface rather than in the nested axis-property objects.
 */
using SellaVia.Math;
using SellaVia.Measurement;
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts.Results
{
    
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IACI318Results_out : IACI318Results_crit
    {
        Linear bv { get; }

        Linear ey { get; }
        Linear ex { get; }
        Linear u0 { get; }
        Inertia Ix { get; } //Flächenträgheitsmomente um die Schwerlinie x
        Inertia Iy { get; } //Flächenträgheitsmomente um die Schwerlinie y
        Inertia Ixy { get; } //Flächenträgheitsmomente Ixy
        Linear e1 { get; }
        Linear e2 { get; }
        Inertia I1 { get; }// Flächenträgheitsmomente um die Hauptachse 1
        Inertia I2 { get; }// Flächenträgheitsmomente um die Hauptachse 2

        /// <summary>
        /// Redeclares the inherited Ac, so reading it through an IACI318Results_out reference and
        /// through an IACI318Results_crit reference can reach different implementations.
        /// </summary>
        Surface Ac { get; }

        Surface Amax { get; }
        
        double verundungsfaktor { get; }

        IPerimeter Anchor_X_UTrack0 { get; }

        IPerimeter Anchor_X_UTrack1 { get; }
        IPerimeter Anchor_X_UTrack2 { get; } //u0

        IPerimeter Anchor_Y_UTrack12_Diff { get; }
        List<Vector2D> Anchor_Y_Points { get; }

        IPerimeter Column_X_UTrack0 { get; }
    }
}
