/*
 * Builds a column geometry model from a position's input. CreateGeometryModel first derives the
 * effective depth, then chooses a concrete model class by column shape and location, with every
 * dimension read in millimetres. It fills the distances that depend on the design code and then
 * runs a fixed chain of private setters: slab, reinforcement ratio, openings, edges, blade
 * reductions, virtual openings, arrangement edge type, and finally perimeter values. Several steps
 * write back into the position input: wall effective length, effective height and reinforcement
 * ratio. The virtual-opening setters briefly change EdgeType, EdgeX and EdgeY to ask
 * IPerimeterService for comparison perimeters, then restore them before they return.
 */
using FentaVan.Extensions;
using SellaVia.Math;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Geometry
{
	/// <summary>
	/// Strategy that maps one IPosition onto a ColumnBaseModel. It keeps no state between calls
	/// apart from the helper below.
	/// </summary>
	internal class GeometryModelStrategy : GeometryModelBaseStrategy
	{
		/// <summary>
		/// Helper that finishes the perimeter values at the very end of CreateGeometryModel. One
		/// instance is created per strategy object and reused on every call.
		/// </summary>
		private GeometryModelStrategy_u0 m_GeometryModelStrategy_u0 = new GeometryModelStrategy_u0();

		/// <summary>
		/// Creates a geometry model.
		/// </summary>
		/// <returns>Geometry model</returns>
		public override IGeometryModel CreateGeometryModel(IPosition position)
		{
			// A null position yields a null model. Callers also get null when the dimensions
			// object does not match the column shape, or when the shape is not one of the three
			// handled below.
			if (position == null)
			{
				return null;
			}

			// Declared as the base type so the shared settings after the switch apply to whichever
			// concrete model the shape switch creates.
			ColumnBaseModel model = null;

			//1. FIND LAYER IN EC2

			double statich = GetstaticHeight(position);

			//2. POSITION: SHAPE, LOCATION, GEOMETRY(CROSSSECTION), RALROTIA RESIDENT
			EColumnShape shape = position.Column.Shape;
			// Each case casts Dimensions to the interface for that shape. A failed cast returns
			// null instead of throwing.
			switch (shape)
			{
				case EColumnShape.Rectangular:
					// Rectangular columns at Internal, Edge, Corner and ReentrantCorner use plain
					// width and height. The two wall locations use wall thickness and an effective
					// length instead.
					switch (position.Column.Location)
					{
						case EColumnLocation.Internal:
						case EColumnLocation.Edge:
						case EColumnLocation.Corner:
						case EColumnLocation.ReentrantCorner:
							//GET WIDTH AND HEIGHT OF RECTANGULAR COLUMN
							IRectangularColumnDimensions r1 = position.Column.Dimensions as IRectangularColumnDimensions;
							if (r1 == null)
							{
								return null;
							}
							// The model also receives the location as EdgeType, which later
							// decides virtual openings, blade reduction and arrangement type.
							model = new ColumnRectangleModel(r1.Width[Linear.mm], r1.Height[Linear.mm]);
							model.EdgeType = position.Column.Location;
							break;
						case EColumnLocation.WallCorner:
							IWallColumnDimensions r2 = position.Column.Dimensions as IWallColumnDimensions;
							if (r2 == null)
							{
								return null;
							}
							// With auto effective length, the length is recomputed from wall
							// thickness and effective depth, then stored back into the input
							// dimensions. Example: thickness 200 and depth 180 give min(400, 270)
							// = 270, but 400 for the Ec2 column type.
							if (r2.IsAutoEffectiveLength)
							{
								//16.04.20 - PARA GRANDES Y ALARGADOS SIGUE SIENDO 2*T, SI NO 1.5H SIEMPRE Y CUANDO SEA 2*T
								double leff = position.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2 ? 2 * r2.Thickness[Linear.mm] : Math.Min(2 * r2.Thickness[Linear.mm], 1.5 * statich);

								// The input is overwritten only when it differs from the computed
								// length by more than 0.002 mm. A value already within that
								// tolerance stays as entered.
								if (Math.Abs(r2.EffectiveLength[Linear.mm] - leff) > 0.002)
								{
									r2.EffectiveLength[Linear.mm] = leff;
								}
							}
							// The model reads EffectiveLength after any write-back, so the
							// recomputation must stay ahead of this constructor.
							model = new ColumnInternalCornerModel(r2.Thickness[Linear.mm], r2.EffectiveLength[Linear.mm]);
							model.EdgeType = position.Column.Location;
							model.IsAutoEffectiveLength = r2.IsAutoEffectiveLength;
							break;
						case EColumnLocation.WallEnd:
							IWallColumnDimensions r3 = position.Column.Dimensions as IWallColumnDimensions;
							if (r3 == null)
							{
								return null;
							}
							// Same effective-length rule as the wall corner case, but the result
							// feeds a ColumnWallendModel.
							if (r3.IsAutoEffectiveLength)
							{
								//16.04.20 - PARA GRANDES Y ALARGADOS SIGUE SIENDO 2*T, SI NO 1.5H SIEMPRE Y CUANDO SEA 2*T
								double leff = position.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2 ? 2 * r3.Thickness[Linear.mm] : Math.Min(2 * r3.Thickness[Linear.mm], 1.5 * statich);
								if (Math.Abs(r3.EffectiveLength[Linear.mm] - leff) > 0.002)
								{
									r3.EffectiveLength[Linear.mm] = leff;
								}
							}
							model = new ColumnWallendModel(r3.Thickness[Linear.mm], r3.EffectiveLength[Linear.mm]);
							model.EdgeType = position.Column.Location;
							model.IsAutoEffectiveLength = r3.IsAutoEffectiveLength;
							break;
					}
					break;
				// Circular columns need only a diameter. They get no blade reduction later on.
				case EColumnShape.Circular:
					//GET DIAMETER OF CIRCULAR COLUMN
					ICircularColumnDimensions c1 = position.Column.Dimensions as ICircularColumnDimensions;
					if (c1 == null)
					{
						return null;
					}
					model = new ColumnCircleModel(c1.Diameter[Linear.mm]);
					model.EdgeType = position.Column.Location;
					break;
				case EColumnShape.Oval:
					//GET LENGTH AND DIAMETER OF OVAL COLUMN
					IOvalColumnDimensions o = position.Column.Dimensions as IOvalColumnDimensions;
					if (o == null)
					{
						return null;
					}
					// ColumnOvalModel takes the diameter first and the length second.
					model = new ColumnOvalModel(o.Diameter[Linear.mm], o.Length[Linear.mm]);
					model.EdgeType = position.Column.Location;
					break;
				// Any shape not listed gives no model.
				default:
					return null;
			}

			//Assign common variables of children classes.
			model.DesignCode = position.DesignCode;
			model.Region = position.Region;
			model.LargeAndElongatedColumns = position.RalroTia.LargeAndElongatedColumns;

			// dm holds the effective depth in mm. It is the base for ls_u1, kd, the blade limits,
			// the 6*dm virtual-opening range and the arrangement check.
			model.dm = statich;


			// The perimeter offset ls_u1 is 2*d under EC2 and 0.5*d under AS3600 and ACI 318.
			switch (model.DesignCode)
			{
				// Example with d = 200: EC2UK gives 400, while AS3600 and ACI318 give 100. Any
				// other code leaves ls_u1 at whatever the model already holds.
				case EDesignCode.EC2UK:
					model.ls_u1 = 2 * statich;
					break;
				case EDesignCode.AS3600:
				case EDesignCode.ACI318:
					model.ls_u1 = 0.5 * statich;
					break;
			}

			// For a variable slab the smaller of the two thicknesses is used, so 250 and 300 give
			// h = 250.
			model.h = position.Slab.Thickness.IsConstant ? position.Slab.Thickness.Constant[Linear.mm] : Math.Min(position.Slab.Thickness.Thickness1[Linear.mm], position.Slab.Thickness.Thickness2[Linear.mm]);

			// Fetched from the global ServiceProvider. Only the EC2UK branch below reads it.
			IValueProviderService s = ServiceProvider.GetService<IValueProviderService>();

			
			switch (model.DesignCode)
			{
				case EDesignCode.EC2UK:
					// The national annex factor scales the effective depth. A factor of 0.5 with d
					// = 200 would give kd = 100.
					model.kd = s.NationalAnnexParametersEc2.FactorOfDistance * statich; 
					break;
				case EDesignCode.AS3600:
				case EDesignCode.ACI318:
					model.kd = 0.5 * statich; 
					break;
			}
			// Top and bottom covers are stored separately, both in mm.
			model.co = position.Slab.TopConcreteCover[Linear.mm];
			model.cu = position.Slab.BottomConcreteCover[Linear.mm];

			// DistanceToFirstStud is copied without a unit conversion, unlike the lengths above.
			model.sr0_Factor = position.RalroTia.DistanceToFirstStud;

			// The order of the calls below matters. SetEdges must run before SetVirtualOpenings,
			// SetEdgeTypeForArrangement and SetDefaultInnerPerimeterAdditionalProperties, since
			// all three read EdgeX and EdgeY. The blade and virtual-opening steps rely on dm and
			// ls_u1, which are set above.
			SetSlabProperties(position, model);

			// Writes only into the position's reinforcement input; the model is not touched.
			SetReinforcementRatio(position);

			//6. SET OPENINGS
			SetOpenings(position, model);

			// Internal columns leave both edge models unset; the later steps check for that.
			SetEdges(position, model);

			SetBladeColumn(position, model);

			// Uses ls_u1 and the edges just set. Only EC2UK adds virtual openings.
			SetVirtualOpenings(position, model);
			// Must follow SetEdges because it compares the edge distances with 6*dm.
			SetEdgeTypeForArrangement(position, model);

			// Copies the final edge state, so it has to follow every step that changes EdgeType,
			// EdgeX or EdgeY.
			SetDefaultInnerPerimeterAdditionalProperties(position, model);
			SetArrangementAdditionalProperties(position, model);

			// Runs last so the perimeter sees every opening, virtual opening and edge already
			// placed on the model.
			SetPerimeterValues_u0(position, model);

			return model;
		}

		/// <summary>
		/// Sets the edges.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetEdges(IPosition position, ColumnBaseModel model)
		{
			// Internal columns have no free slab edge, so no edge model is created.
			if (position.Column.Location == EColumnLocation.Internal)
			{
				return;
			}

			// EdgeX is the slab edge above or below the column (Up/Down, at the Vertical distance),
			// EdgeY the one right or left of it (Right/Left, at the Horizontal distance); Positive
			// is the +Y or +X side (see EMathDirection). Up replaces Down and Left replaces Right.
			if ((position.Column.Edge.EdgePosition & EColumnEdge.Down) > 0)
			{
				model.EdgeX = new EdgeModel()
				{
					Direction = EMathDirection.Negative
				};
				// Wall corners and wall ends always get an edge distance of 0.
				model.EdgeX.r = (position.Column.Location == EColumnLocation.WallCorner || position.Column.Location == EColumnLocation.WallEnd) ? 0 : position.Column.Edge.Vertical[Linear.mm];
			}

			// When both Up and Down are flagged, this EdgeX replaces the one made for Down.
			if ((position.Column.Edge.EdgePosition & EColumnEdge.Up) > 0)
			{
				model.EdgeX = new EdgeModel()
				{
					Direction = EMathDirection.Positive
				};
				model.EdgeX.r = (position.Column.Location == EColumnLocation.WallCorner || position.Column.Location == EColumnLocation.WallEnd) ? 0 : position.Column.Edge.Vertical[Linear.mm];
			}

			// Right and Left build EdgeY from the Horizontal distance. Left is checked last and
			// wins when both are flagged.
			if ((position.Column.Edge.EdgePosition & EColumnEdge.Right) > 0)
			{
				model.EdgeY = new EdgeModel()
				{
					Direction = EMathDirection.Positive
				};
				model.EdgeY.r = (position.Column.Location == EColumnLocation.WallCorner || position.Column.Location == EColumnLocation.WallEnd) ? 0 : position.Column.Edge.Horizontal[Linear.mm];
			}

			if ((position.Column.Edge.EdgePosition & EColumnEdge.Left) > 0)
			{
				model.EdgeY = new EdgeModel()
				{
					Direction = EMathDirection.Negative
				};
				model.EdgeY.r = (position.Column.Location == EColumnLocation.WallCorner || position.Column.Location == EColumnLocation.WallEnd) ? 0 : position.Column.Edge.Horizontal[Linear.mm];
			}
		}

		/// <summary>
		/// Gets the static height.
		/// </summary>
		/// <param name="position">Position</param>
		/// <returns>Static height</returns>
		/// <exception cref="NotImplementedException"></exception>
		private double GetstaticHeight(IPosition position)
		{
			// Returns the effective depth d in mm. RatioHeight returns the entered value, or 200
			// if the input is not of the expected interface. Layers computes d and stores it back.
			// Any other mode throws.
			switch (position.Reinforcement.InputMode)
			{
				case EReinforcementInput.RatioHeight:
					// The ?? 200 fallback applies only when the cast fails.
					return (position.Reinforcement.Input as IReinforcementInputRatioHeight)?.EffectiveHeight[Linear.mm] ?? 200;
				case EReinforcementInput.Layers:
					IReinforcementInputLayers r = position.Reinforcement.Input as IReinforcementInputLayers;
					// The same rule as in CreateGeometryModel: the smaller thickness is used for a
					// variable slab.
					double h = position.Slab.Thickness.IsConstant ? position.Slab.Thickness.Constant[Linear.mm] : Math.Min(position.Slab.Thickness.Thickness1[Linear.mm], position.Slab.Thickness.Thickness2[Linear.mm]);
					double c = position.Slab.TopConcreteCover[Linear.mm];

					//caso sin capas
					if (r == null || r.Layers.Count() == 0)
					{
						if (r != null)
						{
							// With no layers the stored effective height is reset to 0.
							r.EffectiveHeight[Linear.mm] = 0;
						}
						// The returned depth is 0.001 rather than 0, so dm, ls_u1 and kd become
						// tiny positive values instead of zero.
						return 0.001;
					}
					//caso con capas: asigna el canto útil aquí
					List<double> DiameterList = r.Layers.Select(n => n.BarDiameter[Linear.mm]).ToList();

					// Ncapa accumulates the diameters of the layers already placed, so each later
					// layer sits below the earlier bars.
					double Ncapa = 0;
					List<double> Distancias = new List<double>();
					for (int i = 0; i < DiameterList.Count(); i++)
					{
						// Depth to each layer's bar centre. Example: h = 250, c = 30, layers of 12
						// and 10 give 250-30-0-6 = 214 and 250-30-12-5 = 203.
						Distancias.Add(h - c - Ncapa - DiameterList[i] / 2);
						Ncapa += DiameterList[i];
					}

					// d is the mean of the layer depths, rounded to whole mm and clamped at 0.
					// Continuing the example, 208.5 rounds to 208 because Math.Round defaults to
					// rounding halves to even.
					double d = Math.Max(0, Math.Round(Distancias.Sum() / r.Layers.Count(), 0));
					r.EffectiveHeight[Linear.mm] = d;
					return d;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Sets the reinforcement ratio.
		/// </summary>
		/// <param name="position">Position</param>
		/// <exception cref="NotImplementedException"></exception>
		private void SetReinforcementRatio(IPosition position)
		{
			// RatioHeight keeps the ratio as entered. Layers derives it in percent from bar areas
			// and depths. Any other mode throws.
			switch (position.Reinforcement.InputMode)
			{
				case EReinforcementInput.RatioHeight:
					break;
				case EReinforcementInput.Layers:
					//Get total amount of reinforcement layers
					IReinforcementInputLayers r = position.Reinforcement.Input as IReinforcementInputLayers;
					// An input with no layers gets a ratio of 0 and the method stops.
					if (r == null || r.Layers == null || r.Layers.Count() == 0)
					{
						if (r != null)
						{
							((IReinforcementInput)r).ReinforcementRatio = 0;
						}
						return;
					}
					double h = position.Slab.Thickness.IsConstant ? position.Slab.Thickness.Constant[Linear.mm] : Math.Min(position.Slab.Thickness.Thickness1[Linear.mm], position.Slab.Thickness.Thickness2[Linear.mm]);
					double c = position.Slab.TopConcreteCover[Linear.mm];

					double Nacero = 0;
					double roho = 0;
					double rohv = 0;
					foreach (var item in r.Layers)
					{
						// Per-layer depth uses the same stacking rule as GetstaticHeight.
						double da = (h - c - Nacero - item.BarDiameter[Linear.mm] / 2);
						Nacero += item.BarDiameter[Linear.mm];

						// The Spacing value is used when the mode is Spacing. Otherwise spacing is
						// derived from the bar count, so 5 bars per metre gives 200 mm.
						double Espaciado = r.InputMode == EReinforcementLayerInputMode.Spacing ? item.Spacing[Linear.mm] : 1000 / item.NumberOfBarsPerMeter;

						// Layers with any other direction add nothing to either ratio.
						switch (item.Direction)
						{
							case EReinforcementLayerDirection.Vertical:
								// Bar area per metre divided by d times 1000 mm. Example: a 12 mm
								// bar at 200 mm spacing gives 113.1*5 = 565.5 mm²/m; at d = 214
								// the ratio is 565.5/214000 = 0.002643.
								rohv += (0.25 * Math.PI) * Math.Pow(item.BarDiameter[Linear.mm], 2) * 1000 / Espaciado / (da * 1000);
								break;
							case EReinforcementLayerDirection.Horizontal:
								roho += (0.25 * Math.PI) * Math.Pow(item.BarDiameter[Linear.mm], 2) * 1000 / Espaciado / (da * 1000);
								break;
						}
					}
					// Geometric mean of both directions, times 100, rounded to 3 decimals. For
					// 0.002643 and 0.002 this gives 0.230. If either direction has no layers, the
					// result is 0.
					double reinforcement = Math.Round(Math.Sqrt(rohv * roho) * 100, 3);

					((IReinforcementInput)r).ReinforcementRatio = reinforcement;
					break;
				default:
					throw new NotImplementedException($"ReinforcementInputMode \"{position.Reinforcement.InputMode}\" not found!");
			}
		}

		/// <summary>
		/// Sets the properties of a blade column.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetBladeColumn(IPosition position, ColumnBaseModel model)
		{
			// Blade reductions are applied only under EC2UK.
			if (model.DesignCode != EDesignCode.EC2UK)
			{
				return;
			}

			// Rectangular wall locations go to their own methods and return. All other rectangular
			// locations use the rectangular reduction, and circular columns get none.
			switch (position.Column.Shape)
			{
				case EColumnShape.Rectangular:
					switch (position.Column.Location)
					{
						case EColumnLocation.WallCorner:
							SetBladeColumn_WallCorner(position, model);
							return;
						case EColumnLocation.WallEnd:
							SetBladeColumn_Wallend(position, model);
							return;
					}
					SetBladeColumn_Rectangular(position, model);
					break;
				case EColumnShape.Oval:
					SetBladeColumn_Oval(position, model);
					break;
			}
		}

		/// <summary>
		/// Sets the properties of a rectangular blade column.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetBladeColumn_Rectangular(IPosition position, ColumnBaseModel model)
		{
			// The cast matches because every rectangular non-wall location was built as a
			// ColumnRectangleModel.
			ColumnRectangleModel m = model as ColumnRectangleModel;

			double longSide = Math.Max(m.x, m.y);
			double shortSide = Math.Min(m.x, m.y);
			// Example: x = 1200, y = 250, dm = 200 give a long side of min(1200, 1000, 600) = 600
			// and a short side of min(250, 600) = 250. The Ec2 type instead keeps the short side
			// and caps the long side only at 4 times the short side, giving 1000.
			double longSide_u1 = Math.Min(longSide, Math.Min(4 * shortSide, 3 * model.dm));
			double shortSide_u1 = Math.Min(shortSide, 3 * model.dm);
			if (position.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2)
			{
				longSide_u1 = Math.Min(longSide, 4 * shortSide);
				shortSide_u1 = shortSide;
			}
			// Reduced sides go back to the axes they came from. Equal sides take this first
			// branch.
			if (m.x >= m.y)
			{
				m.x1 = longSide_u1;
				m.y1 = shortSide_u1;
				return;
			}
			m.x1 = shortSide_u1;
			m.y1 = longSide_u1;
		}

		/// <summary>
		/// Sets the properties of a wall end blade column.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetBladeColumn_Wallend(IPosition position, ColumnBaseModel model)
		{
			ColumnWallendModel m = model as ColumnWallendModel;

			double t = m.Wallthickness;
			double effectiveLength = m.LengthOfInfluence;
			// The wall thickness is capped by 4 times the effective length and by 3*dm. Example: t
			// = 300, length 270, dm = 180 give min(300, 1080, 540) = 300. The Ec2 type drops the
			// 3*dm cap.
			double t1 = Math.Min(t, Math.Min(4 * effectiveLength, 3 * model.dm));

			if (position.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2)
			{
				t1 = Math.Min(t, 4 * effectiveLength);
			}

			m.ReducedWallthickness = t1;
		}

		/// <summary>
		/// Sets the properties of a wall corner blade column.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetBladeColumn_WallCorner(IPosition position, ColumnBaseModel model)
		{
		}

		/// <summary>
		/// Sets the properties of a blade oval column.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetBladeColumn_Oval(IPosition position, ColumnBaseModel model)
		{
			ColumnOvalModel m = model as ColumnOvalModel;

			double longSide = Math.Max(m.x, m.y);
			double shortSide = Math.Min(m.x, m.y);
			// Unlike the rectangle, the oval's long-side cap is 3*dm plus the short side. Example:
			// x = 1200, y = 300, dm = 200 give min(1200, 1200, 900) = 900.
			double longSide_u1 = Math.Min(longSide, Math.Min(4 * shortSide, 3 * model.dm + shortSide));
			double shortSide_u1 = Math.Min(shortSide, 3 * model.dm);
			if (position.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2)
			{
				longSide_u1 = Math.Min(longSide, 4 * shortSide);
				shortSide_u1 = shortSide;
			}
			if (m.x >= m.y)
			{
				m.x1 = longSide_u1;
				m.y1 = shortSide_u1;
				return;
			}
			m.x1 = shortSide_u1;
			m.y1 = longSide_u1;
		}

		private void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
		{
			// Without a registered perimeter service, the perimeter values are left unset.
			IPerimeterService ps = ServiceProvider.GetService<IPerimeterService>();

			if (ps == null)
			{
				return;
			}

			//Offset distance with column model to calculate the perimeter.
			double offsetDistance = model.dm * 2;
			// The offset here is always 2*dm, regardless of design code, unlike ls_u1.
			ps.Get_u1(model, offsetDistance, true, true);
			// The helper runs after Get_u1 on the same model.
			m_GeometryModelStrategy_u0.SetPerimeterValues_u0(position, model);
		}

		/// <summary>
		/// Sets openings and their properties.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetOpenings(IPosition position, ColumnBaseModel model)
		{
			// With no openings of either kind, nothing is added.
			if (position.Openings.CircularOpenings.Count == 0 && position.Openings.RectangularOpenings.Count == 0)
			{
				return;
			}

			// Circular openings
			int count = 0;
			// - Assign type of opening.
			// Every code measures opening distances from the column.
			DistanceFromBaseStrategy distanceStrategy = new DistanceFromColumnStrategy();
			foreach (ICircularOpening circularOpen in position.Openings.CircularOpenings)
			{
				// Openings with zero diameter are skipped and do not use up a number.
				if (circularOpen.Diameter[Linear.mm] < 0.0001)
				{
					continue;
				}
				OpeningModel model2 = new OpeningModel(EOpeningShape.Circular, ++count);
				model2.Center = new Vector2D(circularOpen.Center.X[Linear.mm], circularOpen.Center.Y[Linear.mm]);
				model2.dx = circularOpen.Diameter[Linear.mm];
				model2.Opening = circularOpen;
				model.Openings.Add(model2);
				// The opening is added to the model before the distance calculation, which
				// receives both the model and the opening.
				distanceStrategy.Calculate(model, model2, position.DesignCode);

				//Update Tangents in internal openings (that are not critical).
				if (model2.OpeningType == EOpeningType.Noncritical)
				{
					continue;
				}
				OpeningTangentsFactory.AssignTangents(model2, position.DesignCode);
			}
			// Numbering restarts, so circular and rectangular openings are each numbered from 1.
			count = 0;

			// Rectangular openings
			// - Assign type of opening.
			foreach (IRectangularOpening rectOpen in position.Openings.RectangularOpenings)
			{
				// A rectangle with either side below 0.0001 mm is skipped.
				if (rectOpen.Width[Linear.mm] < 0.0001 || rectOpen.Height[Linear.mm] < 0.0001)
				{
					continue;
				}
				OpeningModel model3 = new OpeningModel(EOpeningShape.Rectangular, ++count);
				model3.Center = new Vector2D(rectOpen.Center.X[Linear.mm], rectOpen.Center.Y[Linear.mm]);
				model3.dx = rectOpen.Width[Linear.mm];
				model3.dy = rectOpen.Height[Linear.mm];
				model3.Opening = rectOpen;
				model.Openings.Add(model3);
				distanceStrategy.Calculate(model, model3, position.DesignCode);

				//Update Tangents in internal openings (that are not critical).
				if (model3.OpeningType == EOpeningType.Noncritical)
				{
					continue;
				}
				OpeningTangentsFactory.AssignTangents(model3, position.DesignCode);
			}
		}

		/// <summary>
		/// Sets virtual openings.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetVirtualOpenings(IPosition position, ColumnBaseModel model)
		{
			// Virtual openings are added only under EC2UK, and only for the Edge, Corner and
			// ReentrantCorner types.
			if (model.DesignCode != EDesignCode.EC2UK)
			{
				return;
			}

			switch (model.EdgeType)
			{
				case EColumnLocation.Edge:
					SetVirtualOpenings_Edge(position, model);
					break;
				case EColumnLocation.Corner:
					SetVirtualOpenings_Corner(position, model);
					break;
				case EColumnLocation.ReentrantCorner:
					SetVirtualOpenings_ReentrantCorner(position, model);
					break;
			}
		}

		/// <summary>
		/// Limit distance for virtual openings.
		/// </summary>
		/// <param name="model">Geometry model</param>
		/// <returns>Distance of virtual openings</returns>
		private double LimitDistanceforVirtualOpenings(ColumnBaseModel model)
		{
			switch (model.DesignCode)
			{
				default:
					{
						// Every design code currently gets 6*dm, so dm = 200 gives 1200 mm.
						return 6 * model.dm;
					}
			}
		}

		/// <summary>
		/// Sets virtual openings of edges.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetVirtualOpenings_Edge(IPosition position, ColumnBaseModel model)
		{
			if (model.EdgeType != EColumnLocation.Edge || (model.EdgeX == null && model.EdgeY == null))
			{
				return;
			}
			IPerimeterService ps = ServiceProvider.GetService<IPerimeterService>();

			if (ps == null)
			{
				return;
			}

			int count = 0;
			double virtualOpeningWidth = 100; // Minimum width of 100 mm for worst case scenario.
			bool CreateNegativeX = false;
			bool CreateNegativeY = false;

			double offsetDistance = model.ls_u1;

			double distance = LimitDistanceforVirtualOpenings(model);

			// Perimeter at ls_u1 with the real edge, to compare against a perimeter computed as if
			// the column were internal.
			IPerimeter perimeterEdge = ps.Get_u1(model, offsetDistance, false, true);
			// EdgeType is switched to Internal only to get a comparison perimeter, and is restored
			// straight after.
			model.EdgeType = EColumnLocation.Internal;
			IPerimeter perimeterInner = ps.Get_u1(model, offsetDistance, false, true);
			model.EdgeType = EColumnLocation.Edge;

			if (perimeterInner == null || perimeterEdge == null)
			{
				return;
			}

			// Openings are planned only when the internal perimeter is shorter than the edge one.
			// In that case they are planned for whichever edges exist.
			if (perimeterInner.length < perimeterEdge.length)
			{
				CreateNegativeX = model.EdgeX != null;
				CreateNegativeY = model.EdgeY != null;
			}

			// Only an edge nearer than the 6*dm limit gets a strip.
			if (model.EdgeX != null && CreateNegativeX && model.EdgeX.r < distance)
			{
				if (model.EdgeX.Direction == EMathDirection.Positive)
				{
					OpeningModel vX = new OpeningModel(EOpeningShape.Rectangular, ++count);
					// A 100 mm strip just past the edge. Example: H = 400 and r = 150 put its
					// centre at y = 200+150+50 = 400. With W = 300 and dm = 200 it is 300+2400 =
					// 2700 long.
					vX.Center = new Vector2D(0, (model.ColumnBounds.Height / 2) + model.EdgeX.r + virtualOpeningWidth / 2);
					vX.dx = model.ColumnBounds.Width + 2 * distance;
					vX.dy = virtualOpeningWidth;
					vX.OpeningType = EOpeningType.Virtual;
					model.VirtualOpenings.Add(vX);
					OpeningTangentsFactory.AssignTangents(vX, position.DesignCode);
				}
				else
				{
					OpeningModel vX = new OpeningModel(EOpeningShape.Rectangular, ++count);
					vX.Center = new Vector2D(0, -(model.ColumnBounds.Height / 2) - model.EdgeX.r - virtualOpeningWidth / 2);
					vX.dx = model.ColumnBounds.Width + 2 * distance;
					vX.dy = virtualOpeningWidth;
					vX.OpeningType = EOpeningType.Virtual;
					model.VirtualOpenings.Add(vX);
					OpeningTangentsFactory.AssignTangents(vX, position.DesignCode);
				}
			}
			// Same rule for the side edge, with the strip running along Y.
			if (model.EdgeY != null && CreateNegativeY && model.EdgeY.r < distance)
			{
				if (model.EdgeY.Direction == EMathDirection.Negative)
				{
					OpeningModel vY = new OpeningModel(EOpeningShape.Rectangular, ++count);
					vY.Center = new Vector2D(-(model.ColumnBounds.Width / 2) - model.EdgeY.r - virtualOpeningWidth / 2, 0);
					vY.dx = virtualOpeningWidth;
					vY.dy = model.ColumnBounds.Height + 2 * distance;
					vY.OpeningType = EOpeningType.Virtual;
					model.VirtualOpenings.Add(vY);
					OpeningTangentsFactory.AssignTangents(vY, position.DesignCode);
				}
				else
				{
					OpeningModel vY = new OpeningModel(EOpeningShape.Rectangular, ++count);
					vY.Center = new Vector2D((model.ColumnBounds.Width / 2) + model.EdgeY.r + virtualOpeningWidth / 2, 0);
					vY.dx = virtualOpeningWidth;
					vY.dy = model.ColumnBounds.Height + 2 * distance;
					vY.OpeningType = EOpeningType.Virtual;
					model.VirtualOpenings.Add(vY);
					OpeningTangentsFactory.AssignTangents(vY, position.DesignCode);
				}
			}
		}

		/// <summary>
		/// Sets virtual openings for corners.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetVirtualOpenings_Corner(IPosition position, ColumnBaseModel model)
		{
			if (model.EdgeType != EColumnLocation.Corner || (model.EdgeX == null && model.EdgeY == null))
			{
				return;
			}

			IPerimeterService ps = ServiceProvider.GetService<IPerimeterService>();

			if (ps == null)
			{
				return;
			}

			int count = 0;
			double virtualOpeningWidth = 100; // Minimum width of 100 mm for worst case scenario.
			bool CreateNegativeX = false;
			bool CreateNegativeY = false;

			double offsetDistance = model.ls_u1;

			double distance = LimitDistanceforVirtualOpenings(model);

			// The real edges are saved so they can be restored after the trial perimeters below.
			IEdgeModel edgeX = model.EdgeX;
			IEdgeModel edgeY = model.EdgeY;
			// Obtener el perímetro para cada caso..

			// Caso 4. Borde XY
			IPerimeter perimeterEdgeXY = ps.Get_u1(model, offsetDistance, false, true);

			// Caso 1. No hay bordes (interior)
			model.EdgeType = EColumnLocation.Internal;
			IPerimeter perimeterInner = ps.Get_u1(model, offsetDistance, false, true);

			// Caso 2. Borde X
			model.EdgeY = null;
			// Only-X trial: EdgeY is cleared and the type is set to Edge.
			model.EdgeType = EColumnLocation.Edge;
			IPerimeter perimeterEdgeOnlyX = ps.Get_u1(model, offsetDistance, false, true);
			// Only-Y trial: EdgeX is cleared and EdgeY is put back.
			model.EdgeX = null;
			model.EdgeY = edgeY;

			// Caso 3. Borde Y
			model.EdgeType = EColumnLocation.Edge;
			IPerimeter perimeterEdgeOnlyY = ps.Get_u1(model, offsetDistance, false, true);
			// All edges and the Corner type are restored before the null check, so an early return
			// leaves the model as it came in.
			model.EdgeX = edgeX;
			model.EdgeY = edgeY;
			model.EdgeType = EColumnLocation.Corner;

			if (perimeterEdgeXY == null || perimeterInner == null || perimeterEdgeOnlyX == null || perimeterEdgeOnlyY == null)
			{
				return;
			}

			// Picks the shortest of internal, X-only, Y-only and both-edges perimeters, in that
			// order. Strict comparisons mean a tie keeps the earlier case. Internal winning plans
			// both strips; a single-edge winner plans a strip for the other edge if it is within
			// range; both edges winning plans none.
			IPerimeter lastPerimeter = perimeterInner;
			CreateNegativeX = true;
			CreateNegativeY = true;
			if (perimeterEdgeOnlyX.length < lastPerimeter.length)
			{
				lastPerimeter = perimeterEdgeOnlyX;
				CreateNegativeX = false;
				CreateNegativeY = model.EdgeY.r < distance;
			}
			if (perimeterEdgeOnlyY.length < lastPerimeter.length)
			{
				lastPerimeter = perimeterEdgeOnlyY;
				CreateNegativeX = model.EdgeX.r < distance;
				CreateNegativeY = false;
			}
			if (perimeterEdgeXY.length < lastPerimeter.length)
			{
				lastPerimeter = perimeterEdgeXY;
				CreateNegativeX = false;
				CreateNegativeY = false;
			}

			// CreateNegativeX gives a full-length strip. Otherwise a half strip runs from the
			// column centre line out to the side edge.
			if (model.EdgeX != null && (CreateNegativeX || CreateNegativeY) && model.EdgeX.r < distance)
			{
				if (model.EdgeX.Direction == EMathDirection.Positive)
				{
					OpeningModel vX = new OpeningModel(EOpeningShape.Rectangular, ++count);
					vX.dy = virtualOpeningWidth;
					if (CreateNegativeX)
					{
						vX.Center = new Vector2D(0, (model.ColumnBounds.Height / 2) + model.EdgeX.r + virtualOpeningWidth / 2);
						vX.dx = model.ColumnBounds.Width + 2 * distance;
					}
					else if (CreateNegativeY)
					{
						// Example: W = 300 and EdgeY.r = 100 give dx = 250, centred at x = ±125 on
						// the side where EdgeY lies.
						vX.dx = (model.ColumnBounds.Width / 2) + model.EdgeY.r;
						if (model.EdgeY.Direction == EMathDirection.Positive)
						{
							vX.Center = new Vector2D(vX.dx / 2, (model.ColumnBounds.Height / 2) + model.EdgeX.r + virtualOpeningWidth / 2);
						}
						else
						{
							vX.Center = new Vector2D(-vX.dx / 2, (model.ColumnBounds.Height / 2) + model.EdgeX.r + virtualOpeningWidth / 2);
						}
					}
					vX.OpeningType = EOpeningType.Virtual;
					model.VirtualOpenings.Add(vX);
					OpeningTangentsFactory.AssignTangents(vX, position.DesignCode);
				}
				else
				{
					OpeningModel vX = new OpeningModel(EOpeningShape.Rectangular, ++count);
					vX.dy = virtualOpeningWidth;
					if (CreateNegativeX)
					{
						vX.Center = new Vector2D(0, -(model.ColumnBounds.Height / 2) - model.EdgeX.r - virtualOpeningWidth / 2);
						vX.dx = model.ColumnBounds.Width + 2 * distance;
					}
					else if (CreateNegativeY)
					{
						vX.dx = (model.ColumnBounds.Width / 2) + model.EdgeY.r;
						if (model.EdgeY.Direction == EMathDirection.Positive)
						{
							vX.Center = new Vector2D(vX.dx / 2, -((model.ColumnBounds.Height / 2) + model.EdgeX.r + virtualOpeningWidth / 2));
						}
						else
						{
							vX.Center = new Vector2D(-vX.dx / 2, -((model.ColumnBounds.Height / 2) + model.EdgeX.r + virtualOpeningWidth / 2));
						}
					}
					vX.OpeningType = EOpeningType.Virtual;
					model.VirtualOpenings.Add(vX);
					OpeningTangentsFactory.AssignTangents(vX, position.DesignCode);
				}
			}
			// Mirror of the X strip logic, with the roles of the two edges swapped.
			if (model.EdgeY != null && (CreateNegativeX || CreateNegativeY) && model.EdgeY.r < distance)
			{
				if (model.EdgeY.Direction == EMathDirection.Negative)
				{
					OpeningModel vY = new OpeningModel(EOpeningShape.Rectangular, ++count);
					vY.dx = virtualOpeningWidth;
					if (CreateNegativeY)
					{
						vY.Center = new Vector2D(-(model.ColumnBounds.Width / 2) - model.EdgeY.r - virtualOpeningWidth / 2, 0);
						vY.dy = model.ColumnBounds.Height + 2 * distance;
					}
					else if (CreateNegativeX)
					{
						vY.dy = (model.ColumnBounds.Height / 2) + model.EdgeX.r;
						if (model.EdgeX.Direction == EMathDirection.Positive)
						{
							vY.Center = new Vector2D(-(model.ColumnBounds.Width / 2) - model.EdgeY.r - virtualOpeningWidth / 2, vY.dy / 2);
						}
						else
						{
							vY.Center = new Vector2D(-(model.ColumnBounds.Width / 2) - model.EdgeY.r - virtualOpeningWidth / 2, -vY.dy / 2);
						}
					}
					vY.OpeningType = EOpeningType.Virtual;
					model.VirtualOpenings.Add(vY);
					OpeningTangentsFactory.AssignTangents(vY, position.DesignCode);
				}
				else
				{
					OpeningModel vY = new OpeningModel(EOpeningShape.Rectangular, ++count);
					vY.dx = virtualOpeningWidth;
					if (CreateNegativeY)
					{
						vY.Center = new Vector2D((model.ColumnBounds.Width / 2) + model.EdgeY.r + virtualOpeningWidth / 2, 0);
						vY.dy = model.ColumnBounds.Height + 2 * distance;
					}
					else if (CreateNegativeX)
					{
						vY.dy = (model.ColumnBounds.Height / 2) + model.EdgeX.r;
						if (model.EdgeX.Direction == EMathDirection.Positive)
						{
							vY.Center = new Vector2D((model.ColumnBounds.Width / 2) + model.EdgeY.r + virtualOpeningWidth / 2, vY.dy / 2);
						}
						else
						{
							vY.Center = new Vector2D((model.ColumnBounds.Width / 2) + model.EdgeY.r + virtualOpeningWidth / 2, -vY.dy / 2);
						}
					}
					vY.OpeningType = EOpeningType.Virtual;
					model.VirtualOpenings.Add(vY);
					OpeningTangentsFactory.AssignTangents(vY, position.DesignCode);
				}
			}
		}

		/// <summary>
		/// Sets virtual openings of reentrant corners.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetVirtualOpenings_ReentrantCorner(IPosition position, ColumnBaseModel model)
		{
			if (model.EdgeType != EColumnLocation.ReentrantCorner)
			{
				return;
			}

			IPerimeterService ps = ServiceProvider.GetService<IPerimeterService>();

			if (ps == null)
			{
				return;
			}

			int count = 0;
			double virtualOpeningWidth = 100; // Minimum width of 100 mm for worst case scenario.
			double ls_u1 = model.ls_u1;
			bool ignoreEdgeDistances = false;

			double distance = LimitDistanceforVirtualOpenings(model);

			// perimeterInner is taken with the ReentrantCorner type and perimeterEdge with the
			// Internal type. The names are used as they stand.
			IPerimeter perimeterInner = ps.Get_u1(model, ls_u1, false, true);
			model.EdgeType = EColumnLocation.Internal;
			IPerimeter perimeterEdge = ps.Get_u1(model, ls_u1, false, true);
			model.EdgeType = EColumnLocation.ReentrantCorner;

			if (perimeterEdge == null || perimeterInner == null)
			{
				return;
			}

			// When either edge lies beyond ls_u1, strips are planned if a distance is negative or
			// the diagonal is within range. Either distance exceeding the 6*dm limit cancels that.
			// Example: distance 1200, r = 500 and 600 give a diagonal of about 781, so strips are
			// planned.
			if (model.EdgeX.r > model.ls_u1 || model.EdgeY.r > model.ls_u1)
			{
				if (model.EdgeX.r < 0 || model.EdgeY.r < 0 || Math.Sqrt(Math.Pow(model.EdgeX.r, 2) + Math.Pow(model.EdgeY.r, 2)) < distance)
				{
					ignoreEdgeDistances = true;
				}

				if (model.EdgeX.r > distance || model.EdgeY.r > distance)
				{
					ignoreEdgeDistances = false;
				}
			}
			else if (perimeterEdge.length < perimeterInner.length)
			{
				// When both edges lie within ls_u1, strips are planned only if the internal-type
				// perimeter is shorter and both distances and the diagonal are within range.
				ignoreEdgeDistances = model.EdgeX != null && model.EdgeY != null && (model.EdgeX.r < distance && model.EdgeY.r < distance && Math.Sqrt(Math.Pow(model.EdgeX.r, 2) + Math.Pow(model.EdgeY.r, 2)) < distance);
			}
			if (ignoreEdgeDistances)
			{
				OpeningModel vX = new OpeningModel(EOpeningShape.Rectangular, ++count);
				// The strip is built for the layout with edges at +Y and -X. Example: W = 300,
				// EdgeY.r = 600, distance 1200 give a strip from -1350 to -750, so dx = 600
				// centred at x = -1050.
				double stablished_X = -(model.ColumnBounds.Width / 2 + model.EdgeY.r);
				double to_open_X = Math.Min(stablished_X, (model.ColumnBounds.Width / 2 + distance));
				vX.Center = new Vector2D((-(model.ColumnBounds.Width / 2 + distance) + to_open_X) / 2, (model.ColumnBounds.Height / 2) + model.EdgeX.r + virtualOpeningWidth / 2);
				vX.dx = to_open_X - (-(model.ColumnBounds.Width / 2 + distance));
				vX.dy = virtualOpeningWidth;
				vX.OpeningType = EOpeningType.Virtual;
				model.VirtualOpenings.Add(vX);
			}
			if (ignoreEdgeDistances)
			{
				OpeningModel vY = new OpeningModel(EOpeningShape.Rectangular, ++count);
				// Example: H = 400, EdgeX.r = 500, distance 1200 give to_open_Y = 700 and dy =
				// 1400-700 = 700, centred at y = 1050.
				double stablished_Y = Math.Max((model.ColumnBounds.Height / 2 + model.EdgeX.r), -(model.ColumnBounds.Height / 2 + distance));
				double to_open_Y = Math.Max(stablished_Y, -(model.ColumnBounds.Height / 2 + distance));
				vY.Center = new Vector2D(-(model.ColumnBounds.Width / 2) - model.EdgeY.r - virtualOpeningWidth / 2, (model.ColumnBounds.Height / 2 + distance + to_open_Y) / 2);
				vY.dx = virtualOpeningWidth;
				vY.dy = (model.ColumnBounds.Height / 2 + distance) - (to_open_Y);
				vY.OpeningType = EOpeningType.Virtual;
				model.VirtualOpenings.Add(vY);
			}

			// The factors are -1 when the real edges lie on the other sides. The diagonal matrix
			// then mirrors the strips built for the +Y and -X layout.
			int valueX = model.EdgeY == null || model.EdgeY.Direction == EMathDirection.Negative ? 1 : -1;
			int valueY = model.EdgeX == null || model.EdgeX.Direction == EMathDirection.Positive ? 1 : -1;
			Matrix matrix = new Matrix(valueX, 0, 0, valueY, 0, 0);
			// Centres are passed through the matrix only when at least one axis is flipped.
			if (valueX != 1 || valueY != 1)
			{
				foreach (IOpeningModel opening in model.VirtualOpenings)
				{
					matrix.TransformVector2D(opening.Center);
				}
			}
			foreach (IOpeningModel open in model.VirtualOpenings)
			{
				// Unlike the edge and corner cases, tangents here are assigned only after any
				// flip, for every virtual opening.
				OpeningTangentsFactory.AssignTangents(open, position.DesignCode);
			}
		}

		/// <summary>
		/// Sets the properties of a slab.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetSlabProperties(IPosition position, ColumnBaseModel model)
		{
			// A constant slab stores the same value twice and leaves Direction and
			// DistanceToColumnFace as they were.
			SlabModel m = model.Slab as SlabModel;
			m.IsConstant = position.Slab.Thickness.IsConstant;
			if (m.IsConstant)
			{
				m.Thickness1 = position.Slab.Thickness.Constant[Linear.mm];
				m.Thickness2 = m.Thickness1;
				return;
			}

			m.Thickness1 = position.Slab.Thickness.Thickness1[Linear.mm];
			m.Thickness2 = position.Slab.Thickness.Thickness2[Linear.mm];
			m.Direction = position.Slab.Thickness.Direction;
			m.DistanceToColumnFace = position.Slab.Thickness.DistanceCeiling[Linear.mm];
		}

		/// <summary>
		/// Sets the edge type to be used in the Arrangement calculation to correctly arrange the shear studs.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetEdgeTypeForArrangement(IPosition position, ColumnBaseModel model)
		{
			model.EdgeTypeForArrangement = model.EdgeType;
			// The 0.0001 tolerance makes an edge exactly 6*dm away count as far. With dm = 200, an
			// edge at 1200 switches the type to Internal.
			double checkDistance = model.dm * 6 - 0.0001;
			switch (position.Column.Location)
			{
				//If location is edge, corner or reentrant corner and the distance until the edge is higher than
				//6*dm = 6*d*cot(21.8) it is arranged as inner
				case EColumnLocation.Internal:
				case EColumnLocation.WallCorner:
				case EColumnLocation.WallEnd:
					return;
				case EColumnLocation.Edge:
				case EColumnLocation.Corner:
				case EColumnLocation.ReentrantCorner:
					// One far edge is enough, even for a corner with the other edge close.
					if ((model.EdgeX != null && model.EdgeX.r > checkDistance) || (model.EdgeY != null && model.EdgeY.r > checkDistance))
					{
						model.EdgeTypeForArrangement = EColumnLocation.Internal;
					}
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Sets the default parameters to be used in the shear perimeter outside the arrangements.
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>
		private void SetDefaultInnerPerimeterAdditionalProperties(IPosition position, ColumnBaseModel model)
		{
			// Shares the same edge objects with the model rather than copying them, so later
			// changes to one are seen by both.
			model.InnerPerimeterAdditionalProperties.EdgeType = model.EdgeType;
			model.InnerPerimeterAdditionalProperties.EdgeX = model.EdgeX;
			model.InnerPerimeterAdditionalProperties.EdgeY = model.EdgeY;
		}

		/// <summary>
		/// Sets the properties of the arrangement to be used in Arrangement calculation
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="model">Geometry model</param>

		private void SetArrangementAdditionalProperties(IPosition position, ColumnBaseModel model)
		{
			((ArrangementAdditionalProperties)model.ArrangementAdditionalProperties).IsFutherRailsAllowed = position.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2 || (position.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.BestPractice && position.RalroTia.IncludeDistributionRails);
		}

	}
}
