using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IACI318Results_MainAxisProperties
    {
        /// <summary>
        /// Values about the principal axes, turned from x by Theta.
        /// </summary>
        Linear e1 { get; }
        Linear e2 { get; }
        Inertia I1 { get; }// Flächenträgheitsmoment um die Hauptachse 1                    
        Inertia I2 { get; }// Flächenträgheitsmoment um die Hauptachse 2                    
        Degree Theta { get; }// Winkel zwischem x-Achse und Hauptachse 1 (im Uhrzeigersinn)            
        Degree Theta1 { get; }
    }

}
