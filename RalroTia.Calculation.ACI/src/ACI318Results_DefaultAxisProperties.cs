using SellaVia.Measurement;
using RalroTia.Contracts.Results;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// Properties about the default x and y axes; the objects are created once and updated in
    /// place.
    /// </summary>
    internal class ACI318Results_DefaultAxisProperties : IACI318Results_DefaultAxisProperties
    {
        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> ex.
        /// </summary>
        /// <value>The Measurement result ex.</value>
        public Linear ex { get; } = Linear.Create();
        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> ey.
        /// </summary>
        /// <value>The Measurement result ey.</value>
        public Linear ey { get; } = Linear.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Inertia"/> Ix.
        /// </summary>
        /// <value>The Measurement result Ix.</value>
        public Inertia Ix { get; } = Inertia.Create();
        /// <summary>
        /// Gets the Measurement result <see cref="Inertia"/> Iy.
        /// </summary>
        /// <value>The Measurement result Iy.</value>
        public Inertia Iy { get; } = Inertia.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Inertia"/> Ixy.
        /// </summary>
        /// <value>The Measurement result Ixy.</value>
        public Inertia Ixy { get; } = Inertia.Create();
    }
}
