namespace SellaVia.Measurement
{
    /// <summary>
    /// Length; SI base metre.
    /// </summary>
    public class Linear : MeasurementBase<Linear, MeasurementUnit<Linear>>
    {
        /// <summary>
        /// Millimetre (1e-3 m).
        /// </summary>
        public static readonly MeasurementUnit<Linear> mm = new MeasurementUnit<Linear>("mm", 1, 1000, "0.#");

        /// <summary>
        /// Centimetre (1e-2 m).
        /// </summary>
        public static readonly MeasurementUnit<Linear> cm = new MeasurementUnit<Linear>("cm", 1, 100, "0.##");

        /// <summary>
        /// Metre.
        /// </summary>
        public static readonly MeasurementUnit<Linear> m = new MeasurementUnit<Linear>("m", 1, 1, "0.###");
    }

    /// <summary>
    /// Area; SI base m².
    /// </summary>
    public class Surface : MeasurementBase<Surface, MeasurementUnit<Surface>>
    {
        /// <summary>
        /// Square millimetre (1e-6 m²).
        /// </summary>
        public static readonly MeasurementUnit<Surface> mm2 = new MeasurementUnit<Surface>("mm²", 1, 1e6, "0");
    }

    /// <summary>
    /// Second moment of area; SI base m⁴.
    /// </summary>
    public class Inertia : MeasurementBase<Inertia, MeasurementUnit<Inertia>>
    {
        /// <summary>
        /// Millimetre to the fourth (1e-12 m⁴).
        /// </summary>
        public static readonly MeasurementUnit<Inertia> mm4 = new MeasurementUnit<Inertia>("mm⁴", 1, 1e12, "0");
    }

    /// <summary>
    /// Force; SI base newton.
    /// </summary>
    public class Pointload : MeasurementBase<Pointload, MeasurementUnit<Pointload>>
    {
        /// <summary>
        /// Newton.
        /// </summary>
        public static readonly MeasurementUnit<Pointload> N = new MeasurementUnit<Pointload>("N", 1, 1, "0");

        /// <summary>
        /// Kilonewton (1e3 N).
        /// </summary>
        public static readonly MeasurementUnit<Pointload> kN = new MeasurementUnit<Pointload>("kN", 1000, 1, "0.##");
    }

    /// <summary>
    /// Force per length; SI base N/m.
    /// </summary>
    public class Lineload : MeasurementBase<Lineload, MeasurementUnit<Lineload>>
    {
        /// <summary>
        /// Kilonewton per metre (1e3 N/m).
        /// </summary>
        public static readonly MeasurementUnit<Lineload> kN_m = new MeasurementUnit<Lineload>("kN/m", 1000, 1, "0.##");
    }

    /// <summary>
    /// Stress; SI base pascal (N/m²).
    /// </summary>
    public class Distributedload : MeasurementBase<Distributedload, MeasurementUnit<Distributedload>>
    {
        /// <summary>
        /// Newton per square millimetre (1e6 Pa).
        /// </summary>
        public static readonly MeasurementUnit<Distributedload> N_mm2 = new MeasurementUnit<Distributedload>("N/mm²", 1e6, 1, "0.###");

        /// <summary>
        /// Megapascal (1e6 Pa); same size as N/mm², own symbol.
        /// </summary>
        public static readonly MeasurementUnit<Distributedload> MPa = new MeasurementUnit<Distributedload>("MPa", 1e6, 1, "0.###");
    }

    /// <summary>
    /// Moment; SI base N·m.
    /// </summary>
    public class PointMoment : MeasurementBase<PointMoment, MeasurementUnit<PointMoment>>
    {
        /// <summary>
        /// Newton millimetre (1e-3 N·m).
        /// </summary>
        public static readonly MeasurementUnit<PointMoment> Nmm = new MeasurementUnit<PointMoment>("Nmm", 1, 1000, "0");

        /// <summary>
        /// Kilonewton metre (1e3 N·m).
        /// </summary>
        public static readonly MeasurementUnit<PointMoment> kNm = new MeasurementUnit<PointMoment>("kNm", 1000, 1, "0.##");
    }

    /// <summary>
    /// Plane angle; SI base radian.
    /// </summary>
    public class Degree : MeasurementBase<Degree, MeasurementUnit<Degree>>
    {
        /// <summary>
        /// Degree (π/180 rad).
        /// </summary>
        public static readonly MeasurementUnit<Degree> DEG = new MeasurementUnit<Degree>("°", System.Math.PI, 180, "0.##");
    }

    /// <summary>
    /// Name anchor of the namespace (target of the alias
    /// <c>using Measurement = SellaVia.Measurement.Measurement;</c>); it has no members.
    /// </summary>
    public class Measurement
    {
    }
}
