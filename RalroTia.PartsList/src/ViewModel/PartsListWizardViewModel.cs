/*
 * Runs a two-page parts-list wizard: a tree page for choosing positions, then a summary page, held
 * in order in a list of UI elements. A private page index picks the shown element; Next and Back
 * step it through the Index setter, which guards the range. Stepping one past the last page sets
 * Result to Print, and the Excel export command sets Result to ExcelExport. Both then raise
 * Accepted and then Finished. Any summary-page view model that implements IAcceptedListener is
 * subscribed to Accepted, so it hears of acceptance before the wizard's owner gets Finished.
 */
using Ralrotia.PartsList;
using RalroTia.PartsList.Interfaces;
using RalroTia.PartsList.Pages;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace RalroTia.PartsList.ViewModel
{
    internal class PartsListWizardViewModel : INotifyPropertyChanged
    {
        private IServiceProvider m_container;

        private int index;

        protected bool m_isExcelExportVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler Finished;

        public event EventHandler Accepted;

        private List<UIElement> contentElements = new List<UIElement>();

        public PartsListWizardViewModel(object parameter, IServiceProvider container)
        {
            m_container = container;
            
            ExcelExportCommand = new ActionCommand(ExecuteExcelExport);

            // Pages are added in display order, so list position 0 is the tree page and the last
            // position is the summary page.
            TreeViewPage treeViewPage = new TreeViewPage(parameter);

            treeViewPage.DataContext = new TreeViewViewModel(parameter, container);
            treeViewPage.init();

            contentElements.Add(treeViewPage);

            SummaryPage summaryPage = new SummaryPage();

            summaryPage.DataContext = new SummaryPageViewModel(container);
            summaryPage.init();

            contentElements.Add(summaryPage);

            // SummaryPageViewModel implements IAcceptedListener, so with the view model set just
            // above this subscription takes place.
            IAcceptedListener listener = summaryPage.DataContext as IAcceptedListener;

            if (listener != null)
            {
                Accepted += listener.Accepted;
            }
        }

        public string Title
        {
            get { return Ressources.WizardRessource.Title; }
        }

        public string Next_Description
        {
            // With two pages, index 0 gives the Next text and index 1 gives the Finish text,
            // because pressing Next there ends the wizard.
            get { return index < (contentElements.Count - 1) ? Ressources.WizardRessource.Next : Ressources.WizardRessource.Finish; }
        }

        public bool Next_IsEnabled
        {
            // The Index setter only stores values below Count, so this stays true; on the last
            // page Next means finish rather than disabled.
            get { return index < contentElements.Count; }
        }

        public string Back_Description
        {
            get { return Ressources.WizardRessource.Back; }
        }

        public bool Back_IsEnabled
        {
            get { return index > 0; }
        }

        public string Cancel_Description
        {
            get { return Ressources.WizardRessource.Cancel; }
        }

        public bool IsExcelExportVisible
        {
            get
            {
                return m_isExcelExportVisible;
            }
            set
            {
                if (value != m_isExcelExportVisible)
                {
                    m_isExcelExportVisible = value;

                    firePropertyChangedEvent("IsExcelExportVisible");
                }
            }
        }

        public ICommand ExcelExportCommand { get; protected set; }

        public EWizardResult Result { get; protected set; }

        private int Index
        {
            get { return index; }
            // Values in 0..Count-1 change the page; exactly Count means finish and leaves the
            // index as it is; anything else is ignored. With two pages, Back on page 0 gives -1
            // and nothing happens, and Next on page 1 gives 2, which prints.
            set
            {
                if (value > -1 && value < contentElements.Count)
                {
                    index = value;

                    firePropertyChangedEvent("Next_Description");
                    firePropertyChangedEvent("Back_IsEnabled");

                    // The export button is shown only while the last page (the summary) is
                    // current.
                    IsExcelExportVisible = (value == contentElements.Count - 1);
                }
                else if (value == contentElements.Count)
                {
                    Result = EWizardResult.Print;
                    // Accepted runs before Finished, so listeners act on the chosen Result while
                    // the wizard is still open.
                    fireAccepted();
                    fireFinished();
                }
            }
        }

        public UIElement ContentElement
        {
            get { return contentElements[index]; }
        }

        /// <summary>
        /// Ends the wizard from whichever page is current, without going through Index, so no
        /// page-range check applies.
        /// </summary>
        public void ExecuteExcelExport(object parameter)
        {
            Result = EWizardResult.ExcelExport;

            fireAccepted();
            fireFinished();
        }

        public void Next()
        {
            ++Index;
        }

        public void Back()
        {
            --Index;
        }

        protected void firePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void fireFinished()
        {
            if (Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }

        protected void fireAccepted()
        {
            if (Accepted != null)
            {
                Accepted(this, EventArgs.Empty);
            }
        }
    }
}
