/*
 * Commands for the territories screen that change territory assignments and address state, all
 * working on the shared SelectedTerritory and the JWSchedulerDataObject lists. Each public command
 * builds a RelayCommand from an Execute method and a Can…Execute predicate that checks edit
 * access, program status and the current selection. The Execute methods follow the same pattern:
 * set view-model fields as dialog defaults, open a modal dialog bound to this view model, and act
 * only on a true result. They then write to the shared lists and refresh the view through
 * UpdateDisplay, RefreshTerritories or SetTerritoriesListFiltered. Check-out and check-in also
 * show confirmation and limit dialogs that can stop the action early.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Microsoft.WindowsAPICodePack.Dialogs;
using MicroMvvm;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    internal partial class TerritoriesViewModel : ObservableObject
    {
        /// <summary>
        /// Copies the phone-bearing addresses of the selected territory into a new Phone-type
        /// territory. First it checks the territory-count limit for the program status. Individual
        /// and Bronze stop at 100 existing territories, Silver at 500, and every status at 1000.
        /// For example, Silver with 600 territories is stopped by the 500 check, and Individual
        /// with 50 passes all three.
        /// </summary>
        private void ConvertAddressesToPhoneWitnessingExecute()
        {
            // Lower tiers are checked first so that they get their own limit message before the
            // general 1000 check runs.
            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || 
                JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze)
            {
                if (JWSchedulerDataObject.TerritoriesList.Count >= 100)
                {
                    // Each limit message is a modal dialog owned by the main window, and the
                    // method returns without creating anything.
                    new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded100Territories)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this,
                    }.ShowDialog();

                    return;
                }
            }

            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationSilver)
            {
                if (JWSchedulerDataObject.TerritoriesList.Count >= 500)
                {
                    new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded500Territories)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this,
                    }.ShowDialog();

                    return;
                }
            }

            // This check applies to every program status, so it also caps the tiers that passed
            // the checks above.
            if (JWSchedulerDataObject.TerritoriesList.Count >= 1000)
            {
                new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded1000Territories)
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this,
                }.ShowDialog();

                return;
            }

            // create new territory and update territory category & area
            NewPhoneWitnessingTerritory = new Territory
            {
                ID = JWSchedulerDataObject.TerritoriesNextID(),
                Type = TerritoryTypes.Phone,
                Number = SelectedTerritory.Number,
                Suffix = JWSchedulerDataObject.ProgramUI.PhoneWitnessingAbbreviation,
                AreaID = SelectedTerritory.AreaID,
            };

            // Category and area are looked up as objects so the dialog can bind to them. Either
            // may be null if no matching ID exists in the lists.
            NewPhoneWitnessingTerritoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.ID == SelectedTerritory.CategoryID);
            NewPhoneWitnessingTerritoryArea = JWSchedulerDataObject.TerritoryAreasList.FirstOrDefault(x => x.ID == SelectedTerritory.AreaID);

            // These flags set the dialog's starting choices: only Not Home is selected and the
            // other status types are cleared.
            ConvertTypeNotHome = true;
            ConvertTypeAtHome = ConvertTypeDoNotCall = ConvertTypeCustom1 = ConvertTypeCustom2 = ConvertTypeCustom3 = false;

            var addAddressesCancelled = new TerritoriesConvertNotHomeToPhoneWitnessingView()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this,
            }.ShowDialog();

            // Only a true dialog result continues. False or null (closed without a result) leaves
            // all data unchanged.
            if (addAddressesCancelled.GetValueOrDefault(false))
            {
                // The category and area picked in the dialog are copied back as IDs. When the area
                // is null, the AreaID set in the initializer, taken from the source territory, is
                // kept.
                if (NewPhoneWitnessingTerritoryCategory != null)
                {
                    NewPhoneWitnessingTerritory.CategoryID = NewPhoneWitnessingTerritoryCategory.ID;
                }  

                if (NewPhoneWitnessingTerritoryArea != null)
                {
                    NewPhoneWitnessingTerritory.AreaID = NewPhoneWitnessingTerritoryArea.ID;
                }

                // The new addresses are gathered first so the territory is saved only if at least
                // one address qualifies.
                List<TerritoryAddress> NewPhoneWitnessingAddressList = new List<TerritoryAddress>();

                // create the new witnessing addresses
                foreach (var item in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == SelectedTerritory.ID).ToList())
                {
                    // An apartment address gives one new address per apartment that has a
                    // non-blank phone and a status accepted by ShouldConvertAddress. The parent's
                    // own phone is not checked in this branch.
                    if (item.AddressType == (int)TerritoryAddressTypes.Apartment)
                    {
                        foreach (var apartment in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == item.ID && !String.IsNullOrWhiteSpace(x.Phone) && ShouldConvertAddress((TerritoryAddressStatusTypes)x.Status)).ToList())
                        {
                            // The new entry keeps the parent's AddressType and Suburb but takes
                            // its name, phone and notes from the apartment.
                            TerritoryAddress address = new TerritoryAddress()
                            {
                                ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                TerritoryID = NewPhoneWitnessingTerritory.ID,
                                AddressType = item.AddressType,
                                Suburb = item.Suburb,
                                Name = apartment.Name,
                                Phone = apartment.Phone,
                                Notes = apartment.Notes,
                            };

                            NewPhoneWitnessingAddressList.Add(address);
                        }
                    }
                    else
                    {
                        // Any other address type is copied as a whole when it has a non-blank
                        // phone and its status passes ShouldConvertAddress.
                        if (!String.IsNullOrWhiteSpace(item.Phone) && ShouldConvertAddress((TerritoryAddressStatusTypes)item.Status))
                        {
                            TerritoryAddress address = new TerritoryAddress()
                            {
                                ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                TerritoryID = NewPhoneWitnessingTerritory.ID,
                                AddressType = item.AddressType,
                                Suburb = item.Suburb,
                                Name = item.Name,
                                Phone = item.Phone,
                                Notes = item.Notes,
                            };

                            NewPhoneWitnessingAddressList.Add(address);
                        }
                    }
                }

                // The territory is added before its addresses, and each address carries the new
                // territory's ID.
                if (NewPhoneWitnessingAddressList.Count > 0)
                {
                    JWSchedulerDataObject.AddUpdateTerritory(NewPhoneWitnessingTerritory, false);

                    foreach (var phoneAddress in NewPhoneWitnessingAddressList)
                    {
                        JWSchedulerDataObject.AddUpdateTerritoryAddress(phoneAddress, false, false);
                    }

                    // Selection moves to the new territory so the screen shows it after the
                    // refresh.
                    SelectedTerritory = NewPhoneWitnessingTerritory;

                    // Dispatcher.Invoke runs the message on the UI thread. This method already
                    // runs there, because it opened a modal dialog above.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new CustomMessageInformationSmallView(NewPhoneWitnessingTerritory.DisplayNumber + " " + JWSchedulerDataObject.ProgramUI.Created)
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this,
                        }.ShowDialog();
                    }));
                }
                else
                {
                    // No qualifying address was found, so the new territory object is dropped
                    // unsaved and a "cannot create" message is shown.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryCannotCreateTerritory)
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this,
                        }.ShowDialog();
                    }));
                }

                // The display and the filtered territory list are refreshed after any confirmed
                // dialog, whether or not a territory was created.
                UpdateDisplay();
                SetTerritoriesListFiltered();
            }
        }

        /// <summary>
        /// Each read of this property returns a new RelayCommand bound to the reset methods.
        /// </summary>
        public ICommand ResetAddresses
        {
            get
            {
                return new RelayCommand(ResetAddressesExecute, CanResetAddressesExecute);
            }
        }

        /// <summary>
        /// Reset needs a selected territory, a program status other than Offline, and Edit access
        /// to territories.
        /// </summary>
        private bool CanResetAddressesExecute()
        {
            return SelectedTerritory != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Offline && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Puts matching addresses and apartments of the selected territory back to Uncompleted and
        /// clears their work data.
        /// </summary>
        private void ResetAddressesExecute()
        {
            // The dialog opens with At Home and Not Home selected, and Do Not Call and the three
            // custom types cleared.
            ConvertTypeAtHome = ConvertTypeNotHome = true;
            ConvertTypeDoNotCall = ConvertTypeCustom1 = ConvertTypeCustom2 = ConvertTypeCustom3 = false;

            bool? addressesResetCancelled = new TerritoriesResetAddressesView()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this,
            }.ShowDialog();

            if (addressesResetCancelled.GetValueOrDefault(false))
            {
                // ShouldConvertAddress picks which statuses are reset. Each match gets status
                // Uncompleted, all three dates set to DateTime.MinValue, a not-home attempt count
                // of 0, and PersonID 0.
                foreach (var item in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == SelectedTerritory.ID && ShouldConvertAddress((TerritoryAddressStatusTypes)x.Status)).ToList())
                {
                    item.Status = (int)TerritoryAddressStatusTypes.Uncompleted;
                    item.Date1 = item.Date2 = item.Date3 = DateTime.MinValue;
                    item.NotHomeAttempt = 0;
                    item.PersonID = 0;
                }

                // Apartments are filtered on their own TerritoryID, so apartments of every address
                // in the territory get the same reset, independent of their parent's status.
                foreach (var item in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryID == SelectedTerritory.ID && ShouldConvertAddress((TerritoryAddressStatusTypes)x.Status)).ToList())
                {
                    item.Status = (int)TerritoryAddressStatusTypes.Uncompleted;
                    item.Date1 = item.Date2 = item.Date3 = DateTime.MinValue;
                    item.NotHomeAttempt = 0;
                    item.PersonID = 0;
                }

                // Only the display is refreshed here. The territory list is not refiltered.
                UpdateDisplay();
            }
        }

        /// <summary>
        /// Command that pulls updated address data through the app connector for the selected
        /// territory.
        /// </summary>
        public ICommand ReceiveUpdatedTerritoryAddresses
        {
            get { return new RelayCommand(ReceiveUpdatedTerritoryAddressesExecute, CanReceiveUpdatedTerritoryAddressesExecute); }
        }

        /// <summary>
        /// Requires Edit access, an enabled congregation app, a selected territory and a set
        /// assigned date, so it applies only to territories that are checked out.
        /// </summary>
        private bool CanReceiveUpdatedTerritoryAddressesExecute()
        {
            return (JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.CongregationApp.AppEnabled && SelectedTerritory != null && SelectedTerritoryDateAssigned != null);
        }

        /// <summary>
        /// async void lets the command await the import. After the await, UpdateDisplay resumes on
        /// the captured UI context.
        /// </summary>
        private async void ReceiveUpdatedTerritoryAddressesExecute()
        {
            bool? questionResult = new CustomWarningSmallView(
                 JWSchedulerDataObject.ProgramUI.AreYouSure,
                 JWSchedulerDataObject.ProgramUI.AppDataAutomaticallyRefreshed
             )
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this,
            }.ShowDialog();

            // The import runs only when the user confirms the warning. The warning text says app
            // data will be refreshed automatically.
            if (questionResult.GetValueOrDefault(false))
            {
                // The stored address/apartment timestamp is set to 0 before the import runs.
                JWSchedulerDataObject.DataTimestamps.TerritoryAddressOrApartmentTimestamp = 0;
                // Task.Run moves the import onto a thread-pool thread so the UI stays responsive
                // while it runs.
                await System.Threading.Tasks.Task.Run(() => JWSchedulerDataObject.AppConnector.AutomaticallyImportUpdatedTerritoryAddresses());
                UpdateDisplay();
            }
        }

        /// <summary>
        /// Command that opens the chooser for who a territory is assigned to: a publisher, a field
        /// service group or a neighbouring congregation.
        /// </summary>
        public ICommand SelectTerritoryAssignToPersonGroupCongregation
        {
            get { return new RelayCommand(SelectTerritoryAssignToPersonGroupCongregationExecute, CanSelectTerritoryAssignToPersonGroupCongregationExecute); }
        }

        /// <summary>
        /// Needs a selected territory, Edit access and a program status other than Offline.
        /// </summary>
        private bool CanSelectTerritoryAssignToPersonGroupCongregationExecute()
        {
            return (SelectedTerritory != null && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Offline);
        }

        /// <summary>
        /// Opens the assign-to dialog, preloaded from the current assignment when there is one, and
        /// writes the choice back to that assignment on OK.
        /// </summary>
        private void SelectTerritoryAssignToPersonGroupCongregationExecute()
        {
            // convert category id to category for combobox
            CreateTerritoryAssignToList();

            // With an existing assignment, the dialog's type index and selected item are taken
            // from the first non-empty ID, checked in the order publisher, group, congregation. A
            // PublisherID of 0 or a GroupID of 0 means that field is not set.
            if (SelectedAssignedTerritoryAssignment != null)
            {
                if (SelectedAssignedTerritoryAssignment.PublisherID != 0)
                {
                    SelectedTerritoryAssignToTypeIndex = (int)TerritoryAssignToTypes.Publisher;
                    SelectedPublisher = JWSchedulerDataObject.PersonListAssignTerritory.FirstOrDefault(x => x.PersonID == SelectedAssignedTerritoryAssignment.PublisherID);
                }
                else if (SelectedAssignedTerritoryAssignment.FieldServiceGroupID != 0)
                {
                    SelectedTerritoryAssignToTypeIndex = (int)TerritoryAssignToTypes.FieldServiceGroup;
                    SelectedFieldServiceGroup = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == SelectedAssignedTerritoryAssignment.FieldServiceGroupID);
                }
                else if (SelectedAssignedTerritoryAssignment.PublicSpeakerCongregationID != String.Empty)
                {
                    SelectedTerritoryAssignToTypeIndex = (int)TerritoryAssignToTypes.NeighborCongregation;
                    SelectedPublicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == SelectedAssignedTerritoryAssignment.PublicSpeakerCongregationID);
                }
            }

            // The dialog binds to this view model, so SelectedPublisher, SelectedFieldServiceGroup
            // and SelectedPublicSpeakerCongregation hold the user's pick when it closes.
            bool? checkOutCancelled = new TerritoriesSelectPersonGroupFamilyView()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this,
            }.ShowDialog();

            // On OK without an existing assignment, nothing is written here. The selections stay
            // set for a later check-out.
            if (checkOutCancelled.GetValueOrDefault(false))
            {
                // update assignment only here
                if (SelectedAssignedTerritoryAssignment != null)
                {
                    // Only the first non-null selection is written, in the order publisher, group,
                    // congregation. The assignment's other ID fields are not changed by this
                    // block.
                    if (SelectedPublisher != null)
                    {
                        SelectedAssignedTerritoryAssignment.PublisherID = SelectedPublisher.PersonID;
                    }
                    else if (SelectedFieldServiceGroup != null)
                    {
                        SelectedAssignedTerritoryAssignment.FieldServiceGroupID = SelectedFieldServiceGroup.ID;
                    }
                    else if (SelectedPublicSpeakerCongregation != null)
                    {
                        SelectedAssignedTerritoryAssignment.PublicSpeakerCongregationID = SelectedPublicSpeakerCongregation.ID;
                    }

                    // The publisher is locked only after an existing assignment has been edited.
                    PublisherLocked = true;
                }
            }
            else
            {
                // A cancelled or null dialog result clears all three selections, which also
                // disables the check-out and clear commands.
                SelectedPublisher = null;
                SelectedFieldServiceGroup = null;
                SelectedPublicSpeakerCongregation = null;
            }

            // The display is refreshed on both paths, since the selections may have changed either
            // way.
            UpdateDisplay();
        }

        public ICommand ClearTerritoryAssigToPersonGroupCongregation
        {
            get { return new RelayCommand(ClearTerritoryAssigToPersonGroupCongregationExecute, CanClearTerritoryAssigToPersonGroupCongregationExecute); }
        }

        /// <summary>
        /// Clearing is available whenever any of the three recipients is selected. Access and
        /// status are not checked.
        /// </summary>
        private bool CanClearTerritoryAssigToPersonGroupCongregationExecute()
        {
            return (SelectedPublisher != null || SelectedFieldServiceGroup != null || SelectedPublicSpeakerCongregation != null);
        }

        /// <summary>
        /// Clears only the view-model selections. No stored assignment is changed.
        /// </summary>
        private void ClearTerritoryAssigToPersonGroupCongregationExecute()
        {
            SelectedPublisher = null;
            SelectedFieldServiceGroup = null;
            SelectedPublicSpeakerCongregation = null;
        }

        /// <summary>
        /// Command that toggles whether the selected territory may be self-assigned.
        /// </summary>
        public ICommand AllowRemoveSelfAssignTerritory
        {
            get { return new RelayCommand(AllowRemoveSelfAssignTerritoryExecute, CanAllowRemoveSelfAssignTerritoryExecute); }
        }

        /// <summary>
        /// Only territories that are not checked out (no assigned date) can be toggled, with Edit
        /// access and a non-Offline status.
        /// </summary>
        private bool CanAllowRemoveSelfAssignTerritoryExecute()
        {
            return (SelectedTerritory != null && SelectedTerritoryDateAssigned == null && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Offline);
        }

        private void AllowRemoveSelfAssignTerritoryExecute()
        {
            // Turning self-assign off is always allowed. Turning it on is checked against a global
            // cap.
            if (SelectedTerritory.AllowSelfAssign)
            {
                SelectedTerritory.AllowSelfAssign = false; // remove current selected
            }
            else
            {
                // The query is lazy and runs twice, once for Count() and once for the foreach that
                // builds the list.
                var territoriesSelfAssign = JWSchedulerDataObject.TerritoriesList.Where(x => x.AllowSelfAssign);

                // At or above MAX_TERRITORIES_SELF_ASSIGN, the warning lists every self-assignable
                // territory, each followed by a comma, and the flag stays off.
                if (territoriesSelfAssign.Count() >= ProgramConstants.MAX_TERRITORIES_SELF_ASSIGN)
                {
                    string x = "";
                    foreach (var y in territoriesSelfAssign)
                    {
                        x = x + JWSchedulerDataObject.GetTerritoryCodeAndName(0, y) + ",";
                    }

                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.TerritoryAssignmentsMaxSelfAssign + ProgramConstants.MAX_TERRITORIES_SELF_ASSIGN.ToString() + Environment.NewLine + "(" + x + ")")
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this,
                    }.ShowDialog();
                }
                else
                {
                    // The list is refreshed only when self-assign is switched on. Switching off
                    // refreshes only the three properties below.
                    SelectedTerritory.AllowSelfAssign = true;
                    RefreshTerritories();
                }
            }

            // These notifications are raised on every path so bound controls pick up the flag's
            // current state, including after a refused change.
            RaisePropertyChanged("ShowRemoveSelfAssign");
            RaisePropertyChanged("ShowAllowSelfAssign");
            RaisePropertyChanged("SelectedTerritoryNotSelfAssigned");
        }

        /// <summary>
        /// Command that creates a new assignment for the selected territory.
        /// </summary>
        public ICommand CheckOutTerritory
        {
            get { return new RelayCommand(CheckOutTerritoryExecute, CanCheckOutTerritoryExecute); }
        }

        /// <summary>
        /// Check-out needs a territory that is not currently assigned, at least one recipient
        /// selected, Edit access and a non-Offline status.
        /// </summary>
        private bool CanCheckOutTerritoryExecute()
        {
            return (SelectedTerritory != null && SelectedTerritoryDateAssigned == null && (SelectedPublisher != null || SelectedFieldServiceGroup != null || SelectedPublicSpeakerCongregation != null) && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Offline);
        }

        /// <summary>
        /// Runs three checks in order before creating the assignment: the per-publisher or
        /// per-group limit, then an unreset territory warning. Any failed check returns with no
        /// data changed.
        /// </summary>
        private void CheckOutTerritoryExecute()
        {
            // new validation i. check number of existing territories assigned to this person
            if (SelectedPublisher != null)
            {
                // Open assignments are those with a DateAssigned and no DateCompleted. With a
                // limit of 4 and four open assignments for the publisher, Count() is 4 and
                // check-out is refused.
                var territoriesAssignedPerson = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => (x.PublisherID == SelectedPublisher.PersonID && x.DateAssigned != null && x.DateCompleted == null));

                // The warning lists each open territory's code and name with a trailing comma, and
                // the method returns.
                if (territoriesAssignedPerson.Count() >= ProgramConstants.MAX_TERRITORIES_ASSIGNED_PERSON)
                {
                    string x = "";
                    foreach (var y in territoriesAssignedPerson)
                    {
                        x = x + JWSchedulerDataObject.GetTerritoryCodeAndName(y.TerritoryID) + ",";
                    }

                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.TerritoryAssignmentsPublisherMaxMessage1 + ProgramConstants.MAX_TERRITORIES_ASSIGNED_PERSON.ToString() + Environment.NewLine + "(" + x + ")")
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this,
                    }.ShowDialog();

                    return;
                }
            }

            // new validation ii. check number of existing territories assigned to this group
            else if (SelectedFieldServiceGroup != null)
            {
                // Groups have their own limit, MAX_TERRITORIES_ASSIGNED_GROUP, counted the same
                // way on FieldServiceGroupID. A neighbouring congregation has no limit check.
                var territoriesAssignedGroup = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => (x.FieldServiceGroupID == SelectedFieldServiceGroup.ID && x.DateAssigned != null && x.DateCompleted == null));

                if (territoriesAssignedGroup.Count() >= ProgramConstants.MAX_TERRITORIES_ASSIGNED_GROUP)
                {
                    string x = "";
                    foreach (var y in territoriesAssignedGroup)
                    {
                        x = x + JWSchedulerDataObject.GetTerritoryCodeAndName(y.TerritoryID) + ",";
                    }

                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.TerritoryAssignmentsFieldServiceGroupMaxMessage1 + ProgramConstants.MAX_TERRITORIES_ASSIGNED_GROUP.ToString() + Environment.NewLine + "(" + x + ")")
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this,
                    }.ShowDialog();

                    return;
                }
            }
            
            // A territory whose addresses or apartments still have Completed or NotHome status was
            // not reset after its last use. The user must confirm before it is assigned again.
            if (JWSchedulerDataObject.TerritoryAddressesList.Any(x => x.TerritoryID == SelectedTerritory.ID && (x.Status == (int)TerritoryAddressStatusTypes.Completed || x.Status == (int)TerritoryAddressStatusTypes.NotHome)) || 
                JWSchedulerDataObject.TerritoryAddressApartments.Any(x => x.TerritoryID == SelectedTerritory.ID && (x.Status == (int)TerritoryAddressStatusTypes.Completed || x.Status == (int)TerritoryAddressStatusTypes.NotHome)))
            {
                bool? checkOutCancelled = new Views.OtherViews.CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.TerritoryNotReset, JWSchedulerDataObject.ProgramUI.TerritoryNotResetAssignAnyway)
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this,
                }.ShowDialog();

                // Only a true result continues. False or null returns before any assignment is
                // created.
                if (checkOutCancelled.GetValueOrDefault(false)) 
                {
                    // OK then continue
                }
                else
                {
                    return;
                }
            }

            // Exactly one recipient ID is set, chosen in the order publisher, group, congregation.
            // All three versions take CheckOutDate, the selected app display type, and the
            // campaign ID, or 0 when no campaign is selected.
            if (SelectedPublisher != null)
            {
                SelectedTerritoryAssignment = new TerritoryAssignment { ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(), TerritoryID = SelectedTerritory.ID, PublisherID = SelectedPublisher.PersonID, DateAssigned = CheckOutDate, AppDisplayType = SelectedAppDisplayType, CampaignID = SelectedTerritoryCampaign != null ? SelectedTerritoryCampaign.ID : 0 };
            }
            else if (SelectedFieldServiceGroup != null)
            {
                SelectedTerritoryAssignment = new TerritoryAssignment { ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(), TerritoryID = SelectedTerritory.ID, FieldServiceGroupID = SelectedFieldServiceGroup.ID, DateAssigned = CheckOutDate, AppDisplayType = SelectedAppDisplayType, CampaignID = SelectedTerritoryCampaign != null ? SelectedTerritoryCampaign.ID : 0 };
            }
            else if (SelectedPublicSpeakerCongregation != null)
            {
                SelectedTerritoryAssignment = new TerritoryAssignment { ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(), TerritoryID = SelectedTerritory.ID, PublicSpeakerCongregationID = SelectedPublicSpeakerCongregation.ID, DateAssigned = CheckOutDate, AppDisplayType = SelectedAppDisplayType, CampaignID = SelectedTerritoryCampaign != null ? SelectedTerritoryCampaign.ID : 0 };
            }

            // The new assignment is stored, then the view's assigned-assignment state and the
            // territory list are refreshed from the stored data.
            JWSchedulerDataObject.AddUpdateTerritoryAssignment(SelectedTerritoryAssignment, false, false);
            SetSelectedAssignedTerritoryAssignment();
            RefreshTerritories();
        }

        /// <summary>
        /// Command that completes the current assignment of the selected territory.
        /// </summary>
        public ICommand CheckInTerritory
        {
            get { return new RelayCommand(CheckInTerritoryExecute, CanCheckInTerritoryExecute); }
        }

        /// <summary>
        /// Check-in is available only while the territory has an assigned date, with Edit access
        /// and a non-Offline status.
        /// </summary>
        private bool CanCheckInTerritoryExecute()
        {
            return (SelectedTerritory != null && SelectedTerritoryDateAssigned != null && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Offline);
        }

        /// <summary>
        /// Confirms two conditions that may apply, then closes the open assignment with CheckInDate
        /// and clears the territory's working notes.
        /// </summary>
        private void CheckInTerritoryExecute()
        {
            // The same unreset-address test as check-out, but the confirmation text is worded for
            // completing the assignment anyway.
            if (JWSchedulerDataObject.TerritoryAddressesList.Any(x => x.TerritoryID == SelectedTerritory.ID && (x.Status == (int)TerritoryAddressStatusTypes.Completed || x.Status == (int)TerritoryAddressStatusTypes.NotHome)) ||
                JWSchedulerDataObject.TerritoryAddressApartments.Any(x => x.TerritoryID == SelectedTerritory.ID && (x.Status == (int)TerritoryAddressStatusTypes.Completed || x.Status == (int)TerritoryAddressStatusTypes.NotHome)))
            {
                bool? checkOutCancelled = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.TerritoryNotReset, JWSchedulerDataObject.ProgramUI.TerritoryNotResetCompleteAnyway)
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this,
                }.ShowDialog();

                if (checkOutCancelled.GetValueOrDefault(false))
                {
                    // OK then continue
                }
                else
                {
                    return;
                }
            }

            // A null CheckInDate skips the date check, and the assignment is then completed with a
            // null DateCompleted.
            if (CheckInDate != null)
            {
                // Only the date part is compared. A check-in date before
                // PUBLISHER_RECORD_KEEP_START_DATE needs an extra "absolutely sure" confirmation,
                // and a false or null answer cancels.
                if (((DateTime)CheckInDate).Date < ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE)
                {
                    bool? checkInOldDateContinue = new CustomQuestionMediumView(
                        JWSchedulerDataObject.ProgramUI.TerritoryAssignmentBeforeBranchDataRetentionPolicy1, 
                        JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure,
                        ""
                        )
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this,
                    }.ShowDialog();

                    if (checkInOldDateContinue.GetValueOrDefault(false))
                    {
                        // OK then continue
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // find the territory directly, not from Selected Territory Assignment (already updated during the checkout process)
            SelectedTerritoryAssignment = JWSchedulerDataObject.TerritoryAssignmentsList.FirstOrDefault(x => x.TerritoryID == SelectedTerritory.ID && x.DateCompleted == null);

            // If no open assignment is found, nothing is marked completed, but the working notes
            // below are still cleared.
            if (SelectedTerritoryAssignment != null)
            {
                SelectedTerritoryAssignment.DateCompleted = CheckInDate;
            }

            // Working notes are cleared on every check-in that passes the confirmations.
            SelectedTerritory.WorkingNotes = "";
            SetSelectedAssignedTerritoryAssignment();
            RefreshTerritories();
        }

        /// <summary>
        /// Each read returns a new RelayCommand that pairs UnlockPublisherExecute with
        /// CanUnlockPublisherExecute.
        /// </summary>
        public ICommand UnlockPublisher
        {
            get
            {
                return new RelayCommand(UnlockPublisherExecute, CanUnlockPublisherExecute);
            }
        }
    }
}
