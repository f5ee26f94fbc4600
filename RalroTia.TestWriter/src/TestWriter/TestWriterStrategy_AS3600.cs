/*
 * Generates the text of a test for one position as C# source lines, building them up in the shared
 * sb buffer from m_position values. CreateTest calls the section writers in a fixed order, with
 * the input sections inside the "Eingabe" region and calculation and results after it. It then
 * returns the buffer as a string. Loads is overridden so that the lines it emits depend on the
 * load increase factor mode.
 */
using SellaVia.Measurement;
using SellaVia.TestWriter.Contracts;
using RalroTia.Contracts;
using System;

namespace RalroTia.TestWriter
{
    internal class TestWriterStrategy_AS3600 : TestWriterStrategy_Base
    {
        public TestWriterStrategy_AS3600(IServiceProvider container)
            : base(container)
        { }

        /// <summary>
        /// The header name is the design code plus "_Test". The returned text is whatever the
        /// section writers appended to sb before it is read.
        /// </summary>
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

        protected override void Loads()
        {
            sb.AppendLine("//Lasten und Lasterhöhung");

            // Formatting the enum with {0} writes its member name, so Calculated yields
            // "ELoadIncreaseFactor.Calculated;" as a valid enum reference.
            sb.AppendLine(string.Format("position.Loading.LoadIncreaseFactorInput = " +
                "ELoadIncreaseFactor.{0};",
                m_position.Loading.LoadIncreaseFactorInput));

            // Only the calculated mode emits the two moments; the input and default modes
            // write nothing extra here.
            switch (m_position.Loading.LoadIncreaseFactorInput)
            {
                case ELoadIncreaseFactor.Input:
                    break;
                case ELoadIncreaseFactor.Calculated:
                    sb.AppendLine(string.Format("position.Loading.MomentHorizontal" +
                        "[PointMoment.kNm] = {0};",
                        m_position.Loading.MomentHorizontal[PointMoment.kNm]));

                    sb.AppendLine(string.Format("position.Loading.MomentVertical" +
                        "[PointMoment.kNm] = {0};",
                        m_position.Loading.MomentVertical[PointMoment.kNm]));
                    break;
                case ELoadIncreaseFactor.Default:
                    break;
            }
            sb.AppendLine(string.Format("position.Loading.LoadIncreaseFactor = {0};",
                m_position.Loading.LoadIncreaseFactor));

            sb.AppendLine(string.Format("position.Loading.ShearLoad" +
                "[Pointload.kN] = {0};",
                m_position.Loading.ShearLoad[Pointload.kN]));

            // bool.ToString gives "True" or "False", and lowercasing turns it into the C# literal
            // true or false.
            sb.AppendLine("position.Loading.ApplyMinimumMoments = " + 
                m_position.Loading.ApplyMinimumMoments.ToString().ToLower() + ";");
            sb.AppendLine();
        }
    }
}
