using SellaVia.Math;
using System.ComponentModel;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IACI318ShearstressPointResults
    {
        /// <summary>
        /// The same stud point in principal-axis and x-y coordinates.
        /// </summary>
        Vector2D MainAxisPoint { get; }// Projektion von Punkt von Bolzen auf Hauptachsenkoordinatensystem        
        Vector2D DefaultAxisPoint { get; }// Projektion von Punkt von Bolzen auf xy-Achsenkoordinatensystem        
        double vu { get; }// Querkraft an der Bolzenposition.        
    }
}
