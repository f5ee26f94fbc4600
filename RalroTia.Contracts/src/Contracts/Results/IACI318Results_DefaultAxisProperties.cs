using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IACI318Results_DefaultAxisProperties
    {
        /// <summary>
        /// Values about the x and y axes; main-axis values are held separately.
        /// </summary>
        Linear ex { get; }// Exzentrizität der Schubkraft in x-Richtung                    
        Linear ey { get; }// Exzentrizität der Schubkraft in y-Richtung                    
        Inertia Ix { get; }// Flächenträgheitsmoment in x-Richtung                    
        Inertia Iy { get; }// Flächenträgheitsmoment in y-Richtung                    
        Inertia Ixy { get; }// Flächenträgheitsmoment Ixy - hilfsgrösse            
    }


}
