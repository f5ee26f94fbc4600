/*
 * Builds the two tables of a printed parts list from the given positions, all inside the
 * constructor. Each position gets a display name from its structure parents. Each of its rails
 * becomes a single-position row, and rails sharing a SystemReference are merged by raising Count.
 * The rows of one position are gathered in a reused scratch list, then appended to the main list.
 * Last, rows are grouped by Description into sum rows.
 */
using System.Collections.Generic;
using RalroTia.Contracts;
using RalroTia.Services;
using SellaVia.Common.Log;
using SellaVia.Common.Resource;
using System;
using SellaVia.Data;

namespace RalroTia.PartsList.PartsList
{
	/// <summary>
    /// Partslist of the printed partslist.
	/// </summary>
    class PartsList : IPartsLists
    {

        private List<IPosition> positionList;

        private List<IPartsListSinglePositions> partsListSinglePositionsList = new List<IPartsListSinglePositions>();

        private List<IPartsListSumOfPositions> partsListSumOfPositionsList = new List<IPartsListSumOfPositions>();

        /// <summary>
        /// This is the scratch list for the position being added. AddPosition clears it first, so
        /// rows of an earlier position are never merged or added again.
        /// </summary>
        private List<IPartsListSinglePositions> currentPositionPartsListSinglePositions = new List<IPartsListSinglePositions>();


        public List<IPartsListSinglePositions> PartsListSinglePositionsList
        {
            get { return partsListSinglePositionsList; }
        }

        public List<IPartsListSumOfPositions> PartsListSumOfPositionsList
        {
            get { return partsListSumOfPositionsList; }
        }

        /// <summary>
        /// The sum table reflects only the positions added before CreateSumOfPositions runs at the
        /// end of construction.
        /// </summary>
        public PartsList(List<IPosition> positions)
        {
            positionList = positions;

            CreateElementList();
        }


        private void CreateElementList()
        {
            foreach (var item in positionList)
            {
                var position = item;

                if (position != null)
                {
                    var result = position.Results?.Arrangement?.Rails;
                }

                string posString = GetPostionName(item);

                AddPosition(posString, position);
            }

            CreateSumOfPositions();
        }


        /// <summary>
        /// Example: position "P" under component "C", under "B", under a component with empty Text,
        /// gives "B.C - P". With no parent, or a parent with empty Text, the name is just "P".
        /// </summary>
        private string GetPostionName(IPosition position)
        {
            string temp = "";

            StructurePosition pos = position as StructurePosition;

            if (pos.Parent == null || (pos.Parent as StructureComponent).Text == "")
            {
                temp = pos.Text;
            }
            else
            {
                temp = string.Format("{0} - {1}", GetParentName(pos.Parent), pos.Text);
            }

            return temp;
        }


        /// <summary>
        /// Walks up recursively, putting each ancestor's Text in front with a dot. It stops at an
        /// ancestor whose Text is empty, which is left out.
        /// </summary>
        private string GetParentName(StructureComponent parent)
        {
            string temp = "";

            temp = parent.Text;

            if (parent.Parent.Text != "")
            {
                temp = string.Format("{0}.{1}", GetParentName(parent.Parent), temp);
            }

            return temp;
        }


        public void AddPosition(string positionName, IPosition pos)
        {
            IList<IRail> rails = pos?.Results?.Arrangement?.Rails;

            // Example: "Root\\A\\B\\P" splits into four parts. Parts 1 and 2 join as "A.B", then "
            // - P" is added, so the first part is dropped. "X\\P" gives "P", and a name without
            // backslashes passes through unchanged.
            var posAdd = positionName.Split('\\');
            positionName = string.Empty;

            for (int i = 1; i <= posAdd.Length - 2; i++)
            {
                positionName += posAdd[i];

                if (i < posAdd.Length - 2)
                {
                    positionName += ".";
                }
            }

            if (posAdd.Length > 2)
            {
                positionName += string.Format(" - {0}", posAdd[posAdd.Length - 1]);
            }
            else
            {
                positionName = posAdd[posAdd.Length - 1];
            }

            currentPositionPartsListSinglePositions.Clear();

            // A position without rails adds no rows, but it has still cleared the scratch list.
            if (rails == null)
            {
                return;
            }

            // Schienenbewehrung
            for (int i = 0; i <= rails.Count - 1; i++)
            {
                AddStudRailElement(pos, positionName, pos.Column.ColumnCount, rails[i]);
            }

            // Rows are appended only after all rails are processed, which keeps the numbering from
            // AddStudRailElement contiguous.
            for (int i = 0; i <= currentPositionPartsListSinglePositions.Count - 1; i++)
            {
                this.partsListSinglePositionsList.Add(currentPositionPartsListSinglePositions[i]);
            }
        }


        private void AddStudRailElement(IPosition position, string positionName, int positionCount, IRail element)
        {
            // Überprüfung ob Eintrag für Element schon einmal vorhanden ist
            for (int i = 0; i <= currentPositionPartsListSinglePositions.Count - 1; i++)
            {
                // A rail whose SystemReference matches a row of the same position only raises that
                // row's Count. Matches across positions are left to CreateSumOfPositions.
                if (currentPositionPartsListSinglePositions[i].Description == element.SystemReference)
                {
                    // Wenn ja,  Stückzahl erhöhen
                    ((PartsListSinglePositions)currentPositionPartsListSinglePositions[i]).Count++;
                    return;
                }
            }

            List<EPartslistFootnotes> footnotes = CreatePartsListFootnotes(position, element);

            // Numbers continue across positions: with three rows already added and one in the
            // scratch list, the new row gets No 5.
            currentPositionPartsListSinglePositions.Add(new PartsListSinglePositions((this.partsListSinglePositionsList.Count + currentPositionPartsListSinglePositions.Count) + 1, positionName, positionCount, element.SystemReference, footnotes));
        }

        public void CreateSumOfPositions()
        {
            for (int i = 0; i <= this.partsListSinglePositionsList.Count - 1; i++)
            {
                bool assignNewListElement = true;

                for (int j = 0; j <= this.partsListSumOfPositionsList.Count - 1; j++)
                {
                    // Rows group by Description whatever their position. Example: Count 2 ×
                    // PositionCount 3 plus Count 1 × PositionCount 4 gives a total of 10.
                    if (this.partsListSumOfPositionsList[j].Equals(this.partsListSinglePositionsList[i]))
                    {
                        ((PartsListSumOfPositions)partsListSumOfPositionsList[j]).Add(this.partsListSinglePositionsList[i]);
                        assignNewListElement = false;
                        break;
                    }
                }

                if (assignNewListElement)
                {
                    // A new sum row is numbered in order of first appearance and takes that row's
                    // footnotes.
                    this.partsListSumOfPositionsList.Add(new PartsListSumOfPositions((this.partsListSumOfPositionsList.Count) + 1, this.partsListSinglePositionsList[i]));
                }
            }
        }


        private List<EPartslistFootnotes> CreatePartsListFootnotes(IPosition position, IRail rail)
        {
            List<EPartslistFootnotes> footnotes = new List<EPartslistFootnotes>();

            // Footnotes apply only to the United Kingdom with the EC2 design code.
            if (position.Region == ERegion.UnitedKingdom && position.DesignCode == EDesignCode.EC2UK)
            {
                if (rail != null)
                {
                    double limit = 0.01;

                    // The diameter must match 10, 12, 16, 20 or 25 within 0.01, and the height
                    // must exceed its limit. Diameter 16.0 with height 1131 adds the footnote;
                    // height 1130 does not. Other diameters never add it.
                    if ((Math.Abs(rail.AnchorDiameter - 10.0) < limit && rail.AnchorHeight > 1150.001)
                        || (Math.Abs(rail.AnchorDiameter - 12.0) < limit && rail.AnchorHeight > 1145.001)
                        || (Math.Abs(rail.AnchorDiameter - 16.0) < limit && rail.AnchorHeight > 1130.001)
                        || (Math.Abs(rail.AnchorDiameter - 20.0) < limit && rail.AnchorHeight > 1100.001)
                        || (Math.Abs(rail.AnchorDiameter - 25.0) < limit && rail.AnchorHeight > 1095.001)
                        )
                    {
                        footnotes.Add(EPartslistFootnotes.The_required_stud_length_cannot_be_manufactured_by_Meldator_within_the_UK);
                    }
                }
            }

            return footnotes;
        }
    }
}
