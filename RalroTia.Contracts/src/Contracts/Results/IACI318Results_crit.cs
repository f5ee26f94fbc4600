using SellaVia.Math;
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IACI318Results_crit
    {
        Linear b0 { get; }// Skalar (innen)        
        Surface Ac { get; }// Flächeninhalt ellipse in kritischem S (innen)
        IACI318Results_DefaultAxisProperties DefaultAxisProperties { get; }

        IACI318Results_MainAxisProperties MainAxisProperties { get; }
                                
        PointMoment Mux { get; }// Biegemoment in x-Richtung (innen)        
        PointMoment Muy { get; }// Biegemoment in y-Richtung (innen)        
        PointMoment Mu1 { get; } // RECHNUNGSERGEBNIS:
        PointMoment Mu2 { get; }// RECHNUNGSERGEBNIS:

        Linear lx { get; }// die in Richtung +x weiter entfernte halbe Länge der gekrümmten Schnittfläche (in Höhe der mittleren Nutzhöhe) (innen)        
        Linear ly { get; }// die in Richtung +y weiter entfernte halbe der gekrümmten Schnittfläche (in Höhe der mittleren Nutzhöhe) (innen)        
        /// <summary>
        /// Fractions of the moments carried by shear about each axis, with their formulas as LaTeX
        /// below.
        /// </summary>
        double Gamma_vX { get; }

        double Gamma_vY { get; }

        Distributedload vu { get; }// Querkraft im kritischem S (innen)        

        Linear xvu_max { get; }// Index der X-Hauptachsenkoordinate für vumax (innen)        

        Linear yvu_max { get; }// Index der y-Hauptachsenkoordinate für vumax (innen)        

        /// <summary>
        /// Formula text in LaTeX for reports.
        /// </summary>
        string Gamma_vX_LaTeXFormula { get; }

        string Gamma_vY_LaTeXFormula { get; }

        IACI318ShearstressResults ShearstressResults { get; }
    }
}
