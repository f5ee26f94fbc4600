namespace RalroTia.Contracts
{
    /// <summary>
    /// How the stud rails run from the column: radially at 30 or 45 degrees, or as a cross.
    /// </summary>
    public enum EArrangementType
    {
        Radial_30_Degree,
        Radial_45_Degree,
        Cruciform
    }
}
