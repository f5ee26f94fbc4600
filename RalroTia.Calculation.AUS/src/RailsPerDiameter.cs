using FentaVan;

namespace RalroTia.Calculation.AUS
{
    /// <summary>
    /// Per-diameter working values for sizing rails; ErrorID is a public field, not a property.
    /// </summary>
    internal class RailsPerDiameter
    {
        public Contracts.EErrorID ErrorID;

        public RailsPerDiameter()
        {
        }

        /// <summary>
        /// Stud diameter.
        /// </summary>
        public double dA { get; set; }             // Bolzendurchmesser 
        public double s_min { get; set; }          // minimaler Bolzenabstand in Richtung der Laschen
        public double s_max { get; set; }          // maximaler Bolzenabstand in Richtung der Laschen
        public double s { get; set; }              // Bolzenabstand in Richtung der Laschen
        public double AStud { get; set; }
        public double k { get; set; }              // Ausnutzungsfaktor
        public double Vu_k { get; set; }           // Tragfähigkeit der zu verwendenden Arrangements
        public double Phi_x_Vu_k { get; set; }     // Bemessungswert der Tragfähigkeit der zu verwendenden Arrangements (design-strength)

        public int ns_perRail { get; set; }        // Anzahl der Bolzen auf einer Lasche
        public int n_Rails { get; set; }           // Anzahl der Laschen
        public double Rail_Length { get; set; }    // Laschenlänge
        public double Avi { get; set; }

        public double RailDistance { get; set; }   // Abstand der Laschen von einander
    }
}
