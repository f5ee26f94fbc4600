/*
 * Serves as the base tree node, holding a children collection plus expansion and selection flags
 * with change notification. The node listens to its own PropertyChanged so derived classes can
 * react through the virtual OnPropertyChanged and OnSelectedChanged. A property change is
 * recognised by comparing the event args by reference with static cached instances, so this only
 * works when setters raise exactly those instances.
 */
using FentaVan.Windows.ViewModels;
using FentaVan.Extensions;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace RalroTia.Windows.ViewModels
{
    public class TreeItemViewModel : AbstractControlViewModel
    {

        private ObservableCollection<TreeItemViewModel> m_children;
        private bool m_isSelected;
        /// <summary>
        /// Nodes start expanded.
        /// </summary>
        private bool m_isExpanded = true;

        public TreeItemViewModel() : base()
        {
            Children = new ObservableCollection<TreeItemViewModel>();
            // The handler is attached in the base constructor, so property changes made later in
            // derived constructors, such as setting Icon, already pass through the overridden
            // OnPropertyChanged.
            PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
        }

        public ObservableCollection<TreeItemViewModel> Children
        {
            get { return m_children; }
            set
            {
                if (!ReferenceEquals(m_children, value))
                {
                    m_children = value;
                    firePropertyChangedEvent(m_childrenArgs);
                }
            }
        }

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set
            {
                if (!Equals(m_isExpanded, value))
                {
                    m_isExpanded = value;
                    firePropertyChangedEvent(m_isExpandedArgs);
                }
            }
        }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                // Only a real change raises, so OnSelectedChanged runs once per selection toggle.
                if (!Equals(m_isSelected, value))
                {
                    m_isSelected = value;
                    firePropertyChangedEvent(m_isSelectedArgs);
                }
            }
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ReferenceEquals(e, m_isSelectedArgs))
            {
                OnSelectedChanged();
            }
        }

        /// <summary>
        /// This is an empty hook; component and position nodes override it to swap in the selected
        /// or unselected icon.
        /// </summary>
        protected virtual void OnSelectedChanged()
        {
        }

        private static readonly PropertyChangedEventArgs m_childrenArgs = EventExtensions.CreatePropertyChangedArgs<TreeItemViewModel>(o => o.Children);

        private static readonly PropertyChangedEventArgs m_isExpandedArgs = EventExtensions.CreatePropertyChangedArgs<TreeItemViewModel>(o => o.IsExpanded);

        private static readonly PropertyChangedEventArgs m_isSelectedArgs = EventExtensions.CreatePropertyChangedArgs<TreeItemViewModel>(o => o.IsSelected);

    }

}
