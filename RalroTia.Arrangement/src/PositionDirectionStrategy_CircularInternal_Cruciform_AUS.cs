/*
 * Produces rail positions and directions for a circular column away from any slab edge. It builds
 * four rows, one per side, each pulled y1 inside the radius, then adds any openings and sorts the
 * result. Unlike the edge and corner layouts, it returns the list without a main-rail count check.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Arrangement
{
    internal class PositionDirectionStrategy_CircularInternal_Cruciform_AUS : PositionDirectionStrategy_Base_Cruciform_AUS
    {
        #region Constructors

        public PositionDirectionStrategy_CircularInternal_Cruciform_AUS(IArrangementModel model) : base(model)
        {

        }
        #endregion

        #region Functions
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            // m_model must implement IColumnCircleModel, since column is used unchecked.
            IColumnCircleModel column = m_model as IColumnCircleModel;

            double alpha = column.Radius + column.kd;
            double beta = 0.6 * column.Radius;
            double y1 = alpha * (1 - Math.Cos(Math.Asin(beta / alpha)));

            double x = (arrangementModel.nx - 1) * arrangementModel.srX / 2;
            // Every row sits at Radius − y1 from the centre. With Radius 100 and kd 25, y1 ≈ 15.3
            // and the rows lie at ±84.7. All rows are centred on zero, with no offsets and no
            // anchor-count gate.
            double y = column.Radius - y1;


            for (int i = 0; i < arrangementModel.nx; i++)
            {
                list.Add(new PositionAndDirection(new Vector2D(x - arrangementModel.srX * i, y), 90));
                list.Add(new PositionAndDirection(new Vector2D(x - arrangementModel.srX * i, -y), 270));
            }


            x = column.Radius - y1;
            y = (arrangementModel.ny - 1) * arrangementModel.srY / 2;

            for (int j = 0; j < arrangementModel.ny; j++)
            {
                list.Add(new PositionAndDirection(new Vector2D(x, y - arrangementModel.srY * j), 0));
                list.Add(new PositionAndDirection(new Vector2D(- x, y - arrangementModel.srY * j), 180));
            }
      

            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> openings = CreatePositionAndDirectionFromOpenings();
                if (openings.Count() > 0)
                {
                    list.AddRange(openings);
                }
            }

            list.Sort();



            return list;
        }
        #endregion


    }
}
