/*
 * Lets a user manage which people belong to which family. Choosing a family rebuilds
 * PersonsInFamily by filtering the shared person list on FamilyID. The commands change membership
 * by writing FamilyID directly on Person objects, and clear FamilyHead when someone is removed.
 * After each change they call RefreshPersonsInFamily, because the members list is a snapshot and
 * does not track later edits. Each command can run only if the program status is not
 * ReadOnlyForInvalidator and the user has Edit access to person information. Deleting, bulk adding
 * and removing first ask for confirmation in a modal dialog owned by the main window.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    internal class GroupsAndFamiliesFamiliesViewModel : ObservableObject
    {
        /// <summary>
        /// Shared data object that supplies persons, families, next IDs, program status, UI text
        /// and user access; every read and write here goes through it.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; set; }

        #region Variables
        private Family _selectedFamily;
        private Person _selectedPerson;
        /// <summary>
        /// Starts as an empty collection, so bindings and the Count check in
        /// CanRemoveAllPersonsFromFamilyExecute never see null before a family is chosen.
        /// </summary>
        private ObservableCollection<Person> _personsInFamily = new ObservableCollection<Person>();
        private Person _selectedPersonInFamily;
        #endregion

        public GroupsAndFamiliesFamiliesViewModel(JWSchedulerDataObject _jWSchedulerDataObject)
        {
            JWSchedulerDataObject = _jWSchedulerDataObject;
        }

        #region Properties
        public Family SelectedFamily
        {
            get
            {
                return _selectedFamily;
            }
            set
            {
                if (_selectedFamily != value)
                {
                    _selectedFamily = value;
                    RaisePropertyChanged(nameof(SelectedFamily));
                    // Both derived flags read SelectedFamily, so they must be re-raised whenever
                    // it changes.
                    RaisePropertyChanged(nameof(CanEditSelectedFamily));
                    RaisePropertyChanged(nameof(IsSelectedPersonInFamilySelected));
                    // Clears the member selection before reloading, so a person from the previous
                    // family does not stay selected.
                    SelectedPersonInFamily = null;
                    RefreshPersonsInFamily();
                }
            }
        }
        public bool CanEditSelectedFamily
        {
            get
            {
                // A family with ID 0 or less is not editable; 0 is also the FamilyID that the
                // remove commands give to people who leave a family.
                return SelectedFamily != null
                    && SelectedFamily.ID > 0
                    && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator
                    && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
            }
        }
        public Person SelectedPerson
        {
            get
            {
                return _selectedPerson;
            }
            set
            {
                if (_selectedPerson != value)
                {
                    _selectedPerson = value;
                    RaisePropertyChanged(nameof(SelectedPerson));
                }
            }
        }
        public Person SelectedPersonInFamily
        {
            get
            {
                return _selectedPersonInFamily;
            }
            set
            {
                if (_selectedPersonInFamily != value)
                {
                    _selectedPersonInFamily = value;
                    RaisePropertyChanged(nameof(SelectedPersonInFamily));
                    RaisePropertyChanged(nameof(IsSelectedPersonInFamilySelected));
                }
            }
        }
        public bool IsSelectedPersonInFamilySelected
        {
            get
            {
                // False whenever CanEditSelectedFamily is false, even with a member selected; that
                // is why the SelectedFamily setter also raises this property.
                return CanEditSelectedFamily && SelectedPersonInFamily != null;
            }
        }
        public ObservableCollection<Person> PersonsInFamily
        {
            get
            {
                return _personsInFamily;
            }
            set
            {
                // Compares references, and RefreshPersonsInFamily always assigns a new collection,
                // so every refresh raises PropertyChanged and replaces the bound list.
                if (_personsInFamily != value)
                {
                    _personsInFamily = value;
                    RaisePropertyChanged(nameof(PersonsInFamily));
                }
            }
        }
        #endregion

        #region Data Methods
        private void RefreshPersonsInFamily()
        {
            if (SelectedFamily != null)
            {
                // For example, with SelectedFamily.ID 7, only persons whose FamilyID is 7 go into
                // a new collection.
                PersonsInFamily = JWSchedulerDataObject.PersonsListHere.Where(x => x.FamilyID == SelectedFamily.ID).ToObservableCollection();
            }
            else
            {
                PersonsInFamily = new ObservableCollection<Person>();
            }
        }
        #endregion

        #region Commands
        #region New Family
        /// <summary>
        /// Every read of the property builds a new RelayCommand; no state is kept between reads.
        /// </summary>
        public ICommand NewFamily => new RelayCommand(NewFamilyExecute, CanNewFamilyExecute);
        private bool CanNewFamilyExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator
                && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
        }
        private void NewFamilyExecute()
        {
            // Assigning through the setter raises the change notifications and loads the empty
            // member list; the name is ProgramUI.Name wrapped in angle brackets.
            SelectedFamily = new Family()
            {
                ID = JWSchedulerDataObject.FamiliesNextID(),
                Name = "<" + JWSchedulerDataObject.ProgramUI.Name + ">"
            };
            // The family is handed to the data object only after it has been selected, so the
            // member list is built before it is stored.
            JWSchedulerDataObject.AddUpdateFamily(SelectedFamily, false);
        }
        #endregion

        #region Delete Family
        public ICommand DeleteFamily => new RelayCommand(DeleteFamilyExecute, CanDeleteFamilyExecute);
        private bool CanDeleteFamilyExecute()
        {
            // CanEditSelectedFamily already includes the first two checks, so the result equals
            // CanEditSelectedFamily, which also needs a selected family with a positive ID.
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator
                && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit
                && CanEditSelectedFamily;
        }
        private void DeleteFamilyExecute()
        {
            // The family is deleted only when ShowDialog returns true; false or null cancels it.
            if (new CustomWarningSmallView(
                JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData,
                JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog() == true)
            {
                JWSchedulerDataObject.DeleteFamily(SelectedFamily.ID);
                // Setting SelectedFamily to null through the setter also clears the member
                // selection and empties PersonsInFamily.
                SelectedFamily = null;
            }
        }
        #endregion

        #region AddPerson To family
        public ICommand AddPersonToFamily => new RelayCommand(AddPersonToFamilyExecute, CanAddPersonToFamilyExecute);
        private bool CanAddPersonToFamilyExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator
                && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit
                && SelectedFamily != null
                && SelectedPerson != null
                && SelectedFamily.ID != SelectedPerson.FamilyID;
        }
        private void AddPersonToFamilyExecute()
        {
            // Only FamilyID changes; FamilyHead is left as it was, and SelectedPerson stays
            // selected.
            SelectedPerson.FamilyID = SelectedFamily.ID;
            RefreshPersonsInFamily();
        }
        #endregion

        #region Add All Persons to Family
        public ICommand AddAllPersonsToFamily => new RelayCommand(AddAllPersonsToFamilyExecute, CanAddAllPersonsToFamilyExecute);
        private bool CanAddAllPersonsToFamilyExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator
                && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit
                && SelectedFamily != null
                && JWSchedulerDataObject.PersonsAssignFilteredBySearch.Count > 0;
        }
        private void AddAllPersonsToFamilyExecute()
        {
            if (new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog() == true)
            {
                // Every person in the search-filtered list is moved, and the FamilyID of anyone
                // belonging to another family is overwritten.
                foreach (Person item in JWSchedulerDataObject.PersonsAssignFilteredBySearch)
                {
                    item.FamilyID = SelectedFamily.ID;
                }
                RefreshPersonsInFamily();
            }
        }
        #endregion

        #region RemovePerson from family
        public ICommand RemovePersonFromFamily => new RelayCommand(RemovePersonFromFamilyExecute, CanRemovePersonFromFamilyExecute);
        private bool CanRemovePersonFromFamilyExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator
                && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit
                && SelectedPersonInFamily != null
                && SelectedFamily != null;
        }
        private void RemovePersonFromFamilyExecute()
        {
            if (new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog() == true)
            {
                // FamilyID 0 means no family; FamilyHead is cleared too, so a removed person is
                // not still marked as the head.
                SelectedPersonInFamily.FamilyID = 0;
                SelectedPersonInFamily.FamilyHead = false;
                RefreshPersonsInFamily();
            }
        }
        #endregion

        #region Remove All Persons
        public ICommand RemoveAllPersonsFromFamily => new RelayCommand(RemoveAllPersonsFromFamilyExecute, CanRemoveAllPersonsFromFamilyExecute);
        private bool CanRemoveAllPersonsFromFamilyExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator
                && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit
                && PersonsInFamily.Count > 0
                && SelectedFamily != null;
        }
        private void RemoveAllPersonsFromFamilyExecute()
        {
            if (new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog() == true)
            {
                // Only item properties change inside the loop, not the collection, so enumerating
                // it stays valid; the refresh afterwards replaces it with an empty collection.
                foreach (Person item in PersonsInFamily)
                {
                    item.FamilyID = 0;
                    item.FamilyHead = false;
                }
                RefreshPersonsInFamily();
            }

        }
        #endregion
        #endregion
    }
}
