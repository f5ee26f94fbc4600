namespace SellaVia.WPF.Controlls
{
    /// <summary>
    /// What a text box accepts as input; the view models of input fields carry it and the text
    /// box behaviours ignore the keys that do not fit it.
    /// </summary>
    public enum ValueTypeOf
    {
        /// <summary>
        /// Any text.
        /// </summary>
        Other,

        /// <summary>
        /// A string.
        /// </summary>
        String,

        /// <summary>
        /// Letters and digits (the text boxes' default).
        /// </summary>
        Alphanum,

        /// <summary>
        /// A whole number.
        /// </summary>
        Int,

        /// <summary>
        /// A whole number that is not negative.
        /// </summary>
        IntPossitive,

        /// <summary>
        /// A floating-point number.
        /// </summary>
        Double,

        /// <summary>
        /// A floating-point number that is not negative.
        /// </summary>
        DoublePositive,

        /// <summary>
        /// A real number.
        /// </summary>
        Real,

        /// <summary>
        /// A length.
        /// </summary>
        Length
    }
}
