using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Calculation.EC2
{
    /// <summary>
    /// Strategies providing possible arrangements for a top loaded internal column (e.g. cruciform single)
    /// Arrangements are based on the model described in EC2 supplement
    /// constructing the arrangements obeys to rules of RalroTia system
    /// </summary>
    internal abstract class ArrangementStrategy_OneOfMany_Base
    {
        protected ArrangementStrategy_Model m_model;

        public List<IArrangementVariant> ArrangementVariants { get; } = new List<IArrangementVariant>();
        public EArrangementType ArrangementType { get; protected set; }
        public ArrangementStrategy_Base MostEconomicalArrangementStrategy;
        /// <summary>
        /// None stands for success. Derived strategies set this when no variant works.
        /// </summary>
        public EErrorID ErrorID = EErrorID.None;



        public ArrangementStrategy_OneOfMany_Base(ArrangementStrategy_Model model, EArrangementType arrangementType)
        {
            m_model = model;
            ArrangementType = arrangementType;
        }

        public abstract void Run();

    }
}
