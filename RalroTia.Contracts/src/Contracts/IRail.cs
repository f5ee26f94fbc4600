/*
 * Describes one rail as a positioned, directed element that also supplies XML data values. It adds
 * anchor positions in global and local coordinates, the anchor diameter and height, and start and
 * end points. Length and both overhangs are read-only, and construction code, system reference and
 * marking are settable strings.
 */
using SellaVia.Data;
using SellaVia.Math;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IRail: IPositionAndDirection, IComparable<IPositionAndDirection>,IDataXMLValues
    {
        #region Properties



        double StartDistanceFromPosition { get; set; }
        double AnchorDiameter { get; set; }

        /// <summary>
        /// The Editor attribute makes a property grid open the standard collection editor for this
        /// anchor list.
        /// </summary>
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        IList<Vector2D> AnchorPositions { get; }

        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        IList<Vector2D> AnchorPositionsLocal { get; }
        double Length { get; }
        double Overhang_A { get; }
        double Overhang_C { get; }
        Vector2D StartPoint { get; set; }
        Vector2D EndPoint { get; set; }
        double AnchorHeight { get; set; }
        string ConstructionCode {get; set; }

        

        #endregion

        #region Methods



        void Modify(Vector2D position, Vector2D direction);

        string SystemReference { get; set; }
        string Marking { get; set; }
        #endregion
    }
}
