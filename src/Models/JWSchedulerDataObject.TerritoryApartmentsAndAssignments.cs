/*
 * Keeps the in-memory territory addresses, apartments, assignments and campaigns in step with what
 * is saved, shared with the congregation and sent to the app. Every add, update, delete or
 * property change follows the same path. It stamps a per-record and per-group timestamp, starts
 * the sharing timer when congregation sharing is on, and may flag records with SendToApp when the
 * app shows territories. It then sets the matching _saving flag and restarts the save timer.
 * Collection edits go through the WPF dispatcher so bound views can observe them. Each *List
 * property is a filtered view that hides records whose Deleted flag is set.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MicroMvvm;
using ThinkGeo.Core;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Google.Cloud.Firestore;
using System.Net.Mail;
using System.Windows.Controls;
using MimeKit;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region TerritoryAddress
        /// <summary>
        /// Deletes an address by ID and cascades to its apartments; an unknown ID does nothing. The
        /// fromApp flag stops a change that came from the app from being flagged to go back to it.
        /// </summary>
        public void DeleteTerritoryAddress(int id, bool fromApp)
        {
            var territoryAddressToDelete = TerritoryAddresses.FirstOrDefault(x => x.ID == id);
            if (territoryAddressToDelete == null) return;

            // The UTC time is formatted as yyyyMMddHHmmss and parsed as a 14-digit number, so
            // later times compare larger. For example, 14:05:09 UTC gives a number ending in
            // 140509.
            var territoryTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            // The ID's group picks which of the three group timestamps is moved; an ID in none of
            // the groups moves none of them.
            if (HelperMethods.IsIDInGroup(territoryAddressToDelete.ID, 1))
            {
                DataTimestamps.TerritoryAddresses1Timestamp = territoryTimestamp;
            }
            else if (HelperMethods.IsIDInGroup(territoryAddressToDelete.ID, 2))
            {
                DataTimestamps.TerritoryAddresses2Timestamp = territoryTimestamp;
            }
            else if (HelperMethods.IsIDInGroup(territoryAddressToDelete.ID, 3))
            {
                DataTimestamps.TerritoryAddresses3Timestamp = territoryTimestamp;
            }

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            //delete apartments attached to this territory address
            var territoryAddressApartmentToDelete = TerritoryAddressApartments.Where(x => x.TerritoryAddressID == territoryAddressToDelete.ID).ToList();
            foreach (var x in territoryAddressApartmentToDelete)
            {
                DeleteTerritoryAddressApartment(x.ID, false);
            }

            // The address is flagged for the app only when the app shows territories, the change
            // did not come from the app, and its territory has an assigned date.
            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && !fromApp)
            {
                if (GetTerritoryDateAssigned(territoryAddressToDelete.TerritoryID, true).HasValue)
                {
                    territoryAddressToDelete.SendToApp = true;
                }
            }

            // The log is written before Delete is called, so it records the address as it was when
            // the delete started.
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryAddressToDelete, true, false, fromApp);
            territoryAddressToDelete.Delete(territoryTimestamp);
            _savingTerritoryAddresses = true;

            // The save flag must be set before the timer restarts so the pending save includes
            // addresses; the two change notifications refresh views bound to the full collection
            // and to the filtered list.
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryAddresses));
            RaisePropertyChanged(nameof(TerritoryAddressesList));
        }

        /// <summary>
        /// Gives every address, including ones marked deleted, the same new timestamp. It also
        /// moves all three group timestamps to that value and the shared address-or-apartment stamp
        /// to Unix milliseconds.
        /// </summary>
        public void UpdateAllTerritoryAddressesTimestamp()
        {
            DataTimestamps.TerritoryAddressOrApartmentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            var territoryAddressTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            DataTimestamps.TerritoryAddresses1Timestamp = DataTimestamps.TerritoryAddresses2Timestamp = DataTimestamps.TerritoryAddresses3Timestamp = territoryAddressTimestamp;

            // ToList copies the collection so setting Timestamp cannot disturb the enumeration.
            foreach (var x in TerritoryAddresses.ToList())
            {
                x.Timestamp = territoryAddressTimestamp;
            }
        }

        /// <summary>
        /// Empties the address collection and resets its timestamps. The shared
        /// address-or-apartment stamp goes to 0, while the group stamps go to -1 when pullData is
        /// true and to 0 otherwise.
        /// </summary>
        public void ClearAllTerritoryAddresses(bool pullData = false)
        {
            TerritoryAddresses.Clear();
            DataTimestamps.TerritoryAddressOrApartmentTimestamp = 0;

            var timestampValue = pullData ? -1 : 0;
            DataTimestamps.TerritoryAddresses1Timestamp = DataTimestamps.TerritoryAddresses2Timestamp = DataTimestamps.TerritoryAddresses3Timestamp = timestampValue;
            
            _savingTerritoryAddresses = true;

            StartResetSaveTimer();
        }

        /// <summary>
        /// Picks a random seven-digit ID; Random.Next excludes its upper bound, so values run from
        /// 1000000 to 9999998. Each candidate must be unused by both addresses and apartments,
        /// because the two kinds of record are checked against one set of IDs here.
        /// </summary>
        public int TerritoryAddressesNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (TerritoryAddresses.All(x => x.ID != id) && TerritoryAddressApartments.All(x => x.ID != id))
                {
                    return id;
                }
            }

            // After 1000 candidates that were all taken, a further random value is returned
            // without the uniqueness check.
            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Looks only among non-deleted addresses and returns an empty string when the ID is not
        /// found.
        /// </summary>
        public string GetTerritoryAddressLogDisplay(int id)
        {
            var address = TerritoryAddressesList.FirstOrDefault(x => x.ID == id);
            return address != null ? address.LogAddress : "";
        }
        #endregion

        #region TerritoryAddressApartment
        /// <summary>
        /// The setter compares references, so assigning the same collection instance raises no
        /// notification.
        /// </summary>
        public ObservableCollection<TerritoryAddressApartment> TerritoryAddressApartments
        {
            get => _territoryAddressApartments;
            set
            {
                if (_territoryAddressApartments == value) return;
                _territoryAddressApartments = value;
                RaisePropertyChanged(nameof(TerritoryAddressApartments));
            }
        }
        /// <summary>
        /// Builds a new list on every read, hiding apartments whose Deleted flag is set.
        /// </summary>
        public List<TerritoryAddressApartment> TerritoryAddressApartmentsList =>
            TerritoryAddressApartments.Where(x => !x.Deleted).ToList();  

        /// <summary>
        /// Loads apartments from the data folder, or from the backup when restoreFromBackup is
        /// true. Any exception becomes a false result whose message includes the full exception
        /// text, so the caller decides how to report it.
        /// </summary>
        public (bool IsLoaded, string ExceptionMessage) LoadTerritoryAddressApartments(bool restoreFromBackup)
        {
            try
            {
                foreach (var t in FileReader.LoadTerritoryAddressApartments(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    // Expired apartments are logged and not added. The save flag and timer are set
                    // so the apartment data is written again without them.
                    if (CongregationSharingHelpers.HasDataExpired(t.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, t);
                        _savingTerritoryAddressApartments = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    // The change handler is attached before the item enters the collection, so
                    // later edits from the UI are timestamped and saved.
                    t.PropertyChanged += _territoryAddressApartmentChangedEventHandler;

                    // Dispatcher.Invoke runs the Add on the UI thread, which WPF needs for a
                    // collection bound to views when loading runs on another thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TerritoryAddressApartments.Add(t);
                    });
                }

                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadTerritoryAddressApartments Error: " + e);
            }
        }

        /// <summary>
        /// Adds a new apartment, or replaces the one with the same ID in the same position. The
        /// handler is attached to the incoming instance because that instance is what the
        /// collection holds afterwards.
        /// </summary>
        public void AddUpdateTerritoryAddressApartment(TerritoryAddressApartment territoryAddressApartment, bool fromSharing, bool fromApp)
        {
            territoryAddressApartment.PropertyChanged += _territoryAddressApartmentChangedEventHandler;

            // IndexOf on a null FirstOrDefault result gives -1, which sends the apartment down the
            // Add branch.
            var index = TerritoryAddressApartments.IndexOf(TerritoryAddressApartments.FirstOrDefault(x => x.ID == territoryAddressApartment.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryAddressApartments[index] = territoryAddressApartment;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryAddressApartments.Add(territoryAddressApartment);
                });
            }

            // Apartments that arrive from sharing keep their incoming timestamp and do not restart
            // the sharing timer, so received data is not stamped as a new local edit.
            if (!fromSharing)
            {
                // This shared stamp uses Unix milliseconds, unlike the 14-digit group stamps
                // below.
                DataTimestamps.TerritoryAddressOrApartmentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();

                if (HelperMethods.IsIDInGroup(territoryAddressApartment.ID, 1))
                {
                    DataTimestamps.TerritoryAddressApartments1Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    territoryAddressApartment.Timestamp = DataTimestamps.TerritoryAddressApartments1Timestamp;
                }
                else if (HelperMethods.IsIDInGroup(territoryAddressApartment.ID, 2))
                {
                    DataTimestamps.TerritoryAddressApartments2Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    territoryAddressApartment.Timestamp = DataTimestamps.TerritoryAddressApartments2Timestamp;
                }
                else if (HelperMethods.IsIDInGroup(territoryAddressApartment.ID, 3))
                {
                    DataTimestamps.TerritoryAddressApartments3Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    territoryAddressApartment.Timestamp = DataTimestamps.TerritoryAddressApartments3Timestamp;
                }

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // An apartment is flagged for the app only when the change is not from the app and
                // its territory has an assigned date.
                if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && !fromApp)
                {
                    if (GetTerritoryDateAssigned(territoryAddressApartment.TerritoryID, true).HasValue)
                    {
                        territoryAddressApartment.SendToApp = true;
                    }
                }
            }

            // Saving, logging and notifications run for every call, shared or not; the log records
            // a delete when the incoming apartment already has Deleted set.
            _savingTerritoryAddressApartments = true;

            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryAddressApartment, territoryAddressApartment.Deleted, fromSharing, fromApp);
            RaisePropertyChanged(nameof(TerritoryAddressApartments));
            RaisePropertyChanged(nameof(TerritoryAddressApartmentsList));
        }

        /// <summary>
        /// Runs when any property changes on an attached apartment. It restamps the apartment and
        /// its group, starts sharing, may flag it for the app, and schedules a save.
        /// </summary>
        private void TerritoryAddressApartmentChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsSelected and UpdatingFromApp changes are skipped because they do not alter stored
            // data.
            if (e.PropertyName == "IsSelected" || e.PropertyName == "UpdatingFromApp") return;
            var territoryAddressApartment = (TerritoryAddressApartment)sender;

            DataTimestamps.TerritoryAddressOrApartmentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            if (HelperMethods.IsIDInGroup(territoryAddressApartment.ID, 1))
            {
                DataTimestamps.TerritoryAddressApartments1Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                territoryAddressApartment.Timestamp = DataTimestamps.TerritoryAddressApartments1Timestamp;
            }
            else if (HelperMethods.IsIDInGroup(territoryAddressApartment.ID, 2))
            {
                DataTimestamps.TerritoryAddressApartments2Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                territoryAddressApartment.Timestamp = DataTimestamps.TerritoryAddressApartments2Timestamp;
            }
            else if (HelperMethods.IsIDInGroup(territoryAddressApartment.ID, 3))
            {
                DataTimestamps.TerritoryAddressApartments3Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                territoryAddressApartment.Timestamp = DataTimestamps.TerritoryAddressApartments3Timestamp;
            }

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            // Changes to NotesFromPublisher, or any change made while UpdatingFromApp is set, do
            // not flag the apartment. This keeps data coming from the app from being marked to go
            // straight back to it.
            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && e.PropertyName != "NotesFromPublisher" && !territoryAddressApartment.UpdatingFromApp)
            {
                if (GetTerritoryDateAssigned(territoryAddressApartment.TerritoryID, true).HasValue)
                {
                    territoryAddressApartment.SendToApp = true;
                }
            }

            _savingTerritoryAddressApartments = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryAddressApartments));
            RaisePropertyChanged(nameof(TerritoryAddressApartmentsList));
        }

        /// <summary>
        /// Deletes one apartment by ID; an unknown ID does nothing. The same timestamp value goes
        /// to both the group stamp and the Delete call, so they match.
        /// </summary>
        public void DeleteTerritoryAddressApartment(int id, bool fromApp)
        {
            var territoryAddressApartmentToDelete = TerritoryAddressApartments.FirstOrDefault(x => x.ID == id);
            if (territoryAddressApartmentToDelete == null) return;

            DataTimestamps.TerritoryAddressOrApartmentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            var territoryAddressApartmentTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            if (HelperMethods.IsIDInGroup(territoryAddressApartmentToDelete.ID, 1))
            {
                DataTimestamps.TerritoryAddressApartments1Timestamp = territoryAddressApartmentTimestamp;
            }
            else if (HelperMethods.IsIDInGroup(territoryAddressApartmentToDelete.ID, 2))
            {
                DataTimestamps.TerritoryAddressApartments2Timestamp = territoryAddressApartmentTimestamp;
            }
            else if (HelperMethods.IsIDInGroup(territoryAddressApartmentToDelete.ID, 3))
            {
                DataTimestamps.TerritoryAddressApartments3Timestamp = territoryAddressApartmentTimestamp;
            }

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            // The apartment is flagged for the app only when the delete did not come from the app
            // and its territory has an assigned date.
            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && !fromApp)
            {
                if (GetTerritoryDateAssigned(territoryAddressApartmentToDelete.TerritoryID, true).HasValue)
                {
                    territoryAddressApartmentToDelete.SendToApp = true;
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryAddressApartmentToDelete, true, false, fromApp);
            territoryAddressApartmentToDelete.Delete(territoryAddressApartmentTimestamp);
            _savingTerritoryAddressApartments = true;

            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryAddressApartments));
            RaisePropertyChanged(nameof(TerritoryAddressApartmentsList));
        }

        /// <summary>
        /// Gives every apartment, deleted ones included, the same new timestamp and moves all three
        /// apartment group stamps to it.
        /// </summary>
        public void UpdateAllTerritoryAddressApartmentsTimestamp()
        {
            DataTimestamps.TerritoryAddressOrApartmentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            var territoryAddressApartmentTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            DataTimestamps.TerritoryAddressApartments1Timestamp = DataTimestamps.TerritoryAddressApartments2Timestamp = DataTimestamps.TerritoryAddressApartments3Timestamp = territoryAddressApartmentTimestamp;

            foreach (var x in TerritoryAddressApartments.ToList())
            {
                x.Timestamp = territoryAddressApartmentTimestamp;
            }
        }

        /// <summary>
        /// Empties the apartment collection and resets its stamps, using -1 for the group stamps
        /// when pullData is true and 0 otherwise.
        /// </summary>
        public void ClearAllTerritoryAddressApartments(bool pullData = false)
        {
            TerritoryAddressApartments.Clear();
            DataTimestamps.TerritoryAddressOrApartmentTimestamp = 0;

            var timestampValue = pullData ? -1 : 0;
            DataTimestamps.TerritoryAddressApartments1Timestamp = DataTimestamps.TerritoryAddressApartments2Timestamp = DataTimestamps.TerritoryAddressApartments3Timestamp = timestampValue;
            _savingTerritoryAddressApartments = true;

            StartResetSaveTimer();
        }
        #endregion

        #region TerritoryAssignment
        /// <summary>
        /// The setter compares references, so reassigning the same instance raises no notification.
        /// </summary>
        public ObservableCollection<TerritoryAssignment> TerritoryAssignments
        {
            get => _territoryAssignments;
            set
            {
                if (_territoryAssignments == value) return;
                _territoryAssignments = value;
                RaisePropertyChanged(nameof(TerritoryAssignments));
            }
        }
        /// <summary>
        /// Builds a new list on every read, hiding assignments whose Deleted flag is set.
        /// </summary>
        public List<TerritoryAssignment> TerritoryAssignmentsList => 
            TerritoryAssignments.Where(x => !x.Deleted).ToList();

        /// <summary>
        /// Loads assignments and drops expired ones, but only while another assignment for the same
        /// territory remains. Errors are returned as a false result with the exception text.
        /// </summary>
        public (bool IsLoaded, string ExceptionMessage) LoadTerritoryAssignments(bool restoreFromBackup)
        {
            try
            {
                var territoryAssignmentsFromFile = FileReader.LoadTerritoryAssignments(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);

                //order the assignments based on the date completed
                foreach (var t in territoryAssignmentsFromFile.OrderBy(x => !x.DateCompleted.HasValue).ThenBy(x => x.DateCompleted).ToList())
                {
                    // The count is taken from the shrinking source list, so for each territory the
                    // last assignment in this order is kept even if it has expired. For example,
                    // with three expired assignments for one territory, the counts are 3 and then
                    // 2, so two are removed; the third sees a count of 1 and is loaded.
                    if (CongregationSharingHelpers.HasDataExpired(t.ExpiryDate) && territoryAssignmentsFromFile.Count(x => x.TerritoryID == t.TerritoryID) > 1)
                    {
                        //remove it from the list since it is expired but another assignment for the same territory exists
                        territoryAssignmentsFromFile.Remove(t);
                        LogWriter.WriteExpiredDataLog(this, t);
                        _savingTerritoryAssignments = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    t.PropertyChanged += _territoryAssignmentChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TerritoryAssignments.Add(t);
                    });
                }

                // Notifications are raised once after the whole load rather than once per item.
                RaisePropertyChanged(nameof(TerritoryAssignments));
                RaisePropertyChanged(nameof(TerritoryAssignmentsList));

                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadTerritoryAssignments Error: " + e);
            }
        }

        /// <summary>
        /// Adds or replaces an assignment by ID and, unless it came from sharing, stamps it and may
        /// flag its territory for the app. The fromApp flag only stops that app flagging.
        /// </summary>
        public void AddUpdateTerritoryAssignment(TerritoryAssignment territoryAssignment, bool fromSharing = false, bool fromApp = false)
        {
            territoryAssignment.PropertyChanged += _territoryAssignmentChangedEventHandler;

            var index = TerritoryAssignments.IndexOf(TerritoryAssignments.FirstOrDefault(x => x.ID == territoryAssignment.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryAssignments[index] = territoryAssignment;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => 
                {
                    TerritoryAssignments.Add(territoryAssignment);
                });
                
            }

            if (!fromSharing)
            {
                // Assignments have a single timestamp with no groups; the record receives the same
                // value as the collection stamp.
                DataTimestamps.TerritoryAssignmentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                territoryAssignment.Timestamp = DataTimestamps.TerritoryAssignmentsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && !fromApp)
                {
                    // Only an active assignment flags data for the app. Active here means it has
                    // an assigned date, no completed date and an empty or whitespace
                    // PublicSpeakerCongregationID.
                    if (territoryAssignment.DateAssigned.HasValue)
                    {
                        if (!territoryAssignment.DateCompleted.HasValue && string.IsNullOrWhiteSpace(territoryAssignment.PublicSpeakerCongregationID))
                        {
                            var territory = TerritoriesList.FirstOrDefault(x => x.ID == territoryAssignment.TerritoryID);
                            if (territory != null)
                            {
                                //Flag all data for this territory to be sent up to the Scheduler App
                                territory.SendToApp = true;

                                // FirstOrDefault flags only the first address found for the
                                // territory, not every address in it.
                                var territoryAddress = TerritoryAddresses.FirstOrDefault(x => x.TerritoryID == territoryAssignment.TerritoryID);
                                if (territoryAddress != null)
                                {
                                    territoryAddress.SendToApp = true;
                                }
                            }
                        }
                    }
                }
            }

            _savingTerritoryAssignments = true;

            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryAssignment, territoryAssignment.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(TerritoryAssignments));
            RaisePropertyChanged(nameof(TerritoryAssignmentsList));
        }

        /// <summary>
        /// Restamps the assignment on any property change, with no property filtered out, and then
        /// schedules a save.
        /// </summary>
        private void TerritoryAssignmentChanged(object sender, PropertyChangedEventArgs e)
        {
            var territoryAssignment = (TerritoryAssignment)sender;

            DataTimestamps.TerritoryAssignmentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            territoryAssignment.Timestamp = DataTimestamps.TerritoryAssignmentsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
            {
                // A change to DateAssigned or DateCompleted flags the territory even when the
                // assignment is now completed, so the app learns when it is returned. Any other
                // property change flags it only while the assignment is active.
                if (e.PropertyName == nameof(TerritoryAssignment.DateAssigned) || e.PropertyName == nameof(TerritoryAssignment.DateCompleted) ||
                    (territoryAssignment.DateAssigned.HasValue && !territoryAssignment.DateCompleted.HasValue))
                {
                    if (string.IsNullOrWhiteSpace(territoryAssignment.PublicSpeakerCongregationID))
                    {
                        var territory = TerritoriesList.FirstOrDefault(x => x.ID == territoryAssignment.TerritoryID);
                        if (territory != null)
                        {
                            //Flag all data for this territory to be sent up to the Scheduler App
                            territory.SendToApp = true;

                            var territoryAddress = TerritoryAddresses.FirstOrDefault(x => x.TerritoryID == territoryAssignment.TerritoryID);
                            if (territoryAddress != null)
                            {
                                territoryAddress.SendToApp = true;
                            }
                        }
                    }
                }
            }

            _savingTerritoryAssignments = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Deletes an assignment by ID; an unknown ID does nothing. If the deleted assignment was
        /// active and not for a public speaker congregation, its territory and first address are
        /// flagged for the app.
        /// </summary>
        public void DeleteTerritoryAssignment(int id)
        {
            var territoryAssignmentToDelete = TerritoryAssignments.FirstOrDefault(x => x.ID == id);
            if (territoryAssignmentToDelete == null) return;

            var territoryAssignmentTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            DataTimestamps.TerritoryAssignmentsTimestamp = territoryAssignmentTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
            {
                if (territoryAssignmentToDelete.DateAssigned.HasValue)
                {
                    if (!territoryAssignmentToDelete.DateCompleted.HasValue && string.IsNullOrWhiteSpace(territoryAssignmentToDelete.PublicSpeakerCongregationID))
                    {
                        var territory = TerritoriesList.FirstOrDefault(x => x.ID == territoryAssignmentToDelete.TerritoryID);
                        if (territory != null)
                        {
                            //Flag all data for this territory to be sent up to the Scheduler App
                            territory.SendToApp = true;

                            var territoryAddress = TerritoryAddresses.FirstOrDefault(x => x.TerritoryID == territoryAssignmentToDelete.TerritoryID);
                            if (territoryAddress != null)
                            {
                                territoryAddress.SendToApp = true;
                            }
                        }
                    }
                }
            }

            // The log is written before Delete so it records the assignment before the change.
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryAssignmentToDelete, true, false, false);
            territoryAssignmentToDelete.Delete(territoryAssignmentTimestamp);
            _savingTerritoryAssignments = true;

            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryAssignments));
            RaisePropertyChanged(nameof(TerritoryAssignmentsList));
        }

        /// <summary>
        /// Gives every assignment, deleted ones included, the current collection timestamp.
        /// </summary>
        public void UpdateAllTerritoryAssignmentsTimestamp()
        {
            DataTimestamps.TerritoryAssignmentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var x in TerritoryAssignments.ToList())
            {
                x.Timestamp = DataTimestamps.TerritoryAssignmentsTimestamp;
            }
        }

        /// <summary>
        /// Empties the assignment collection and sets its stamp to -1 when pullData is true, or 0
        /// otherwise.
        /// </summary>
        public void ClearAllTerritoryAssignments(bool pullData = false)
        {
            TerritoryAssignments.Clear();
            DataTimestamps.TerritoryAssignmentsTimestamp = pullData ? -1 : 0;
            _savingTerritoryAssignments = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Draws up to 1000 random seven-digit IDs, from 1000000 to 9999998, checking them only
        /// against existing assignments. After that it returns one more draw without the check.
        /// </summary>
        public int TerritoryAssignmentsNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (TerritoryAssignments.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }
        #endregion

        #region TerritoryCampaign
        /// <summary>
        /// The setter compares references, so reassigning the same instance raises no notification.
        /// </summary>
        public ObservableCollection<TerritoryCampaign> TerritoryCampaigns
        {
            get => _territoryCampaigns;
            set
            {
                if (_territoryCampaigns == value) return;
                _territoryCampaigns = value;
                RaisePropertyChanged(nameof(TerritoryCampaigns));
            }
        }

        /// <summary>
        /// Non-deleted campaigns sorted with the latest StartDate first.
        /// </summary>
        public List<TerritoryCampaign> TerritoryCampaignsList => 
            TerritoryCampaigns.Where(x => !x.Deleted).OrderByDescending(x => x.StartDate).ToList();

        /// <summary>
        /// Each read builds a new list of active campaigns with a new entry placed first. That
        /// entry has ID 0, the ProgramUI.NoCampaign name and Active set to true, so a selector
        /// always offers a no-campaign choice even when no campaign is active.
        /// </summary>
        public List<TerritoryCampaign> TerritoryCampaignsListActive
        {
            get
            {
                return TerritoryCampaignsList.Where(x => x.Active).Prepend(new TerritoryCampaign()
                {
                    ID = 0,
                    Name = ProgramUI.NoCampaign,
                    Active = true
                }).ToList();
            }
        }
        #endregion
    }
}
