/*
 * Result view drawing: IInputGraphicGeometry's three plan parts plus the arrangement.
 */
namespace RalroTia.Contracts
{
    public interface IPlanResultGraphicGeometry
    {
        IColumnPlanGeometry Column { get; }

        ISlabPlanGeometry Slab { get; }

        IPerimeterPlanGeometry Perimeter { get; }

        IArrangementPlanGeometry Arrangement { get; }
    }
}
