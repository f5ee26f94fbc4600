/*
 * Adapts a view controller resolved from a service provider so that attached views learn when its
 * model changes. The constructor subscribes to the source's property changes. A Model change
 * there, or a call to Refresh, raises PropertyChanged named "IModel", which reaches each view
 * added through Attach. Model is read and written on the source itself, while Enabled and
 * WorkPlace are kept locally.
 */
using FentaVan.Extensions;
using SellaVia.Common;
using System;
using System.ComponentModel;

namespace RalroTia.Services.Interop
{
    public class ViewController: SellaVia.Common.IViewController, IService, IWorkPlace, INotifyPropertyChanged
    {
        private readonly IViewController m_source;
        private bool m_enabled = true;
        private string m_workPlace = string.Empty;

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        public event IWorkPlace.WorkPlaceChangedEventHandler WorkPlaceChanged;

        #endregion Public Events

        #region Public Constructors

        public ViewController(IServiceProvider provider)
        {
            // The resolved service must also implement INotifyPropertyChanged and IController, or
            // the casts here and in Model throw.
            m_source = provider.ThrowIfNull(nameof(provider)).GetService<IViewController>();
            ((INotifyPropertyChanged)m_source).AddHandler(OnSourceChanged);
        }

        #endregion Public Constructors

        #region Public Properties

        public string Name => GetType().FullName;

        public IModel Model
        {
            get { return ((IController)m_source).Model; }
            set { ((IController)m_source).Model = value; }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public string WorkPlace
        {
            get { return m_workPlace; }
            set
            {
                m_workPlace = value;
                // Raised on every assignment, even when the value is unchanged.
                fireWorkPlaceChanged();
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// A view attached twice gets each notification twice, and each Detach removes only one
        /// subscription.
        /// </summary>
        public void Attach(IView view)
        {
            if (view != null)
            {
                PropertyChanged += view.ModelPropertyChanged;
            }
        }

        public void Detach(IView view)
        {
            if (view != null)
            {
                PropertyChanged -= view.ModelPropertyChanged;
            }
        }

        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }

        public void Refresh()
        {
            firePropertyChanged("IModel");
        }

        #endregion Public Methods

        #region Private Methods

        private void fireWorkPlaceChanged()
        {
            WorkPlaceChanged?.Invoke(this, EventArgs.Empty);
        }

        private void firePropertyChanged(string propertyName)
        {
            // Passing this as sender routes the event through ModelPropertyChanged to every
            // attached view.
            ModelPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnSourceChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only a Model change is forwarded, under the name "IModel". Other source properties
            // are dropped.
            if (args.PropertyName == nameof(IController.Model))
            {
                firePropertyChanged("IModel");
            }
        }

        #endregion Private Methods
    }
}
