/*
 * Declares contracts for merged printing and DXF output, and for a parts list held as two tables:
 * one with a row per position and one with a row per summed description. The manager exposes these
 * lists and can show or print them.
 */
using SellaVia.Common;
using RalroTia.Contracts;
using RalroTia.Printing;
using System.Collections.Generic;

namespace RalroTia.Services
{
    public interface IMergePrintingHelper : IBasicPrintingHook
    {
        ISellaViaObjects Object { get; }

        IPosition Position { get; set; }

        /// <summary>
        /// Reports whether the current Position still has more pages to print.
        /// </summary>
        bool HasMorePagesForPosition { get; }
    }

    public interface IMergedPrintingService
    {
        void Show();
    }

    public interface IMergedDXFService
    {
        void Show();
    }


    public interface IPartsListManager : IService
    {
        IPartsLists PartsListy { get; }

        void Show(object parameter);

        void Print();
    }

    public interface IPartsLists
    {
        List<IPartsListSinglePositions> PartsListSinglePositionsList { get; }

        List<IPartsListSumOfPositions> PartsListSumOfPositionsList { get; }
    }

    public interface IPartsListSinglePositions
    {
        int No { get; }

        string Position { get; }

        int PositionCount { get; }

        int CombinationsPerPosition { get; }

        string Description { get; }

        int CombinationsPerPositionTotal { get; }

        /// <summary>
        /// Each row can carry several footnotes, given as EPartslistFootnotes values.
        /// </summary>
        List<EPartslistFootnotes> Footnotes { get; }
    }

    public interface IPartsListSumOfPositions
    {
        int No { get; }

        string Description { get; }

        int CombinationsSumTotal { get; }

        List<EPartslistFootnotes> Footnotes { get; }
    }
}
