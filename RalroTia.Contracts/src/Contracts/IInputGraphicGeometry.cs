/*
 * Input view drawing: column, slab and perimeter plan geometry, without an arrangement.
 */
namespace RalroTia.Contracts
{
    public interface IInputGraphicGeometry
    {
        IColumnPlanGeometry Column { get; }

        ISlabPlanGeometry Slab { get; }

        IPerimeterPlanGeometry Perimeter { get; }
    }
}
