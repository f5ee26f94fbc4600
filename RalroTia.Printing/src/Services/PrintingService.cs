using FentaVan.Extensions;
using SellaVia;
using SellaVia.Common;
using RalroTia.Contracts;
using RalroTia.Printing.Common;
using System;
using System.ComponentModel;

namespace RalroTia.Services
{
    internal class PrintingService : IPrintingService, IDelayLoadService, IView
    {
        /// <summary>
        /// Stays null until OnContainerLoadFinished runs; PreView and Print pass it on as it is.
        /// </summary>
        private IServiceProvider m_ServiceProvider;
        private PrintingItem m_printingItem;
        private IPosition m_position;

        /// <summary>
        /// Constructor
        /// </summary>
        public PrintingService()
        {
        }

        /// <summary>
        /// Gets the name of the view
        /// </summary>
        public string Name
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Gets the Printing Item
        /// </summary>
        public PrintingItem PrintingItem
        {
            get
            {
                return m_printingItem;
            }
            set
            {
                // Assigns only when the reference changes; nothing else reacts to the change.
                if (m_printingItem != value)
                {
                    m_printingItem = value;
                }
            }
        }

        /// <summary>
        /// Called when the service container has finished loading.
        /// </summary>
        /// <param name="container">service container</param>
        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_ServiceProvider = container;
            // The printing item is created here, not in the constructor, so PreView and Print
            // before container load throw a NullReferenceException.
            PrintingItem = new PrintingItem();

            // attaches this instance to the Main_Controller
            IViewController mainController = container.GetService<IViewController>();
            if (mainController != null)
            {
                // Attaching to the controller is what lets ModelPropertyChanged keep m_position
                // current.
                mainController.Attach(this);

                // Model may not be an IPosition; then m_position stays null and is passed on as
                // null.
                m_position = mainController.Model as IPosition;
            }
        }

        /// <summary>
        /// This callBack fires when Property "Model" has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of "Model" matters; other property names are ignored. The sender must
            // be the IViewController, or the cast throws.
            if (string.Equals(e.PropertyName, "Model"))
            {
                m_position = ((IViewController)sender).Model as IPosition;
            }
        }

        /// <summary>
        /// Method initiates the preview form.
        /// </summary>
        /// <param name="subject">info subject eg. EPrintSubject.PrintingPartsList</param>
        public void PreView(EPrintSubject subject)
        {
            // Uses whichever position the controller last reported, which may be null.
            m_printingItem.Preview(subject, m_position, m_ServiceProvider);
        }

        /// <summary>
        /// Method initiates the printing process.
        /// </summary>
        /// <param name="subject">info subject eg. EPrintSubject.PrintingPartsList</param>
        public void Print(EPrintSubject subject)
        {
            m_printingItem.Print(subject, m_position, m_ServiceProvider);
        }
    }
}
