namespace SellaVia.Messages
{
    /// <summary>
    /// Message numbers shared by calculation and printout (compared with validation error ids).
    /// </summary>
    public static class EMessage
    {
        /// <summary>
        /// The stud length cannot be manufactured, so no shear reinforcement is possible.
        /// </summary>
        public const int Punching_NoShearReinforcement = 18;
    }
}
