/*
 * Represents a single position as a two-state checkbox leaf whose value mirrors membership in the
 * shared DialogModel.Positions list. Checking the node adds the position to the list and
 * unchecking removes it. Any change to the list re-reads membership into IsChecked. Because the
 * setter raises only on a real change, that round trip stops after one step.
 */
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.MergedPrinting.Model;
using RalroTia.Windows.Providers;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Media;

namespace RalroTia.Windows.ViewModels
{

    internal class PositionTreeItemViewModel : TreeItemViewModel
    {

        private readonly IPosition m_position;
        private readonly IServiceProvider m_serviceProvider;
        private bool m_isChecked;
        private ImageSource m_icon;

        public PositionTreeItemViewModel(IPosition position, IServiceProvider serviceProvider) : base()
        {
            m_position = position.ThrowIfNull(nameof(position));
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));
            // IsChecked is not read from the list here; it stays false until a parent component
            // pushes a value or the list changes.
            Icon = ImageSourceProvider.GetImageSource(this);
            var dialogModel = m_serviceProvider.GetService<DialogModel>();
            dialogModel.Positions.CollectionChanged += new NotifyCollectionChangedEventHandler(OnPositionCollectionChanged);
        }

        public IPosition Position
        {
            get { return m_position; }
        }

        public bool IsChecked
        {
            get { return m_isChecked; }
            set
            {
                if (!Equals(m_isChecked, value))
                {
                    m_isChecked = value;
                    firePropertyChangedEvent(m_isCheckedArgs);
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

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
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
            var list = m_serviceProvider.GetService<DialogModel>().Positions;
            // The Contains checks keep the list free of duplicates and stop a redundant add or
            // remove when this is re-entered from a collection change.
            if (IsChecked && !list.Contains(Position))
            {
                list.Add(Position);
            }
            else if (!IsChecked && list.Contains(Position))
            {
                list.Remove(Position);
            }
        }

        private void OnPositionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var list = m_serviceProvider.GetService<DialogModel>().Positions;
            // This runs for changes to any position in the list; if this position's membership is
            // unchanged, the setter raises nothing and no further add or remove follows.
            IsChecked = list.Contains(Position);
        }

        private static readonly PropertyChangedEventArgs m_isCheckedArgs = EventExtensions.CreatePropertyChangedArgs<PositionTreeItemViewModel>(o => o.IsChecked);

        private static readonly PropertyChangedEventArgs m_iconArgs = EventExtensions.CreatePropertyChangedArgs<PositionTreeItemViewModel>(o => o.Icon);

    }

}
