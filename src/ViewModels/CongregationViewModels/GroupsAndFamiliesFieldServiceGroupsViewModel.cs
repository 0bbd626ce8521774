/*
 * Drives a page of up to six side-by-side panels, each showing the persons of one field service
 * group with totals for its active members. The user can page through the groups, add or delete a
 * group, warn on duplicate overseer or assistant picks, and move persons between groups by drag
 * and drop. FieldServiceGroupsStartIndex and the per-page setting decide, through
 * SetFieldServiceGroupIndexes, which index of the shared group list each panel reads. Each index
 * setter reloads its panel's FieldServiceGroupViewModel from the shared person list when the index
 * changes. All data lives in the injected JWSchedulerDataObject, and edits write straight onto its
 * Person and FieldServiceGroup objects. Adding or deleting a group calls
 * SetFieldServiceGroupIndexes and then RefreshFieldServiceGroupPanels, because an unchanged index
 * triggers no reload.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// Implements the drag-drop library's IDropTarget so the panel grids can accept dragged
    /// persons: DragOver decides the visual feedback, and Drop reassigns the persons and rebuilds
    /// the panels.
    /// </summary>
    public class GroupsAndFamiliesFieldServiceGroupsViewModel : ObservableObject, GongSolutions.Wpf.DragDrop.IDropTarget
    {
        /// <summary>
        /// Shared data for the whole view: the group and person lists, the settings
        /// (FieldServiceGroupsPerPage), the program status, the user's access rights and the UI
        /// texts used in dialogs. Every panel reads from it, so changes made through other views
        /// show up here on the next refresh.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; set; }

        /// <summary>
        /// One-based position of the first panel on the page. Panel n reads list index StartIndex +
        /// n - 2, so a start of 3 gives panel 1 index 2, panel 2 index 3 and so on up to panel 6 at
        /// index 7.
        /// </summary>
        private int _fieldServiceGroupsStartIndex = 1;
        public int NavigatePersonID { get; set; }
        /// <summary>
        /// Only stores the data object. The panels show nothing until SetFieldServiceGroupIndexes
        /// runs, because that is the only place in this class that assigns the six indexes.
        /// </summary>
        public GroupsAndFamiliesFieldServiceGroupsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }
        /// <summary>
        /// Raises a change only when the value differs. Setting it does not move the panels by
        /// itself, so both page commands call SetFieldServiceGroupIndexes right after changing it.
        /// </summary>
        public int FieldServiceGroupsStartIndex
        {
            get
            {
                return _fieldServiceGroupsStartIndex;
            }

            set
            {
                if (_fieldServiceGroupsStartIndex != value)
                {
                    _fieldServiceGroupsStartIndex = value;
                    RaisePropertyChanged("FieldServiceGroupsStartIndex");
                }
            }
        }

        /// <summary>
        /// The group that the delete command and CanEditSelectedFieldServiceGroup act on.
        /// NewFieldServiceGroupExecute also sets it to the group it has just created.
        /// </summary>
        private FieldServiceGroup _selectedFieldServiceGroup;
        public FieldServiceGroup SelectedFieldServiceGroup
        {
            get
            {
                return _selectedFieldServiceGroup;
            }

            set
            {
                if (_selectedFieldServiceGroup != value)
                {
                    _selectedFieldServiceGroup = value;
                    // CanEditSelectedFieldServiceGroup is computed from this property, so the
                    // binding must be told it changed too. Without this, buttons bound to it would
                    // keep their old enabled state after a new selection.
                    RaisePropertyChanged("SelectedFieldServiceGroup");
                    RaisePropertyChanged("CanEditSelectedFieldServiceGroup");
                }

            }
        }

        public bool CanEditSelectedFieldServiceGroup
        {
            get
            {
                // All four conditions must hold. A group whose ID is 0 or negative is never
                // editable, whatever the user's access, so a list entry with such an ID cannot be
                // deleted through this view.
                return SelectedFieldServiceGroup != null && SelectedFieldServiceGroup.ID > 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
            }
        }

        /// <summary>
        /// Starts at -1 rather than 0. ElementAtOrDefault(-1) yields null, so panel 1 is empty
        /// until the first SetFieldServiceGroupIndexes call. That call sets it to StartIndex - 1 (0
        /// at start), which counts as a change and triggers the first reload.
        /// </summary>
        private int _selectedFieldServiceGroup1Index = -1;
        /// <summary>
        /// Changing the index raises both the index and the derived group, then rebuilds panel 1's
        /// persons and totals. Setting the same value again does nothing, which is why group
        /// additions and deletions refresh the panels explicitly.
        /// </summary>
        public int SelectedFieldServiceGroup1Index
        {
            get
            {
                return _selectedFieldServiceGroup1Index;
            }

            set
            {
                if (_selectedFieldServiceGroup1Index != value)
                {
                    _selectedFieldServiceGroup1Index = value;
                    RaisePropertyChanged("SelectedFieldServiceGroup1Index");
                    RaisePropertyChanged("SelectedFieldServiceGroup1");

                    // Runs after the notifications. RefreshFieldServiceGroup1Persons reads
                    // SelectedFieldServiceGroup1 itself, which is computed from the index just
                    // stored.
                    RefreshFieldServiceGroup1Persons();
                }

            }
        }

        public FieldServiceGroup SelectedFieldServiceGroup1
        {
            get
            {
                // Computed on each read, not cached. ElementAtOrDefault returns null when the
                // index is past the end: with 4 groups in the list, index 5 gives null, and the
                // panel then shows an empty list with zero totals.
                return JWSchedulerDataObject.FieldServiceGroupsListWithUnassignedAtStart.ElementAtOrDefault(SelectedFieldServiceGroup1Index);
            }
        }

        /// <summary>
        /// Unlike panel 1, this starts at 0, so until SetFieldServiceGroupIndexes assigns it,
        /// SelectedFieldServiceGroup2 reads the first list element.
        /// </summary>
        private int _selectedFieldServiceGroup2Index;
        /// <summary>
        /// Assigned by SetFieldServiceGroupIndexes only when the per-page setting is above 1.
        /// Otherwise it keeps its last value while the panel is hidden.
        /// </summary>
        public int SelectedFieldServiceGroup2Index
        {
            get
            {
                return _selectedFieldServiceGroup2Index;
            }

            set
            {
                if (_selectedFieldServiceGroup2Index != value)
                {
                    _selectedFieldServiceGroup2Index = value;
                    RaisePropertyChanged("SelectedFieldServiceGroup2Index");
                    RaisePropertyChanged("SelectedFieldServiceGroup2");

                    // Rebuilds panel 2 from the newly selected group. A hidden panel is rebuilt
                    // only when its index actually changes.
                    RefreshFieldServiceGroup2Persons();
                }

            }
        }

        public FieldServiceGroup SelectedFieldServiceGroup2
        {
            get
            {
                return JWSchedulerDataObject.FieldServiceGroupsListWithUnassignedAtStart.ElementAtOrDefault(SelectedFieldServiceGroup2Index);
            }
        }

        private int _selectedFieldServiceGroup3Index;
        /// <summary>
        /// Assigned only when the per-page setting is above 2. Panel 3 then reads list index
        /// StartIndex + 1.
        /// </summary>
        public int SelectedFieldServiceGroup3Index
        {
            get
            {
                return _selectedFieldServiceGroup3Index;
            }

            set
            {
                if (_selectedFieldServiceGroup3Index != value)
                {
                    _selectedFieldServiceGroup3Index = value;
                    RaisePropertyChanged("SelectedFieldServiceGroup3Index");
                    RaisePropertyChanged("SelectedFieldServiceGroup3");

                    RefreshFieldServiceGroup3Persons();
                }

            }
        }

        public FieldServiceGroup SelectedFieldServiceGroup3
        {
            get
            {
                return JWSchedulerDataObject.FieldServiceGroupsListWithUnassignedAtStart.ElementAtOrDefault(SelectedFieldServiceGroup3Index);
            }
        }

        private int _selectedFieldServiceGroup4Index;
        /// <summary>
        /// Assigned only when the per-page setting is above 3. Panel 4 then reads list index
        /// StartIndex + 2.
        /// </summary>
        public int SelectedFieldServiceGroup4Index
        {
            get
            {
                return _selectedFieldServiceGroup4Index;
            }

            set
            {
                if (_selectedFieldServiceGroup4Index != value)
                {
                    _selectedFieldServiceGroup4Index = value;
                    RaisePropertyChanged("SelectedFieldServiceGroup4Index");

                    RaisePropertyChanged("SelectedFieldServiceGroup4");

                    RefreshFieldServiceGroup4Persons();
                }

            }
        }

        public FieldServiceGroup SelectedFieldServiceGroup4
        {
            get
            {
                return JWSchedulerDataObject.FieldServiceGroupsListWithUnassignedAtStart.ElementAtOrDefault(SelectedFieldServiceGroup4Index);
            }
        }

        private int _selectedFieldServiceGroup5Index;
        /// <summary>
        /// Assigned only when the per-page setting is above 4. Panel 5 then reads list index
        /// StartIndex + 3.
        /// </summary>
        public int SelectedFieldServiceGroup5Index
        {
            get
            {
                return _selectedFieldServiceGroup5Index;
            }

            set
            {
                if (_selectedFieldServiceGroup5Index != value)
                {
                    _selectedFieldServiceGroup5Index = value;
                    RaisePropertyChanged("SelectedFieldServiceGroup5Index");
                    RaisePropertyChanged("SelectedFieldServiceGroup5");

                    RefreshFieldServiceGroup5Persons();
                }

            }
        }

        public FieldServiceGroup SelectedFieldServiceGroup5
        {
            get
            {
                return JWSchedulerDataObject.FieldServiceGroupsListWithUnassignedAtStart.ElementAtOrDefault(SelectedFieldServiceGroup5Index);
            }
        }

        private int _selectedFieldServiceGroup6Index;
        /// <summary>
        /// Assigned only when the per-page setting is above 5, so 6 panels is the most this code
        /// can fill. Panel 6 reads list index StartIndex + 4.
        /// </summary>
        public int SelectedFieldServiceGroup6Index
        {
            get
            {
                return _selectedFieldServiceGroup6Index;
            }

            set
            {
                if (_selectedFieldServiceGroup6Index != value)
                {
                    _selectedFieldServiceGroup6Index = value;
                    RaisePropertyChanged("SelectedFieldServiceGroup6Index");
                    RaisePropertyChanged("SelectedFieldServiceGroup6");

                    RefreshFieldServiceGroup6Persons();
                }

            }
        }

        public FieldServiceGroup SelectedFieldServiceGroup6
        {
            get
            {
                return JWSchedulerDataObject.FieldServiceGroupsListWithUnassignedAtStart.ElementAtOrDefault(SelectedFieldServiceGroup6Index);
            }
        }






        /// <summary>
        /// One view model per panel, created with the class and kept for its lifetime. The refresh
        /// methods and SetFieldServiceGroupIndexes change its members in place rather than swapping
        /// the instance, so the bindings to these six properties stay attached.
        /// </summary>
        private FieldServiceGroupViewModel _fieldServiceGroup1ViewModel = new FieldServiceGroupViewModel();
        public FieldServiceGroupViewModel FieldServiceGroup1ViewModel
        {
            get
            {
                return _fieldServiceGroup1ViewModel;
            }

            set
            {
                if (_fieldServiceGroup1ViewModel != value)
                {
                    _fieldServiceGroup1ViewModel = value;
                    RaisePropertyChanged("FieldServiceGroup1ViewModel");
                }

            }
        }

        private FieldServiceGroupViewModel _fieldServiceGroup2ViewModel = new FieldServiceGroupViewModel();
        public FieldServiceGroupViewModel FieldServiceGroup2ViewModel
        {
            get
            {
                return _fieldServiceGroup2ViewModel;
            }

            set
            {
                if (_fieldServiceGroup2ViewModel != value)
                {
                    _fieldServiceGroup2ViewModel = value;
                    RaisePropertyChanged("FieldServiceGroup2ViewModel");
                }

            }
        }

        private FieldServiceGroupViewModel _fieldServiceGroup3ViewModel = new FieldServiceGroupViewModel();
        public FieldServiceGroupViewModel FieldServiceGroup3ViewModel
        {
            get
            {
                return _fieldServiceGroup3ViewModel;
            }

            set
            {
                if (_fieldServiceGroup3ViewModel != value)
                {
                    _fieldServiceGroup3ViewModel = value;
                    RaisePropertyChanged("FieldServiceGroup3ViewModel");
                }

            }
        }

        private FieldServiceGroupViewModel _fieldServiceGroup4ViewModel = new FieldServiceGroupViewModel();
        public FieldServiceGroupViewModel FieldServiceGroup4ViewModel
        {
            get
            {
                return _fieldServiceGroup4ViewModel;
            }

            set
            {
                if (_fieldServiceGroup4ViewModel != value)
                {
                    _fieldServiceGroup4ViewModel = value;
                    RaisePropertyChanged("FieldServiceGroup4ViewModel");
                }

            }
        }

        private FieldServiceGroupViewModel _fieldServiceGroup5ViewModel = new FieldServiceGroupViewModel();
        public FieldServiceGroupViewModel FieldServiceGroup5ViewModel
        {
            get
            {
                return _fieldServiceGroup5ViewModel;
            }

            set
            {
                if (_fieldServiceGroup5ViewModel != value)
                {
                    _fieldServiceGroup5ViewModel = value;
                    RaisePropertyChanged("FieldServiceGroup5ViewModel");
                }

            }
        }

        private FieldServiceGroupViewModel _fieldServiceGroup6ViewModel = new FieldServiceGroupViewModel();
        public FieldServiceGroupViewModel FieldServiceGroup6ViewModel
        {
            get
            {
                return _fieldServiceGroup6ViewModel;
            }

            set
            {
                if (_fieldServiceGroup6ViewModel != value)
                {
                    _fieldServiceGroup6ViewModel = value;
                    RaisePropertyChanged("FieldServiceGroup6ViewModel");
                }

            }
        }

        /// <summary>
        /// The row selected in panel 1's grid. SelectGroup1OverseerAssistantExecute reads it to
        /// find whose responsibility was just changed. The five siblings below play the same role
        /// for panels 2 to 6.
        /// </summary>
        private Person _selectedGroup1Person;
        public Person SelectedGroup1Person
        {
            get
            {
                return _selectedGroup1Person;
            }

            set
            {
                if (_selectedGroup1Person != value)
                {
                    _selectedGroup1Person = value;
                    RaisePropertyChanged("SelectedGroup1Person");
                }
            }
        }

        private Person _selectedGroup2Person;
        public Person SelectedGroup2Person
        {
            get
            {
                return _selectedGroup2Person;
            }

            set
            {
                if (_selectedGroup2Person != value)
                {
                    _selectedGroup2Person = value;
                    RaisePropertyChanged("SelectedGroup2Person");
                }
            }
        }

        private Person _selectedGroup3Person;
        public Person SelectedGroup3Person
        {
            get
            {
                return _selectedGroup3Person;
            }

            set
            {
                if (_selectedGroup3Person != value)
                {
                    _selectedGroup3Person = value;
                    RaisePropertyChanged("SelectedGroup3Person");
                }
            }
        }

        private Person _selectedGroup4Person;
        public Person SelectedGroup4Person
        {
            get
            {
                return _selectedGroup4Person;
            }

            set
            {
                if (_selectedGroup4Person != value)
                {
                    _selectedGroup4Person = value;
                    RaisePropertyChanged("SelectedGroup4Person");
                }
            }
        }

        private Person _selectedGroup5Person;
        public Person SelectedGroup5Person
        {
            get
            {
                return _selectedGroup5Person;
            }

            set
            {
                if (_selectedGroup5Person != value)
                {
                    _selectedGroup5Person = value;
                    RaisePropertyChanged("SelectedGroup5Person");
                }
            }
        }

        private Person _selectedGroup6Person;
        public Person SelectedGroup6Person
        {
            get
            {
                return _selectedGroup6Person;
            }

            set
            {
                if (_selectedGroup6Person != value)
                {
                    _selectedGroup6Person = value;
                    RaisePropertyChanged("SelectedGroup6Person");
                }
            }
        }



        /// <summary>
        /// Places the panels for the current start index and per-page setting. Panel n gets index
        /// StartIndex + n - 2, and only the first FieldServiceGroupsPerPage panels are shown.
        /// Example: a start of 1 and a per-page setting of 3 give panel 1 index 0, panel 2 index 1
        /// and panel 3 index 2, with panels 4 to 6 hidden.
        /// </summary>
        public void SetFieldServiceGroupIndexes()
        {
            // Hides panels 2 to 6 first so that lowering the per-page setting hides the extra
            // panels. Panel 1's Show is never touched here; it keeps its initial true.
            FieldServiceGroup2ViewModel.Show = FieldServiceGroup3ViewModel.Show = FieldServiceGroup4ViewModel.Show = FieldServiceGroup5ViewModel.Show = FieldServiceGroup6ViewModel.Show = false;

            // Panel 1 is always assigned, whatever the per-page setting, so a setting of 0 or 1
            // still shows one panel.
            SelectedFieldServiceGroup1Index = FieldServiceGroupsStartIndex - 1;
            // Each test both shows the panel and moves its index. A panel past the per-page count
            // keeps its old index and persons but is hidden.
            if (JWSchedulerDataObject.Settings.FieldServiceGroupsPerPage > 1) { FieldServiceGroup2ViewModel.Show = true; SelectedFieldServiceGroup2Index = FieldServiceGroupsStartIndex; }
            if (JWSchedulerDataObject.Settings.FieldServiceGroupsPerPage > 2) { FieldServiceGroup3ViewModel.Show = true; SelectedFieldServiceGroup3Index = FieldServiceGroupsStartIndex + 1; }
            if (JWSchedulerDataObject.Settings.FieldServiceGroupsPerPage > 3) { FieldServiceGroup4ViewModel.Show = true; SelectedFieldServiceGroup4Index = FieldServiceGroupsStartIndex + 2; }
            if (JWSchedulerDataObject.Settings.FieldServiceGroupsPerPage > 4) { FieldServiceGroup5ViewModel.Show = true; SelectedFieldServiceGroup5Index = FieldServiceGroupsStartIndex + 3; }
            if (JWSchedulerDataObject.Settings.FieldServiceGroupsPerPage > 5) { FieldServiceGroup6ViewModel.Show = true; SelectedFieldServiceGroup6Index = FieldServiceGroupsStartIndex + 4; }
        }


        /// <summary>The six group panels show the groups anew after a group is added or deleted.</summary>
        private void RefreshFieldServiceGroupPanels()
        {
            // A group added or deleted can shift which group sits at an unchanged index. The index
            // setters would not fire in that case, so the derived group properties are raised
            // directly.
            RaisePropertyChanged("SelectedFieldServiceGroup1");
            RaisePropertyChanged("SelectedFieldServiceGroup2");
            RaisePropertyChanged("SelectedFieldServiceGroup3");
            RaisePropertyChanged("SelectedFieldServiceGroup4");
            RaisePropertyChanged("SelectedFieldServiceGroup5");
            RaisePropertyChanged("SelectedFieldServiceGroup6");
            // Raising the group properties updates only the headers. The persons and totals of
            // each panel are rebuilt here from the current data.
            RefreshAllFieldServiceGroupPersons();
        }

        /// <summary>
        /// Rebuilds all six panels whether shown or hidden. Drop uses it because a moved person
        /// leaves one panel and joins another, and the source panel is not known from the drop.
        /// </summary>
        private void RefreshAllFieldServiceGroupPersons()
        {

            RefreshFieldServiceGroup1Persons();
            RefreshFieldServiceGroup2Persons();
            RefreshFieldServiceGroup3Persons();
            RefreshFieldServiceGroup4Persons();
            RefreshFieldServiceGroup5Persons();
            RefreshFieldServiceGroup6Persons();


        }

        /// <summary>
        /// Rebuilds panel 1 from the shared person list. If SelectedFieldServiceGroup1 is null, the
        /// panel instead gets a fresh empty collection and all totals set to zero.
        /// </summary>
        private void RefreshFieldServiceGroup1Persons()
        {
            if (SelectedFieldServiceGroup1 != null)
            {
                // Only a group with a positive ID allows overseer editing. Persons whose
                // FieldServiceGroupID is 0 (as set when a group is deleted) appear in a panel only
                // if the list holds a group with ID 0, and that panel gets CanEditOverseer false.
                FieldServiceGroup1ViewModel.CanEditOverseer = SelectedFieldServiceGroup1.ID > 0;
                // Builds a new collection rather than changing the old one, so the Persons setter
                // sees a different instance and raises its change. OrderByDescending on a bool
                // puts active persons first, and being a stable sort it keeps the shared list's
                // order within each half.
                FieldServiceGroup1ViewModel.Persons = JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == SelectedFieldServiceGroup1.ID).OrderByDescending(x => x.Active).ToObservableCollection();
                // All totals count active persons only. Example: five persons, four of them active
                // and one of those four with Privilege.No, gives 3 Publishers. Inactive persons
                // are listed but never counted.
                FieldServiceGroup1ViewModel.Publishers = FieldServiceGroup1ViewModel.Persons.Count(x => x.Active && x.Privilege != Privilege.No);
                FieldServiceGroup1ViewModel.Unbaptized = FieldServiceGroup1ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.UBP);
                FieldServiceGroup1ViewModel.Elders = FieldServiceGroup1ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.E);
                FieldServiceGroup1ViewModel.MinisterialServants = FieldServiceGroup1ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.MS);
                // The pioneer counts test PioneerStatus, independently of Privilege, so one active
                // person can add to both a privilege count and a pioneer count.
                FieldServiceGroup1ViewModel.SpecialPioneers = FieldServiceGroup1ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.SpecialPioneer);
                FieldServiceGroup1ViewModel.RegularPioneers = FieldServiceGroup1ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.RegularPioneer);
                FieldServiceGroup1ViewModel.AuxiliaryPioneers = FieldServiceGroup1ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer);
            }
            else { FieldServiceGroup1ViewModel.Persons = new System.Collections.ObjectModel.ObservableCollection<Person>(); FieldServiceGroup1ViewModel.ClearTotals(); }
        }

        /// <summary>
        /// Same steps as the panel 1 rebuild, against SelectedFieldServiceGroup2 and
        /// FieldServiceGroup2ViewModel. It is called from that index setter and from
        /// RefreshAllFieldServiceGroupPersons.
        /// </summary>
        private void RefreshFieldServiceGroup2Persons()
        {
            if (SelectedFieldServiceGroup2 != null)
            {
                FieldServiceGroup2ViewModel.CanEditOverseer = SelectedFieldServiceGroup2.ID > 0;
                FieldServiceGroup2ViewModel.Persons = JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == SelectedFieldServiceGroup2.ID).OrderByDescending(x => x.Active).ToObservableCollection();
                FieldServiceGroup2ViewModel.Publishers = FieldServiceGroup2ViewModel.Persons.Count(x => x.Active && x.Privilege != Privilege.No);
                FieldServiceGroup2ViewModel.Unbaptized = FieldServiceGroup2ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.UBP);
                FieldServiceGroup2ViewModel.Elders = FieldServiceGroup2ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.E);
                FieldServiceGroup2ViewModel.MinisterialServants = FieldServiceGroup2ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.MS);
                FieldServiceGroup2ViewModel.SpecialPioneers = FieldServiceGroup2ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.SpecialPioneer);
                FieldServiceGroup2ViewModel.RegularPioneers = FieldServiceGroup2ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.RegularPioneer);
                FieldServiceGroup2ViewModel.AuxiliaryPioneers = FieldServiceGroup2ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer);
            }
            else { FieldServiceGroup2ViewModel.Persons = new System.Collections.ObjectModel.ObservableCollection<Person>(); FieldServiceGroup2ViewModel.ClearTotals(); }
        }

        /// <summary>
        /// Rebuilds panel 3 from SelectedFieldServiceGroup3 with the same rules as panel 1.
        /// </summary>
        private void RefreshFieldServiceGroup3Persons()
        {
            if (SelectedFieldServiceGroup3 != null)
            {
                FieldServiceGroup3ViewModel.CanEditOverseer = SelectedFieldServiceGroup3.ID > 0;
                FieldServiceGroup3ViewModel.Persons = JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == SelectedFieldServiceGroup3.ID).OrderByDescending(x => x.Active).ToObservableCollection();
                FieldServiceGroup3ViewModel.Publishers = FieldServiceGroup3ViewModel.Persons.Count(x => x.Active && x.Privilege != Privilege.No);
                FieldServiceGroup3ViewModel.Unbaptized = FieldServiceGroup3ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.UBP);
                FieldServiceGroup3ViewModel.Elders = FieldServiceGroup3ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.E);
                FieldServiceGroup3ViewModel.MinisterialServants = FieldServiceGroup3ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.MS);
                FieldServiceGroup3ViewModel.SpecialPioneers = FieldServiceGroup3ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.SpecialPioneer);
                FieldServiceGroup3ViewModel.RegularPioneers = FieldServiceGroup3ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.RegularPioneer);
                FieldServiceGroup3ViewModel.AuxiliaryPioneers = FieldServiceGroup3ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer);
            }
            else { FieldServiceGroup3ViewModel.Persons = new System.Collections.ObjectModel.ObservableCollection<Person>(); FieldServiceGroup3ViewModel.ClearTotals(); }
        }

        /// <summary>
        /// Rebuilds panel 4 from SelectedFieldServiceGroup4 with the same rules as panel 1.
        /// </summary>
        private void RefreshFieldServiceGroup4Persons()
        {
            if (SelectedFieldServiceGroup4 != null)
            {
                FieldServiceGroup4ViewModel.CanEditOverseer = SelectedFieldServiceGroup4.ID > 0;
                FieldServiceGroup4ViewModel.Persons = JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == SelectedFieldServiceGroup4.ID).OrderByDescending(x => x.Active).ToObservableCollection();
                FieldServiceGroup4ViewModel.Publishers = FieldServiceGroup4ViewModel.Persons.Count(x => x.Active && x.Privilege != Privilege.No);
                FieldServiceGroup4ViewModel.Unbaptized = FieldServiceGroup4ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.UBP);
                FieldServiceGroup4ViewModel.Elders = FieldServiceGroup4ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.E);
                FieldServiceGroup4ViewModel.MinisterialServants = FieldServiceGroup4ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.MS);
                FieldServiceGroup4ViewModel.SpecialPioneers = FieldServiceGroup4ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.SpecialPioneer);
                FieldServiceGroup4ViewModel.RegularPioneers = FieldServiceGroup4ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.RegularPioneer);
                FieldServiceGroup4ViewModel.AuxiliaryPioneers = FieldServiceGroup4ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer);
            }
            else { FieldServiceGroup4ViewModel.Persons = new System.Collections.ObjectModel.ObservableCollection<Person>(); FieldServiceGroup4ViewModel.ClearTotals(); }
        }

        /// <summary>
        /// Rebuilds panel 5 from SelectedFieldServiceGroup5 with the same rules as panel 1.
        /// </summary>
        private void RefreshFieldServiceGroup5Persons()
        {
            if (SelectedFieldServiceGroup5 != null)
            {
                FieldServiceGroup5ViewModel.CanEditOverseer = SelectedFieldServiceGroup5.ID > 0;
                FieldServiceGroup5ViewModel.Persons = JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == SelectedFieldServiceGroup5.ID).OrderByDescending(x => x.Active).ToObservableCollection();
                FieldServiceGroup5ViewModel.Publishers = FieldServiceGroup5ViewModel.Persons.Count(x => x.Active && x.Privilege != Privilege.No);
                FieldServiceGroup5ViewModel.Unbaptized = FieldServiceGroup5ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.UBP);
                FieldServiceGroup5ViewModel.Elders = FieldServiceGroup5ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.E);
                FieldServiceGroup5ViewModel.MinisterialServants = FieldServiceGroup5ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.MS);
                FieldServiceGroup5ViewModel.SpecialPioneers = FieldServiceGroup5ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.SpecialPioneer);
                FieldServiceGroup5ViewModel.RegularPioneers = FieldServiceGroup5ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.RegularPioneer);
                FieldServiceGroup5ViewModel.AuxiliaryPioneers = FieldServiceGroup5ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer);
            }
            else { FieldServiceGroup5ViewModel.Persons = new System.Collections.ObjectModel.ObservableCollection<Person>(); FieldServiceGroup5ViewModel.ClearTotals(); }
        }

        /// <summary>
        /// Rebuilds panel 6 from SelectedFieldServiceGroup6 with the same rules as panel 1.
        /// </summary>
        private void RefreshFieldServiceGroup6Persons()
        {
            if (SelectedFieldServiceGroup6 != null)
            {
                FieldServiceGroup6ViewModel.CanEditOverseer = SelectedFieldServiceGroup6.ID > 0;
                FieldServiceGroup6ViewModel.Persons = JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == SelectedFieldServiceGroup6.ID).OrderByDescending(x => x.Active).ToObservableCollection();
                FieldServiceGroup6ViewModel.Publishers = FieldServiceGroup6ViewModel.Persons.Count(x => x.Active && x.Privilege != Privilege.No);
                FieldServiceGroup6ViewModel.Unbaptized = FieldServiceGroup6ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.UBP);
                FieldServiceGroup6ViewModel.Elders = FieldServiceGroup6ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.E);
                FieldServiceGroup6ViewModel.MinisterialServants = FieldServiceGroup6ViewModel.Persons.Count(x => x.Active && x.Privilege == Privilege.MS);
                FieldServiceGroup6ViewModel.SpecialPioneers = FieldServiceGroup6ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.SpecialPioneer);
                FieldServiceGroup6ViewModel.RegularPioneers = FieldServiceGroup6ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.RegularPioneer);
                FieldServiceGroup6ViewModel.AuxiliaryPioneers = FieldServiceGroup6ViewModel.Persons.Count(x => x.Active && x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer);
            }
            else { FieldServiceGroup6ViewModel.Persons = new System.Collections.ObjectModel.ObservableCollection<Person>(); FieldServiceGroup6ViewModel.ClearTotals(); }
        }

        /// <summary>
        /// Returns a new RelayCommand on each read. The command has no CanExecute, so it can always
        /// run, and it only checks; it changes no data.
        /// </summary>
        public ICommand SelectGroup1OverseerAssistant
        {
            get
            {
                return new RelayCommand(SelectGroup1OverseerAssistantExecute);
            }
        }

        /// <summary>
        /// Checks panel 1 after its selected person's GroupResponsibility has been set. If another
        /// person in the same panel already holds that role, it shows a modal warning. The value
        /// already chosen stays as it is.
        /// </summary>
        private void SelectGroup1OverseerAssistantExecute()
        {
            // The else belongs to the inner if, so the null test guards both checks. Comparing by
            // ID leaves the selected person out. Example: if the selected person becomes Overseer
            // and another person in the panel is already Overseer, the overseer warning shows; if
            // no other Overseer is listed, nothing happens.
            if (SelectedGroup1Person != null && SelectedFieldServiceGroup1 != null)
                if (SelectedGroup1Person.GroupResponsibility == GroupResponsibilities.Overseer && FieldServiceGroup1ViewModel.Persons.Any(x => x.ID != SelectedGroup1Person.ID && x.GroupResponsibility == GroupResponsibilities.Overseer))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasOverseer) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                else if (SelectedGroup1Person.GroupResponsibility == GroupResponsibilities.Assistant && FieldServiceGroup1ViewModel.Persons.Any(x => x.ID != SelectedGroup1Person.ID && x.GroupResponsibility == GroupResponsibilities.Assistant))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasAssistant) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand SelectGroup2OverseerAssistant
        {
            get
            {
                return new RelayCommand(SelectGroup2OverseerAssistantExecute);
            }
        }

        /// <summary>
        /// Same check as panel 1, against SelectedGroup2Person and panel 2's persons.
        /// </summary>
        private void SelectGroup2OverseerAssistantExecute()
        {
            if (SelectedGroup2Person != null && SelectedFieldServiceGroup2 != null)
                if (SelectedGroup2Person.GroupResponsibility == GroupResponsibilities.Overseer && FieldServiceGroup2ViewModel.Persons.Any(x => x.ID != SelectedGroup2Person.ID && x.GroupResponsibility == GroupResponsibilities.Overseer))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasOverseer) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                else if (SelectedGroup2Person.GroupResponsibility == GroupResponsibilities.Assistant && FieldServiceGroup2ViewModel.Persons.Any(x => x.ID != SelectedGroup2Person.ID && x.GroupResponsibility == GroupResponsibilities.Assistant))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasAssistant) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand SelectGroup3OverseerAssistant
        {
            get
            {
                return new RelayCommand(SelectGroup3OverseerAssistantExecute);
            }
        }

        /// <summary>
        /// Same check as panel 1, against SelectedGroup3Person and panel 3's persons.
        /// </summary>
        private void SelectGroup3OverseerAssistantExecute()
        {
            if (SelectedGroup3Person != null && SelectedFieldServiceGroup3 != null)
                if (SelectedGroup3Person.GroupResponsibility == GroupResponsibilities.Overseer && FieldServiceGroup3ViewModel.Persons.Any(x => x.ID != SelectedGroup3Person.ID && x.GroupResponsibility == GroupResponsibilities.Overseer))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasOverseer) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                else if (SelectedGroup3Person.GroupResponsibility == GroupResponsibilities.Assistant && FieldServiceGroup3ViewModel.Persons.Any(x => x.ID != SelectedGroup3Person.ID && x.GroupResponsibility == GroupResponsibilities.Assistant))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasAssistant) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand SelectGroup4OverseerAssistant
        {
            get
            {
                return new RelayCommand(SelectGroup4OverseerAssistantExecute);
            }
        }

        /// <summary>
        /// Same check as panel 1, against SelectedGroup4Person and panel 4's persons.
        /// </summary>
        private void SelectGroup4OverseerAssistantExecute()
        {
            if (SelectedGroup4Person != null && SelectedFieldServiceGroup4 != null)
                if (SelectedGroup4Person.GroupResponsibility == GroupResponsibilities.Overseer && FieldServiceGroup4ViewModel.Persons.Any(x => x.ID != SelectedGroup4Person.ID && x.GroupResponsibility == GroupResponsibilities.Overseer))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasOverseer) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                else if (SelectedGroup4Person.GroupResponsibility == GroupResponsibilities.Assistant && FieldServiceGroup4ViewModel.Persons.Any(x => x.ID != SelectedGroup4Person.ID && x.GroupResponsibility == GroupResponsibilities.Assistant))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasAssistant) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand SelectGroup5OverseerAssistant
        {
            get
            {
                return new RelayCommand(SelectGroup5OverseerAssistantExecute);
            }
        }

        /// <summary>
        /// Same check as panel 1, against SelectedGroup5Person and panel 5's persons.
        /// </summary>
        private void SelectGroup5OverseerAssistantExecute()
        {
            if (SelectedGroup5Person != null && SelectedFieldServiceGroup5 != null)
                if (SelectedGroup5Person.GroupResponsibility == GroupResponsibilities.Overseer && FieldServiceGroup5ViewModel.Persons.Any(x => x.ID != SelectedGroup5Person.ID && x.GroupResponsibility == GroupResponsibilities.Overseer))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasOverseer) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                else if (SelectedGroup5Person.GroupResponsibility == GroupResponsibilities.Assistant && FieldServiceGroup5ViewModel.Persons.Any(x => x.ID != SelectedGroup5Person.ID && x.GroupResponsibility == GroupResponsibilities.Assistant))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasAssistant) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand SelectGroup6OverseerAssistant
        {
            get
            {
                return new RelayCommand(SelectGroup6OverseerAssistantExecute);
            }
        }

        /// <summary>
        /// Same check as panel 1, against SelectedGroup6Person and panel 6's persons.
        /// </summary>
        private void SelectGroup6OverseerAssistantExecute()
        {
            if (SelectedGroup6Person != null && SelectedFieldServiceGroup6 != null)
                if (SelectedGroup6Person.GroupResponsibility == GroupResponsibilities.Overseer && FieldServiceGroup6ViewModel.Persons.Any(x => x.ID != SelectedGroup6Person.ID && x.GroupResponsibility == GroupResponsibilities.Overseer))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasOverseer) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                else if (SelectedGroup6Person.GroupResponsibility == GroupResponsibilities.Assistant && FieldServiceGroup6ViewModel.Persons.Any(x => x.ID != SelectedGroup6Person.ID && x.GroupResponsibility == GroupResponsibilities.Assistant))
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningGroupAlreadyHasAssistant) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand PreviousPage
        {
            get
            {
                return new RelayCommand(PreviousPageExecute, CanPreviousPageExecute);
            }
        }

        private bool CanPreviousPageExecute()
        {
            // Keeps the start index at 1 or more, so panel 1's index never drops below 0.
            return FieldServiceGroupsStartIndex > 1;
        }

        private void PreviousPageExecute()
        {
            // Moves the page back by one group, not by a whole page. Every visible panel shifts
            // one place.
            FieldServiceGroupsStartIndex--;
            SetFieldServiceGroupIndexes();
        }

        public ICommand NextPage
        {
            get
            {
                return new RelayCommand(NextPageExecute, CanNextPageExecute);
            }
        }

        private bool CanNextPageExecute()
        {
            // The page can advance while the start index is at most Count minus the per-page
            // setting. Example: if this list holds 8 groups and 3 fit per page, Next is enabled up
            // to a start of 5, so the last start is 6, and panels 1 to 3 read indexes 5, 6 and 7.
            return FieldServiceGroupsStartIndex <= JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned.Count - JWSchedulerDataObject.Settings.FieldServiceGroupsPerPage;
        }

        private void NextPageExecute()
        {
            // Advances one group at a time, like PreviousPageExecute.
            FieldServiceGroupsStartIndex++;
            SetFieldServiceGroupIndexes();
        }

        public ICommand UpdateFieldServiceGroupssPerPage
        {
            get
            {
                return new RelayCommand(UpdateFieldServiceGroupssPerPageExecute);
            }
        }

        /// <summary>
        /// Re-places the panels after the per-page setting changes. The start index is left as it
        /// is, so panels that now reach past the end of the list read null and show empty.
        /// </summary>
        private void UpdateFieldServiceGroupssPerPageExecute()
        {
            SetFieldServiceGroupIndexes();
        }

        public ICommand NewFieldServiceGroup
        {
            get
            {
                return new RelayCommand(NewFieldServiceGroupExecute, CanNewFieldServiceGroupExecute);
            }
        }

        private bool CanNewFieldServiceGroupExecute()
        {
            // Needs data loaded and Edit access to person information. It is the same test Drop
            // and CanDeleteFieldServiceGroupExecute apply.
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
        }

        private void NewFieldServiceGroupExecute()
        {
            // The new group takes the next ID from the data object, and its name is the UI's Name
            // text wrapped in angle brackets. It also becomes SelectedFieldServiceGroup, which
            // raises CanEditSelectedFieldServiceGroup.
            SelectedFieldServiceGroup = new FieldServiceGroup { ID = JWSchedulerDataObject.FieldServiceGroupsNextID(), Name = "<" + JWSchedulerDataObject.ProgramUI.Name + ">" };
            JWSchedulerDataObject.AddUpdateFieldServiceGroup(SelectedFieldServiceGroup, false);
            // Order matters: the indexes are placed first, then RefreshFieldServiceGroupPanels
            // re-reads every panel. This covers panels whose index did not change but whose list
            // element did after the addition.
            SetFieldServiceGroupIndexes();
            RefreshFieldServiceGroupPanels();
        }

        public ICommand DeleteFieldServiceGroup
        {
            get
            {
                return new RelayCommand(DeleteFieldServiceGroupExecute, CanDeleteFieldServiceGroupExecute);
            }
        }

        private bool CanDeleteFieldServiceGroupExecute()
        {
            // CanEditSelectedFieldServiceGroup also requires a selected group with a positive ID,
            // so the execute method can read SelectedFieldServiceGroup.ID without a null check.
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit && CanEditSelectedFieldServiceGroup;
        }

        private void DeleteFieldServiceGroupExecute()
        {
            // Opens a modal confirmation. GetValueOrDefault turns a null dialog result into false,
            // so closing the dialog without a choice cancels the delete.
            bool deleteFieldServiceGroupResult = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog().GetValueOrDefault();

            if (deleteFieldServiceGroupResult == true)
            {
                // Detaches the members before the group is removed. Each one loses its
                // responsibility and gets group ID 0, so no person keeps pointing at the deleted
                // ID.
                foreach (var person in JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == SelectedFieldServiceGroup.ID))
                {
                    person.GroupResponsibility = GroupResponsibilities.None;
                    person.FieldServiceGroupID = 0;
                }

                // Deleting by ID happens after the persons are detached. SelectedFieldServiceGroup
                // still refers to the removed object afterwards.
                JWSchedulerDataObject.DeleteFieldServiceGroup(SelectedFieldServiceGroup.ID);
                // The list just shrank, so the panels are placed again and then re-read, as in
                // NewFieldServiceGroupExecute.
                SetFieldServiceGroupIndexes();
                RefreshFieldServiceGroupPanels();
            }
        }


        /// <summary>
        /// Runs repeatedly while a drag hovers. It collects the dragged persons from either a
        /// single Person or a multi-selection List&lt;object&gt;, and marks the target as a copy
        /// drop only if something was dragged and the target's items are an ObservableCollection of
        /// Person. Access rights are not checked here; Drop checks them.
        /// </summary>
        public void DragOver(GongSolutions.Wpf.DragDrop.IDropInfo dropInfo)
        {
            List<Person> personsList = new List<Person>();
            var targetCollection = dropInfo.TargetCollection as System.Collections.ObjectModel.ObservableCollection<Person>;
            if (dropInfo.Data is Person)
                personsList.Add(dropInfo.Data as Person);
            else
            {
                foreach (object per in (dropInfo.Data as List<object>))
                    personsList.Add(per as Person);
            }

            if (personsList.Count > 0 && targetCollection != null)
            {
                // With neither the highlight nor an effect set, the drag shows as not droppable on
                // this target.
                dropInfo.DropTargetAdorner = GongSolutions.Wpf.DragDrop.DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Copy;
            }
        }


        /// <summary>
        /// Moves the dragged persons into the group shown by the grid they were dropped on. It
        /// writes their FieldServiceGroupID directly on the shared Person objects rather than
        /// copying rows, then rebuilds all panels once.
        /// </summary>
        public void Drop(GongSolutions.Wpf.DragDrop.IDropInfo dropInfo)
        {
            // Repeats the edit-access test of the add and delete commands. A drop without data
            // loaded or without Edit access is ignored silently.
            if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded && JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit)
            {
                // Builds the list the same way as DragOver. The two must agree on which data
                // shapes are accepted.
                List<Person> personsList = new List<Person>();
                if (dropInfo.Data is Person)
                    personsList.Add(dropInfo.Data as Person);
                else
                {
                    foreach (object per in (dropInfo.Data as List<object>))
                        personsList.Add(per as Person);
                }


                // Precondition: the drop target is a DataGrid. Its Name chooses the panel, and it
                // must be one of the six strings below; any other name leaves
                // selectedFieldServiceGroup null, and the loop then changes nobody.
                System.Windows.Controls.DataGrid dataGrid = (System.Windows.Controls.DataGrid)dropInfo.VisualTarget;

                FieldServiceGroup selectedFieldServiceGroup = null;
                // The match reads the panel's current group at drop time. A panel whose index is
                // past the end of the list yields null, so drops on it change nothing.
                if (dataGrid.Name == "DataGridFieldServiceGroup1")
                    selectedFieldServiceGroup = SelectedFieldServiceGroup1;
                else if (dataGrid.Name == "DataGridFieldServiceGroup2")
                    selectedFieldServiceGroup = SelectedFieldServiceGroup2;
                else if (dataGrid.Name == "DataGridFieldServiceGroup3")
                    selectedFieldServiceGroup = SelectedFieldServiceGroup3;
                else if (dataGrid.Name == "DataGridFieldServiceGroup4")
                    selectedFieldServiceGroup = SelectedFieldServiceGroup4;
                else if (dataGrid.Name == "DataGridFieldServiceGroup5")
                    selectedFieldServiceGroup = SelectedFieldServiceGroup5;
                else if (dataGrid.Name == "DataGridFieldServiceGroup6")
                    selectedFieldServiceGroup = SelectedFieldServiceGroup6;

                // Tracks whether any person actually moved, so the full rebuild runs only when
                // needed.
                bool personChanged = false;

                foreach (var person in personsList)
                {
                    // Skips persons already in the target group. Example: dropping three persons,
                    // one of them already in the group, moves two and keeps the third's
                    // responsibility as it is.
                    if (selectedFieldServiceGroup != null && person.FieldServiceGroupID != selectedFieldServiceGroup.ID)
                    {
                        person.FieldServiceGroupID = selectedFieldServiceGroup.ID;
                        // Clears the responsibility on a move, so an overseer or assistant from
                        // the old group does not arrive as a second holder of that role in the new
                        // one.
                        person.GroupResponsibility = GroupResponsibilities.None;
                        personChanged = true;
                    }
                }

                // One rebuild after the loop covers every source panel and the target panel,
                // however many persons moved.
                if (personChanged) RefreshAllFieldServiceGroupPersons();
            }
        }

        /// <summary>
        /// Left empty. All feedback for a drag is set in DragOver.
        /// </summary>
        public void DragEnter(GongSolutions.Wpf.DragDrop.IDropInfo dropInfo)
        {

        }

        /// <summary>
        /// Left empty. Nothing is set on enter that would need undoing here.
        /// </summary>
        public void DragLeave(GongSolutions.Wpf.DragDrop.IDropInfo dropInfo)
        {

        }






        /// <summary>
        /// State bound by one panel: whether it is visible, whether its overseer can be edited, its
        /// persons and seven totals. Each setter raises a change only when the value differs, so a
        /// refresh that gives the same numbers causes no binding updates.
        /// </summary>
        public class FieldServiceGroupViewModel : ObservableObject
        {
            /// <summary>
            /// Starts true, so every panel is visible until SetFieldServiceGroupIndexes hides the
            /// ones beyond the per-page setting.
            /// </summary>
            private bool _show = true;
            public bool Show
            {
                get
                {
                    return _show;
                }

                set
                {
                    if (_show != value)
                    {
                        _show = value;
                        RaisePropertyChanged("Show");
                    }
                }
            }

            /// <summary>
            /// Starts true and is set by each refresh from the group's ID. The empty-panel branch
            /// of a refresh does not change it, so a panel that goes empty keeps its last value.
            /// </summary>
            private bool _canEditOverseer = true;
            public bool CanEditOverseer
            {
                get
                {
                    return _canEditOverseer;
                }

                set
                {
                    if (_canEditOverseer != value)
                    {
                        _canEditOverseer = value;
                        RaisePropertyChanged("CanEditOverseer");
                    }
                }
            }

            /// <summary>
            /// Starts as an empty collection, so the grid never binds to null. The refresh methods
            /// assign a new collection each time rather than changing this one.
            /// </summary>
            private System.Collections.ObjectModel.ObservableCollection<Person> _persons = new System.Collections.ObjectModel.ObservableCollection<Person>();
            public System.Collections.ObjectModel.ObservableCollection<Person> Persons
            {
                get
                {
                    return _persons;
                }

                set
                {
                    if (_persons != value)
                    {
                        _persons = value;
                        RaisePropertyChanged("Persons");
                    }
                }
            }
            
            /// <summary>
            /// Count of active persons whose Privilege is anything but No, as set by the refresh
            /// methods. The six counts below follow the same pattern, each limited to active
            /// persons.
            /// </summary>
            private int _publishers;
            public int Publishers
            {
                get
                {
                    return _publishers;
                }

                set
                {
                    if (_publishers != value)
                    {
                        _publishers = value;
                        RaisePropertyChanged("Publishers");
                    }
                }
            }

            private int _unbaptized;
            public int Unbaptized
            {
                get
                {
                    return _unbaptized;
                }

                set
                {
                    if (_unbaptized != value)
                    {
                        _unbaptized = value;
                        RaisePropertyChanged("Unbaptized");
                    }
                }
            }

            private int _elders;
            public int Elders
            {
                get
                {
                    return _elders;
                }

                set
                {
                    if (_elders != value)
                    {
                        _elders = value;
                        RaisePropertyChanged("Elders");
                    }
                }
            }

            private int _ministerialServants;
            public int MinisterialServants
            {
                get
                {
                    return _ministerialServants;
                }

                set
                {
                    if (_ministerialServants != value)
                    {
                        _ministerialServants = value;
                        RaisePropertyChanged("MinisterialServants");
                    }
                }
            }

            private int _specialPioneers;
            public int SpecialPioneers
            {
                get
                {
                    return _specialPioneers;
                }

                set
                {
                    if (_specialPioneers != value)
                    {
                        _specialPioneers = value;
                        RaisePropertyChanged("SpecialPioneers");
                    }
                }
            }

            private int _regularPioneers;
            public int RegularPioneers
            {
                get
                {
                    return _regularPioneers;
                }

                set
                {
                    if (_regularPioneers != value)
                    {
                        _regularPioneers = value;
                        RaisePropertyChanged("RegularPioneers");
                    }
                }
            }

            private int _auxiliaryPioneers;
            public int AuxiliaryPioneers
            {
                get
                {
                    return _auxiliaryPioneers;
                }

                set
                {
                    if (_auxiliaryPioneers != value)
                    {
                        _auxiliaryPioneers = value;
                        RaisePropertyChanged("AuxiliaryPioneers");
                    }
                }
            }

            /// <summary>
            /// Used when a panel has no group. It resets the totals but leaves Persons and the two
            /// flags to the caller.
            /// </summary>
            public void ClearTotals()
            {
                // Assignment chains from right to left, so each of the seven totals gets 0, and
                // each raises its own change only if it was nonzero before.
                Publishers = Unbaptized = Elders = MinisterialServants = SpecialPioneers = RegularPioneers = AuxiliaryPioneers = 0;
            }
        }





    }

}
