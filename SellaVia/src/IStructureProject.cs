namespace SellaVia
{
    /// <summary>
    /// Project header printed on reports: three description rows, two author rows and the project
    /// number. The indexed rows are read through the VB-style accessors get_BP/get_Adr.
    /// </summary>
    public interface IStructureProject
    {
        /// <summary>
        /// Project number (never null).
        /// </summary>
        string PrNr { get; }

        /// <summary>
        /// Project description row <paramref name="index"/> (0..2, never null).
        /// </summary>
        string get_BP(int index);

        /// <summary>
        /// Author/address row <paramref name="index"/> (0..1, never null).
        /// </summary>
        string get_Adr(int index);
    }
}
