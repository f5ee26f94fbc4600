using SellaVia.Measurement;
using RalroTia.Contracts.Results;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// Properties about the principal axes; the objects are created once and updated in place.
    /// </summary>
    internal class ACI318Results_MainAxisProperties : IACI318Results_MainAxisProperties
    {
        /// <summary>
        /// Gets the <see cref="Linear"/> e1.
        /// </summary>
        /// <value>the shift of main axis in x direction.</value>
        public Linear e1 { get; } = Linear.Create();
        /// <summary>
        /// Gets the <see cref="Linear"/> e2.
        /// </summary>
        /// <value>the shift of main axis in y direction.</value>
        public Linear e2 { get; } = Linear.Create();

        /// <summary>
        /// Gets the <see cref="Inertia"/> I1.
        /// </summary>
        /// <value>Moment of inertia around the main axis 1.</value>
        public Inertia I1 { get; } = Inertia.Create();
        /// <summary>
        /// Gets the <see cref="Inertia"/> I2.
        /// </summary>
        /// <value>Moment of inertia around the main axis 2.</value>
        public Inertia I2 { get; } = Inertia.Create();

        /// <summary>
        /// Gets the <see cref="Degree"/> Theta.
        /// </summary>
        /// <value>the Theta from the transverse main axis to the main axis 1.</value>
        public Degree Theta { get; } = Degree.Create();
        /// <summary>
        /// Gets the <see cref="Degree"/> Theta1.
        /// </summary>
        /// <value>the Theta1 from the transverse main axis to the main axis 1 (the bigger Moment of inertia).</value>
        public Degree Theta1 { get; } = Degree.Create();
    }
}
