/*
 * Represents a structure component as a tri-state checkbox node in the position tree. Its
 * constructor recursively builds child nodes for sub-components and positions, totalling the
 * positions beneath it. Each node subscribes to the shared DialogModel.Positions list and recounts
 * its checked descendant positions whenever that list changes. Setting true or false pushes the
 * value to every direct child; position children then add or remove themselves in the shared list,
 * and the resulting collection changes make every node recount. A partial state (null) is never
 * pushed down.
 */
using FentaVan.Extensions;
using SellaVia.Data;
using RalroTia.Contracts;
using RalroTia.MergedPrinting.Model;
using RalroTia.Resources;
using RalroTia.Windows.Providers;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Windows.ViewModels
{

    internal class ComponentTreeItemViewModel : TreeItemViewModel
    {

        private readonly StructureComponent m_component;
        private readonly IServiceProvider m_serviceProvider;
        private bool? m_isChecked;
        private string m_name;
        private ImageSource m_icon;

        public ComponentTreeItemViewModel(StructureComponent component, IServiceProvider serviceProvider) : base()
        {
            m_component = component.ThrowIfNull(nameof(component));
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));
            // This must run before the recount at the end of the constructor, which compares
            // against PositionCount and walks Children.
            RefreshLeafs();
            if (component.Parent == null)
            {
                // The root component has no parent and is labelled with a resource string instead
                // of its own text.
                Name = TreeViewResource.Positions;
            }
            else
            {
                Name = Component.Text;
            }
            Icon = ImageSourceProvider.GetImageSource(this);
            var dialogModel = m_serviceProvider.GetService<DialogModel>();
            // Child nodes were already built and subscribed inside RefreshLeafs, so their handlers
            // are added to the shared list before this node's handler.
            dialogModel.Positions.CollectionChanged += new NotifyCollectionChangedEventHandler(OnPositionCollectionChanged);
            // New position children start unchecked, so this initial recount yields false, or true
            // when the subtree has no positions at all (0 == 0).
            OnPositionCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public StructureComponent Component
        {
            get { return m_component; }
        }

        public bool? IsChecked
        {
            get { return m_isChecked; }
            set
            {
                // The nullable comparison treats null as distinct from false, so moving to the
                // partial state still raises a notification.
                if (m_isChecked != value)
                {
                    m_isChecked = value;
                    firePropertyChangedEvent(m_isCheckedArgs);
                }
            }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                if (!String.Equals(m_name, value))
                {
                    m_name = value;
                    firePropertyChangedEvent(m_nameArgs);
                }
            }
        }

        public ImageSource Icon
        {
            get { return m_icon; }
            set
            {
                if (!ReferenceEquals(m_icon, value))
                {
                    m_icon = value;
                    firePropertyChangedEvent(m_iconArgs);
                }
            }
        }

        /// <summary>
        /// Total number of positions anywhere below this node; it is set only by RefreshLeafs.
        /// </summary>
        internal int PositionCount { get; private set; }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // The base class subscribes this handler to the node's own PropertyChanged, and the
            // cached args instance identifies an IsChecked change by reference.
            if (ReferenceEquals(e, m_isCheckedArgs))
            {
                OnIsCheckedChanged();
            }
        }

        protected override void OnSelectedChanged()
        {
            base.OnSelectedChanged();
            Icon = ImageSourceProvider.GetImageSource(this);
        }

        protected void OnIsCheckedChanged()
        {
            if (IsChecked.HasValue)
            {
                // The value is copied before the loops because, when the shared list raises
                // CollectionChanged as children add or remove themselves, this node's own
                // IsChecked can be reset to null partway through.
                var value = IsChecked.Value;
                foreach (var child in Children.OfType<ComponentTreeItemViewModel>())
                {
                    child.IsChecked = value;
                }
                foreach (var child in Children.OfType<PositionTreeItemViewModel>())
                {
                    child.IsChecked = value;
                }
            }
        }

        private void OnPositionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int count = countCheckedChild(this);
            // For example, with 5 positions below: 5 checked gives true, 2 gives null, and 0 gives
            // false.
            if (count == this.PositionCount)
            {
                this.IsChecked = true;
            }
            else if (count > 0)
            {
                this.IsChecked = null;
            }
            else
            {
                this.IsChecked = false;
            }
        }

        /// <summary>
        /// Recurses through component nodes and counts only checked position leaves; the IsChecked
        /// values of component nodes are not consulted.
        /// </summary>
        private int countCheckedChild(TreeItemViewModel obj)
        {
            int count = 0;
            if (obj is ComponentTreeItemViewModel)
            {
                foreach (var child in obj.Children)
                {
                    count += countCheckedChild(child);
                }
            }
            else if (obj is PositionTreeItemViewModel && ((PositionTreeItemViewModel)obj).IsChecked)
            {
                count++;
            }
            return count;
        }

        private void RefreshLeafs()
        {
            PositionCount = 0;
            Children.Clear();
            // Each sub-component's constructor calls RefreshLeafs again, so building the root
            // builds the whole tree, and each subtree's total is added to this node's total.
            foreach (StructureComponent child in m_component.List.OfType<StructureComponent>())
            {
                var component = new ComponentTreeItemViewModel(child, m_serviceProvider);
                PositionCount += component.PositionCount;
                Children.Add(component);
            }
            // Positions are added after all sub-components, so component children come first in
            // Children. List entries of any other type are skipped.
            foreach (IPosition child in m_component.List.OfType<IPosition>())
            {
                Children.Add(new PositionTreeItemViewModel(child, m_serviceProvider));
                PositionCount++;
            }
        }

        private static readonly PropertyChangedEventArgs m_isCheckedArgs = EventExtensions.CreatePropertyChangedArgs<ComponentTreeItemViewModel>(o => o.IsChecked);

        private static readonly PropertyChangedEventArgs m_nameArgs = EventExtensions.CreatePropertyChangedArgs<ComponentTreeItemViewModel>(o => o.Name);

        private static readonly PropertyChangedEventArgs m_iconArgs = EventExtensions.CreatePropertyChangedArgs<ComponentTreeItemViewModel>(o => o.Icon);

    }

}
