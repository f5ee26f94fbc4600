using RalroTia.Contracts;
using System.Collections.ObjectModel;

namespace RalroTia.MergedPrinting.Model
{

    /// <summary>
    /// What the merged-print wizard collects: the positions ticked in its tree. The wizard's tree
    /// nodes get the one instance from the service provider, add and remove positions in it and
    /// follow its changes.
    /// </summary>
    public class DialogModel
    {

        private readonly ObservableCollection<IPosition> m_positions = new ObservableCollection<IPosition>();

        /// <summary>
        /// The ticked positions, each once, in the order they were ticked.
        /// </summary>
        public ObservableCollection<IPosition> Positions
        {
            get { return m_positions; }
        }

    }

}
