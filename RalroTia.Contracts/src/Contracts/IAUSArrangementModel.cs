/*
 * Arrangement model that extends IArrangementModel with read-only sr0 and sr and with settable nx,
 * ny, srX, srY, offsetX and offsetY. It also carries per-axis limits on the anchor count toward a
 * slab edge and a minimum rail distance to the edge, all settable.
 */
namespace RalroTia.Contracts
{
    public interface IAUSArrangementModel : IArrangementModel
    {
        int nx
        {
            get; set;
        }

        int ny
        {
            get; set;
        }

        double sr0 { get; }

        double sr { get; }

        double srX
        {
            get;
            set;
        }

        double srY
        {
            get;
            set;
        }
        double offsetX
        {
            get;
            set;
        }

        double offsetY
        {
            get;
            set;
        }

        int maxAnchorCountToEdgeX
        {
            get;
            set;
        }

        int maxAnchorCountToEdgeY
        {
            get;
            set;
        }

        double MinRaildistanceToEdge
        {
            get;
            set;
        }
    }
}
