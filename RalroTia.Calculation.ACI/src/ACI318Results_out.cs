/*
 * Holds the outer-perimeter results by extending the critical-section result type and adding
 * values of its own. The axis getters return the objects held by the inherited
 * DefaultAxisProperties and MainAxisProperties, so a value written through either path shows up in
 * the other.
 */
using System.Collections.Generic;
using SellaVia.Math;
using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// The outer perimeter results reuse the full critical-section layout; the axis values of the
    /// outer-perimeter interface read that layout, the remaining ones are not calculated.
    /// </summary>
    internal class ACI318Results_out : ACI318Results_crit, Contracts.Results.IACI318Results_out
    {
        public Linear bv { get; } = Linear.Create();
        /// <summary>
        /// Reads through to DefaultAxisProperties.ex, which the base class creates once and exposes
        /// without a setter.
        /// </summary>
        public Linear ex { get { return DefaultAxisProperties.ex; } }
        public Linear ey { get { return DefaultAxisProperties.ey; } }
        public Linear u0 { get; } = Linear.Create();
        public Inertia Ix { get { return DefaultAxisProperties.Ix; } }
        public Inertia Iy { get { return DefaultAxisProperties.Iy; } }
        public Inertia Ixy { get { return DefaultAxisProperties.Ixy; } }
        /// <summary>
        /// Forwards to MainAxisProperties; Theta and Theta1 from that object are not exposed here.
        /// </summary>
        public Linear e1 { get { return MainAxisProperties.e1; } }
        public Linear e2 { get { return MainAxisProperties.e2; } }
        public Inertia I1 { get { return MainAxisProperties.I1; } }
        public Inertia I2 { get { return MainAxisProperties.I2; } }
        public Surface Amax { get; } = Surface.Create();
        public double verundungsfaktor { get; set; }
        /// <summary>
        /// These perimeters and points have no initializer and stay null until the calculation
        /// assigns them.
        /// </summary>
        public IPerimeter Anchor_X_UTrack0 { get; set; }
        public IPerimeter Anchor_X_UTrack1 { get; set; }
        public IPerimeter Anchor_X_UTrack2 { get; set; }
        public IPerimeter Anchor_Y_UTrack12_Diff { get; set; }
        public List<Vector2D> Anchor_Y_Points { get; set; }
        public IPerimeter Column_X_UTrack0 { get; set; }
    }
}
