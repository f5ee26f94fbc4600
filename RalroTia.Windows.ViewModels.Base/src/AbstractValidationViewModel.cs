/*
 * Stores validation messages by property name and reports them in the INotifyDataErrorInfo style.
 * The explicit IValidationViewModel methods add, remove or clear messages in one shared
 * dictionary. Each change raises ErrorsChanged with the caller's event args, so bound views can
 * query GetErrors again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FentaVan.Extensions;
using FentaVan.Formula.Core;
using SellaVia.WPF.Controlls;

namespace RalroTia.Windows.ViewModels
{
    public abstract class AbstractValidationViewModel : AbstractBindableViewModel, IValidationViewModel
    {
        /// <summary>
        /// Maps each property name to its messages. A key is kept only while its list is non-empty,
        /// which HasErrors relies on.
        /// </summary>
        private readonly Dictionary<string, List<object>> m_messageStorage;
        public AbstractValidationViewModel() : base()
        {
            m_messageStorage = new Dictionary<string, List<object>>();
        }

        #region INotifyDataErrorInfo & IValidationViewModel members
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            List<object> errorList = null;
            // A null name, or an empty name with no "" key, returns every stored message with
            // duplicates removed. A named property that is not stored returns null, because
            // TryGetValue sets its out value to null.
            if((propertyName == null || !m_messageStorage.TryGetValue(propertyName, out errorList)) && string.IsNullOrEmpty(propertyName))
            {
                errorList = m_messageStorage.Values.SelectMany(list => list).Distinct().ToList();
            }

            return errorList;
        }

        public bool HasErrors => (m_messageStorage.Count > 0);

        void IValidationViewModel.AddError(DataErrorsChangedEventArgs propertyArgs, object message)
        {
            propertyArgs.ThrowIfNull(nameof(propertyArgs));

            if(m_messageStorage.ContainsKey(propertyArgs.PropertyName))
            {
                // Duplicates are kept, so a message added twice must be removed twice.
                m_messageStorage[propertyArgs.PropertyName].Add(message);
                fireErrorsChangedEvent(propertyArgs);
            }
            else
            {
                m_messageStorage.Add(propertyArgs.PropertyName, new List<object> { message });
                fireErrorsChangedEvent(propertyArgs);
            }
        }

        void IValidationViewModel.RemoveError(DataErrorsChangedEventArgs propertyArgs, object message)
        {
            propertyArgs.ThrowIfNull(nameof(propertyArgs));

            if(m_messageStorage.ContainsKey(propertyArgs.PropertyName))
            {
                // List.Remove drops only the first equal message. The event below still fires when
                // nothing matched.
                m_messageStorage[propertyArgs.PropertyName].Remove(message);
                if(m_messageStorage[propertyArgs.PropertyName].Count.Equals(0))
                {
                    // Dropping the empty list lets HasErrors turn false once the last message is
                    // gone.
                    m_messageStorage.Remove(propertyArgs.PropertyName);
                }

                fireErrorsChangedEvent(propertyArgs);
            }
        }

        void IValidationViewModel.ClearError(DataErrorsChangedEventArgs propertyArgs)
        {
            propertyArgs.ThrowIfNull(nameof(propertyArgs));

            if(m_messageStorage.ContainsKey(propertyArgs.PropertyName))
            {
                m_messageStorage.Remove(propertyArgs.PropertyName);
                fireErrorsChangedEvent(propertyArgs);
            }
        }

        protected void fireErrorsChangedEvent(DataErrorsChangedEventArgs args)
        {
            ErrorsChanged?.Invoke(this, args);
        }
        #endregion
    }
}
