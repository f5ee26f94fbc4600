using System;
using System.Collections.Generic;
using System.Linq;
using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Calculation.ACI
{
	internal class ArrangementFactoryStrategy_Rectangular : ArrangementFactoryStrategy_Base
	{
		public ArrangementFactoryStrategy_Rectangular(IServiceProvider container, IGeometryModel geometryModel) : base(container, geometryModel)
		{
		}

		#region Create

		public IArrangement CreateArrangement(int nx, int ny, double sr0, double sr, double srX, double srY, double dA, int studCount)
		{
			double deltaMin = 20;
			var model = new ACIArrangementModel(m_GeometryModel, EArrangementType.Cruciform);
			model.nx = nx;
			model.ny = ny;
			model.sr0 = sr0;
			model.sr = sr;
			model.srX = srX;
			model.srY = srY;
			model.offsetX = GetRailOffsetX((int)dA);
			model.offsetY = GetRailOffsetY((int)dA);
			model.MinRaildistanceToEdge = MinRaildistanceToEdge((int)dA);

			// Wenn der Schienenabstand zu groß ist, dann muss die Schiene verlängert werden.
			if (model.srX > maxRailSpacing)
			{
				// Splits an oversized span into equal parts; for example srX = 900 with a limit of
				// 400 gives nx = 4 and srX = 300.
				model.nx = (model.srX / maxRailSpacing).RoundUp<int>() + 1;
				model.srX /= (model.nx - 1);
			}
			if (model.srY > maxRailSpacing)
			{
				model.ny = (model.srY / maxRailSpacing).RoundUp<int>() + 1;
				model.srY /= (model.ny - 1);
			}

			// min Bohrlochabstadn muss kleiner sein, da wir sonst mehrere Schienen bräuchten.
			double minStudSpacing = MinStudSpacing((int)dA);
			// Returns null when rails would sit closer together than the minimum stud spacing.
			if (model.srX < minStudSpacing || model.srY < minStudSpacing)
			{
				return null;
			}


			if (m_GeometryModel.ArrangementAdditionalProperties.IsRailsToEdgeAllowed)
			{
				// Rails run towards a free edge only when r covers 2*sr0 + sr + 20 (plus 0.1); the
				// count then fits within r - 2*sr0 - 20.
				if (((m_GeometryModel.EdgeX != null) && m_GeometryModel.EdgeX.r >= 2 * sr0 + sr + deltaMin + 0.1))
				{
					model.maxAnchorCountToEdgeX = ((m_GeometryModel.EdgeX.r - 2 * sr0 - deltaMin) / sr + 1).RoundDown<int>();
				}

				if ((m_GeometryModel.EdgeY != null) && m_GeometryModel.EdgeY.r >= 2 * sr0 + sr + deltaMin + 0.1)
				{
					model.maxAnchorCountToEdgeY = ((m_GeometryModel.EdgeY.r - 2 * sr0 - deltaMin) / sr + 1).RoundDown<int>();
				}
			}

			var positionAndDirections = m_ArrangementService.Get_PositionAndDirection(model);

			// Offsets along a rail: 0 at the start, sr0 to the first stud, then studCount-1 steps
			// of sr.
			List<double> positionFactor = new List<double>()
			{
				0,
				sr0,
			};

			for (int i = 1; i < studCount; i++)
			{
				positionFactor.Add(sr);
			}

			var arrangement = m_ArrangementService.Get_Arrangement(model, positionAndDirections, positionFactor, null);
			
			SetRailPropertiesInArrangement(arrangement, dA);

			return arrangement;
		}

		#endregion

		#region Calculation

		/// <summary>
		///  Berechnung für maximale Anordnung
		/// </summary>
		/// <param name="studSize"></param>
		/// <param name="stud_count"></param>
		/// <returns></returns>
		public override IArrangement CreateMaximumArrangement(int studSize, int stud_count)
		{
			// Berechnung für sr0
			double sr0 = Calculate_sr0();

			// Berechnung für sr
			double sr = max_stud_spacing;

			// Berechnung für srX
			double srX = Calculate_srX_uOut() - GetRailOffsetX(studSize);

			// Berechnung für srY
			double srY = Calculate_srY_uOut() - GetRailOffsetY(studSize);

			// Berechnung für minStudSpacing
			double minStudSpacing = MinStudSpacing(studSize);

			// Berechnung für studCount
			double floorplace = max_stud_spacing * (stud_count - 1);
			// Packs the same length as studs at max spacing with studs at minimum spacing. For
			// example 3*150 = 450 over 80 gives 6 studs at 90; 90 > 80, so the result is 7 studs
			// at 80.
			int studCount = (floorplace / minStudSpacing).RoundDown<int>() + 1;
			sr = (floorplace / (studCount - 1));
			if (sr > minStudSpacing)
			{
				studCount++;
				sr = minStudSpacing;
			}

			// Berechnung nx und ny
			int nx = (srX / minStudSpacing).RoundDown<int>() + 1;
			int ny = (srY / minStudSpacing).RoundDown<int>() + 1;

			// Falls es weniger als 2x2 Anordnungen gibt, dann geben wir null zurück.
			if (nx < 2 || ny < 2)
			{
				return null;
			}

			// Berechnung für Abstand zum Rand
			srX /= nx - 1;
			srY /= ny - 1;

			// Aufstellung des Modellst, um die Schienen zu berechnen.
			return CreateArrangement(nx, ny, sr0, sr, srX, srY, studSize, studCount);
		}

		/// <summary>
		///  Berechnung für minimale Anordnung.
		/// </summary>
		/// <param name="stud_count"></param>
		/// <returns></returns>
		public override IArrangement CreateMinimumArrangement(int stud_count)
		{
			// Berechnung für studSize
			int dA = AnchorDiameters.First();

			// Berechnung für sr0
			double sr0 = Calculate_sr0();

			// Berechnung für sr
			double sr = max_stud_spacing;

			// Berechnung für srX
			double srX = Calculate_srX_uOut() - GetRailOffsetX(dA);

			// Berechnung für srY
			double srY = Calculate_srY_uOut() - GetRailOffsetY(dA);

			// Aufstellung des Modellst, um die Schienen zu berechnen.
			return CreateArrangement(2, 2, sr0, sr, srX, srY, dA, stud_count);
		}

		/// <summary>
		/// Berechnung für eine optimale Anordnnung per studSize.
		/// </summary>
		/// <param name="studSize"></param>
		/// <param name="min_Stud_count"></param>
		/// <returns></returns>
		public override IArrangement FindOptimalArrangementPerStudSize(int studSize, int min_Stud_count)
		{
			// Berechnung für  minStudSpacing
			double minStudSpacing = MinStudSpacing(studSize);
			double sr = Calculate_max_stud_spacing();

			// Berechnung für Vergrößerung des Bohrlochabstands
			double deltaMin = minStudSpacing;
			double maxDelta = maxRailSpacing;

			// Berechnung für srX
			double srX = Calculate_srX_uOut() - GetRailOffsetX(studSize);

			// Berechnung für srY
			double srY = Calculate_srY_uOut() - GetRailOffsetY(studSize);

			// Berechnung für nXmin
			int nXmin = (srX / maxDelta).RoundUp<int>() + 1;

			// Berechnung für nXmax
			int nXmax = (srX / deltaMin).RoundDown<int>() + 1;

			// Berechnung für nYmin
			int nYmin = (srY / maxDelta).RoundUp<int>() + 1;

			// Berechnung für nYmax
			int nYmax = (srY / deltaMin).RoundDown<int>() + 1;

			// Berechnung für studCountMin
			int studCountMin = min_Stud_count;
			double floorplace = sr * (studCountMin - 1);
			int studCountMax = (floorplace / minStudSpacing).RoundDown<int>() + 1;

			// Falls der Abstand größer als minStudSpacing ist, wird hier die stud anz um 1 erhöht.
			if (floorplace / (studCountMax - 1) > minStudSpacing)
			{
				studCountMax++;
			}

			//Start
			int nX = nXmin;
			int nY = nYmin;
			int studCount = studCountMin;
			double sr0 = Calculate_sr0();

			do
			{
				// Berechnung für minStudSpacing
				double minStudSpacingCalculated = Math.Max(minStudSpacing, floorplace / (studCount - 1));

				// Berechnung für srX
				double srXCalculated = srX / (nX - 1);

				// Berechnung für srY
				double srYCalculated = srY / (nY - 1);

				// Berechnung für die Anxorodnung.
				IArrangement arrang = CreateArrangement(nX, nY, sr0, minStudSpacingCalculated, srXCalculated, srYCalculated, studSize, studCount);
				// A null arrangement from CreateArrangement is passed to this check as is.
				if (Check_Arrangement_sufficient(arrang, minStudSpacingCalculated))
				{
					// der Schienenabstand muss grenzeinhalten
					if (arrang.Rails.Max(n => n.AnchorPositions.Count) < 13)
					{
						return arrang;
					}
				}

				// Die erste Anordnung muss nx weiter zählen, wenn sie im Range ist.
				// Ansonten wird bei einem minimal nX und einem max ny nur ny gezählt (und umgekehrt).
				if (nX < nXmax)
				{
					// Adds rails in the direction with the wider spacing first; studs are added
					// only after both directions reach their maximum.
					if (srXCalculated >= srYCalculated || nY == nYmax)
					{
						nX++;
						continue;
					}
				}
				if (nY < nYmax)
				{
					if (srYCalculated >= srXCalculated || nX == nXmax)
					{
						nY++;
						continue;
					}
				}

				// Wenn die ersten zwei Bedingungen nicht zutreffen, dann wird hier studCount um eins erhöht, solange es im Range ist.
				if (studCount < studCountMax)
				{
					studCount++;
				}
				else
				{
					return null;
				}
			} while (studCount <= studCountMax);



			return null;
		}

		#endregion
	}
}
