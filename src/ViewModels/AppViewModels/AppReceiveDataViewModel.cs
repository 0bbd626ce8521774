/*
 * Lets the user review, import or delete items received through the AppConnector. Each incoming
 * item is held in JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList, and its payload sits
 * in a per-type Received… list whose AppImportID matches the item's DataID. The selection commands
 * toggle IsSelected and then rebuild Preview. ImportData and DeleteData walk the selected items,
 * and for each handled item they change local data, drop the received record and remove the item.
 * They then tell the AppConnector which items are finished, and import also sends one log per
 * category. Nearly all state lives on the shared data object, so this class keeps only the preview
 * text, the success flag and the highlighted item.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.AppViewModels
{
    /// <summary>
    /// Binds to a dialog window: the message views it opens get this instance as DataContext, and
    /// each command goes through a can-execute check before running.
    /// </summary>
    class AppReceiveDataViewModel : ObservableObject
    {
        /// <summary>
        /// Backing field for the row the view highlights, separate from the IsSelected flags that
        /// drive import and delete.
        /// </summary>
        private AppDataToReceive _selectedAppDataToReceive;
        /// <summary>
        /// Set after an import attempt: true only when every selected item found its received
        /// record. Cleared by SetPreviewText as soon as anything is selected again.
        /// </summary>
        private bool _importedSuccesfully;

        /// <summary>
        /// Starts as an empty string rather than null, so the view and the IsNullOrWhiteSpace check
        /// in SetPreviewText always see a string.
        /// </summary>
        private string _preview = "";

        /// <summary>
        /// The data object is kept for the life of the view model, and every command and import
        /// step reads and mutates it directly.
        /// </summary>
        public AppReceiveDataViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #region Properties

        /// <summary>
        /// Shared program data: the incoming list, the received records, settings, user access and
        /// all target collections that imports write into.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        /// <summary>
        /// Raises PropertyChanged only on a real change, so setting the same item again does not
        /// notify the view.
        /// </summary>
        public AppDataToReceive SelectedAppDataToReceive
        {
            get => _selectedAppDataToReceive;
            set
            {
                if (_selectedAppDataToReceive != value)
                {
                    _selectedAppDataToReceive = value;
                    RaisePropertyChanged(nameof(SelectedAppDataToReceive));
                }
            }
        }

        /// <summary>
        /// Rebuilt in full by SetPreviewText, with one line per selected item. Each assignment
        /// raises PropertyChanged when the text differs.
        /// </summary>
        public string Preview
        {
            get => _preview;
            set
            {
                if (_preview != value)
                {
                    _preview = value;
                    RaisePropertyChanged(nameof(Preview));
                }
            }
        }

        /// <summary>
        /// Same change-guarded pattern; the view can use it to show that the last import completed
        /// without missing records.
        /// </summary>
        public bool ImportedSuccesfully
        {
            get => _importedSuccesfully;
            set
            {
                if (_importedSuccesfully != value)
                {
                    _importedSuccesfully = value;
                    RaisePropertyChanged(nameof(ImportedSuccesfully));
                }
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Expression-bodied, so each read of the property builds a new RelayCommand. The view is
        /// expected to flip IsSelected itself and then invoke this command just to refresh the
        /// preview.
        /// </summary>
        public ICommand SelectItemsCommand => new RelayCommand(SelectItemsCommandExecute);
        private void SelectItemsCommandExecute()
        {
            SetPreviewText();
        }

        public ICommand SelectAll => new RelayCommand(SelectAllExecuteAsync, CanSelectAllExecute);
        /// <summary>
        /// Enabled only when the incoming list exists and has at least one item, whether or not any
        /// item is already selected.
        /// </summary>
        private bool CanSelectAllExecute()
        {
            return JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList != null && JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Count > 0;
        }
        private void SelectAllExecuteAsync()
        {
            // Marks every item in the current list, then rebuilds the preview once rather than
            // once per item.
            foreach (var appDataToReceive in JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList)
            {
                appDataToReceive.IsSelected = true;
            }

            SetPreviewText();
        }

        public ICommand UnSelectAll => new RelayCommand(UnSelectAllExecuteAsync, CanUnSelectAllExecute);
        /// <summary>
        /// Enabled only when at least one item is selected, so the command greys out once
        /// everything is cleared.
        /// </summary>
        private bool CanUnSelectAllExecute()
        {
            return JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList != null && JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Any(x => x.IsSelected);
        }
        private void UnSelectAllExecuteAsync()
        {
            // Only items that are currently selected are touched; unselected items keep their
            // state.
            foreach (var appDataToReceive in JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Where(x => x.IsSelected))
            {
                appDataToReceive.IsSelected = false;
            }

            SetPreviewText();
        }

        public ICommand ImportData => new RelayCommand(ImportDataExecute, CanImportDataExecute);
        /// <summary>
        /// The same rule as CanDeleteDataExecute: the list must be non-null, at least one item must
        /// be selected, and the program status must not be Individual. The final answer then comes
        /// from UserAccess.CanReceiveAppData.
        /// </summary>
        private bool CanImportDataExecute()
        {
            if (JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList != null && JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Any(x => x.IsSelected) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Individual)
            {
                return JWSchedulerDataObject.UserAccess.CanReceiveAppData;
            }
            return false;
        }
        /// <summary>
        /// Runs the import and reports any missing records in a dialog. It then resets the selected
        /// data type so the list view starts over.
        /// </summary>
        private void ImportDataExecute()
        {
            // Applies only while ProgramStatus is Individual. These checks look at every item of
            // the listed types, not only the selected ones. When one matches, they show a
            // feature-availability message and stop before anything is imported.
            if(JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationBronze)
            {
                // Midweek and weekend attendance produce the same message text, built from the
                // MeetingAttendance, Import and FeatureAvailableInCongregationSilverOrGold UI
                // strings.
                if(JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Any(x => x.Type == AppDataToReceiveTypes.MidweekMeetingAttendance))
                {
                    var view = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.MeetingAttendance + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Import + ": " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationSilverOrGold)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    view.ShowDialog();
                    return;
                }
                else if (JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Any(x => x.Type == AppDataToReceiveTypes.WeekendMeetingAttendance))
                {
                    var view = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.MeetingAttendance + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Import + ": " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationSilverOrGold)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    view.ShowDialog();
                    return;
                }
                else if (JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Any(x => x.Type == AppDataToReceiveTypes.LiteratureRequest) && JWSchedulerDataObject.LiteratureRequestsList.Count >= 1)
                {
                    var view = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.LiteratureRequest + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Import + ": " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationSilverOrGold)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    view.ShowDialog();
                    return;
                }
            }
            
            // ProcessImportSelectedAppData returns true when at least one selected item had no
            // matching received record. That is why the true branch is the failure path.
            if (ProcessImportSelectedAppData())
            {
                // On partial failure the flag is forced false before the warning dialog opens. The
                // items that did import are already committed and are not rolled back.
                ImportedSuccesfully = false;

                var view = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.WarningAppDataCouldNotBeImportedCheckMessage)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                view.ShowDialog();
            }
            else
            {
                ImportedSuccesfully = true;
            }

            // Reached after both the success and the failure paths. The early returns above skip
            // it, so a blocked import leaves the chosen type unchanged.
            JWSchedulerDataObject.SelectedAppDataToReceiveType = AppDataToReceiveTypes.None;
        }

        public ICommand DeleteData => new RelayCommand(DeleteDataExecute, CanDeleteDataExecute);
        /// <summary>
        /// Same gating as CanImportDataExecute, so deleting needs the same access flag and a
        /// non-Individual status.
        /// </summary>
        private bool CanDeleteDataExecute()
        {
            if (JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList != null && JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Any(x => x.IsSelected) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Individual)
            {
                return JWSchedulerDataObject.UserAccess.CanReceiveAppData;
            }
            return false;
        }
        /// <summary>
        /// Deletion is permanent, so it asks for confirmation first. ShowDialog returns a nullable
        /// bool, and only an explicit true continues.
        /// </summary>
        private void DeleteDataExecute()
        {
            var view = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if(view.ShowDialog() == true)
            {
                ProcessDeleteSelectedAppData();
                // The type is reset only when the user confirmed; cancelling leaves the list and
                // selection as they were.
                JWSchedulerDataObject.SelectedAppDataToReceiveType = AppDataToReceiveTypes.None;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Imports each selected item by type, builds per-category log text, then sends the logs
        /// and the list of finished items to the AppConnector. It returns true if any item could
        /// not be matched to its received record.
        /// </summary>
        private bool ProcessImportSelectedAppData()
        {
            // Becomes true on the first unmatched item and never returns to false, so one failure
            // among many still reports failure.
            bool notCompletedProcess = false;
            // Collects only items whose received record was found. These are the ones deleted on
            // the AppConnector side, so unmatched items stay available for another try.
            var appDataToReceiveDone = new List<AppDataToReceive>();
            var appDataLogsDone = new List<AppDataLog>();
            // Five text buffers, one per log category. Several item types share a buffer: person
            // information, emergency contacts and away periods all go to the person-information
            // text.
            string localMeetingAttendanceImportText = "";
            string localTerritoriesImportText = "";
            string localRequestsImportText = "";
            string localPublisherReportsImportText = "";
            string localPersonInformationImportText = "";

            // The ToList snapshot keeps the loop valid if RemoveAppDataToReceive changes the
            // collection being read during the loop.
            foreach (var appDataToReceive in JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Where(x => x.IsSelected).ToList())
            {
                if (appDataToReceive.Type == AppDataToReceiveTypes.MidweekMeetingAttendance)
                {
                    // The received payload is found by AppImportID equal to the item's DataID, and
                    // only the first match is used. A missing match means the item cannot be
                    // imported.
                    var meetingAttendanceRecord = JWSchedulerDataObject.ReceivedMidweekMeetingAttendance.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if(meetingAttendanceRecord != null)
                    {
                        // Any result string counts as done here: even an error text from
                        // ImportMeetingAttendance leads to the record being removed and the item
                        // being marked finished. The error only shows up in the log line.
                        var importResult = ImportMeetingAttendance(meetingAttendanceRecord);
                        // Formats the month as "MMMM yyyy", the full month name and a four-digit
                        // year in the current culture.
                        localMeetingAttendanceImportText += "  - " + meetingAttendanceRecord.Date.ToString("MMMM yyyy") + ": " + importResult + Environment.NewLine;

                        // The order is: drop the received payload, record the item as done, then
                        // remove the item from the incoming list. The same three steps repeat for
                        // every type below.
                        JWSchedulerDataObject.ReceivedMidweekMeetingAttendance.Remove(meetingAttendanceRecord);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        // Failure lines carry the raw DataID and Data so the log still identifies
                        // the item even though no record was found.
                        localMeetingAttendanceImportText += "  - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.WeekendMeetingAttendance)
                {
                    var meetingAttendanceRecord = JWSchedulerDataObject.ReceivedWeekendMeetingAttendance.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if(meetingAttendanceRecord != null)
                    {
                        var importResult = ImportMeetingAttendance(meetingAttendanceRecord);
                        // Weekend lines add the upper-cased Import label, which the midweek line
                        // above does not.
                        localMeetingAttendanceImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + meetingAttendanceRecord.Date.ToString("MMMM yyyy") + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedWeekendMeetingAttendance.Remove(meetingAttendanceRecord);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localMeetingAttendanceImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.PublisherReport)
                {
                    var publisherReportRecord = JWSchedulerDataObject.ReceivedPublisherReports.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (publisherReportRecord != null)
                    {
                        var importResult = ImportPublisherReport(publisherReportRecord);
                        // The log text reuses AppDataReceivedProcessor.GetPreviewText, so the
                        // logged description matches what the user saw in the preview.
                        localPublisherReportsImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + AppDataReceivedProcessor.GetPreviewText(JWSchedulerDataObject, appDataToReceive) + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedPublisherReports.Remove(publisherReportRecord);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localPublisherReportsImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.PersonInformation)
                {
                    var contactInformationItem = JWSchedulerDataObject.ReceivedPersonInformation.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (contactInformationItem != null)
                    {
                        var importResult = ImportPersonInformation(contactInformationItem);
                        // The received object is logged as JSON using jsonSettings. Properties
                        // left at their default value are omitted, so the line holds only the
                        // fields that were sent.
                        localPersonInformationImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + JsonConvert.SerializeObject(contactInformationItem, jsonSettings) + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedPersonInformation.Remove(contactInformationItem);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localPersonInformationImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.EmergencyContacts)
                {
                    var emergencyContact = JWSchedulerDataObject.ReceivedEmergencyContacts.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (emergencyContact != null)
                    {
                        var importResult = ImportEmergencyContact(emergencyContact);
                        // Emergency contacts go into the person-information log, not a category of
                        // their own.
                        localPersonInformationImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + JsonConvert.SerializeObject(emergencyContact, jsonSettings) + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedEmergencyContacts.Remove(emergencyContact);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localPersonInformationImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.AwayPeriods)
                {
                    var awayPeriod = JWSchedulerDataObject.ReceivedAwayPeriods.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (awayPeriod != null)
                    {
                        var importResult = ImportAwayPeriod(awayPeriod);
                        // The line holds the person's name, the from and to dates in the user's
                        // short date format, and the Deleted flag shown as "Cancelled: True" or
                        // "Cancelled: False".
                        localPersonInformationImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID) + " " + JWSchedulerDataObject.ProgramUI.Away + " " + awayPeriod.FromDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + awayPeriod.ToDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Cancelled: " + awayPeriod.Deleted.ToString() + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedAwayPeriods.Remove(awayPeriod);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localPersonInformationImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.TerritoryRequest)
                {
                    var territoryRequest = JWSchedulerDataObject.ReceivedTerritoryRequests.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (territoryRequest != null)
                    {
                        var importResult = ImportTerritoryRequest(territoryRequest);
                        // Territory, literature and hospitality requests all go to the Requests
                        // log category.
                        localRequestsImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + AppDataReceivedProcessor.GetPreviewText(JWSchedulerDataObject, appDataToReceive) + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedTerritoryRequests.Remove(territoryRequest);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localRequestsImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.LiteratureRequest)
                {
                    var literatureRequest = JWSchedulerDataObject.ReceivedLiteratureRequests.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (literatureRequest != null)
                    {
                        var importResult = ImportLiteratureRequest(literatureRequest);
                        localRequestsImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + AppDataReceivedProcessor.GetPreviewText(JWSchedulerDataObject, appDataToReceive) + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedLiteratureRequests.Remove(literatureRequest);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localRequestsImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.HospitalityRequest)
                {
                    var hospitalityRequest = JWSchedulerDataObject.ReceivedHospitalityRequests.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (hospitalityRequest != null)
                    {
                        var importResult = ImportHospitalityRequest(hospitalityRequest);
                        localRequestsImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + AppDataReceivedProcessor.GetPreviewText(JWSchedulerDataObject, appDataToReceive) + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedHospitalityRequests.Remove(hospitalityRequest);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localRequestsImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.NewAddress)
                {
                    var territoryAddress = JWSchedulerDataObject.ReceivedNewAddresses.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (territoryAddress != null)
                    {
                        var importResult = ImportNewAddress(territoryAddress);
                        // New addresses and address notes both go to the Territory log category.
                        localTerritoriesImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + AppDataReceivedProcessor.GetPreviewText(JWSchedulerDataObject, appDataToReceive) + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedNewAddresses.Remove(territoryAddress);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        notCompletedProcess = true;
                        localTerritoriesImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                    }
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.TerritoryAddressNote)
                {
                    // A TerritoryAddressNote item may belong to an address or to an apartment. The
                    // address notes are searched first, and only if nothing matches are the
                    // apartment notes searched with the same DataID.
                    var territoryAddressNote = JWSchedulerDataObject.ReceivedTerritoryAddressNotes.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                    if (territoryAddressNote != null)
                    {
                        var importResult = ImportTerritoryAddressNote(territoryAddressNote);
                        localTerritoriesImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + AppDataReceivedProcessor.GetPreviewText(JWSchedulerDataObject, appDataToReceive) + ": " + importResult + Environment.NewLine;

                        JWSchedulerDataObject.ReceivedTerritoryAddressNotes.Remove(territoryAddressNote);
                        appDataToReceiveDone.Add(appDataToReceive);
                        JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                    }
                    else
                    {
                        var territoryAddressApartmentNote = JWSchedulerDataObject.ReceivedTerritoryAddressApartmentNotes.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                        if(territoryAddressApartmentNote != null)
                        {
                            var importResult = ImportTerritoryAddressApartmentNote(territoryAddressApartmentNote);
                            localTerritoriesImportText += " - " + JWSchedulerDataObject.ProgramUI.Import.ToUpper() + " " + AppDataReceivedProcessor.GetPreviewText(JWSchedulerDataObject, appDataToReceive) + ": " + importResult + Environment.NewLine;

                            JWSchedulerDataObject.ReceivedTerritoryAddressApartmentNotes.Remove(territoryAddressApartmentNote);
                            appDataToReceiveDone.Add(appDataToReceive);
                            JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
                        }
                        else
                        {
                            // Only when neither list has the DataID does the item count as a
                            // failure.
                            notCompletedProcess = true;
                            localTerritoriesImportText += " - Unable to import. Data ID: " + appDataToReceive.DataID + ", Data: " + appDataToReceive.Data + Environment.NewLine;
                        }
                    }
                }
            }

            // A log entry is created for a category only when its text is not blank. With three
            // selected items of one type, one log entry with three lines is sent.
            if (!string.IsNullOrWhiteSpace(localMeetingAttendanceImportText))
            {
                // Every log shares the same shape: a category, the accumulated text, the current
                // local time, a "PROGRAM_VERSION #BUILD_VERSION" string and the SharedPersonID
                // from settings.
                appDataLogsDone.Add(new AppDataLog()
                {
                    ReceivedType = AppDataLogReceivedTypes.MeetingAttendance,
                    Data = localMeetingAttendanceImportText,
                    Date = DateTime.Now,
                    ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                    SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                });
            }
            if (!string.IsNullOrWhiteSpace(localTerritoriesImportText))
            {
                appDataLogsDone.Add(new AppDataLog()
                {
                    ReceivedType = AppDataLogReceivedTypes.Territory,
                    Data = localTerritoriesImportText,
                    Date = DateTime.Now,
                    ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                    SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                });
            }
            if (!string.IsNullOrWhiteSpace(localPublisherReportsImportText))
            {
                appDataLogsDone.Add(new AppDataLog()
                {
                    ReceivedType = AppDataLogReceivedTypes.PublisherReports,
                    Data = localPublisherReportsImportText,
                    Date = DateTime.Now,
                    ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                    SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                });
            }
            if (!string.IsNullOrWhiteSpace(localPersonInformationImportText))
            {
                appDataLogsDone.Add(new AppDataLog()
                {
                    ReceivedType = AppDataLogReceivedTypes.PersonInformation,
                    Data = localPersonInformationImportText,
                    Date = DateTime.Now,
                    ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                    SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                });
            }
            if (!string.IsNullOrWhiteSpace(localRequestsImportText))
            {
                appDataLogsDone.Add(new AppDataLog()
                {
                    ReceivedType = AppDataLogReceivedTypes.Requests,
                    Data = localRequestsImportText,
                    Date = DateTime.Now,
                    ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                    SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                });
            }
            // Logs are sent only when at least one category produced text.
            if (appDataLogsDone.Count > 0)
            {
                JWSchedulerDataObject.AppConnector.SendAppDataLogs(appDataLogsDone, AppLogCategories.Received);
            }
            // Called even when the list is empty. Only successfully processed items are passed in.
            JWSchedulerDataObject.AppConnector.DeleteReceivedAppData(appDataToReceiveDone);

            // Refreshes the preview so only items still selected and still present remain. This
            // can clear ImportedSuccesfully before the caller sets it.
            SetPreviewText();

            // The caller reads true as "some items were not imported".
            return notCompletedProcess;
        }

        /// <summary>
        /// Drops the received payloads for the selected items and removes those items locally and
        /// through the AppConnector, without importing anything.
        /// </summary>
        private void ProcessDeleteSelectedAppData()
        {
            var appDataDone = new List<AppDataToReceive>();

            // Snapshot of the selected items, for the same reason as in the import loop.
            foreach (var appDataToReceive in JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Where(x => x.IsSelected).ToList())
            {
                if (appDataToReceive.Type == AppDataToReceiveTypes.PublisherReport)
                {
                    // RemoveAll drops every payload with this AppImportID, not only the first.
                    // Zero matches is not an error.
                    JWSchedulerDataObject.ReceivedPublisherReports.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.PersonInformation)
                {
                    JWSchedulerDataObject.ReceivedPersonInformation.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.AwayPeriods)
                {
                    JWSchedulerDataObject.ReceivedAwayPeriods.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.MidweekMeetingAttendance)
                {
                    JWSchedulerDataObject.ReceivedMidweekMeetingAttendance.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.WeekendMeetingAttendance)
                {
                    JWSchedulerDataObject.ReceivedWeekendMeetingAttendance.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.CompletedTerritory)
                {
                    // CompletedTerritory items are handled here although the import loop has no
                    // branch for them.
                    JWSchedulerDataObject.ReceivedTerritories.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.TerritoryRequest)
                {
                    JWSchedulerDataObject.ReceivedTerritoryRequests.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.LiteratureRequest)
                {
                    JWSchedulerDataObject.ReceivedLiteratureRequests.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.HospitalityRequest)
                {
                    JWSchedulerDataObject.ReceivedHospitalityRequests.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.NewAddress)
                {
                    JWSchedulerDataObject.ReceivedNewAddresses.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }
                else if (appDataToReceive.Type == AppDataToReceiveTypes.TerritoryAddressNote)
                {
                    JWSchedulerDataObject.ReceivedTerritoryAddressNotes.RemoveAll(x => x.AppImportID == appDataToReceive.DataID);
                }

                // Runs for every selected item whatever its type, so an item whose type has no
                // branch above is still removed and reported as done.
                appDataDone.Add(appDataToReceive);
                JWSchedulerDataObject.RemoveAppDataToReceive(appDataToReceive);
            }

            // All removed items go to the AppConnector in one call after the loop.
            JWSchedulerDataObject.AppConnector.DeleteReceivedAppData(appDataDone);

            SetPreviewText();
        }

        /// <summary>
        /// Public, so other code can refresh the preview. Each selected item adds one line from
        /// AppDataReceivedProcessor.GetPreviewText.
        /// </summary>
        public void SetPreviewText()
        {
            // Cleared first because the loop appends. Each append goes through the setter and
            // notifies the view once per item.
            Preview = "";

            foreach (var item in JWSchedulerDataObject.AppDataToReceiveListSelectedTypeList.Where(x => x.IsSelected))
            {
                Preview += AppDataReceivedProcessor.GetPreviewText(JWSchedulerDataObject, item) + Environment.NewLine;
            }

            // Any non-blank preview means a new selection is pending, so the success flag from the
            // last import is cleared. With nothing selected, the flag keeps its value.
            if (!string.IsNullOrWhiteSpace(Preview))
            {
                ImportedSuccesfully = false;
            }
        }

        /// <summary>
        /// Static and shared by all instances. DefaultValueHandling.Ignore leaves out properties
        /// equal to their default, such as null strings, zero numbers and false.
        /// </summary>
        static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
        {
            DefaultValueHandling = DefaultValueHandling.Ignore
        };

        /// <summary>
        /// Merges a received monthly attendance record into the local record with the same calendar
        /// date and language group. It returns an error text, and changes nothing, when no local
        /// record exists.
        /// </summary>
        private string ImportMeetingAttendance(MeetingAttendanceRecord meetingAttendanceRecord)
        {
            // Matching uses only the Date part, so a different time of day on the same date still
            // matches.
            var mar = JWSchedulerDataObject.MeetingAttendanceRecords.FirstOrDefault(x => x.Date.Date == meetingAttendanceRecord.Date.Date && x.LanguageGroupID == meetingAttendanceRecord.LanguageGroupID);
            if(mar != null)
            {
                // Each of the three else-if chains copies at most one value: the first positive
                // field in the order Week1Midweek, Week1Weekend, Week2Midweek and so on. For
                // example, with Week1Midweek 0, Week1Weekend 85 and Week2Midweek 90, only
                // Week1Weekend becomes 85. Zero or negative values never overwrite.
                if (meetingAttendanceRecord.Week1Midweek > 0) { mar.Week1Midweek = meetingAttendanceRecord.Week1Midweek; }
                else if (meetingAttendanceRecord.Week1Weekend > 0) { mar.Week1Weekend = meetingAttendanceRecord.Week1Weekend; }
                else if (meetingAttendanceRecord.Week2Midweek > 0) { mar.Week2Midweek = meetingAttendanceRecord.Week2Midweek; }
                else if (meetingAttendanceRecord.Week2Weekend > 0) { mar.Week2Weekend = meetingAttendanceRecord.Week2Weekend; }
                else if (meetingAttendanceRecord.Week3Midweek > 0) { mar.Week3Midweek = meetingAttendanceRecord.Week3Midweek; }
                else if (meetingAttendanceRecord.Week3Weekend > 0) { mar.Week3Weekend = meetingAttendanceRecord.Week3Weekend; }
                else if (meetingAttendanceRecord.Week4Midweek > 0) { mar.Week4Midweek = meetingAttendanceRecord.Week4Midweek; }
                else if (meetingAttendanceRecord.Week4Weekend > 0) { mar.Week4Weekend = meetingAttendanceRecord.Week4Weekend; }
                else if (meetingAttendanceRecord.Week5Midweek > 0) { mar.Week5Midweek = meetingAttendanceRecord.Week5Midweek; }
                else if (meetingAttendanceRecord.Week5Weekend > 0) { mar.Week5Weekend = meetingAttendanceRecord.Week5Weekend; }

                // The same first-positive-wins rule, applied to the online counts.
                if (meetingAttendanceRecord.Week1MidweekOnline > 0) { mar.Week1MidweekOnline = meetingAttendanceRecord.Week1MidweekOnline; }
                else if (meetingAttendanceRecord.Week1WeekendOnline > 0) { mar.Week1WeekendOnline = meetingAttendanceRecord.Week1WeekendOnline; }
                else if (meetingAttendanceRecord.Week2MidweekOnline > 0) { mar.Week2MidweekOnline = meetingAttendanceRecord.Week2MidweekOnline; }
                else if (meetingAttendanceRecord.Week2WeekendOnline > 0) { mar.Week2WeekendOnline = meetingAttendanceRecord.Week2WeekendOnline; }
                else if (meetingAttendanceRecord.Week3MidweekOnline > 0) { mar.Week3MidweekOnline = meetingAttendanceRecord.Week3MidweekOnline; }
                else if (meetingAttendanceRecord.Week3WeekendOnline > 0) { mar.Week3WeekendOnline = meetingAttendanceRecord.Week3WeekendOnline; }
                else if (meetingAttendanceRecord.Week4MidweekOnline > 0) { mar.Week4MidweekOnline = meetingAttendanceRecord.Week4MidweekOnline; }
                else if (meetingAttendanceRecord.Week4WeekendOnline > 0) { mar.Week4WeekendOnline = meetingAttendanceRecord.Week4WeekendOnline; }
                else if (meetingAttendanceRecord.Week5MidweekOnline > 0) { mar.Week5MidweekOnline = meetingAttendanceRecord.Week5MidweekOnline; }
                else if (meetingAttendanceRecord.Week5WeekendOnline > 0) { mar.Week5WeekendOnline = meetingAttendanceRecord.Week5WeekendOnline; }

                // The same rule again, for the custom counts.
                if (meetingAttendanceRecord.Week1MidweekCustom > 0) { mar.Week1MidweekCustom = meetingAttendanceRecord.Week1MidweekCustom; }
                else if (meetingAttendanceRecord.Week1WeekendCustom > 0) { mar.Week1WeekendCustom = meetingAttendanceRecord.Week1WeekendCustom; }
                else if (meetingAttendanceRecord.Week2MidweekCustom > 0) { mar.Week2MidweekCustom = meetingAttendanceRecord.Week2MidweekCustom; }
                else if (meetingAttendanceRecord.Week2WeekendCustom > 0) { mar.Week2WeekendCustom = meetingAttendanceRecord.Week2WeekendCustom; }
                else if (meetingAttendanceRecord.Week3MidweekCustom > 0) { mar.Week3MidweekCustom = meetingAttendanceRecord.Week3MidweekCustom; }
                else if (meetingAttendanceRecord.Week3WeekendCustom > 0) { mar.Week3WeekendCustom = meetingAttendanceRecord.Week3WeekendCustom; }
                else if (meetingAttendanceRecord.Week4MidweekCustom > 0) { mar.Week4MidweekCustom = meetingAttendanceRecord.Week4MidweekCustom; }
                else if (meetingAttendanceRecord.Week4WeekendCustom > 0) { mar.Week4WeekendCustom = meetingAttendanceRecord.Week4WeekendCustom; }
                else if (meetingAttendanceRecord.Week5MidweekCustom > 0) { mar.Week5MidweekCustom = meetingAttendanceRecord.Week5MidweekCustom; }
                else if (meetingAttendanceRecord.Week5WeekendCustom > 0) { mar.Week5WeekendCustom = meetingAttendanceRecord.Week5WeekendCustom; }

                return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
            }
            return JWSchedulerDataObject.ProgramUI.Error + ": Meeting Attendance Record not found.";
        }

        /// <summary>
        /// Adds or updates the received address and, for apartment-type addresses, also the first
        /// pending apartment whose TerritoryAddressID matches the address ID. It always reports
        /// success.
        /// </summary>
        private string ImportNewAddress(TerritoryAddress territoryAddress)
        {
            JWSchedulerDataObject.AddUpdateTerritoryAddress(territoryAddress, false, true);

            // AddressType is stored as an int, so it is compared against the enum value cast to
            // int.
            if (territoryAddress.AddressType == (int)TerritoryAddressTypes.Apartment)
            {
                var territoryAddressApartment = JWSchedulerDataObject.ReceivedNewApartments.FirstOrDefault(x => x.TerritoryAddressID == territoryAddress.ID);
                if (territoryAddressApartment != null)
                {
                    JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(territoryAddressApartment, false, true);

                    // The apartment is removed from the pending list only when one was found and
                    // added. Addresses without an apartment leave that list unchanged.
                    JWSchedulerDataObject.ReceivedNewApartments.Remove(territoryAddressApartment);
                }
            }
            return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
        }

        /// <summary>
        /// Matches the local address by both TerritoryID and ID. It then replaces
        /// NotesFromPublisher with the received text, without appending, and leaves every other
        /// field alone.
        /// </summary>
        private string ImportTerritoryAddressNote(TerritoryAddress territoryAddressNote)
        {
            var territoryAddress = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.TerritoryID == territoryAddressNote.TerritoryID && x.ID == territoryAddressNote.ID);
            if(territoryAddress != null)
            {
                territoryAddress.NotesFromPublisher = territoryAddressNote.NotesFromPublisher;

                return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
            }
            return JWSchedulerDataObject.ProgramUI.Error + ": Territory Address not found. Territory ID: " + territoryAddressNote.TerritoryID.ToString() + ", Address ID: " + territoryAddressNote.ID.ToString();
        }

        /// <summary>
        /// Same as the address note import, but it searches TerritoryAddressApartments and writes
        /// the apartment's NotesFromPublisher.
        /// </summary>
        private string ImportTerritoryAddressApartmentNote(TerritoryAddressApartment territoryAddressApartmentNote)
        {
            var territoryAddressApartment = JWSchedulerDataObject.TerritoryAddressApartments.FirstOrDefault(x => x.TerritoryID == territoryAddressApartmentNote.TerritoryID && x.ID == territoryAddressApartmentNote.ID);
            if (territoryAddressApartment != null)
            {
                territoryAddressApartment.NotesFromPublisher = territoryAddressApartmentNote.NotesFromPublisher;

                return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
            }
            return JWSchedulerDataObject.ProgramUI.Error + ": Territory Address Apartment not found. Territory ID: " + territoryAddressApartmentNote.TerritoryID.ToString() + ", Apartment ID: " + territoryAddressApartmentNote.ID.ToString();
        }

        /// <summary>
        /// Applies a received report to a person found by PersonID. It updates an existing report
        /// with the same ID or adds the received one as new. An unknown person returns an error
        /// text without changing anything.
        /// </summary>
        private string ImportPublisherReport(PublisherReport publisherReport)
        {
            var publisher = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == publisherReport.PersonID);
            if (publisher != null)
            {
                // A report is matched only by ID. If the ID is not found, the received report is
                // added through AddUpdatePublisherReport instead.
                var publisherReportHere = JWSchedulerDataObject.PublisherReportsList.FirstOrDefault(x => x.ID == publisherReport.ID);
                if(publisherReportHere != null)
                {
                    // These four values are overwritten outright, including with zero or false.
                    publisherReportHere.SharedInMinistry = publisherReport.SharedInMinistry;
                    publisherReportHere.Hours = publisherReport.Hours;
                    publisherReportHere.BibleStudies = publisherReport.BibleStudies;
                    publisherReportHere.Credit = publisherReport.Credit;

                    // If a congregation report for the same calendar date is already marked
                    // Submitted, this report is flagged Late and SetLateTickedDateExecute is
                    // called on it.
                    if(JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date == publisherReport.Date.Date && x.Submitted))
                    {
                        publisherReportHere.Late = true;
                        publisherReportHere.SetLateTickedDateExecute();
                    }

                    // Remarks are appended rather than replaced: an existing "Late" plus an
                    // incoming "Sick " becomes "Late Sick". When the existing text is blank, the
                    // incoming text is used on its own, trimmed.
                    if (!string.IsNullOrWhiteSpace(publisherReportHere.Remarks))
                    {
                        publisherReportHere.Remarks = (publisherReportHere.Remarks + " " + publisherReport.Remarks).Trim();
                    }
                    else
                    {
                        publisherReportHere.Remarks = publisherReport.Remarks.Trim();
                    }

                    // Called only on the update path, after the existing report has changed.
                    JWSchedulerDataObject.RefreshPersonForApp(publisher);
                }
                else
                {
                    JWSchedulerDataObject.AddUpdatePublisherReport(publisherReport, false);
                }
            }
            else
            {
                return JWSchedulerDataObject.ProgramUI.Error + ": Person not found. Person ID: " + publisherReport.PersonID.ToString();
            }
            // The caller also removes this record from ReceivedPublisherReports, so removing it
            // here does not change the outcome.
            JWSchedulerDataObject.ReceivedPublisherReports.Remove(publisherReport);
            return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
        }

        /// <summary>
        /// Copies received contact details onto the person with the same PersonID. Blank incoming
        /// values never erase existing ones.
        /// </summary>
        private string ImportPersonInformation(ContactInformation contactInformation)
        {
            if (contactInformation != null)
            {
                var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == contactInformation.PersonID);
                if (person != null)
                {
                    // The address is taken only when the person allows address edits and the
                    // incoming address is not blank.
                    if (person.CanEditAddress && !string.IsNullOrWhiteSpace(contactInformation.Address))
                    {
                        person.Address = contactInformation.Address;
                    }

                    if (!string.IsNullOrWhiteSpace(contactInformation.PhoneHome))
                    {
                        person.PhoneHome = contactInformation.PhoneHome;
                    }
                    if (!string.IsNullOrWhiteSpace(contactInformation.PhoneMobile))
                    {
                        person.PhoneMobile = contactInformation.PhoneMobile;
                    }
                    if (!string.IsNullOrWhiteSpace(contactInformation.PhoneWork))
                    {
                        person.PhoneWork = contactInformation.PhoneWork;
                    }
                    // The email is skipped for anyone whose PersonID appears as an ID in
                    // SharedPersons, even if a new address was sent.
                    if (!string.IsNullOrWhiteSpace(contactInformation.Email) && !JWSchedulerDataObject.SharedPersons.Any(x => x.ID == contactInformation.PersonID))
                    {
                        person.Email = contactInformation.Email;
                    }
                    return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.Error + ": Person not found. Person ID: " + contactInformation.PersonID.ToString();
                }
            }
            return JWSchedulerDataObject.ProgramUI.Error + ": Contact Information not found.";
        }

        /// <summary>
        /// Merges a received emergency contact into the one with the same PersonID and Order, or
        /// adds it with a fresh ID. The PersonID must be above zero.
        /// </summary>
        private string ImportEmergencyContact(EmergencyContact emergencyContact)
        {
            if (emergencyContact != null && emergencyContact.PersonID > 0)
            {
                var emergencyContactHere = JWSchedulerDataObject.EmergencyContactsList.FirstOrDefault(x => x.PersonID == emergencyContact.PersonID && x.Order == emergencyContact.Order);
                if(emergencyContactHere != null)
                {
                    // The timestamp is the current UTC time as a 14-digit yyyyMMddHHmmss number,
                    // so later times give larger values. It is updated even if no other field
                    // changes below.
                    emergencyContactHere.Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

                    // For a contact that is itself a congregation person, only the relationship,
                    // notes and informed flag are taken. Name and contact details stay as stored.
                    if (emergencyContactHere.CongregationPerson)
                    {
                        emergencyContactHere.Relationship = emergencyContact.Relationship;
                        emergencyContactHere.Notes = emergencyContact.Notes;
                        emergencyContactHere.PublisherInformedEmergencyContact = emergencyContact.PublisherInformedEmergencyContact;
                    }
                    else if (!string.IsNullOrWhiteSpace(emergencyContact.Name))
                    {
                        emergencyContactHere.CongregationPerson = emergencyContact.CongregationPerson;
                        emergencyContactHere.Name = emergencyContact.Name;
                        emergencyContactHere.Phone = emergencyContact.Phone;
                        emergencyContactHere.Mobile = emergencyContact.Mobile;
                        emergencyContactHere.Email = emergencyContact.Email;
                        emergencyContactHere.Relationship = emergencyContact.Relationship;
                        emergencyContactHere.Notes = emergencyContact.Notes;
                        emergencyContactHere.PublisherInformedEmergencyContact = emergencyContact.PublisherInformedEmergencyContact;
                    }
                }
                else
                {
                    // New contacts always get a local ID from EmergencyContactsNextID, replacing
                    // whatever ID arrived.
                    emergencyContact.ID = JWSchedulerDataObject.EmergencyContactsNextID();
                    emergencyContact.Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    JWSchedulerDataObject.AddUpdateEmergencyContact(emergencyContact, false);
                }
                return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
            }
            return JWSchedulerDataObject.ProgramUI.Error + ": Person not found. Person ID: " + emergencyContact.PersonID.ToString();
        }

        /// <summary>
        /// Applies a received away period for a person. It can cancel a matching local period,
        /// update it, or add a new one, and can copy a new one to the person's family.
        /// </summary>
        private string ImportAwayPeriod(UnavailablePeriod awayPeriod)
        {
            // The person is found by ID here, while other imports in this class match on PersonID.
            var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.ID == awayPeriod.PersonID);
            if (person != null)
            {
                // A local period matches on the same person and either the same ID or the same
                // from and to calendar dates. This way a resent period with a new ID still
                // replaces the old one.
                UnavailablePeriod unavailablePeriod = JWSchedulerDataObject.UnavailablePeriodsList.FirstOrDefault(x => x.PersonID == awayPeriod.PersonID && (x.ID == awayPeriod.ID || (x.FromDate.Date == awayPeriod.FromDate.Date && x.ToDate.Date == awayPeriod.ToDate.Date)));
                if (unavailablePeriod != null)
                {
                    // A Deleted flag on the received period removes the matched local period. A
                    // cancellation with no local match falls into the add branch below.
                    if (awayPeriod.Deleted)
                    {
                        JWSchedulerDataObject.DeleteUnavailablePeriod(unavailablePeriod.ID);
                    }
                    else
                    {
                        // The local period takes the received ID as well as the dates, so later
                        // updates can match it by ID.
                        unavailablePeriod.ID = awayPeriod.ID;
                        unavailablePeriod.FromDate = awayPeriod.FromDate;
                        unavailablePeriod.ToDate = awayPeriod.ToDate;
                    }
                }
                else
                {
                    // A received ID above zero is kept, otherwise UnavailablePeriodsNextID
                    // supplies one.
                    var unavailablePeriodNew = new UnavailablePeriod()
                    {
                        ID = awayPeriod.ID > 0 ? awayPeriod.ID : JWSchedulerDataObject.UnavailablePeriodsNextID(),
                        PersonID = awayPeriod.PersonID,
                        FromDate = awayPeriod.FromDate,
                        ToDate = awayPeriod.ToDate
                    };
                    JWSchedulerDataObject.AddUpdateUnavailablePeriod(unavailablePeriodNew, false);

                    // Family copying is offered only for newly added periods, and only when both
                    // the request flag is set and the person has a FamilyID above zero.
                    if (awayPeriod.ApplyToAllFamilyMembers && person.FamilyID > 0)
                    {
                        var view = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.AwayPeriodsApplyToAllFamilyRequest, JWSchedulerDataObject.ProgramUI.WouldYouLikeToDoThis)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        if (view.ShowDialog() == true)
                        {
                            // With more than 10 other family members, for example 11 sharing the
                            // FamilyID, a second confirmation appears before any copies are made.
                            if (JWSchedulerDataObject.PersonsListHere.Count(x => x.ID != person.ID && person.FamilyID > 0 && x.FamilyID == person.FamilyID) > 10)
                            {
                                var warningView = new CustomWarningSmallView("There are more than 10 people with the same Family ID as this person! (Family ID: " + person.FamilyID.ToString() + ")", JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                };
                                if (warningView.ShowDialog() != true)
                                {
                                    // Declining returns an empty result string. The person's own
                                    // period was already added above; only the family copies are
                                    // skipped.
                                    return "";
                                }
                            }

                            // Every other person with the same positive FamilyID gets a copy with
                            // a fresh ID and the same dates.
                            var persons = JWSchedulerDataObject.PersonsList.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID && x.PersonID != person.PersonID).ToList();
                            foreach (var p in persons)
                            {
                                var unavailablePeriodNewFM = new UnavailablePeriod()
                                {
                                    ID = JWSchedulerDataObject.UnavailablePeriodsNextID(),
                                    PersonID = p.ID,
                                    FromDate = awayPeriod.FromDate,
                                    ToDate = awayPeriod.ToDate
                                };
                                JWSchedulerDataObject.AddUpdateUnavailablePeriod(unavailablePeriodNewFM, false);
                            }
                        }
                    }
                }
                return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
            }
            return JWSchedulerDataObject.ProgramUI.Error + ": Person not found. Person ID: " + awayPeriod.PersonID;
        }

        /// <summary>
        /// Turns a territory request into a task for the territory servant and both assistants, due
        /// seven days from now. It needs the requester to be found by PersonID.
        /// </summary>
        private string ImportTerritoryRequest(TerritoryRequest territoryRequest)
        {
            var person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == territoryRequest.PersonID);
            if (person != null)
            {
                var name = JWSchedulerDataObject.ProgramUI.TerritoryRequest + " (" + person.DisplayName + ")";
                // The request date uses the default DateTime.ToString format, not the short date
                // format from settings.
                var description = JWSchedulerDataObject.ProgramUI.TerritoryRequest + Environment.NewLine + territoryRequest.Date.ToString() + Environment.NewLine + person.DisplayName + Environment.NewLine + territoryRequest.Notes;

                // All three person IDs are added as given, whatever their values.
                TaskUser taskUser = new TaskUser()
                {
                    ID = JWSchedulerDataObject.TasksUserNextID(),
                    PersonIDs = new List<int>() { JWSchedulerDataObject.Congregation.TerritoryServantPersonID, JWSchedulerDataObject.Congregation.TerritoryServantAssistant1PersonID, JWSchedulerDataObject.Congregation.TerritoryServantAssistant2PersonID},
                    Name = name,
                    Description = description,
                    UserCreated = true,
                    DueDate = DateTime.Now.AddDays(7)
                };
                JWSchedulerDataObject.AddUpdateTaskUser(taskUser, false);
                return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
            }
            return JWSchedulerDataObject.ProgramUI.Error + ": Person not found. Person ID: " + territoryRequest.PersonID.ToString();
        }

        /// <summary>
        /// The incoming ID is always replaced by LiteratureRequestsNextID before adding, so a
        /// resent request becomes a second entry. It always reports success.
        /// </summary>
        private string ImportLiteratureRequest(LiteratureRequest literatureRequest)
        {
            literatureRequest.ID = JWSchedulerDataObject.LiteratureRequestsNextID();
            JWSchedulerDataObject.AddUpdateLiteratureRequest(literatureRequest, false);
            return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
        }

        /// <summary>
        /// Handles a hospitality request either by assigning the duty directly or by raising a task
        /// for the public talk coordinator and assistants, depending on the congregation's app
        /// setting.
        /// </summary>
        private string ImportHospitalityRequest(HospitalityRequest hospitalityRequest)
        {
            var person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == hospitalityRequest.PersonID);
            if (person != null)
            {
                if (JWSchedulerDataObject.CongregationApp.AppAutomaticallyAssignHospitalityRequests)
                {
                    // The duty is tied to the Saturday that HelperMethods.GetSaturdayOfWeek
                    // returns for the requested date.
                    var saturdayDate = HelperMethods.GetSaturdayOfWeek(hospitalityRequest.DateReqested.Date);

                    // Any existing hospitality duty on that Saturday is deleted first, so the new
                    // requester replaces the previous one rather than adding a second duty.
                    var currentHospDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == saturdayDate.Date && x.Type == DutyTypes.Hospitality);
                    if (currentHospDuty != null)
                    {
                        JWSchedulerDataObject.DeleteDuty(currentHospDuty.ID);
                    }

                    // Gets a fresh ID and is assigned to the requesting person through UserID.
                    var duty = new Duty()
                    {
                        ID = JWSchedulerDataObject.DutyNextID(),
                        Date = saturdayDate,
                        Type = DutyTypes.Hospitality,
                        AssignTo = ScheduleAssignToTypes.Person,
                        UserID = hospitalityRequest.PersonID
                    };
                    JWSchedulerDataObject.AddUpdateDuty(duty, false);
                }
                else
                {
                    // In the task branch, both the requested date and the date of the request are
                    // shown in the user's short date format.
                    var name = JWSchedulerDataObject.ProgramUI.HospitalityRequest + " (" + hospitalityRequest.DateReqested.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                    var description = JWSchedulerDataObject.ProgramUI.HospitalityRequest + Environment.NewLine + hospitalityRequest.DateReqested.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine + person.DisplayName + Environment.NewLine + JWSchedulerDataObject.ProgramUI.DateOfRequest + ": " + hospitalityRequest.DateOfRequest.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;

                    TaskUser taskUser = new TaskUser()
                    {
                        ID = JWSchedulerDataObject.TasksUserNextID(),
                        PersonIDs = new List<int>() { JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID, JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant1PersonID, JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant2PersonID},
                        Name = name,
                        Description = description,
                        UserCreated = true,
                        DueDate = DateTime.Now.AddDays(7)
                    };
                    JWSchedulerDataObject.AddUpdateTaskUser(taskUser, false);
                }
                return JWSchedulerDataObject.ProgramUI.ImportedSuccessfully;
            }
            return JWSchedulerDataObject.ProgramUI.Error + ": Person not found. Person ID: " + hospitalityRequest.PersonID.ToString();
        }
        #endregion
    }
}
