namespace RalroTia.Contracts
{
    /// <summary>
    /// The section through slab, column and stud rails shown with the results.
    /// </summary>
    public interface ISectionResultGraphicGeometry
    {
        ISlabSectionGeometry Slab { get; }

        IColumnSectionGeometry Column { get; }

        IArrangementSectionGeometry Arrangement { get; }
    }
}
