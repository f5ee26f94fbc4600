/*
 * IAxxisGeometry plus an IndexText; ICoordinateSystemGeometry uses it for Mx and My.
 */
using SellaVia.Math;
using System.Collections.Generic;

namespace RalroTia.Contracts
{
    public interface IAxxisMomentGeometry
    {
        List<IPolyline> Lines { get; }

        string Text { get; }

        string IndexText { get; }

        Vector2D TestInsertPoint { get; }
    }
}
