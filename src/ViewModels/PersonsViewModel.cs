/*
 * Holds the state of the persons page: the selected person, a service year and a selected report,
 * and lists that person's publisher reports for the year from the shared data object. Changing the
 * person calls RefreshPersonData, which swaps in the matching instance from PersonsList and raises
 * notices for the person, the report list and the selected report. Changing the year only
 * re-raises the report list, which is rebuilt by a query on every read. AddPersonExecute creates
 * and stores a person, then selects it the same way.
 */
using JW_Scheduler.Models;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.ViewModels
{
    /// <summary>
    /// The Persons view: the selected person, their publisher records by service year.
    /// </summary>
    internal class PersonsViewModel : ObservableObject
    {
        public PersonsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        private Person _selectedPerson;

        public Person SelectedPerson
        {
            get { return _selectedPerson; }
            set
            {
                if (_selectedPerson != value)
                {
                    _selectedPerson = value;
                    RaisePropertyChanged("SelectedPerson");
                    RefreshPersonData();
                }
            }
        }

        /// <summary>
        /// Defaults to the service year running today: from September on it is the next calendar
        /// year, so in October of year Y it is Y+1 and in March it is Y.
        /// </summary>
        private int _selectedServiceYear = DateTime.Today.Month >= 9 ? DateTime.Today.Year + 1 : DateTime.Today.Year;

        /// <summary>
        /// The service year shown (a service year runs from September to August and is named after the year it ends in).
        /// </summary>
        public int SelectedServiceYear
        {
            get { return _selectedServiceYear; }
            set
            {
                if (_selectedServiceYear != value)
                {
                    _selectedServiceYear = value;
                    RaisePropertyChanged("SelectedServiceYear");
                    // The report list is computed from the year, so bound views must be told to
                    // read it again.
                    RaisePropertyChanged("SelectedPersonPublisherReports");
                }
            }
        }

        /// <summary>
        /// The selected person's publisher reports of the selected service year.
        /// </summary>
        public List<PublisherReport> SelectedPersonPublisherReports
        {
            get
            {
                if (SelectedPerson == null) return new List<PublisherReport>();

                // Service year N spans 1 September of N-1 up to, but not including, 1 September of
                // N, so a report dated 31 August of N is in and one dated 1 September of N is not.
                DateTime serviceYearStart = new DateTime(SelectedServiceYear - 1, 9, 1);
                DateTime serviceYearEnd = serviceYearStart.AddYears(1);

                return JWSchedulerDataObject.PublisherReportsList
                    .Where(x => x.PersonID == SelectedPerson.PersonID && x.Date >= serviceYearStart && x.Date < serviceYearEnd)
                    .OrderBy(x => x.Date)
                    .ToList();
            }
        }

        private PublisherReport _selectedPublisherReport;

        public PublisherReport SelectedPublisherReport
        {
            get { return _selectedPublisherReport; }
            set
            {
                if (_selectedPublisherReport != value)
                {
                    _selectedPublisherReport = value;
                    RaisePropertyChanged("SelectedPublisherReport");
                }
            }
        }

        /// <summary>
        /// Re-reads the selected person's data (the person may have been changed elsewhere, e.g. by sharing or the app).
        /// </summary>
        public void RefreshPersonData()
        {
            if (_selectedPerson != null)
            {
                // Matched on ID rather than PersonID; the field is written directly so the setter
                // does not run again.
                Person current = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == _selectedPerson.ID);
                if (current != null && current != _selectedPerson)
                {
                    _selectedPerson = current;
                }
            }

            // Raised even when nothing is selected or the instance was unchanged, so views always
            // re-read all three.
            RaisePropertyChanged("SelectedPerson");
            RaisePropertyChanged("SelectedPersonPublisherReports");
            RaisePropertyChanged("SelectedPublisherReport");
        }

        /// <summary>
        /// Adds a new person and selects it.
        /// </summary>
        public void AddPersonExecute()
        {
            Person person = new Person();
            person.CongregationID = JWSchedulerDataObject.Congregation.ID;
            person.PersonID = JWSchedulerDataObject.PersonsNextID();
            person.FirstName = JWSchedulerDataObject.ProgramUI.NewPerson;
            person.LastName = "";

            JWSchedulerDataObject.AddUpdatePerson(person, false);

            // Selecting through the property raises notices and refreshes the report list; if the
            // stored list has no entry with this ID, the local object is used.
            SelectedPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == person.ID) ?? person;
        }

        public System.Windows.Input.ICommand AddPerson => new RelayCommand(AddPersonExecute);
    }
}
