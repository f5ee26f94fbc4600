/*
 * Exposes the perimeter builders as a service and picks the shorter of several candidate
 * perimeters for edge, corner and reentrant-corner columns. The search temporarily changes the
 * model's EdgeType and edges, adds the model's virtual openings to its real openings, builds each
 * candidate, and then restores the location fields. It leaves behind the location that won, in
 * InnerPerimeterAdditionalProperties and EdgeTypeForArrangement, which CreatePerimeter_u0 and
 * CreatePerimeter_Cruciform read later. When a closed (Internal) candidate wins, the virtual
 * openings stay in Openings. When the open candidate wins, they are removed again.
 */
using FentaVan.Extensions;
using RalroTia;
using RalroTia.Contracts;
using System;
using System.Linq;
using SellaVia.Common;
using RalroTia.Perimeter;
using System.Collections.Generic;

namespace RalroTia.Services
{
    class PerimeterService : AbstractNotifyPropertyChanged, IPerimeterService, IService, IDelayLoadService
    {
        private IServiceProvider m_serviceProvider;

        /// <inheritdoc cref="IPerimeterService"/>
        public PerimeterService()
        {

        }


        /// <inheritdoc/>
        public string Name => GetType().FullName;

        /// <inheritdoc/>
        public void OnContainerLoadFinished(IServiceProvider container)
        {
            // Keeps the container passed in once the container has finished loading.
            m_serviceProvider = container.ThrowIfNull(nameof(container));



        }

        /// <inheritdoc/>
        public IPerimeter Get_u0(IGeometryModel model)
        {
            // The inner perimeter is always trimmed for openings; there is no flag here.
            return PerimeterFactory.CreatePerimeter_u0(model, true);
        }

        /// <inheritdoc/>
        public IPerimeter Get_u1(IGeometryModel model, double ls, bool minimum = true, bool takeOpeningsIntoAccount = true)
        {
            // With minimum set (the default), the candidate search runs and can change the model.
            // Otherwise a single perimeter is built from the model's current EdgeType.
            if (minimum) return Get_u1_Minimum(model, ls, takeOpeningsIntoAccount);

            return PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);
        }

        private IPerimeter Get_u1_Minimum(IGeometryModel model, double ls, bool takeOpeningsIntoAccount = true)
        {
            // Internal, WallCorner and WallEnd columns have no open side to compare against, so
            // they get a single perimeter.
            switch (model.EdgeType)
            {
                case EColumnLocation.Internal:
                case EColumnLocation.WallCorner:
                case EColumnLocation.WallEnd:
                    return PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);

                case EColumnLocation.Edge:
                    {
                        // Only an edge column with exactly one of EdgeX and EdgeY set is searched.
                        // With both or neither set, the method returns null without touching the
                        // model.
                        if ((model.EdgeX == null && model.EdgeY == null) ||
                        (model.EdgeX != null && model.EdgeY != null))
                        {
                            //已经封闭，不需要计算。
                            return null;
                        }

                        // peri1 is the open-edge perimeter, built before the virtual openings are
                        // added.
                        var peri1 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);

                        //封闭窗口
                        model.VirtualOpenings.ToList().ForEach(n =>
                        {
                            if (!model.Openings.Contains(n))
                            {
                                model.Openings.Add(n);
                            }

                        });
                        // The closed candidate is built as if the column were internal. EdgeType
                        // is then set back to Edge, so only the openings and arrangement fields
                        // keep any change.
                        model.EdgeType = EColumnLocation.Internal;
                        var peri2 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);
                        model.EdgeType = EColumnLocation.Edge;
                        IPerimeter minPerimeter = peri2;
                        // The open perimeter wins only when strictly shorter. For example, peri2
                        // at 3.0 and peri1 at 2.8 picks peri1, while a tie keeps peri2.
                        if (minPerimeter.length > peri1.length)
                        {
                            minPerimeter = peri1;
                            model.VirtualOpenings.ToList().ForEach(n =>
                            {
                                model.Openings.Remove(n);
                            });

                            // Once the open perimeter is chosen, the arrangement stays Edge and
                            // the virtual openings are taken out of Openings again.
                            model.EdgeTypeForArrangement = EColumnLocation.Edge;
                        }
                        else
                        {
                            // When the closed perimeter wins, both later builders are told to
                            // treat the column as internal.
                            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
                            model.EdgeTypeForArrangement = EColumnLocation.Internal;
                        }
                        return minPerimeter;
                    }

                case EColumnLocation.ReentrantCorner:
                    {
                        switch (model.DesignCode)
                        {
                            case EDesignCode.EC2UK:
                                return Get_u1_Minimum_ReentrantCorner_EC2UK(model, ls, takeOpeningsIntoAccount);

                            case EDesignCode.AS3600:
                            case EDesignCode.ACI318:
                                return Get_u1_Minimum_ReentrantCorner_AS3600(model, ls, takeOpeningsIntoAccount);

                            default:
                                return null;
                        }
                    }

                case EColumnLocation.Corner:
                    {
                        // A corner is searched only when both EdgeX and EdgeY are set; otherwise
                        // null is returned and the model is untouched.
                        if ((model.EdgeX == null || model.EdgeY == null))
                        {
                            //已经封闭
                            return null;
                        }


                        // Both edges are saved because they are cleared one at a time below and
                        // must be restored afterwards.
                        var cEdgeX = model.EdgeX;
                        var cEdgeY = model.EdgeY;

                        // peri1 is the true corner perimeter, built before the virtual openings
                        // are added.
                        var peri1 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);

                        //封闭窗口
                        model.VirtualOpenings.ToList().ForEach(n =>
                        {
                            if (!model.Openings.Contains(n))
                            {
                                model.Openings.Add(n);
                            }

                        });
                        model.EdgeType = EColumnLocation.Internal;
                        var peri2 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);

                        // peri31 treats the column as an edge along EdgeX alone, with the virtual
                        // openings still present.
                        model.EdgeY = null;
                        model.EdgeType = EColumnLocation.Edge;
                        var peri31 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);
                        // peri32 treats it as an edge along EdgeY alone.
                        model.EdgeX = null;
                        model.EdgeY = cEdgeY;
                        model.EdgeType = EColumnLocation.Edge;
                        var peri32 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);

                        // The original edges and the Corner type are restored before choosing, so
                        // the assignments below copy the real edge values.
                        model.EdgeX = cEdgeX;
                        model.EdgeY = cEdgeY;
                        model.EdgeType = EColumnLocation.Corner;

                        // The closed perimeter is the starting pick, and the location fields are
                        // preset to Internal to match it.
                        IPerimeter peri = peri2;
                        model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
                        model.EdgeTypeForArrangement = EColumnLocation.Internal;

                        // Candidates are checked in the order peri31, peri32, peri1, and each must
                        // be strictly shorter to win. With peri2 3.0, peri31 2.6, peri32 2.8 and
                        // peri1 2.7, peri31 wins, since 2.8 and 2.7 are not below 2.6.
                        if (peri31.length < peri.length)
                        {
                            peri = peri31;
                            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Edge;
                            model.InnerPerimeterAdditionalProperties.EdgeX = model.EdgeX;
                            model.InnerPerimeterAdditionalProperties.EdgeY = null;

                            model.EdgeTypeForArrangement = EColumnLocation.Edge;
                        }
                        if (peri32.length < peri.length)
                        {
                            peri = peri32;
                            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Edge;
                            model.InnerPerimeterAdditionalProperties.EdgeX = null;
                            model.InnerPerimeterAdditionalProperties.EdgeY = model.EdgeY;

                            model.EdgeTypeForArrangement = EColumnLocation.Edge;
                        }
                        // Only when the true corner perimeter wins are the virtual openings
                        // removed. For every other winner they remain in Openings.
                        if (peri1.length < peri.length)
                        {
                            peri = peri1;
                            model.VirtualOpenings.ToList().ForEach(n =>
                            {
                                model.Openings.Remove(n);
                            });
                            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Corner;
                            model.InnerPerimeterAdditionalProperties.EdgeX = model.EdgeX;
                            model.InnerPerimeterAdditionalProperties.EdgeY = model.EdgeY;

                            model.EdgeTypeForArrangement = EColumnLocation.Corner;
                        }

                        return peri;
                    }

                // Any other location gets a single perimeter from its current EdgeType.
                default:
                    return PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);
            }
        }

        private IPerimeter Get_u1_Minimum_ReentrantCorner_EC2UK(IGeometryModel model, double ls, bool takeOpeningsIntoAccount)
        {
            // Like the corner case, this needs both edges set and otherwise returns null.
            if ((model.EdgeX == null || model.EdgeY == null))
            {
                //已经封闭，不需要计算。
                return null;
            }

            var peri1 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);

            model.VirtualOpenings.ToList().ForEach(n =>
            {
                if (!model.Openings.Contains(n))
                {
                    model.Openings.Add(n);
                }

            });
            model.EdgeType = EColumnLocation.Internal;
            var peri2 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);
            model.EdgeType = EColumnLocation.ReentrantCorner;
            // If either edge's r exceeds ls, the closed perimeter is returned without comparing
            // lengths, and the virtual openings stay in Openings.
            if (model.EdgeX.r > ls || model.EdgeY.r > ls)
            {
                model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
                model.EdgeTypeForArrangement = EColumnLocation.Internal;
                return peri2;
            }

            IPerimeter minPerimeter = peri2;
            if (minPerimeter.length > peri1.length)
            {
                minPerimeter = peri1;
                model.VirtualOpenings.ToList().ForEach(n =>
                {
                    model.Openings.Remove(n);
                });

                model.EdgeTypeForArrangement = EColumnLocation.ReentrantCorner;
            }
            else
            {
                model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
                model.EdgeTypeForArrangement = EColumnLocation.Internal;
            }

            return minPerimeter;
        }

        /// <summary>
        /// Same comparison as the EC2UK route but without the r check, so the shorter of the open
        /// and closed perimeters is always used. ACI318 models come here too.
        /// </summary>
        private IPerimeter Get_u1_Minimum_ReentrantCorner_AS3600(IGeometryModel model, double ls, bool takeOpeningsIntoAccount)
        {
            if ((model.EdgeX == null || model.EdgeY == null))
            {
                //已经封闭，不需要计算。
                return null;
            }

            var peri1 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);


            model.VirtualOpenings.ToList().ForEach(n =>
            {
                if (!model.Openings.Contains(n))
                {
                    model.Openings.Add(n);
                }

            });
            model.EdgeType = EColumnLocation.Internal;
            var peri2 = PerimeterFactory.CreatePerimeter(model, ls, takeOpeningsIntoAccount);
            model.EdgeType = EColumnLocation.ReentrantCorner;

            IPerimeter minPerimeter = peri2;
            if (minPerimeter.length > peri1.length)
            {
                minPerimeter = peri1;
                model.VirtualOpenings.ToList().ForEach(n =>
                {
                    model.Openings.Remove(n);
                });

                model.EdgeTypeForArrangement = EColumnLocation.ReentrantCorner;
            }
            else
            {
                model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
                model.EdgeTypeForArrangement = EColumnLocation.Internal;
            }

            return minPerimeter;
        }

        /// <inheritdoc/>
        public IPerimeter Get_uOut_Angular(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            return PerimeterFactory.CreatePerimeter_Angular(model, ls, positionAndDirection);
        }

        /// <inheritdoc/>
        public IPerimeter Get_uOut_Cruciform(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, double sr0, double ls_prov)
        {
            // The cruciform builder reads EdgeTypeForArrangement, so its result depends on whether
            // the minimum search ran first.
            return PerimeterFactory.CreatePerimeter_Cruciform(model, ls, positionAndDirection, sr0, ls_prov);
        }

        /// <inheritdoc/>
        public IPerimeter Get_u1Star(IGeometryModel model, double ls, bool takeOpeningsIntoAccount = true)
        {
            return PerimeterFactory.CreatePerimeter_u1Star(model, ls, takeOpeningsIntoAccount);
        }

        /// <inheritdoc/>
        public IPerimeter Get_MinPerimeterFromArrangement_Angular(IGeometryModel model, double ls, IArrangement arrangement, int anchorRow)
        {
            // Delegates unchanged; the anchorRow and arrangement are passed straight to the
            // factory.
            return PerimeterFactory.Create_MinPerimeterFromArrangement_Angular(model, ls, arrangement, anchorRow);
        }
    }
}
