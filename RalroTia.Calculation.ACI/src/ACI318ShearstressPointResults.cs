/*
 * Holds the shear stress vu at one point, with the point given in both main-axis and default-axis
 * coordinates.
 */
using System;
using RalroTia.Contracts.Results;

namespace RalroTia.Calculation.ACI
{
    internal class ACI318ShearstressPointResults : IACI318ShearstressPointResults
    {
        public ACI318ShearstressPointResults()
        {
        }

        public SellaVia.Math.Vector2D MainAxisPoint { get; set; }

        public SellaVia.Math.Vector2D DefaultAxisPoint { get; set; }

        public double vu { get; set; }
    }
}
