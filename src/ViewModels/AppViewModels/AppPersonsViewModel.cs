/*
 * Backs an app-sharing view that lists people, tracks a selected person and a delegate candidate,
 * and runs three commands: refresh a person, reset a PIN, and assign or remove a delegate. Shared
 * state lives in the JWSchedulerDataObject passed to the constructor. Each command asks for
 * confirmation in a modal dialog, marks the affected Person objects with SendToApp and
 * AppRefreshPerson, then opens a send-data dialog with this view model as its DataContext. Setters
 * raise change notifications for the computed properties that depend on them, so bound views read
 * those properties again.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.AppViews;
using JW_Scheduler.Views.OtherViews;
using JW_Scheduler.Views.PersonsViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JW_Scheduler.Helpers;
using Enums = JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ViewModels.AppViewModels
{
    class AppPersonsViewModel : ObservableObject
    {
        /// <summary>
        /// Filter code read by PersonListApp: 1, 2 and 3 pick narrowed lists, and any other value
        /// keeps the full list.
        /// </summary>
        int _selectedAppPersonsFilter;
        /// <summary>
        /// Index into FieldServiceGroupsListWithAll; 0 or an index outside the list applies no
        /// group filter.
        /// </summary>
        int _selectedGroupIndex;
        Person _selectedPerson;
        /// <summary>
        /// Person picked in PersonSelectView, which shares this DataContext; it is used as the
        /// delegate candidate.
        /// </summary>
        Person _selectedFilterPerson;

        public AppPersonsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }


        #region Properties
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        public int SelectedAppPersonsFilter
        {
            get { return _selectedAppPersonsFilter; }
            set
            {
                if (_selectedAppPersonsFilter != value)
                {
                    _selectedAppPersonsFilter = value;
                    RaisePropertyChanged("SelectedAppPersonsFilter");
                    // PersonListApp is computed on each read, so this notification is what makes
                    // bindings apply the new filter.
                    RaisePropertyChanged("PersonListApp");
                }
            }
        }
        public int SelectedGroupIndex
        {
            get { return _selectedGroupIndex; }
            set
            {
                if (_selectedGroupIndex != value)
                {
                    _selectedGroupIndex = value;
                    RaisePropertyChanged("SelectedGroupIndex");
                    RaisePropertyChanged("PersonListApp");
                }
            }
        }
        /// <summary>
        /// Applies the status filter first and then the group filter to that result. With the
        /// default filter and no group, the data object's own PersonsListAppWithCO instance is
        /// returned rather than a copy.
        /// </summary>
        public List<Person> PersonListApp
        {
            get
            {
                List<Person> personList = JWSchedulerDataObject.PersonsListAppWithCO;

                if (SelectedAppPersonsFilter == 1)
                {
                    // People with no device carrying their PersonID and no delegate assigned.
                    personList = JWSchedulerDataObject.PersonsListApp.Where(x => !JWSchedulerDataObject.Devices.Any(y => y.PersonID == x.PersonID) && x.DelegateID == 0).ToList();
                }
                else if (SelectedAppPersonsFilter == 2)
                {
                    // People without a delegate who have a device whose version is empty, shorter
                    // than three characters, or differs in its first three characters from
                    // LatestAppVersion. For example, "2.1.5" against "2.2.0" compares "2.1" with
                    // "2.2" and the person is listed.
                    personList = JWSchedulerDataObject.PersonsListApp.Where(x => x.DelegateID == 0 && JWSchedulerDataObject.Devices.Any(y => y.PersonID == x.PersonID && (string.IsNullOrWhiteSpace(y.Version) || y.Version.Length < 3 || y.Version.Substring(0, 3) != JWSchedulerDataObject.Settings.LatestAppVersion.Substring(0, 3)))).ToList();
                }
                else if (SelectedAppPersonsFilter == 3)
                {
                    // Only people who already have a delegate.
                    personList = JWSchedulerDataObject.PersonsListApp.Where(x => x.DelegateID != 0).ToList();
                }


                if (SelectedGroupIndex > 0 && SelectedGroupIndex < JWSchedulerDataObject.FieldServiceGroupsListWithAll.Count)
                {
                    // The group ID is read at the same index that was range-checked above.
                    return personList.Where(x => x.FieldServiceGroupID == JWSchedulerDataObject.FieldServiceGroupsListWithAll[SelectedGroupIndex].ID).ToList();
                }


                return personList;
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
                // Reference comparison, so assigning the same Person again raises no
                // notifications.
                if (_selectedPerson != value)
                {
                    _selectedPerson = value;
                    RaisePropertyChanged("SelectedPerson");
                    // These three properties are derived from SelectedPerson and are refreshed
                    // with it.
                    RaisePropertyChanged("AssignDelegateButtonText");
                    RaisePropertyChanged("HasDelegate");
                    RaisePropertyChanged("SelectedPersonDelegateName");
                }
            }
        }
        public Person SelectedFilterPerson
        {
            get { return _selectedFilterPerson; }
            set
            {
                if (_selectedFilterPerson != value)
                {
                    _selectedFilterPerson = value;
                    RaisePropertyChanged("SelectedFilterPerson");
                    RaisePropertyChanged("IsFilterPersonSelected");
                }
            }
        }
        public bool IsFilterPersonSelected { get { return SelectedFilterPerson != null; } }
        public string AssignDelegateButtonText
        {
            get
            {
                // A DelegateID above zero means a delegate is assigned, so the button offers
                // removal instead of assignment.
                if (SelectedPerson != null && SelectedPerson.DelegateID > 0)
                {
                    return JWSchedulerDataObject.ProgramUI.RemoveDelegate;
                }

                return JWSchedulerDataObject.ProgramUI.AssignDelegate;
            }
        }
        public bool HasDelegate { get { return SelectedPerson != null && SelectedPerson.DelegateID > 0; } }
        public string SelectedPersonDelegateName
        {
            get
            {
                if (SelectedPerson != null)
                {
                    // The delegate is looked up in PersonsListHere by ID. An empty string is
                    // returned when there is no selection or no person has that ID.
                    Person person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == SelectedPerson.DelegateID);
                    if (person != null)
                    {
                        return person.DisplayName;
                    }
                }

                return "";
            }
        }
        #endregion

        #region RefreshPerson Command
        /// <summary>
        /// Each read of this property creates a new RelayCommand.
        /// </summary>
        public ICommand RefreshPerson => new RelayCommand(RefreshPersonExecute, CanRefreshPersonExecute);
        /// <summary>
        /// Requires a selection other than the person with ID 1000000, no processing in progress,
        /// and Edit access to congregation sharing.
        /// </summary>
        private bool CanRefreshPersonExecute() { return (SelectedPerson != null && SelectedPerson.PersonID != 1000000 && JWSchedulerDataObject.ProgramStatus != Enums.ProgramStatusTypes.Processing && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit); }
        private void RefreshPersonExecute()
        {
            CustomQuestionMediumView customQuestionMediumView = new(JWSchedulerDataObject.ProgramUI.AreYouSure, JWSchedulerDataObject.ProgramUI.AppRefreshPersonMessage + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.AppNotDoneOftenMessage, "")
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            // Only an explicit true result proceeds; false or null cancels.
            if (customQuestionMediumView.ShowDialog() == true)
            {
                SelectedPerson.SendToApp = true;
                SelectedPerson.AppRefreshPerson = true;

                // The summary is built after the flags are set, so the person being refreshed is
                // already marked when it runs.
                JWSchedulerDataObject.CreateAppDataToSendSummary();

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    AppSendAppDataMessageView appSendAppDataMessageView = new()
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    appSendAppDataMessageView.ShowDialog();
                }));
            }
        }
        #endregion

        #region ResetPersonPIN Command
        public ICommand ResetPersonPIN => new RelayCommand(ResetPersonPINExecute, CanResetPersonPINExecute);
        /// <summary>
        /// Unlike the refresh and delegate commands, this does not exclude PersonID 1000000.
        /// </summary>
        private bool CanResetPersonPINExecute() { return (SelectedPerson != null && JWSchedulerDataObject.ProgramStatus != Enums.ProgramStatusTypes.Processing && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit); }
        private void ResetPersonPINExecute()
        {
            CustomQuestionMediumView customQuestionMediumView = new(JWSchedulerDataObject.ProgramUI.AreYouSure, JWSchedulerDataObject.ProgramUI.AppResetPINMessage + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.AppNotDoneOftenMessage, "")
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (customQuestionMediumView.ShowDialog() == true)
            {
                // For PersonID -2 the new PIN is also stored as the congregation's AppCOPIN and
                // pushed through CreateUpdateCongregation, with no per-person send dialog.
                if (SelectedPerson.PersonID == -2)
                {
                    SelectedPerson.AppPIN = HelperMethods.GenerateAppPersonPIN();
                    JWSchedulerDataObject.CongregationApp.AppCOPIN = SelectedPerson.AppPIN;

                    JWSchedulerDataObject.AppConnector.CreateUpdateCongregation();
                }
                else
                {
                    // Other people get a new PIN and are flagged so the send dialog delivers it.
                    SelectedPerson.AppPIN = HelperMethods.GenerateAppPersonPIN();

                    SelectedPerson.SendToApp = true;
                    SelectedPerson.AppRefreshPerson = true;

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        AppSendAppDataMessageView appSendAppDataMessageView = new()
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        appSendAppDataMessageView.ShowDialog();
                    }));
                }


                // Builds three user IDs from the congregation ID and PersonID. For congregation
                // "ABC" and person 12 these are "ABC-12", "ABC-12-NWS" and "ABC-12-NWSM". Both
                // branches above reach this step.
                List<string> usersID = [JWSchedulerDataObject.Congregation.ID + "-" + SelectedPerson.PersonID.ToString(), JWSchedulerDataObject.Congregation.ID + "-" + SelectedPerson.PersonID.ToString() + "-NWS", JWSchedulerDataObject.Congregation.ID + "-" + SelectedPerson.PersonID.ToString() + "-NWSM"];

                // The call's result is not awaited, so the method returns without waiting for the
                // deletion.
                JWSchedulerDataObject.AppConnector.DeleteUsersAsync(JWSchedulerDataObject.Settings.AppServerID, usersID);
            }
        }
        #endregion

        #region AssignRemoveDelegate

        public ICommand AssignRemoveDelegate => new RelayCommand(AssignRemoveDelegateExecuteAsync, CanAssignRemoveDelegateExecute);
        private bool CanAssignRemoveDelegateExecute()
        {
            return (SelectedPerson != null &&
                    SelectedPerson.PersonID != 1000000 &&
                    JWSchedulerDataObject.ProgramStatus != Enums.ProgramStatusTypes.Processing &&
                    JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit);
        }

        /// <summary>
        /// A DelegateID of 0 starts assignment; any other value starts removal.
        /// </summary>
        private void AssignRemoveDelegateExecuteAsync()
        {
            if (SelectedPerson.DelegateID == 0)
            {
                PersonSelectView personSelectView = new()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };

                if (personSelectView.ShowDialog() == true)
                {
                    // A confirmed dialog with no candidate chosen changes nothing.
                    if (SelectedFilterPerson != null)
                    {
                        // Counts people in PersonsList already delegating to the candidate. With 5
                        // the warning is shown; with 4 the assignment goes ahead and the candidate
                        // becomes delegate for a fifth person.
                        if (JWSchedulerDataObject.PersonsList.Count(x => x.DelegateID == SelectedFilterPerson.PersonID) >= 5)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                CustomWarningInformationView customWarningInformationView = new(JWSchedulerDataObject.ProgramUI.MaximumDelegatesMessage)
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                };
                                customWarningInformationView.ShowDialog();
                            }));
                        }
                        else
                        {
                            // The selected person stores the delegate's ID, but only the delegate
                            // is flagged for sending.
                            SelectedPerson.DelegateID = SelectedFilterPerson.PersonID;

                            SelectedFilterPerson.SendToApp = true;
                            SelectedFilterPerson.AppRefreshPerson = true;

                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                AppSendAppDataMessageView appSendAppDataMessageView = new()
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                };
                                appSendAppDataMessageView.ShowDialog();
                            }));
                        }
                    }
                }
            }
            else
            {
                CustomAreYouSure customAreYouSure = new()
                {

                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };

                if (customAreYouSure.ShowDialog() == true)
                {
                    // The old delegate is found before DelegateID is cleared, so it can be flagged
                    // to receive updated data.
                    Person oldDelegate = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == SelectedPerson.DelegateID);

                    if (oldDelegate != null)
                    {
                        oldDelegate.SendToApp = true;
                        oldDelegate.AppRefreshPerson = true;
                    }
                    SelectedPerson.DelegateID = 0;
                    SelectedPerson.SendToApp = true;
                    SelectedPerson.AppRefreshPerson = true;

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        AppSendAppDataMessageView appSendAppDataMessageView = new()
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        appSendAppDataMessageView.ShowDialog();
                    }));
                }
            }

            // DelegateID is changed directly rather than through the SelectedPerson setter, so the
            // dependent properties are refreshed here. This also happens after a cancelled dialog.
            RaisePropertyChanged("HasDelegate");
            RaisePropertyChanged("SelectedPersonDelegateName");
            RaisePropertyChanged("AssignDelegateButtonText");
        }

        #endregion
    }
}
