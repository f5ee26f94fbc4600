/*
 * Models a rail as a PositionAndDirection with a row of anchors laid out along its direction, plus
 * start and end points, overhangs and a construction code. The constructors derive everything from
 * a list of distances: the first entry is the gap from Position to the rail start, and the rest
 * are spacings counted from that start. Modify moves and turns the stored geometry, Update
 * recomputes length and code from the anchors, and GetXMLValues and SetXMLValues carry the fields
 * to and from XML.
 */
using SellaVia;
using SellaVia.Data;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Xml;

namespace RalroTia.Arrangement
{
    class Rail : PositionAndDirection, IRail, IDataXMLValues
    {
        /// <summary>
        /// Anchor points in world coordinates; AnchorPositionsLocal holds the same points as
        /// offsets from Position.
        /// </summary>
        public IList<Vector2D> AnchorPositions { get; } = new List<Vector2D>();

        public IList<Vector2D> AnchorPositionsLocal { get; } = new List<Vector2D>();

        public string SystemReference { get; set; } = string.Empty;

        public string Marking { get; set; } = string.Empty;

        internal Rail() { }

        Rail(Vector2D position, double directionDegree) : base(position, directionDegree) { }

        public Rail(IPositionAndDirection positionAndDirection, IList<double> railAnchorDistances) : base(positionAndDirection, positionAndDirection.IsTypeOf)
        {
            Create(positionAndDirection, railAnchorDistances, 0);
        }

        /// <summary>
        /// Lines the first anchor up with the neighbouring rails. va and vb are the first-anchor
        /// points of the previous and next rails at d = distances[0] + distances[1], and vx is
        /// where the line va–vb crosses this rail's axis. The start is then shifted by the signed
        /// gap between vx and this rail's own first-anchor point vc, negative when vx is nearer
        /// Position. For example, d = 80 and vx 100 from Position give dd = 20.
        /// </summary>
        public Rail(IPositionAndDirection positionAndDirection, IList<double> railAnchorDistances, IPositionAndDirection preMailRailPosition, IPositionAndDirection postMailRailPosition) : base(positionAndDirection, positionAndDirection.IsTypeOf)
        {
            var d = railAnchorDistances[0] + railAnchorDistances[1];

            var va = new Vector2D(d, 0);
            va.Rotate(preMailRailPosition.Direction.Angle);
            va += preMailRailPosition.Position;

            var vb = new Vector2D(d, 0);
            vb.Rotate(postMailRailPosition.Direction.Angle);
            vb += postMailRailPosition.Position;

            var vc = new Vector2D(d, 0);
            vc.Rotate(positionAndDirection.Direction.Angle);
            vc += positionAndDirection.Position;

            var vx = VectorGeo.IntersectionLineLine(va, vb, vc, positionAndDirection.Position);
            var dd = (vx - vc).Length;
            if ((positionAndDirection.Position - vc).Length > (positionAndDirection.Position - vx).Length)
            {
                dd = -dd;
            }

            Create(positionAndDirection, railAnchorDistances, dd);
        }

        private void Create(IPositionAndDirection positionAndDirection, IList<double> railAnchorDistances, double deltaStartDistanceFromPosition)
        {
            // Requires at least two distances. The start distance is clamped at 0, so a negative
            // shift cannot put the start behind Position.
            this.StartDistanceFromPosition = Math.Max(0, railAnchorDistances[0] + deltaStartDistanceFromPosition);

            var d = this.StartDistanceFromPosition;
            // Anchors accumulate from the start: distances [50, 30, 100, 100] put anchors at 80,
            // 180 and 280 along Direction, one fewer anchor than there are distances.
            for (int index = 1; index < railAnchorDistances.Count; index++)
            {
                d += railAnchorDistances[index];

                var p = new Vector2D(d, 0);
                p.Rotate(positionAndDirection.Direction.Angle);
                AnchorPositionsLocal.Add(p);
                AnchorPositions.Add(positionAndDirection.Position + p);
            }

            // Sum minus the start gap plus one more overhang: 280 - 50 + 30 = 260, so the rail
            // runs from 50 to 310, reaching 30 beyond the first and last anchors. Both overhangs
            // take distances[1].
            this.Length = railAnchorDistances.Sum() - railAnchorDistances[0] + railAnchorDistances[1];
            this.Overhang_A = railAnchorDistances[1];
            this.Overhang_C = railAnchorDistances[1];

            // A start within 1E-3 of Position is placed at Position itself.
            if (this.StartDistanceFromPosition < 1E-3)
            {
                this.StartPoint = new Vector2D(positionAndDirection.Position);
            }
            else
            {
                var p = new Vector2D(StartDistanceFromPosition, 0);
                p.Rotate(positionAndDirection.Direction.Angle);
                this.StartPoint = positionAndDirection.Position + p;
            }

            var v = new Vector2D(this.Length, 0);
            v.Rotate(positionAndDirection.Direction.Angle);
            this.EndPoint = this.StartPoint + v;
        }


        #region IRail

        public double StartDistanceFromPosition { get; set; }

        public double AnchorDiameter { get; set; }


        public double Length { get; private set; }

        public Vector2D StartPoint { get; set; }
        public Vector2D EndPoint { get; set; }

        public double AnchorHeight { get; set; }

        public string ConstructionCode { get; set; }

        public double Overhang_A
        {
            get; private set;
        }
        public double Overhang_C
        {
            get; private set;
        }


        public void Update()
        {
            // Needs at least two anchors. Length becomes the span from the first to the last
            // anchor plus both overhangs. anchorCount holds the vector between the first two
            // anchors, and its length enters the code.
            var anchorCount = AnchorPositions[1] - AnchorPositions[0];
            this.Length = (AnchorPositions[AnchorPositions.Count - 1] - AnchorPositions[0]).Length + this.Overhang_A + this.Overhang_C;
            // Fields in order are diameter, number of anchors, height, length, Overhang_A, spacing
            // of the first two anchors and Overhang_A. Numbers are rounded to whole units, so a
            // length of 259.6 prints as 260.
            this.ConstructionCode = string.Format("{0:0}-{1}-{2:0}-{3:0}/{4:0}/{5:0}/{6:0}", AnchorDiameter, AnchorPositions.Count, AnchorHeight, Length, Overhang_A, anchorCount.Length, Overhang_A);
        }

        public void Modify(Vector2D position, Vector2D direction)
        {
            Matrix m = Matrix.Identity;

            // Local offsets only need the turn: the difference between the new and current
            // direction angles, in degrees as WPF Matrix expects.
            m.Rotate(direction.Angle- this.Direction.Angle);
            foreach (var item in this.AnchorPositionsLocal)
            {
                SellaVia.Math.Extensions.TransformVector2D(m, item);
            }

            m = Matrix.Identity;
            // World points are turned about the current Position and then moved by the shift from
            // Position to the new position, since WPF Matrix appends each operation after the
            // previous one.
            m.RotateAt(direction.Angle - this.Direction.Angle, this.Position.X, this.Position.Y);
            m.Translate(position.X-this.Position.X, position.Y - this.Position.Y);
            foreach (var item in this.AnchorPositions)
            {
                SellaVia.Math.Extensions.TransformVector2D(m, item);
            }
            SellaVia.Math.Extensions.TransformVector2D(m, StartPoint);
            SellaVia.Math.Extensions.TransformVector2D(m, EndPoint);
        }
        #endregion

        #region Data

        /// <summary>
        /// データ値の文字列取得
        /// </summary>
        /// <returns>文字列</returns>
        public string GetXMLValues()
        {
            StringBuilder value = new StringBuilder();

            // Numbers are written with at most two decimals, so 12.345 is stored as 12.35 and
            // reloading does not reproduce the exact geometry. AnchorPositionsLocal and Marking
            // are not written.
            value.AppendLine(@"<Rail>");

            value.AppendLine(XML.ValueString(@"Position", @"x", this.Position.X.ToString(@"0.##"), @"y", this.Position.Y.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"Direction", @"x", this.Direction.X.ToString(@"0.##"), @"y", this.Direction.Y.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"IsTypeOf", IsTypeOf.ToString()));
            value.AppendLine(XML.ValueString(@"SubCategory", SubCategory.ToString()));
            value.AppendLine(XML.ValueString(@"StartDistanceFromPosition", StartDistanceFromPosition.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"AnchorDiameter", AnchorDiameter.ToString(@"0.##")));

            value.AppendLine(@"<AnchorPositions>");
            for (int index = 0; index < this.AnchorPositions.Count; index++)
            {
                value.AppendLine(XML.ValueString(@"AnchorPosition", @"x", this.AnchorPositions[index].X.ToString(@"0.##"), @"y", this.AnchorPositions[index].Y.ToString(@"0.##")));
            }
            value.AppendLine(@"</AnchorPositions>");

            value.AppendLine(XML.ValueString(@"Length", Length.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"StartPoint", @"x", this.StartPoint.X.ToString(@"0.##"), @"y", this.StartPoint.Y.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"EndPoint", @"x", this.EndPoint.X.ToString(@"0.##"), @"y", this.EndPoint.Y.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"AnchorHeight", AnchorHeight.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"ConstructionCode", ConstructionCode));
            value.AppendLine(XML.ValueString(@"Overhang_A", Overhang_A.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"Overhang_C", Overhang_C.ToString(@"0.##")));
            value.AppendLine(XML.ValueString(@"SystemReference", SystemReference));

            value.AppendLine(@"</Rail>");

            return value.ToString();
        }

        /// <summary>
        /// データ値に文字列を設定
        /// </summary>
        /// <param name="xmlNode">読み込んだ値</param>
        public void SetXMLValues(XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                return;
            }

            // Meant for a fresh Rail, because the anchor lists are appended to and not cleared.
            this.Position = new Vector2D(XML.GetAttributes(xmlNode.SelectSingleNode("Position"), "x", 0.0), XML.GetAttributes(xmlNode.SelectSingleNode("Position"), "y", 0.0));
            this.Direction = new UnitVector2D(XML.GetAttributes(xmlNode.SelectSingleNode("Direction"), "x", 0.0), XML.GetAttributes(xmlNode.SelectSingleNode("Direction"), "y", 0.0));
            IsTypeOf = XML.ParseEnum(xmlNode.SelectSingleNode("IsTypeOf"), "value", EPositionAndDirection.MainRail);
            SubCategory = XML.GetAttributes(xmlNode.SelectSingleNode("SubCategory"), "value", 0);
            StartDistanceFromPosition = XML.GetAttributes(xmlNode.SelectSingleNode("StartDistanceFromPosition"), "value", 0.0);
            AnchorDiameter = XML.GetAttributes(xmlNode.SelectSingleNode("AnchorDiameter"), "value", 0.0);
            foreach (XmlNode anchorPositionNode in xmlNode.SelectSingleNode("AnchorPositions").ChildNodes)
            {
                this.AnchorPositions.Add(new Vector2D(XML.GetAttributes(anchorPositionNode, "x", 0.0), XML.GetAttributes(anchorPositionNode, "y", 0.0)));
            }
            Length = XML.GetAttributes(xmlNode.SelectSingleNode("Length"), "value", 0.0);
            this.StartPoint = new Vector2D(XML.GetAttributes(xmlNode.SelectSingleNode("StartPoint"), "x", 0.0), XML.GetAttributes(xmlNode.SelectSingleNode("StartPoint"), "y", 0.0));
            this.EndPoint = new Vector2D(XML.GetAttributes(xmlNode.SelectSingleNode("EndPoint"), "x", 0.0), XML.GetAttributes(xmlNode.SelectSingleNode("EndPoint"), "y", 0.0));
            AnchorHeight = XML.GetAttributes(xmlNode.SelectSingleNode("AnchorHeight"), "value", 0.0);
            ConstructionCode = XML.GetAttributes(xmlNode.SelectSingleNode("ConstructionCode"), "value", string.Empty);
            Overhang_A = XML.GetAttributes(xmlNode.SelectSingleNode("Overhang_A"), "value", 0.0);
            Overhang_C = XML.GetAttributes(xmlNode.SelectSingleNode("Overhang_C"), "value", 0.0);
            SystemReference = XML.GetAttributes(xmlNode.SelectSingleNode("SystemReference"), "value", string.Empty);

            // Local offsets are rebuilt from the loaded world anchors and Position, matching how
            // Create derives them.
            foreach (var item in this.AnchorPositions)
            {
                this.AnchorPositionsLocal.Add(item - this.Position);
            }
        }


        #endregion
    }
}
