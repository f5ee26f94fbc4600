using RalroTia.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Control perimeter: the line and arc sections in walk order. The sections need not join up;
    /// openings and slab edges leave gaps between them.
    /// </summary>
    public class Perimeter : IPerimeter
    {
        public Perimeter()
        {
        }

        public List<ISection> Sections { get; } = new List<ISection>();

        /// <summary>
        /// Sum of the section lengths.
        /// </summary>
        public double length
        {
            get { return Sections.Sum(n => n.length); }
        }
    }
}
