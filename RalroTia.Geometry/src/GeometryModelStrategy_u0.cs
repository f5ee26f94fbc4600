/*
 * Picks a perimeter strategy from a column's shape and its location, then lets that strategy write
 * values into the model. Each call builds a new strategy object, so no state is shared between
 * calls. When a combination has no strategy, nothing runs and the model is left unchanged.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class GeometryModelStrategy_u0
    {
        public void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
        {
            // This stays null for every case with no strategy, and the guard at the end relies on
            // that.
            GeometryModelStrategy_Base strategy = null;
            EColumnShape shape = model.ColumnType;

            switch (shape)
            {
                case EColumnShape.Rectangular:
                    {
                        // Only rectangular columns map WallCorner and WallEnd, to the two
                        // strategies that compute a reduced length of influence.
                        switch (model.InnerPerimeterAdditionalProperties.EdgeType)
                        {
                            // Internal columns get no strategy for any shape, so no perimeter
                            // values are set for them.
                            case EColumnLocation.Internal:
                                break;
                            case EColumnLocation.Edge:
                                strategy = new GeometryModelStrategy_RectangularEdge_u0();
                                break;
                            case EColumnLocation.Corner:
                                strategy = new GeometryModelStrategy_RectangularCorner_u0();
                                break;
                            case EColumnLocation.ReentrantCorner:
                                strategy = new GeometryModelStrategy_RectangularReentrantCorner_u0();
                                break;
                            case EColumnLocation.WallCorner:
                                strategy = new GeometryModelStrategy_InternalCorner();
                                break;
                            case EColumnLocation.WallEnd:
                                strategy = new GeometryModelStrategy_Wallend();
                                break;
                        }

                        break;
                    }
                case EColumnShape.Circular:
                    {
                        // Circular columns have no WallCorner or WallEnd case, so those locations
                        // fall through and leave the strategy null.
                        switch (model.InnerPerimeterAdditionalProperties.EdgeType)
                        {
                            case EColumnLocation.Internal:
                                break;
                            case EColumnLocation.Edge:
                                strategy = new GeometryModelStrategy_CircularEdge_u0();
                                break;
                            case EColumnLocation.Corner:
                                strategy = new GeometryModelStrategy_CircularCorner_u0();
                                break;
                            case EColumnLocation.ReentrantCorner:
                                strategy = new GeometryModelStrategy_CircularReentrantCorner_u0();
                                break;
                        }

                        break;
                    }
                case EColumnShape.Oval:
                    {
                        switch (model.InnerPerimeterAdditionalProperties.EdgeType)
                        {
                            case EColumnLocation.Internal:
                                break;
                            // Oval columns list ReentrantCorner explicitly but assign nothing, so
                            // that location changes nothing, just like Internal.
                            case EColumnLocation.ReentrantCorner:
                                break;
                            case EColumnLocation.Edge:
                                strategy = new GeometryModelStrategy_OvalEdge_u0();
                                break;
                            case EColumnLocation.Corner:
                                strategy = new GeometryModelStrategy_OvalCorner_u0();
                                break;
                        }

                        break;
                    }
            }

            // This check skips shapes and locations that matched no case. Position is passed
            // through unchanged, although the wall-corner and wall-end strategies do not read it.
            if (strategy != null)
                strategy.SetPerimeterValues(position, model);
        }
    }
}
