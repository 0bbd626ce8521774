/*
 * Lets the user manage a congregation's other groups: create and delete groups, add and remove
 * members, mark a captain, and switch a group's midweek, weekend and language-group flags. All
 * data lives in the shared JWSchedulerDataObject, and every change goes through the currently
 * selected OtherGroup. Changing SelectedOtherGroup sets off a cascade: the dependent flags are
 * re-raised, the in-group selection is cleared and PersonsInOtherGroup is rebuilt from the group's
 * member ID list. Destructive changes first ask for confirmation in a modal dialog, then remove
 * the group's linked schedules and assignments through the data object's delete methods. Edit
 * commands are only enabled outside start-up and when the user has Edit access to other groups.
 */
using MicroMvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Models;
using JW_Scheduler.ViewModels;

using JW_Scheduler.Views.CongregationViews;
using JW_Scheduler.Views.OtherViews;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    public class GroupsAndFamiliesOtherGroupsViewModel : ObservableObject
    {
        /// <summary>
        /// Shared state for the whole program; person lists, schedules, assignments, ID generation,
        /// access rights and UI strings are all read from it here.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; set; }
        
        private OtherGroup _selectedOtherGroup;
        private Person _selectedPerson;
        private Person _selectedPersonInGroup;
        /// <summary>
        /// Starts as an empty collection rather than null, so list bindings and the Count check in
        /// CanRemoveAllPersonsFromGroupExecute work before any group is selected.
        /// </summary>
        private ObservableCollection<Person> _personsInOtherGroup = new ObservableCollection<Person>();

        public GroupsAndFamiliesOtherGroupsViewModel(JWSchedulerDataObject _jWSchedulerDataObject)
        {
            JWSchedulerDataObject = _jWSchedulerDataObject;
        }
     

        public OtherGroup SelectedOtherGroup
        {
            get { return _selectedOtherGroup; }
            // Only a real change sets off the cascade, so reselecting the same group does not
            // clear the member selection or rebuild the list.
            set
            {
                if (_selectedOtherGroup != value)
                {
                    _selectedOtherGroup = value;
                    RaisePropertyChanged("SelectedOtherGroup");
                    RaisePropertyChanged("IsOtherGroupSelected");
                    RaisePropertyChanged("CanEditSelectedOtherGroup");
                    RaisePropertyChanged("HasMidweekMeeting");
                    RaisePropertyChanged("HasWeekendMeeting");
                    // Cleared before the rebuild because the old selection belongs to the previous
                    // group; this also re-raises IsCaptain so the captain checkbox resets.
                    SelectedPersonInGroup = null;
                    RefreshPersonsInOtherGroup();
                }
            }
        }

        public bool IsOtherGroupSelected
        {
            get { return SelectedOtherGroup != null; }
        }

        public bool CanEditSelectedOtherGroup
        {
            // All three conditions must hold: a group is selected, the program is past StartUp,
            // and the user's other-groups access is Edit rather than a lesser level.
            get { return SelectedOtherGroup != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.StartUp && JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit; }
        }

        public Person SelectedPerson
        {
            get { return _selectedPerson; }
            set
            {
                if (_selectedPerson != value)
                {
                    _selectedPerson = value;
                    RaisePropertyChanged("SelectedPerson");
                }
            }
        }

        /// <summary>
        /// This is the selection within the group's member list, kept apart from SelectedPerson,
        /// which is the candidate taken from the full person list for adding.
        /// </summary>
        public Person SelectedPersonInGroup
        {
            get { return _selectedPersonInGroup; }
            set
            {
                if (_selectedPersonInGroup != value)
                {
                    _selectedPersonInGroup = value;
                    RaisePropertyChanged("SelectedPersonInGroup");
                    RaisePropertyChanged("IsCaptain");

                }
            }
        }


        public bool IsCaptain
        {
            get
            {
                // True only when the selected member's ID equals the group's CaptainID; for
                // example, CaptainID "P7" and a selected member with ID "P7" gives true, while a
                // null group or a null member gives false.
                return SelectedOtherGroup != null && SelectedPersonInGroup != null && SelectedOtherGroup.CaptainID == SelectedPersonInGroup.ID;
            }
            set
            {
                if (SelectedOtherGroup != null && SelectedPersonInGroup != null)
                {

                    // Ticking makes the selected member the single captain by overwriting
                    // CaptainID, so any previous captain loses the role.
                    if (value == true && SelectedOtherGroup.CaptainID != SelectedPersonInGroup.ID)
                    {
                        SelectedOtherGroup.CaptainID = SelectedPersonInGroup.ID;
                        RaisePropertyChanged("IsCaptain");

                    }
                    else if (value == false)
                    {
                        // Unticking clears the captain entirely, whoever holds the ID.
                        SelectedOtherGroup.CaptainID = "";
                        RaisePropertyChanged("IsCaptain");

                    }

                    // Rebuilt even when nothing changed, so the member list reflects the current
                    // CaptainID.
                    RefreshPersonsInOtherGroup();
                }
            }
        }

            
           

        /// <summary>
        /// Always replaced with a new collection rather than changed in place, so the setter's
        /// notification is what updates the bound list.
        /// </summary>
        public ObservableCollection<Person> PersonsInOtherGroup
        {
            get { return _personsInOtherGroup; }
            set
            {
                if (_personsInOtherGroup != value)
                {
                    _personsInOtherGroup = value;
                    RaisePropertyChanged("PersonsInOtherGroup");
                }
            }
        }
        public bool HasMidweekMeeting
        {
            get
            {

                if (SelectedOtherGroup != null)
                {

                    return SelectedOtherGroup.HasMidweekMeeting;
                }
                else
                {

                    return false;
                }
            }
            // The guard skips any write that would not change the model, so setting the current
            // value opens no dialog and raises nothing.
            set
            {
                if (SelectedOtherGroup != null && SelectedOtherGroup.HasMidweekMeeting != value)
                {
                    if (value == true)
                    {
                        CustomAreYouSure custAreYouSure = new CustomAreYouSure
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        // If the dialog is cancelled the model keeps its old value; the
                        // RaisePropertyChanged at the end then makes the bound control read the
                        // old value back.
                        if (custAreYouSure.ShowDialog() == true)
                        {

                            SelectedOtherGroup.HasMidweekMeeting = value;
                        }
                    }


                    if (value == false)
                    {
                        // Turning midweek off deletes data, so it uses the stronger
                        // permanent-delete warning instead of the plain are-you-sure dialog.
                        CustomWarningSmallView custWarning = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        if (custWarning.ShowDialog() == true)
                        {
                            SelectedOtherGroup.HasMidweekMeeting = value;

                            //ALGORITHMS ON REMOVAL LANGUAGE GROUPS Annotation -001
                            var clmSchedulesByLanguageGroup = JWSchedulerDataObject.CLMSchedulesList.Where(x => x.LanguageGroupID == SelectedOtherGroup.ID).ToList();
                            foreach (CLMSchedule sch in clmSchedulesByLanguageGroup)
                            {
                                JWSchedulerDataObject.DeleteCLMSchedule(sch.ID);
                            }


                            // Both CLM schedules and CLM assignments linked to this group's ID are
                            // removed, leaving no midweek data that points at a group without a
                            // midweek meeting.
                            var clmAssignmentsByLanguage = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.LanguageGroupID == SelectedOtherGroup.ID).ToList();
                            foreach (CLMAssignment ass in clmAssignmentsByLanguage)
                            {
                                JWSchedulerDataObject.DeleteCLMAssignment(ass.ID);
                            }


                        }
                    }

                    // Raised whether the user confirmed or cancelled, so the UI always shows the
                    // model's actual value.
                    RaisePropertyChanged("HasMidweekMeeting");
                }
            }
        }

        public bool HasWeekendMeeting
        {
            get
            {

                if (SelectedOtherGroup != null)
                {

                    return SelectedOtherGroup.HasWeekendMeeting;
                }
                else
                {

                    return false;
                }
            }
            set
            {
                // Follows the same pattern as HasMidweekMeeting, but turning weekend off removes
                // only assignments from AssignmentsList whose type
                // HelperMethods.IsAssignmentPublicTalkOrWeekend accepts.
                if (SelectedOtherGroup != null && SelectedOtherGroup.HasWeekendMeeting != value)
                {
                    if (value == true)
                    {
                        CustomAreYouSure custAreYouSure = new CustomAreYouSure
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        if (custAreYouSure.ShowDialog() == true)
                        {

                            SelectedOtherGroup.HasWeekendMeeting = value;
                        }
                    }


                    if (value == false)
                    {
                        CustomWarningSmallView custWarning = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        if (custWarning.ShowDialog() == true)
                        {
                            // CLM schedules and CLM assignments are left untouched here; only
                            // weekend and public-talk assignments for this group are deleted
                            // below.
                            SelectedOtherGroup.HasWeekendMeeting = value;

                            //ALGORITHMS ON REMOVAL LANGUAGE GROUPS Annotation -001
                            var assignmentsByLanguage = JWSchedulerDataObject.AssignmentsList.Where(x => HelperMethods.IsAssignmentPublicTalkOrWeekend(x.Type) && x.LanguageGroupID == SelectedOtherGroup.ID).ToList();
                            foreach (Assignment ass in assignmentsByLanguage)
                            {
                                JWSchedulerDataObject.DeleteAssignment(ass.ID);
                            }
                        }
                    }

                    RaisePropertyChanged("HasWeekendMeeting");
                }
            }
        }

        /// <summary>
        /// Removes every CLM schedule, CLM assignment and assignment tied to the selected group's
        /// ID, and requires SelectedOtherGroup to be non-null. Callers show the warning dialog
        /// before calling it.
        /// </summary>
        private void CleanDeletedLanguageGroup()
        {
            var clmSchedulesByLanguageGroup = JWSchedulerDataObject.CLMSchedulesList.Where(x => x.LanguageGroupID == SelectedOtherGroup.ID).ToList();
            foreach (CLMSchedule sch in clmSchedulesByLanguageGroup)
            {
                JWSchedulerDataObject.DeleteCLMSchedule(sch.ID);
            }


            var clmAssignmentsByLanguage = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.LanguageGroupID == SelectedOtherGroup.ID).ToList();
            foreach (CLMAssignment ass in clmAssignmentsByLanguage)
            {
                JWSchedulerDataObject.DeleteCLMAssignment(ass.ID);
            }

            // Unlike the weekend setter, there is no type filter here, so assignments of every
            // type for the group are deleted.
            var assignmentsByLanguage = JWSchedulerDataObject.AssignmentsList.Where(x => x.LanguageGroupID == SelectedOtherGroup.ID).ToList();
            foreach (Assignment ass in assignmentsByLanguage)
            {
                JWSchedulerDataObject.DeleteAssignment(ass.ID);
            }
        }

        private void RefreshPersonsInOtherGroup()
        {
            if (SelectedOtherGroup != null)
            {
                // A person is kept when their ID appears in the group's PersonsInGroup; the list
                // follows PersonsListHere's order, and member IDs with no match in PersonsListHere
                // are dropped.
                PersonsInOtherGroup = JWSchedulerDataObject.PersonsListHere.Where(x => SelectedOtherGroup.PersonsInGroup.Any(y => y == x.ID)).ToObservableCollection();
            }
            else
            {
                // With no group selected the list is emptied rather than left holding the previous
                // group's members.
                PersonsInOtherGroup = new ObservableCollection<Person>();
            }
        }



        public ICommand NewOtherGroup
        {
            // A new RelayCommand is created on every read of this property; the CanExecute
            // delegate is what keeps the button disabled when editing is not allowed.
            get { return new RelayCommand(NewOtherGroupExecute, CanNewOtherGroupExecute); }
        }
        private bool CanNewOtherGroupExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.StartUp && JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit;
        }
        private void NewOtherGroupExecute()
        {
            // The new group takes the next free ID and a placeholder name made by wrapping the
            // UI's Name label in angle brackets; assigning it to SelectedOtherGroup first runs the
            // selection cascade, leaving an empty member list.
            SelectedOtherGroup = new OtherGroup() { ID = JWSchedulerDataObject.OtherGroupsNextID(), Name = "<" + JWSchedulerDataObject.ProgramUI.Name + ">" };
            // The new group is stored in the data object right away, so it exists before the user
            // renames it.
            JWSchedulerDataObject.AddUpdateOtherGroup(SelectedOtherGroup, false);

        }

        public ICommand DeleteOtherGroup
        {
            get { return new RelayCommand(DeleteOtherGroupExecute, CanDeleteOtherGroupExecute); }
        }
        private bool CanDeleteOtherGroupExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.StartUp && JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit && SelectedOtherGroup != null;
        }
        private void DeleteOtherGroupExecute()
        {
            //Ask if they are absolutely sure

            CustomWarningSmallView custWarning = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (custWarning.ShowDialog() == true)
            {

                // Members are flagged while the group and its PersonsInGroup list still exist,
                // since they cannot be looked up once DeleteOtherGroup has run.
                foreach (string personID in SelectedOtherGroup.PersonsInGroup)
                {
                    Person pers2Send = JWSchedulerDataObject.PersonsList.Where(x => x.ID == personID).FirstOrDefault();
                    if (pers2Send != null)
                    {
                        pers2Send.SendToApp = true;
                    }
                }

                // Linked schedules and assignments are only cleaned up for language groups; other
                // groups have nothing tied to their ID in those lists here.
                if (SelectedOtherGroup.IsLanguageGroup == true) CleanDeletedLanguageGroup();

                JWSchedulerDataObject.DeleteOtherGroup(SelectedOtherGroup.ID);
                // Clearing the selection last empties PersonsInOtherGroup and the member selection
                // and disables the group-specific commands.
                SelectedOtherGroup = null;

            }
        }


        public ICommand IsLanguageGroupChanged
        {
            get { return new RelayCommand(IsLanguageGroupChangedExecute); }
        }
        private void IsLanguageGroupChangedExecute()
        {
            // The branch depends on the flag's current value, and on cancel each branch sets the
            // flag back to the opposite value, undoing the toggle.
            if (SelectedOtherGroup.IsLanguageGroup == true)
            {
                CustomAreYouSure custAreYouSure = new CustomAreYouSure
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                if (custAreYouSure.ShowDialog() == true)
                {
                    // h counts from 36 down to 0, which creates 37 attendance records: one for the
                    // current month and one for each of the 36 months before it, oldest first.
                    for (int h = 36; h > -1; h--)
                    {

                        // Each record is dated the first day of its month, built from UTC year and
                        // month, and tagged with the group's ID.
                        MeetingAttendanceRecord record = new MeetingAttendanceRecord
                        {
                            Date = new DateTime(DateTime.UtcNow.AddMonths(-h).Year, DateTime.UtcNow.AddMonths(-h).Month, 1),
                            LanguageGroupID = SelectedOtherGroup.ID
                        };
                        // Each record goes through AddUpdateMeetingAttendanceRecord with the flag
                        // true.
                        JWSchedulerDataObject.AddUpdateMeetingAttendanceRecord(record, true);

                    }
                }
                else
                {
                    SelectedOtherGroup.IsLanguageGroup = false;
                }
            }
            else
            {

                CustomWarningSmallView custWarning = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                if (custWarning.ShowDialog() == true)
                {
                    // Switching a group off as a language group removes all its linked schedules
                    // and assignments.
                    CleanDeletedLanguageGroup();
                }
                else
                {
                    SelectedOtherGroup.IsLanguageGroup = true;
                }
            }
        }

        public ICommand OpenLanguageGroupInformation
        {
            get { return new RelayCommand(OpenLanguageGroupInformationExecute, CanOpenLanguageGroupInformationExecute); }
        }
        private bool CanOpenLanguageGroupInformationExecute()
        {
            // Edit access is not checked here, so users without edit rights can still open the
            // information view, but only for a selected language group.
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.StartUp && SelectedOtherGroup != null && SelectedOtherGroup.IsLanguageGroup == true;
        }
        private void OpenLanguageGroupInformationExecute()
        {
            // The dialog is bound to this view model, so it works on the same SelectedOtherGroup.
            LanguageGroupInformationView langGroupInfo = new LanguageGroupInformationView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            langGroupInfo.ShowDialog();
        }

        public ICommand AddPersonToGroup
        {
            get { return new RelayCommand(AddPersonToGroupExecute, CanAddPersonToGroupExecute); }
        }
        private bool CanAddPersonToGroupExecute()
        {
            // Disabled when the candidate is already a member, so the same ID is never added twice
            // through this command.
            if (SelectedOtherGroup != null && SelectedPerson != null && !SelectedOtherGroup.PersonsInGroup.Any(x => x == SelectedPerson.ID) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.StartUp && JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit)
            {
                return true;
            }
            return false;
        }
        private void AddPersonToGroupExecute()
        {
            SelectedOtherGroup.AddPerson(SelectedPerson.ID);
            // The person is flagged SendToApp, and the list is rebuilt so the new member shows at
            // once.
            SelectedPerson.SendToApp = true;
            RefreshPersonsInOtherGroup();
        }


        public ICommand AddAllPersonsToGroup
        {
            get { return new RelayCommand(AddAllPersonsToGroupExecute, CanAddAllPersonsToGroupExecute); }
        }
        private bool CanAddAllPersonsToGroupExecute()
        {
            // Enabled only when the search-filtered person list has at least one entry.
            if (SelectedOtherGroup != null && JWSchedulerDataObject.PersonsAssignFilteredBySearch.Count > 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.StartUp && JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit)
            {
                return true;
            }
            return false;
        }
        private void AddAllPersonsToGroupExecute()
        {
            CustomAreYouSure custAreYouSure = new CustomAreYouSure
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (custAreYouSure.ShowDialog() == true)
            {

                // Every person in the current filtered list is added; those already in the group
                // are not skipped by this loop.
                foreach (Person pers in JWSchedulerDataObject.PersonsAssignFilteredBySearch)
                {
                    SelectedOtherGroup.AddPerson(pers.ID);
                    pers.SendToApp = true;
                }

                RefreshPersonsInOtherGroup();
            }
        }


        public ICommand RemovePersonFromGroup
        {
            get { return new RelayCommand(RemovePersonFromGroupExecute, CanRemovePersonFromGroupExecute); }
        }
        private bool CanRemovePersonFromGroupExecute()
        {
            if (SelectedPersonInGroup != null && SelectedOtherGroup != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.StartUp && JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit)
            {
                return true;
            }
            return false;
        }
        private void RemovePersonFromGroupExecute()
        {
            CustomAreYouSure custAreYouSure = new CustomAreYouSure
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (custAreYouSure.ShowDialog() == true)
            {

                // If the person being removed is the captain, the captain is cleared first, so
                // CaptainID never points at someone outside the group.
                if (SelectedOtherGroup.CaptainID == SelectedPersonInGroup.ID)
                {

                    SelectedOtherGroup.CaptainID = "";

                }

                SelectedOtherGroup.RemovePerson(SelectedPersonInGroup.ID);
                // The removed person is flagged SendToApp, just as when a person is added.
                SelectedPersonInGroup.SendToApp = true;
                RefreshPersonsInOtherGroup();
            }
        }

        public ICommand RemoveAllPersonsFromGroup
        {
            get { return new RelayCommand(RemoveAllPersonsFromGroupExecute, CanRemoveAllPersonsFromGroupExecute); }
        }
        private bool CanRemoveAllPersonsFromGroupExecute()
        {
            // Uses the displayed list's Count, so a group whose member IDs all fail to match
            // PersonsListHere counts as empty here.
            if (PersonsInOtherGroup.Count > 0 && SelectedOtherGroup != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.StartUp && JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit)
            {
                return true;
            }
            return false;
        }
        private void RemoveAllPersonsFromGroupExecute()
        {
            CustomAreYouSure custAreYouSure = new CustomAreYouSure
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (custAreYouSure.ShowDialog() == true)
            {

                // The captain is cleared at the start, since every member is about to be removed.
                SelectedOtherGroup.CaptainID = "";

                // Loops over a copy of the IDs, because each pass removes an ID from the group's
                // own membership list.
                foreach (string personID in SelectedOtherGroup.PersonsInGroup.ToList())
                {
                    SelectedOtherGroup.RemovePerson(personID);
                    // Members are looked up in PersonsList, while the displayed list is built from
                    // PersonsListHere; IDs with no match are skipped without flagging.
                    Person pers2Send = JWSchedulerDataObject.PersonsList.Where(x => x.ID == personID).FirstOrDefault();
                    if (pers2Send != null)
                    {
                        pers2Send.SendToApp = true;
                    }

                }

                RefreshPersonsInOtherGroup();
            }
        }


    }
}
