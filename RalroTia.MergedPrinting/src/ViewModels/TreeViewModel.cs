/*
 * Implements the wizard page showing the component and position tree, with Select all and Select
 * none buttons. The parameterless constructor creates only the empty item list and the buttons.
 * The service-provider constructor also builds one root component node from the data service's
 * root component, which builds the whole tree recursively, and then checks everything. Both
 * buttons set IsChecked on the top-level component nodes, and that cascades down to the positions
 * and into the shared position list.
 */
using FentaVan.Extensions;
using FentaVan.WPF.Controls;
using FentaVan.Windows.ViewModels;
using RalroTia.Resources;
using RalroTia.Services;
using RalroTia.Windows.ViewModels;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalroTia.Windows.ViewModels
{
    internal class TreeViewModel : AbstractControlViewModel
    {

        private readonly IServiceProvider m_serviceProvider;
        private ObservableCollection<TreeItemViewModel> m_items;
        private ButtonViewModel m_selectAll;
        private ButtonViewModel m_selectNone;

        public TreeViewModel()
        {
            // The item list and buttons are created here so that an instance built without a
            // service provider still has them.
            Items = new ObservableCollection<TreeItemViewModel>();
            SelectAll = new ButtonViewModel
            {
                Content = TreeViewResource.SelectAll,
                Command = new DelegateCommand(selectAll)
            };
            SelectNone = new ButtonViewModel
            {
                Content = TreeViewResource.SelectNone,
                Command = new DelegateCommand(selectNone)
            };
        }

        public TreeViewModel(IServiceProvider serviceProvider) : this()
        {
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));
            // Constructing this root node builds every descendant node and subscribes each one to
            // the shared position list.
            var item = new ComponentTreeItemViewModel(m_serviceProvider.GetService<IDataElementService>().Root.RootComponent, serviceProvider);
            Items.Add(item);
            // Called after the root is added, so the page opens with every position checked and
            // present in the shared list.
            selectAll(null);
        }

        public ObservableCollection<TreeItemViewModel> Items
        {
            get { return m_items; }
            set
            {
                if (!ReferenceEquals(m_items, value))
                {
                    m_items = value;
                    firePropertyChangedEvent(m_itemsArgs);
                }
            }
        }

        public ButtonViewModel SelectAll
        {
            get { return m_selectAll; }
            set
            {
                if (!ReferenceEquals(m_selectAll, value))
                {
                    m_selectAll = value;
                    firePropertyChangedEvent(m_selectAllArgs);
                }
            }
        }

        public ButtonViewModel SelectNone
        {
            get { return m_selectNone; }
            set
            {
                if (!ReferenceEquals(m_selectNone, value))
                {
                    m_selectNone = value;
                    firePropertyChangedEvent(m_selectNoneArgs);
                }
            }
        }

        private void selectAll(Object parameter)
        {
            // Assigning true to a node that is already true raises nothing. That does no harm,
            // because a component is only computed as true when all of its positions are checked.
            foreach (var item in Items.OfType<ComponentTreeItemViewModel>())
            {
                item.IsChecked = true;
            }
        }

        private void selectNone(Object parameter)
        {
            // Setting false cascades down so every position removes itself from the shared list.
            foreach (var item in Items.OfType<ComponentTreeItemViewModel>())
            {
                item.IsChecked = false;
            }
        }

        private static readonly PropertyChangedEventArgs m_itemsArgs = EventExtensions.CreatePropertyChangedArgs<TreeViewModel>(o => o.Items);

        private static readonly PropertyChangedEventArgs m_selectAllArgs = EventExtensions.CreatePropertyChangedArgs<TreeViewModel>(o => o.SelectAll);

        private static readonly PropertyChangedEventArgs m_selectNoneArgs = EventExtensions.CreatePropertyChangedArgs<TreeViewModel>(o => o.SelectNone);
    }

}
