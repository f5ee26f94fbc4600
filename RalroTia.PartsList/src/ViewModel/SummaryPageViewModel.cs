/*
 * Backs the summary page: localized labels, page-numbering inputs, a separator, a date, and the
 * parts lists held by the shared PartsListService. The list of positions in that service is filled
 * elsewhere by tree items as they are checked. When the page loads, a new PartsList is built from
 * those positions and stored back on the service, then both list properties are re-announced so
 * bindings read them again. It implements IAcceptedListener so the wizard can tell it when the
 * user accepts.
 */
using RalroTia.PartsList.Interfaces;
using RalroTia.PartsList.Services;
using RalroTia.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace RalroTia.PartsList.ViewModel
{
    internal class SummaryPageViewModel : INotifyPropertyChanged, IAcceptedListener
    {
        private PartsListService m_listService = null;

        private string sidePreFix;
        private string sideStartNumber;
        private string sideSuffix;
        private bool sideEnabled;
        private bool separator_IsChecked;
        private string separator;
        private DateTime date;
        private IServiceProvider _container;

        public event PropertyChangedEventHandler PropertyChanged;

        public SummaryPageViewModel(IServiceProvider container)
        {
            _container = container;

            // Resolved under IPartsListManager and cast to the concrete type; the result is null
            // if the registered service is another implementation, and OnLoaded assumes it is not
            // null.
            m_listService = container.GetService(typeof(IPartsListManager)) as PartsListService;

            IPrintingService printingService = container.GetService(typeof(IPrintingService)) as IPrintingService;

            // Without a printing service, the separator stays null and the date stays
            // default(DateTime).
            if (printingService != null)
            {
                // Set through the property so a change event fires; separator_IsChecked is still
                // false at this point.
                Separator = ".";

                date = DateTime.Now;
            }
        }

        public string Positions_Description
        {
            get { return Properties.Resources.Positions; }
        }

        public string Summary_Description
        {
            get { return Properties.Resources.Summary; }
        }

        public string Number_Header
        {
            get { return Properties.Resources.No; }
        }

        public string Pos_Header
        {
            get { return Properties.Resources.Position; }
        }

        public string Count_Header
        {
            get { return Properties.Resources.Count; }
        }

        public string CombinationsPerPosition_Header
        {
            get { return Properties.Resources.CombPerLocation; }
        }

        public string Marking_Header
        {
            get { return Properties.Resources.Marking; }
        }

        public string CombinationsPerPositionTotal_Header
        {
            get { return Properties.Resources.NoCombTotal; }
        }

        public string CombinationsSumTotal_Header
        {
            get { return Properties.Resources.NoCombTotal; }
        }

        public string SidePreFix_Description
        {
            get { return Properties.Resources.Chapter; }
        }

        /// <summary>
        /// This setter and the other side-numbering setters raise no change event, so changes made
        /// from code do not refresh the view.
        /// </summary>
        public string SidePreFix_Value
        {
            get { return sidePreFix; }
            set { sidePreFix = value; }
        }

        public string SideStartNumber_Description
        {
            get { return Properties.Resources.Side; }
        }

        public string SideStartNumber_Value
        {
            get { return sideStartNumber; }
            set { sideStartNumber = value; }
        }

        /// <summary>
        /// Returned as decimal for a numeric input control; allowed start numbers are 1 through
        /// Int32.MaxValue.
        /// </summary>
        public decimal SideStartNumber_MinValue
        {
            get { return 1; }
        }

        public decimal SideStartNumber_MaxValue
        {
            get { return Int32.MaxValue; }
        }

        public string SideSuffix_Description
        {
            get { return Properties.Resources.Index; }
        }

        public string SideSuffix_Value
        {
            get { return sideSuffix; }
            set { sideSuffix = value; }
        }

        public bool SideEnabled
        {
            get { return sideEnabled; }
            set
            {
                sideEnabled = value;
            }
        }

        /// <summary>
        /// Unchecking clears the field directly, so no "Separator" event is raised. Checking again
        /// with an empty separator restores "." through the property, which does raise it. Example:
        /// checked "-" becomes "" after unchecking, then "." after checking again.
        /// </summary>
        public bool Separator_IsChecked
        {
            get { return separator_IsChecked; }
            set
            {
                if (value != Separator_IsChecked)
                {
                    separator_IsChecked = value;

                    if (value == false)
                    {
                        separator = string.Empty;
                    }
                    else if (string.IsNullOrEmpty(separator))
                    {
                        Separator = ".";
                    }

                    firePropertyChangedEvent("Separator_IsChecked");
                }
            }
        }

        public string Separator_Description
        {
            get { return Properties.Resources.Separator; }
        }

        public string Separator
        {
            get { return separator; }
            set
            {
                if (value != Separator)
                {
                    separator = value;

                    firePropertyChangedEvent("Separator");
                }
            }
        }

        public string Date_Description
        {
            get { return Properties.Resources.Date; }
        }

        public DateTime Date_Value
        {
            get { return date; }
            set
            {
                if (value != date) 
                {
                    date = value;

                    firePropertyChangedEvent("Date_Value");
                }
            }
        }

        /// <summary>
        /// Null until OnLoaded has stored a list on the service, or when no PartsListService was
        /// resolved.
        /// </summary>
        public List<IPartsListSinglePositions> PartsListSinglePositionsList
        {
            get 
            {
                if (m_listService != null && m_listService.PartsListy != null)
                {
                    return m_listService.PartsListy.PartsListSinglePositionsList;
                }

                return null;
            }
        }


        public List<IPartsListSumOfPositions> PartsListSumOfPositionsList
        {
            get
            {
                if (m_listService != null && m_listService.PartsListy != null)
                {
                    return m_listService.PartsListy.PartsListSumOfPositionsList;
                }

                return null;
            }
        }

        /// <summary>
        /// Runs on every load of the page, so going Back and then Next again rebuilds the list from
        /// the positions checked at that moment.
        /// </summary>
        internal void OnLoaded(object sender, RoutedEventArgs e)
        {
            PartsList.PartsList pList = new PartsList.PartsList(m_listService.Positions);

            m_listService.PartsListy = pList;

            // Both list properties read the new list through the service, so bindings must be told
            // to fetch them again.
            firePropertyChangedEvent("PartsListSinglePositionsList");
            firePropertyChangedEvent("PartsListSumOfPositionsList");
        }

        /// <summary>
        /// Called from the wizard's Accepted event, just before Finished.
        /// </summary>
        public void Accepted(object sender, EventArgs e)
        {
        }

        private void firePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void SetPrintSideNotation()
        {
        }
    }
}
