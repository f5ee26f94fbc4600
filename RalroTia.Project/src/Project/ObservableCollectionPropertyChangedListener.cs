using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace RalroTia.Project
{
    /// <summary>
    /// Follows the items of a collection, also those added later, and passes on their property
    /// changes with the item as sender. An empty property name passes on every change, else only
    /// the changes of that property. Serializable because the serializable Openings and
    /// ReinforcementInputLayers hold one (the explorer's clipboard copies positions with a
    /// BinaryFormatter); like the model's other events, its subscribers are not serialized.
    /// </summary>
    [Serializable]
    public class ObservableCollectionPropertyChangedListener<T> : INotifyPropertyChanged where T : INotifyPropertyChanged
    {
        private readonly string m_propertyName;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollectionPropertyChangedListener(ObservableCollection<T> collection, string propertyName)
        {
            m_propertyName = propertyName;
            foreach (T item in collection)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
            collection.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.PropertyChanged -= OnItemPropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.PropertyChanged += OnItemPropertyChanged;
                }
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(m_propertyName) || m_propertyName == e.PropertyName)
            {
                PropertyChanged?.Invoke(sender, e);
            }
        }
    }
}
