/*
 * Builds the anchor positions for an interior column: a centred row of nx points on the top and
 * bottom faces at ±Height/2 facing 90 and 270, and a centred column of ny points on each side at
 * ±Width/2 facing 0 and 180. Any points derived from openings are added after these, and the whole
 * list is sorted together.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Arrangement
{
    class PositionDirectionStrategy_Internal_Cruciform_AUS : PositionDirectionStrategy_Base_Cruciform_AUS
    {
        public PositionDirectionStrategy_Internal_Cruciform_AUS(IArrangementModel model) : base(model)
        {


        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();

            // Centring offset: for nx = 4 and srX = 100, x = 150 and the row runs through 150, 50,
            // -50 and -150; nx = 0 adds no row.
            double x = (this.arrangementModel.nx - 1) * this.arrangementModel.srX / 2;
            double y = this.m_model.ColumnBounds.Height / 2;


            for (int i = 0; i < this.arrangementModel.nx; i++)
            {
                list.Add(new PositionAndDirection (new SellaVia.Math.Vector2D(x - this.arrangementModel.srX * i, y),90));
                list.Add(new PositionAndDirection(new SellaVia.Math.Vector2D(x - this.arrangementModel.srX * i, -y),270));
            }

            x = this.m_model.ColumnBounds.Width / 2;
            y = (this.arrangementModel.ny - 1) * this.arrangementModel.srY / 2;
            for (int i = 0; i < this.arrangementModel.ny; i++)
            {
                list.Add(new PositionAndDirection(new SellaVia.Math.Vector2D(x, y - this.arrangementModel.srY * i),0));
                list.Add(new PositionAndDirection(new SellaVia.Math.Vector2D(-x, y - this.arrangementModel.srY * i),180));
            }
            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> tempList = CreatePositionAndDirectionFromOpenings();
                if (tempList.Count() > 0)
                    list.AddRange(tempList);

            }
            list.Sort();


            return list;
        }
    }
}
