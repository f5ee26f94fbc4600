/*
 * Builds the fixed rail-distance dimension lines at the corners of a rectangular column plan.
 * There is one protected method per corner and side pair, and subclasses call them with a shared
 * result list. Each method takes the rails on one edge from m_Arrangement.Rails, matching position
 * against m_Model.ColumnBounds within 1 and direction within 1 degree. It sorts them away from the
 * corner, picks the first MainRail rail or else the first rail, and adds up to two non-editable
 * RailDistance lines: corner to that rail, and that rail to the next one in sort order. The
 * methods keep no state of their own: they read m_Model and m_Arrangement and append to the list,
 * so call order only sets the order of lines in it.
 */
using FentaVan.Extensions;
using SellaVia.Math;
using RalroTia.Contracts;

using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Geometry
{
	/// <summary>
	/// 矩形の柱を対象とした<see cref="IArrangementPlanDimensionLinesStrategy"/>の実装クラスの基底クラス。
	/// </summary>
	internal abstract class ArrangementPlanDimensionLinesStrategy_RectangularBase : ArrangementPlanDimensionLinesStrategy_Base
	{
		/// <summary>
		/// <see cref="ArrangementPlanDimensionLinesStrategy_RectangularBase"/>の新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="model">作成対象のモデル</param>
		/// <param name="arrangement">作成対象の配筋</param>
		public ArrangementPlanDimensionLinesStrategy_RectangularBase(IGeometryModel model, IArrangement arrangement) : base(model, arrangement) { }

		/// <summary>
		/// 上辺の左端側の寸法線を作成します。
		/// </summary>
		/// <param name="dimensionLines">作成した寸法線の格納先</param>
		/// <param name="baseDistance">寸法線の基準値</param>
		protected void Create_TopLeft(List<IDimensionLineGeometry> dimensionLines, double baseDistance = 0)
		{
			// ColumnBounds.Bottom serves as the top edge in these methods. A rail is on the top
			// side when its Y is above Bottom - 1, so with Bottom at 600 a rail at Y 599.5 still
			// counts, and its angle must be within 1 degree of 90.
			var topLimit = m_Model.ColumnBounds.Bottom - 1; //比較元から1mmの幅を持たせる

			//上辺のものを左端から順に処理する
			var rails = m_Arrangement.Rails.Where(n => n.Position.Y > topLimit && Math.Abs(n.Direction.AngleMod360 - 90) < 1).OrderBy(n => n.Position.X);

			// rails is a deferred query, so Count, FirstOrDefault, First and SkipWhile each rerun
			// the filter and sort over m_Arrangement.Rails. With no rail on this edge, nothing is
			// added.
			if (rails.Count() == 0) return;

			// Because the search runs in sort order, the MainRail rail nearest the left corner is
			// chosen when several exist.
			var firstLeftRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
			// Without a MainRail rail, the first rail in sort order becomes the starting point.
			if (firstLeftRail == null) firstLeftRail = rails.First();

			//最初の1つを作成する
			if (Math.Abs(firstLeftRail.Position.X - m_Model.ColumnBounds.Left) > 1)
			{
				// Made only when the chosen rail is more than 1 away from Left in X. A rail within
				// 1 of the corner gets no corner line, but the second line below is still made.
				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
				// The branch keeps Start at the larger X. A rail at 150 with Left at 100 gives
				// Start 150 and End 100, while a rail at 80 gives Start 100 and End 80.
				if (firstLeftRail.Position.X > m_Model.ColumnBounds.Left)
				{
					dimensionLine.Start = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Bottom);
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, m_Model.ColumnBounds.Bottom);
				}
				else
				{
					dimensionLine.End = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Bottom);
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, m_Model.ColumnBounds.Bottom);
				}
				// The corner line always sits at baseDistance, with no extra offset.
				dimensionLine.Distance = baseDistance;
				dimensionLines.Add(dimensionLine);
			}

			//2つ目を作成する
			if (rails.Count() > 1)
			{
				//起点にしたい鉄筋を基準に、1つ後ろの鉄筋を終点とする
				var nextRail = rails.SkipWhile(x => x != firstLeftRail).Skip(1).FirstOrDefault();
				// nextRail is the rail right after the chosen one in sort order. It is null when
				// the chosen rail is the last one, for example a MainRail rail at the far end, and
				// then only the corner line is added.
				if (nextRail == null) return;

				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };

				// The ascending sort gives nextRail a larger X than the chosen rail, so Start
				// again holds the larger X, as in the corner line.
				dimensionLine.Start = new Vector2D(nextRail.Position.X, m_Model.ColumnBounds.Bottom);
				dimensionLine.End = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Bottom);
				// When the chosen rail lies left of Left, this line contains the corner line's
				// span. A rail at Left - 50 and the next at Left + 100 give a corner line of 50
				// and this one of 150 over it, so this Distance gets 200 more. A rail inside the
				// corner leaves both lines at baseDistance.
				dimensionLine.Distance = baseDistance + ((firstLeftRail.Position.X < m_Model.ColumnBounds.Left) ? 200 : 0);

				dimensionLines.Add(dimensionLine);
			}
		}

		/// <summary>
		/// 上辺の右端側の寸法線を作成します。
		/// </summary>
		/// <param name="dimensionLines">作成した寸法線の格納先</param>
		/// <param name="baseDistance">寸法線の基準値</param>
		protected void Create_TopRight(List<IDimensionLineGeometry> dimensionLines, double baseDistance = 0)
		{
			// Same top-edge test as the top-left method, but the descending sort puts the
			// rightmost rail first.
			var topLimit = m_Model.ColumnBounds.Bottom - 1; //比較元から1mmの幅を持たせる

			//上辺のものを右端から順に処理する
			var rails = m_Arrangement.Rails.Where(n => n.Position.Y > topLimit && Math.Abs(n.Direction.AngleMod360 - 90) < 1).OrderByDescending(n => n.Position.X);

			if (rails.Count() == 0) return;

			// Scanning from the right, this takes the first rail whose type is MainRail, as the
			// left-hand methods do. It falls back to the rightmost rail only when there is none.
			var firstRightRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
			if (firstRightRail == null) firstRightRail = rails.First();

			//最初の1つを作成する
			if (Math.Abs(firstRightRail.Position.X - m_Model.ColumnBounds.Right) > 1)
			{
				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
				// Start again takes the larger X, here Right when the rail is inside the corner,
				// so every top-edge line runs from larger to smaller X.
				if (firstRightRail.Position.X < m_Model.ColumnBounds.Right)
				{
					dimensionLine.End = new Vector2D(firstRightRail.Position.X, m_Model.ColumnBounds.Bottom);
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Right, m_Model.ColumnBounds.Bottom);
				}
				else
				{
					dimensionLine.Start = new Vector2D(firstRightRail.Position.X, m_Model.ColumnBounds.Bottom);
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Right, m_Model.ColumnBounds.Bottom);
				}
				dimensionLine.Distance = baseDistance;
				dimensionLines.Add(dimensionLine);
			}

			//2つ目を作成する
			if (rails.Count() > 1)
			{
				//起点にしたい鉄筋を基準に、1つ後ろの鉄筋を終点とする
				var nextRail = rails.SkipWhile(x => x != firstRightRail).Skip(1).FirstOrDefault();
				// After the descending sort, this is null when the chosen rail is the leftmost one
				// on the edge.
				if (nextRail == null) return;

				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };

				// The descending sort gives nextRail the smaller X, so it becomes End.
				dimensionLine.End = new Vector2D(nextRail.Position.X, m_Model.ColumnBounds.Bottom);
				dimensionLine.Start = new Vector2D(firstRightRail.Position.X, m_Model.ColumnBounds.Bottom);
				// The extra 200 applies when the chosen rail lies right of Right, where this line
				// spans the corner line.
				dimensionLine.Distance = baseDistance + ((firstRightRail.Position.X > m_Model.ColumnBounds.Right) ? 200 : 0);

				dimensionLines.Add(dimensionLine);
			}
		}

		/// <summary>
		/// 下辺の左端側の寸法線を作成します。
		/// </summary>
		/// <param name="dimensionLines">作成した寸法線の格納先</param>
		/// <param name="baseDistance">寸法線の基準値</param>
		protected void Create_BottomLeft(List<IDimensionLineGeometry> dimensionLines, double baseDistance = 0)
		{
			// ColumnBounds.Y serves as the bottom edge. Rails below Y + 1 with an angle within 1
			// degree of 270 count as bottom side.
			var bottomLimit = m_Model.ColumnBounds.Y + 1; //比較元から1mmの幅を持たせる

			//X座標が小さいもの（左）から処理する
			var rails = m_Arrangement.Rails.Where(n => n.Position.Y < bottomLimit && Math.Abs(n.Direction.AngleMod360 - 270) < 1).OrderBy(n => n.Position.X);

			if (rails.Count() == 0) return;

			var firstLeftRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
			if (firstLeftRail == null) firstLeftRail = rails.First();

			//最初の1つを作成する
			if (Math.Abs(firstLeftRail.Position.X - m_Model.ColumnBounds.Left) > 1)
			{
				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
				// On the bottom edge, Start is always the smaller X, the reverse of the top edge.
				// Across all eight methods, Start to End runs left to right along the bottom, up
				// the right side, right to left along the top and down the left side, taking Y to
				// grow toward ColumnBounds.Bottom.
				if (firstLeftRail.Position.X > m_Model.ColumnBounds.Left)
				{
					dimensionLine.End = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Y);
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, m_Model.ColumnBounds.Y);
				}
				else
				{
					dimensionLine.Start = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Y);
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, m_Model.ColumnBounds.Y);
				}
				dimensionLine.Distance = baseDistance;
				dimensionLines.Add(dimensionLine);
			}

			//2つ目を作成する
			if (rails.Count() > 1)
			{
				//起点にしたい鉄筋を基準に、1つ後ろの鉄筋を終点とする
				var nextRail = rails.SkipWhile(x => x != firstLeftRail).Skip(1).FirstOrDefault();
				// After the ascending sort, this is null when the chosen rail is the rightmost one
				// on the bottom edge.
				if (nextRail == null) return;

				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };

				dimensionLine.End = new Vector2D(nextRail.Position.X, m_Model.ColumnBounds.Y);
				dimensionLine.Start = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Y);
				// Mirrors the top-left case: a chosen rail left of Left puts the corner line
				// inside this one, so this Distance gets 200 more.
				dimensionLine.Distance = baseDistance + ((firstLeftRail.Position.X < m_Model.ColumnBounds.Left) ? 200 : 0);

				dimensionLines.Add(dimensionLine);
			}
		}

		/// <summary>
		/// 下辺の右端側の寸法線を作成します。
		/// </summary>
		/// <param name="dimensionLines">作成した寸法線の格納先</param>
		/// <param name="baseDistance">寸法線の基準値</param>
		protected void Create_BottomRight(List<IDimensionLineGeometry> dimensionLines, double baseDistance = 0)
		{
			// Bottom-edge test as in the bottom-left method, with the rightmost rail first.
			var bottomLimit = m_Model.ColumnBounds.Y + 1; //比較元から1mmの幅を持たせる

			//Y座標が小さいもの（下）を右端から順に処理する
			var rails = m_Arrangement.Rails.Where(n => n.Position.Y < bottomLimit && Math.Abs(n.Direction.AngleMod360 - 270) < 1).OrderByDescending(n => n.Position.X);

			if (rails.Count() == 0) return;

			var firstRightRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
			if (firstRightRail == null) firstRightRail = rails.First();

			//最初の1つを作成する
			if (Math.Abs(firstRightRail.Position.X - m_Model.ColumnBounds.Right) > 1)
			{
				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
				// A rail inside the corner has the smaller X, so it becomes Start and Right
				// becomes End.
				if (firstRightRail.Position.X < m_Model.ColumnBounds.Right)
				{
					dimensionLine.Start = new Vector2D(firstRightRail.Position.X, m_Model.ColumnBounds.Y);
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Right, m_Model.ColumnBounds.Y);
				}
				else
				{
					dimensionLine.End = new Vector2D(firstRightRail.Position.X, m_Model.ColumnBounds.Y);
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Right, m_Model.ColumnBounds.Y);
				}
				dimensionLine.Distance = baseDistance;
				dimensionLines.Add(dimensionLine);
			}

			//2つ目を作成する
			if (rails.Count() > 1)
			{
				//起点にしたい鉄筋を基準に、1つ後ろの鉄筋を終点とする
				var nextRail = rails.SkipWhile(x => x != firstRightRail).Skip(1).FirstOrDefault();
				if (nextRail == null) return;

				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };

				// nextRail lies left of the chosen rail after the descending sort, so it takes
				// Start to keep left-to-right order.
				dimensionLine.Start = new Vector2D(nextRail.Position.X, m_Model.ColumnBounds.Y);
				dimensionLine.End = new Vector2D(firstRightRail.Position.X, m_Model.ColumnBounds.Y);
				// A chosen rail right of Right makes this line cover the corner line, so this
				// Distance gets 200 more.
				dimensionLine.Distance = baseDistance + ((firstRightRail.Position.X > m_Model.ColumnBounds.Right) ? 200 : 0);

				dimensionLines.Add(dimensionLine);
			}
		}

		/// <summary>
		/// 左辺の下端側の寸法線を作成します。
		/// </summary>
		/// <param name="dimensionLines">作成した寸法線の格納先</param>
		/// <param name="baseDistance">寸法線の基準値</param>
		protected void Create_LeftBottom(List<IDimensionLineGeometry> dimensionLines, double baseDistance = 0)
		{
			// Left-edge test: rails with X below Left + 1 and an angle within 1 degree of 180. The
			// ascending Y sort puts the rail nearest the bottom corner first.
			var leftLimit = m_Model.ColumnBounds.Left + 1; //比較元から1mmの幅を持たせる

			//X座標が小さいもの（左）を下端から順に処理する
			var rails = m_Arrangement.Rails.Where(n => n.Position.X < leftLimit && Math.Abs(n.Direction.AngleMod360 - 180) < 1).OrderBy(n => n.Position.Y);

			if (rails.Count() == 0) return;

			var firstBottomRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
			if (firstBottomRail == null) firstBottomRail = rails.First();

			//最初の1つを作成する
			if (Math.Abs(firstBottomRail.Position.Y - m_Model.ColumnBounds.Y) > 1)
			{
				// This line is measured in Y from ColumnBounds.Y and drawn along X = Left. It is
				// skipped when the rail is within 1 of that corner.
				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
				// Left-side lines keep Start at the larger Y in both branches.
				if (firstBottomRail.Position.Y > m_Model.ColumnBounds.Y)
				{
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, firstBottomRail.Position.Y);
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, m_Model.ColumnBounds.Y);
				}
				else
				{
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, firstBottomRail.Position.Y);
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, m_Model.ColumnBounds.Y);
				}
				dimensionLine.Distance = baseDistance;
				dimensionLines.Add(dimensionLine);
			}

			//2つ目を作成する
			if (rails.Count() > 1)
			{
				//起点にしたい鉄筋を基準に、1つ後ろの鉄筋を終点とする
				var nextRail = rails.SkipWhile(x => x != firstBottomRail).Skip(1).FirstOrDefault();
				if (nextRail == null) return;

				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };

				// The ascending sort gives nextRail the larger Y, so it takes Start.
				dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, nextRail.Position.Y);
				dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, firstBottomRail.Position.Y);
				// A chosen rail below ColumnBounds.Y makes this line cover the corner line, so
				// this Distance gets 200 more.
				dimensionLine.Distance = baseDistance + ((firstBottomRail.Position.Y < m_Model.ColumnBounds.Y) ? 200 : 0);

				dimensionLines.Add(dimensionLine);
			}
		}

		/// <summary>
		/// 右辺の下端側の寸法線を作成します。
		/// </summary>
		/// <param name="dimensionLines">作成した寸法線の格納先</param>
		/// <param name="baseDistance">寸法線の基準値</param>
		protected void Create_RightBottom(List<IDimensionLineGeometry> dimensionLines, double baseDistance = 0)
		{
			// Right-edge test: rails with X above Right - 1 whose angle is within 1 of 0. Only
			// values from 0 up to 1 match, so an angle of 359.5 is not picked up.
			var rightLimit = m_Model.ColumnBounds.Right - 1; //比較元から1mmの幅を持たせる

			//X座標が大きいもの（右）を下端から順に処理する
			var rails = m_Arrangement.Rails.Where(n => n.Position.X > rightLimit && Math.Abs(n.Direction.AngleMod360) < 1).OrderBy(n => n.Position.Y);

			if (rails.Count() == 0) return;

			var firstBottomRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
			if (firstBottomRail == null) firstBottomRail = rails.First();

			//最初の1つを作成する
			if (Math.Abs(firstBottomRail.Position.Y - m_Model.ColumnBounds.Y) > 1)
			{
				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
				// Right-side lines keep Start at the smaller Y, the reverse of the left side.
				if (firstBottomRail.Position.Y > m_Model.ColumnBounds.Y)
				{
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Right, firstBottomRail.Position.Y);
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Right, m_Model.ColumnBounds.Y);
				}
				else
				{
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Right, firstBottomRail.Position.Y);
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Right, m_Model.ColumnBounds.Y);
				}
				dimensionLine.Distance = baseDistance;
				dimensionLines.Add(dimensionLine);
			}

			//2つ目を作成する
			if (rails.Count() > 1)
			{
				//起点にしたい鉄筋を基準に、1つ後ろの鉄筋を終点とする
				var nextRail = rails.SkipWhile(x => x != firstBottomRail).Skip(1).FirstOrDefault();
				if (nextRail == null) return;

				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };

				// nextRail lies above the chosen rail after the ascending sort, so it becomes End.
				dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Right, nextRail.Position.Y);
				dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Right, firstBottomRail.Position.Y);
				// The extra 200 applies when the chosen rail lies below ColumnBounds.Y.
				dimensionLine.Distance = baseDistance + ((firstBottomRail.Position.Y < m_Model.ColumnBounds.Y) ? 200 : 0);

				dimensionLines.Add(dimensionLine);
			}
		}

		/// <summary>
		/// 左辺の上端側の寸法線を作成します。
		/// </summary>
		/// <param name="dimensionLines">作成した寸法線の格納先</param>
		/// <param name="baseDistance">寸法線の基準値</param>
		protected void Create_LeftTop(List<IDimensionLineGeometry> dimensionLines, double baseDistance = 0)
		{
			// Left-edge test again, with the descending Y sort putting the rail nearest the top
			// corner at ColumnBounds.Bottom first.
			var leftLimit = m_Model.ColumnBounds.Left + 1; //比較元から1mmの幅を持たせる

			//X座標が小さいもの（左）を上端から順に処理する
			var rails = m_Arrangement.Rails.Where(n => n.Position.X < leftLimit && Math.Abs(n.Direction.AngleMod360 - 180) < 1).OrderByDescending(n => n.Position.Y);

			if (rails.Count() == 0) return;

			var firstTopRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
			if (firstTopRail == null) firstTopRail = rails.First();

			//最初の1つを作成する
			if (Math.Abs(firstTopRail.Position.Y - m_Model.ColumnBounds.Bottom) > 1)
			{
				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
				// Start stays at the larger Y: Bottom when the rail is inside the corner, the rail
				// when it lies above.
				if (firstTopRail.Position.Y < m_Model.ColumnBounds.Bottom)
				{
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, firstTopRail.Position.Y);
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, m_Model.ColumnBounds.Bottom);
				}
				else
				{
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, firstTopRail.Position.Y);
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, m_Model.ColumnBounds.Bottom);
				}
				dimensionLine.Distance = baseDistance;
				dimensionLines.Add(dimensionLine);
			}

			//2つ目を作成する
			if (rails.Count() > 1)
			{
				//起点にしたい鉄筋を基準に、1つ後ろの鉄筋を終点とする
				var nextRail = rails.SkipWhile(x => x != firstTopRail).Skip(1).FirstOrDefault();
				if (nextRail == null) return;

				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };

				// nextRail lies below the chosen rail after the descending sort, so it takes End.
				dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, nextRail.Position.Y);
				dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, firstTopRail.Position.Y);
				// A chosen rail above ColumnBounds.Bottom makes this line cover the corner line,
				// so this Distance gets 200 more.
				dimensionLine.Distance = baseDistance + ((firstTopRail.Position.Y > m_Model.ColumnBounds.Bottom) ? 200 : 0);

				dimensionLines.Add(dimensionLine);
			}
		}

		/// <summary>
		/// 右辺の上端側の寸法線を作成します。
		/// </summary>
		/// <param name="dimensionLines">作成した寸法線の格納先</param>
		/// <param name="baseDistance">寸法線の基準値</param>
		protected void Create_RightTop(List<IDimensionLineGeometry> dimensionLines, double baseDistance = 0)
		{
			// Right-edge test as in the right-bottom method, with the topmost rail first.
			var rightLimit = m_Model.ColumnBounds.Right - 1; //比較元から1mmの幅を持たせる

			//X座標が大きいもの（右）を上端から順に処理する
			var rails = m_Arrangement.Rails.Where(n => n.Position.X > rightLimit && Math.Abs(n.Direction.AngleMod360) < 1).OrderByDescending(n => n.Position.Y);

			if (rails.Count() == 0) return;

			var firstTopRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
			if (firstTopRail == null) firstTopRail = rails.First();

			//最初の1つを作成する
			if (Math.Abs(firstTopRail.Position.Y - m_Model.ColumnBounds.Bottom) > 1)
			{
				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
				// Start stays at the smaller Y: the rail when it is inside the corner, Bottom when
				// the rail lies above.
				if (firstTopRail.Position.Y < m_Model.ColumnBounds.Bottom)
				{
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Right, firstTopRail.Position.Y);
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Right, m_Model.ColumnBounds.Bottom);
				}
				else
				{
					dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Right, firstTopRail.Position.Y);
					dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Right, m_Model.ColumnBounds.Bottom);
				}
				dimensionLine.Distance = baseDistance;
				dimensionLines.Add(dimensionLine);
			}

			//2つ目を作成する
			if (rails.Count() > 1)
			{
				//起点にしたい鉄筋を基準に、1つ後ろの鉄筋を終点とする
				var nextRail = rails.SkipWhile(x => x != firstTopRail).Skip(1).FirstOrDefault();
				if (nextRail == null) return;

				var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };

				// nextRail lies below the chosen rail, so it takes Start to keep bottom-to-top
				// order on the right side.
				dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Right, nextRail.Position.Y);
				dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Right, firstTopRail.Position.Y);
				// A chosen rail above ColumnBounds.Bottom makes this line cover the corner line,
				// so this Distance gets 200 more.
				dimensionLine.Distance = baseDistance + ((firstTopRail.Position.Y > m_Model.ColumnBounds.Bottom) ? 200 : 0);

				dimensionLines.Add(dimensionLine);
			}
		}
	}
}
