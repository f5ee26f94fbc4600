using SellaVia.Math;
using SellaVia.Measurement;

namespace RalroTia.Contracts.Results
{
    public interface IAS3600ArrangementRowOfAnchorsResults
    {
        // row number
        int AnchorRow { get; }
        /// <summary>
        /// Distance from this anchor row to the column.
        /// </summary>
        Linear AnchorColumnDistance { get; }
        IPerimeter Perimeter { get; }

        Linear uLength { get; }

        Pointload Vu0 { get; }

        // Abstände zwischen Ankern

        Linear ax { get; }
        Linear ay { get; }

        /// <summary>
        /// Stud counts in x and y that go into the areas below.
        /// </summary>
        int studs_Count_x { get; }
        int studs_Count_y { get; }

        /// <summary>
        /// Area_Studs_x aus Tabelle 8.6.7
        /// </summary>
        Surface Area_Studs_x { get; }
        /// <summary>
        /// Area_Studs_y aus Tabelle 8.6.7
        /// </summary>
        Surface Area_Studs_y { get; }

        /// <summary>
        /// kx aus Tabelle 8.6.7
        /// </summary>
        double kx { get; }

        /// <summary>
        /// ky aus Tabelle 8.6.7
        /// </summary>
        double ky { get; }

        Pointload Vu_x { get; }
        Pointload Vu_y { get; }

        Pointload Phi_x_Vu_x { get; }
        Pointload Phi_x_Vu_y { get; }
        /// <summary>
        /// Design capacity of this row.
        /// </summary>
        Pointload Phi_x_Vu { get; }
    }
}
