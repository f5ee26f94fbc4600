using System.Collections.Generic;
using RalroTia.Services;
using RalroTia.Contracts;

namespace RalroTia.PartsList.PartsList
{
	// Stückliste > einzelne Positionsnummern
	/// <summary>
	/// used for the parts list
	/// </summary>
	public class PartsListSinglePositions : IPartsListSinglePositions
	{
		//Unterpunkt der Partlist, muss in der PartList Klasse verwaltet werden.
		//einzelne PartsList eintrag mit allen wichtigen Daten.

		private int _CombinationsPerPosition;
		private string _Description;
		private int _No;
		private string _Position;
		private int _PositionCount;

		public int CombinationsPerPosition
		{
			get { return _CombinationsPerPosition; }
		}
		/// <summary>
		/// Count per position times number of positions, for example 3 rails at a position count of
		/// 4 gives 12.
		/// </summary>
		public int CombinationsPerPositionTotal
		{
			get { return _CombinationsPerPosition * PositionCount; }
		}
		public string Description
		{
			get { return _Description; }
		}
		public int No
		{
			get { return _No; }
		}
		public string Position
		{
			get { return _Position; }
		}
		public int PositionCount
		{
			get { return _PositionCount; }
		}
		/// <summary>
		/// Another name for CombinationsPerPosition; the parts list raises it once for each
		/// duplicate rail.
		/// </summary>
		public int Count
		{
			get { return _CombinationsPerPosition; }
			set { _CombinationsPerPosition = value; }
		}

		public List<EPartslistFootnotes> Footnotes { get; set; }

		/// <summary>
		/// Constructor of the class PartListSinglePositions
		/// </summary>
		public PartsListSinglePositions(int no, string position, int positionCount, string description, List<EPartslistFootnotes> footnotes)
		{
			this._No = no;
			this._Position = position;
			// Each row starts at one rail, and each further matching rail adds one through Count.
			this._CombinationsPerPosition = 1;
			this._Description = description;
			this._PositionCount = positionCount;
			this.Footnotes = footnotes;
		}
	}
}
