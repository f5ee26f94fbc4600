/*
 * A drawn coordinate axis: its lines, a label Text and TestInsertPoint.
 */
using SellaVia.Math;
using System.Collections.Generic;

namespace RalroTia.Contracts
{
    public interface IAxxisGeometry
    {
        List<IPolyline> Lines { get; }

        string Text { get; }

        Vector2D TestInsertPoint { get; }
    }
}
