/*
 * Builds a test's source text in sb from m_position by calling the inherited section writers in a
 * fixed order: inputs inside the "Eingabe" region, then calculation and results. It then returns
 * the text.
 */
using SellaVia.TestWriter.Contracts;
using System;

namespace RalroTia.TestWriter
{
    internal class TestWriterStrategy_EC2 : TestWriterStrategy_Base
    {
        public TestWriterStrategy_EC2(IServiceProvider container)
            : base(container)
        { }

        protected override string CreateTest()
        {
            Header(string.Format("{0}_Test", m_position.DesignCode));
            StartRegion("Eingabe");
            Column();
            Slab();
            Reinforcement();
            Loads();
            Openings();
            RalrotiaOptions();
            EndRegion(true);
            Calculation();
            Results();
            Close();
            return sb.ToString();
        }
    }
}
