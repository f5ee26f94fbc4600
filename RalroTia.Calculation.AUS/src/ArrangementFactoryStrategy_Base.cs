/*
 * Shared base for strategies that build stud rail arrangements around a column for the AUS
 * calculation. The constructor takes the geometry model and resolves the arrangement service, then
 * derives the maximum rail spacing, maximum stud spacing and rail height from the slab geometry,
 * so the model must exist at construction. Owners assign Check_Arrangement_sufficient,
 * AnchorDiameters and StudProperties afterwards, and methods that look up stud sizes need
 * StudProperties filled. Derived classes implement the three arrangement-building methods, and the
 * helpers here set rail properties, compute edge offsets and pick the governing stud spacing
 * limit.
 */
using System;
using RalroTia.Contracts;
using System.Collections.Generic;
using SellaVia.Math;
using FentaVan.Extensions;
using RalroTia.Services;
using System.Linq;
using FentaVan;

namespace RalroTia.Calculation.AUS
{
    internal abstract class ArrangementFactoryStrategy_Base
    {
        protected IGeometryModel m_GeometryModel;
        protected IServiceProvider m_ServiceProvider;
        protected IArrangementService m_ArrangementService;
        protected double maxRailSpacing;
        /// <summary>
        /// Slab depth h minus covers co and cu, rounded to an integer in Init; also written as the
        /// anchor height of every rail.
        /// </summary>
        protected double railHeight;
        /// <summary>
        /// Clear gap added to a stud head diameter; fixed at 50 in Init.
        /// </summary>
        protected double minStudClearance;
        protected IPosition m_position;
        protected double max_stud_spacing;

        /// <summary>
        /// Owners assign this test of an arrangement against a value; it is null until set.
        /// </summary>
        public Func<IArrangement,double,bool> Check_Arrangement_sufficient { get; set; }

        public List<int> AnchorDiameters { get; set; }

        /// <summary>
        /// Stud data keyed by size; MinStudSpacing and the edge offset helpers throw
        /// KeyNotFoundException for a size missing here, and NullReferenceException if the
        /// dictionary was never assigned.
        /// </summary>
        public Dictionary<int, StudProperties> StudProperties { get; set; }

        public ArrangementFactoryStrategy_Base(IServiceProvider container, IGeometryModel geometryModel)
        {
            m_ServiceProvider = container;
            // The null-conditional call leaves the arrangement service null when no provider is
            // passed.
            m_ArrangementService = m_ServiceProvider?.GetService<IArrangementService>();
            m_GeometryModel = geometryModel;
            // Init reads m_GeometryModel, so it must run after the field is assigned; a null model
            // throws here.
            Init();
        }

        private void Init()
        {
            maxRailSpacing = Calculate_maxRailSpacing();

            max_stud_spacing = Calculate_max_stud_spacing();

            // Example: h = 300, co = 30 and cu = 25 give a rail height of 245.
            railHeight = MathPlus.Round<int>(m_GeometryModel.h - m_GeometryModel.co - m_GeometryModel.cu);
            minStudClearance = 50;
        }

        /// <summary>
        /// Gets the minimum distance, a stud with the projected diameter of dA can be placed on a rail.
        /// </summary>
        /// <param name="dA">The Diameter of the stud.</param>
        /// <returns>Returns the minimum distance between the stud a stud on a rail.</returns>
        protected double MinStudSpacing(int dA)
        {
            // Example: a head diameter of 30 plus the clearance of 50 gives 80.
            return StudProperties[dA].HeadDiameter + minStudClearance;
        }

        protected double Calculate_maxRailSpacing()
        {
            // Capped at 600; a slab with h = 250 gives 250.
            return Math.Min(600, m_GeometryModel.h);
        }

        protected void SetRailPropertiesInArrangement(IArrangement arrangement, double dA)
        {
            if (arrangement is null)
                return;
            if (!(arrangement is null))
            {
                var railHeight = this.railHeight;
                // The gap between the first two anchors of the first rail goes into the
                // construction code of every rail, so at least one rail with two or more anchors
                // is needed; First throws on an empty rail list.
                IRail rail1 = arrangement.Rails.First();
                var railDistance = VectorGeo.Distance(rail1.AnchorPositions[0], rail1.AnchorPositions[1]);
                foreach (var item in arrangement.Rails)
                {
                    item.AnchorDiameter = dA;
                    item.AnchorHeight = railHeight;
                    // Fields are diameter, anchor count, height, length, overhang A, anchor
                    // distance and overhang A again, all formatted without decimals.
                    item.ConstructionCode = string.Format("{0:0}-{1}-{2:0}-{3:0}/{4:0}/{5:0}/{6:0}",
                                    dA,
                                    item.AnchorPositions.Count,
                                    railHeight,
                                    item.Length,
                                    item.Overhang_A,
                                    railDistance,
                                    item.Overhang_A);
                    // The system reference uses each rail's own first anchor gap, while the
                    // construction code above uses the first rail's gap.
                    item.SystemReference = SystemReference.GetSystemReference_Old(dA.ToString(),
                                    item.AnchorPositions.Count.ToString(),
                                    railHeight.ToString(),
                                    item.Length.ToString(),
                                    ERegion.Australia,
                                    m_GeometryModel.sr0_Factor,
                                    (item.AnchorPositions[1] - item.AnchorPositions[0]).Length
                                    ).Reference;
                }
            }
        }

       /// <summary>
       /// Returns how much MinRaildistanceToEdge exceeds the r value of EdgeY, never below 0;
       /// internal columns, re-entrant corners, other shapes and a null EdgeY all give 0. Example:
       /// a minimum of 80 and r = 50 give 30.
       /// </summary>
       protected double GetRailOffsetX(int studSize)
        {
            switch (m_GeometryModel.ColumnType)
            {
                case EColumnShape.Rectangular:
                    switch (m_GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return 0;
                        case EColumnLocation.Edge:
                        case EColumnLocation.Corner:
                            if (!(m_GeometryModel.EdgeY is null))
                            {
                                return Math.Max(0, MinRaildistanceToEdge(studSize) - m_GeometryModel.EdgeY.r);
                            }
                            break;
                        case EColumnLocation.ReentrantCorner:
                        default:
                            break;
                    }
                    break;
                case EColumnShape.Circular:
                    switch (m_GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return 0;
                        case EColumnLocation.Edge:
                        case EColumnLocation.Corner:
                            if (!(m_GeometryModel.EdgeY is null))
                            {
                                // Circular columns also subtract 0.4 times the radius; if the
                                // model does not implement IColumnCircleModel the cast yields null
                                // and the access throws.
                                return Math.Max(0, MinRaildistanceToEdge(studSize) - m_GeometryModel.EdgeY.r - 0.4 * (m_GeometryModel as IColumnCircleModel).Radius);
                            }
                            break;
                        case EColumnLocation.ReentrantCorner:
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Same rules as GetRailOffsetX, but measured against EdgeX instead of EdgeY.
        /// </summary>
        protected double GetRailOffsetY(int studSize)
        {
            switch (m_GeometryModel.ColumnType)
            {
                case EColumnShape.Rectangular:
                    switch (m_GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return 0;
                        case EColumnLocation.Edge:
                        case EColumnLocation.Corner:
                            if (!(m_GeometryModel.EdgeX is null))
                            {
                                return Math.Max(0, MinRaildistanceToEdge(studSize) - m_GeometryModel.EdgeX.r);
                            }
                            break;
                        case EColumnLocation.ReentrantCorner:
                        default:
                            break;
                    }
                    break;
                case EColumnShape.Circular:
                    switch (m_GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return 0;
                        case EColumnLocation.Edge:
                        case EColumnLocation.Corner:
                            if (!(m_GeometryModel.EdgeX is null))
                            {
                                return Math.Max(0, MinRaildistanceToEdge(studSize) - m_GeometryModel.EdgeX.r - 0.4 * (m_GeometryModel as IColumnCircleModel).Radius);
                            }
                            break;
                        case EColumnLocation.ReentrantCorner:
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        protected double MinRaildistanceToEdge(int studSize)
        {
            // The minimum stud spacing, rounded up by MathPlus with factor 5, and never below 50.
            return Math.Max(50, MathPlus.RoundUpCommonFactor<int>(MinStudSpacing(studSize), 5));
        }

        public double Calculate_sr0()
        {
            // Product of the model's sr0_Factor and dm.
            return m_GeometryModel.sr0_Factor * m_GeometryModel.dm;

        }

        protected double Calculate_srX_uOut()
        {
            // Rectangular models return their x dimension, circular ones 1.2 times the radius, and
            // any other model 0.
            if (m_GeometryModel is IColumnRectangleModel)
            {
                return (m_GeometryModel as IColumnRectangleModel).x;
            }
            if (m_GeometryModel is IColumnCircleModel)
            {
                return 1.2 * ((m_GeometryModel as IColumnCircleModel).Radius);
            }
            return 0;
        }

        protected double Calculate_srY_uOut()
        {
            // Same as the x version but with the rectangle's y dimension.
            if (m_GeometryModel is IColumnRectangleModel)
            {
                return (m_GeometryModel as IColumnRectangleModel).y;
            }
            if (m_GeometryModel is IColumnCircleModel)
            {
                return 1.2 * ((m_GeometryModel as IColumnCircleModel).Radius);
            }
            return 0;
        }

        public EAS3600MaxStudSpacing MaxStudSpacingCriterion()
        {
            // Rebuilds the spacing limits and reports which one is smallest, compared with a 0.001
            // tolerance; a tie goes to the first limit, then the second. Example: h = 300, co = 30
            // and cu = 25 give 225 and 171.5, so the second limit governs.
            var sr_0_min_first = 0.75 * m_GeometryModel.h;
            var sr_0_min_second = 0.7 * (m_GeometryModel.h - m_GeometryModel.co - m_GeometryModel.cu);

            double sr_0 = Calculate_max_stud_spacing();

            double res = Math.Min(Math.Min(sr_0_min_first, sr_0_min_second), 500);

            if (Math.Abs(sr_0_min_first - res) < 0.001)
                return EAS3600MaxStudSpacing.Requirement_0_min_first;
            else if (Math.Abs(sr_0_min_second - res) < 0.001)
                return EAS3600MaxStudSpacing.Requirement_0_min_second;
            else
                return EAS3600MaxStudSpacing.Maximum_Limit_500;
        }

        public double Calculate_max_stud_spacing()
        {
            // Smallest of 0.75 dm, 0.7 times h minus both covers, and 500, rounded down by
            // MathPlus with factor 5. Example: dm = 260 gives 195, and h = 300 with covers 30 and
            // 25 gives 171.5, so 171.5 is rounded down to 170.
            return MathPlus.RoundDownCommonFactor<double>(Math.Min(0.75 * m_GeometryModel.dm, Math.Min(0.7 * (m_GeometryModel.h - m_GeometryModel.co - m_GeometryModel.cu), 500)), 5);
        }

        /// <summary>
        /// Derived classes build the arrangements; PerimeterFactoryPerGeometryModel calls
        /// CreateMinimumArrangement with 2 to get rail positions.
        /// </summary>
        public abstract IArrangement CreateMinimumArrangement(int stud_count);

        public abstract IArrangement CreateMaximumArrangement(int studSize, int stud_count);

        public abstract IArrangement FindOptimalArrangementPerStudSize(int studSize, int stud_count);
    }
}
