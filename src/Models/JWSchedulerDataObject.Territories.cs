/*
 * Keeps territories and their addresses, labels, categories, areas and campaigns in observable
 * collections, using the same load, upsert, change-handler, soft-delete and clear flow as the
 * other kinds, with per-kind timestamps in DataTimestamps and per-kind save flags. Territory and
 * address timestamps are split into three groups by ID through IsIDInGroup. When the congregation
 * app is enabled and shows territories, edits set SendToApp on the item or its parent territory,
 * in most paths only while the territory has a current assignment within this congregation.
 * Deleting a territory cascades to its addresses, assignments and labels, while deleting a
 * category, area or campaign resets the IDs that refer to it to 0.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Territories

        /// <summary>
        /// Swapping the collection also notifies TerritoriesList, which is computed from it on each
        /// read.
        /// </summary>
        public ObservableCollection<Territory> Territories
        {
            get => _territories;
            set
            {
                if (_territories != value)
                {
                    _territories = value;
                    RaisePropertyChanged(nameof(Territories));
                    RaisePropertyChanged(nameof(TerritoriesList));
                }
            }
        }

        /// <summary>
        /// Live territories sorted by category code, then Number, then Suffix.
        /// GetTerritoryCategoryCode returns an empty string for a missing or deleted category, so
        /// such territories sort ahead of any territory whose category has a code.
        /// </summary>
        public List<Territory> TerritoriesList => Territories.Where(x => !x.Deleted).OrderBy(x => GetTerritoryCategoryCode(x.CategoryID)).ThenBy(x => x.Number).ThenBy(x => x.Suffix).ToList();

        /// <summary>
        /// Same load flow as the maintenance kinds: saved or backup territories are read, expired
        /// ones are logged and skipped with the save flag set, live ones are subscribed and added
        /// on the UI thread, and an exception is returned as (false, text).
        /// </summary>
        public (bool success, string message) LoadTerritories(bool restoreFromBackup)
        {
            try
            {
                foreach (var territory in FileReader.LoadTerritories(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(territory.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, territory);
                        _savingTerritories = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    // Subscribed territories report later edits to this object; expired ones
                    // skipped above are not subscribed.
                    territory.PropertyChanged += _territoryChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Territories.Add(territory);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadTerritories Error: " + ex);
            }
        }

        /// <summary>
        /// Writes the timestamp into the group timestamp that IsIDInGroup matches first for this
        /// ID, testing groups 1, 2 and 3 in that order. An ID in none of them updates no group
        /// timestamp. The territory's own Timestamp is left to the caller.
        /// </summary>
        private void SetTerritoryTimestamp(Territory territory, long timestamp)
        {
            if (HelperMethods.IsIDInGroup(territory.ID, 1))
            {
                DataTimestamps.Territories1Timestamp = timestamp;
            }
            else if (HelperMethods.IsIDInGroup(territory.ID, 2))
            {
                DataTimestamps.Territories2Timestamp = timestamp;
            }
            else if (HelperMethods.IsIDInGroup(territory.ID, 3))
            {
                DataTimestamps.Territories3Timestamp = timestamp;
            }
        }

        /// <summary>
        /// Upserts by ID and keeps the position of an existing territory. For a local edit, the
        /// 14-digit UTC timestamp goes to the group timestamp and the territory, the send timer
        /// starts if sharing is on, and SendToApp is set when the app shows territories and the
        /// territory is self-assignable or currently assigned. Territories from sharing keep their
        /// timestamp and are not flagged.
        /// </summary>
        public void AddUpdateTerritory(Territory territory, bool fromSharing = false)
        {
            territory.PropertyChanged += _territoryChangedEventHandler;

            // FirstOrDefault yields null for an unknown ID, so IndexOf gives -1 and the territory
            // is added instead of replaced.
            var index = Territories.IndexOf(Territories.FirstOrDefault(x => x.ID == territory.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Territories[index] = territory;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Territories.Add(territory);
                });
            }

            if (!fromSharing)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                SetTerritoryTimestamp(territory, timestamp);
                territory.Timestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
                {
                    // Passing true leaves out assignments that carry a
                    // PublicSpeakerCongregationID. For example, a territory that is not
                    // self-assignable and whose only open assignment has that ID set is not
                    // flagged.
                    if (territory.AllowSelfAssign || GetTerritoryDateAssigned(territory.ID, true).HasValue)
                    {
                        territory.SendToApp = true;
                    }
                }
            }

            _savingTerritories = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, territory, territory.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(Territories));
            RaisePropertyChanged(nameof(TerritoriesList));
        }

        /// <summary>
        /// IsSelected changes are skipped entirely, so selecting a territory does not restamp, send
        /// or save it. Every other change restamps the territory and its group timestamp and marks
        /// territories for saving; no list notification is raised here.
        /// </summary>
        private void TerritoryChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Territory.IsSelected)) return;

            var territory = (Territory)sender;
            var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            SetTerritoryTimestamp(territory, timestamp);
            territory.Timestamp = timestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            // A NotesFromPublisher change never sets SendToApp. A change to AllowSelfAssign flags
            // the territory even when the new value is false, so switching self-assign off is
            // still marked for the app; other changes need self-assign on or a current
            // in-congregation assignment.
            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && e.PropertyName != nameof(Territory.NotesFromPublisher))
            {
                if (territory.AllowSelfAssign || e.PropertyName == nameof(Territory.AllowSelfAssign) || GetTerritoryDateAssigned(territory.ID, true).HasValue)
                {
                    territory.SendToApp = true;
                }
            }

            _savingTerritories = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Soft-deletes a territory and cascades to it: its live addresses, assignments and labels
        /// are deleted through their own delete methods, and the territory is flagged for the app
        /// whenever the app shows territories, whatever its assignment. A non-blank map file name
        /// is queued with AddMapsToDelete. An unknown ID returns at once.
        /// </summary>
        public void DeleteTerritory(int id)
        {
            var territory = Territories.FirstOrDefault(x => x.ID == id);
            if (territory == null) return;

            var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            SetTerritoryTimestamp(territory, timestamp);

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            // Delete the addresses, assignments and labels of this territory
            foreach (var territoryAddress in TerritoryAddresses.Where(x => !x.Deleted && x.TerritoryID == id).ToList())
            {
                DeleteTerritoryAddress(territoryAddress.ID, false);
            }
            // Like the address loop, each query is turned into a list with ToList before
            // iterating, so the nested delete calls, which may change the items or flags the query
            // reads, do not alter the sequence being walked.
            foreach (var territoryAssignment in TerritoryAssignments.Where(x => !x.Deleted && x.TerritoryID == id).ToList())
            {
                DeleteTerritoryAssignment(territoryAssignment.ID);
            }
            foreach (var territoryLabel in TerritoryLabels.Where(x => !x.Deleted && x.TerritoryID == id).ToList())
            {
                DeleteTerritoryLabel(territoryLabel.ID);
            }

            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
            {
                territory.SendToApp = true;
            }

            if (!string.IsNullOrWhiteSpace(territory.MapFileName))
            {
                AddMapsToDelete(territory.MapFileName);
            }

            // The log sees the territory before Delete marks it, and the timestamp passed to
            // Delete is the same one written to the group timestamp.
            LogWriter.WriteAddUpdateDeleteDataLog(this, territory, true, false, false);
            territory.Delete(timestamp);

            _savingTerritories = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(Territories));
            RaisePropertyChanged(nameof(TerritoriesList));
        }

        /// <summary>
        /// Sets all three group timestamps and every territory, deleted ones included, to one new
        /// value, regardless of ID group; no send or save timer is started.
        /// </summary>
        public void UpdateAllTerritoriesTimestamp()
        {
            var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            DataTimestamps.Territories1Timestamp = DataTimestamps.Territories2Timestamp = DataTimestamps.Territories3Timestamp = timestamp;

            foreach (var territory in Territories.ToList())
            {
                territory.Timestamp = timestamp;
            }
        }

        public void ClearAllTerritories(bool pullData = false)
        {
            Territories.Clear();

            // -1 when pulling data, otherwise 0, written to all three group timestamps at once.
            var timestampValue = pullData ? -1 : 0;
            DataTimestamps.Territories1Timestamp = DataTimestamps.Territories2Timestamp = DataTimestamps.Territories3Timestamp = timestampValue;

            _savingTerritories = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Same collision-checked draw as the other NextID methods, over the whole territory
        /// collection.
        /// </summary>
        public int TerritoriesNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (Territories.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Territory number with its category code, followed by the category name, e.g. "B-12 Business".
        /// </summary>
        public string GetTerritoryCodeAndName(int territoryID, Territory territory = null)
        {
            // A caller that already holds the territory can pass it to skip the lookup by ID;
            // territoryID is then not used.
            if (territory == null)
            {
                territory = Territories.FirstOrDefault(x => x.ID == territoryID);
            }
            if (territory == null)
            {
                return "UNKNOWN";
            }

            // A deleted or missing category leaves just DisplayNumber. Otherwise, with Code "B",
            // Name "Business" and DisplayNumber "12", code becomes "B-12" and the result is "B-12
            // Business"; a blank code gives "12 Business" and a blank name gives "B-12".
            var territoryCategory = TerritoryCategories.FirstOrDefault(x => x.ID == territory.CategoryID && !x.Deleted);
            if (territoryCategory == null)
            {
                return territory.DisplayNumber;
            }

            var code = string.IsNullOrWhiteSpace(territoryCategory.Code) ? territory.DisplayNumber : territoryCategory.Code + "-" + territory.DisplayNumber;
            return string.IsNullOrWhiteSpace(territoryCategory.Name) ? code : code + " " + territoryCategory.Name;
        }

        /// <summary>
        /// The current (not completed) assignment of a territory, or null.
        /// </summary>
        private TerritoryAssignment GetTerritoryCurrentAssignment(int territoryID, bool excludeOtherCongregations)
        {
            // Among the territory's live assignments that have a DateAssigned but no
            // DateCompleted, picks the one with the latest DateAssigned. With
            // excludeOtherCongregations set, assignments with a non-blank
            // PublicSpeakerCongregationID are dropped first. Returns null when none remain.
            return TerritoryAssignments
                .Where(x => !x.Deleted && x.TerritoryID == territoryID && x.DateAssigned.HasValue && !x.DateCompleted.HasValue)
                .Where(x => !excludeOtherCongregations || string.IsNullOrWhiteSpace(x.PublicSpeakerCongregationID))
                .OrderByDescending(x => x.DateAssigned)
                .FirstOrDefault();
        }

        /// <summary>
        /// Date the territory was assigned, if it is assigned now (not completed); null otherwise.
        /// </summary>
        public DateTime? GetTerritoryDateAssigned(int territoryID, bool excludeOtherCongregations)
        {
            // Null when there is no current assignment, which the SendToApp checks in this file
            // test with HasValue.
            return GetTerritoryCurrentAssignment(territoryID, excludeOtherCongregations)?.DateAssigned;
        }

        public int GetTerritoryAssignedPersonID(int territoryID)
        {
            // 0 when there is no current assignment; assignments with a
            // PublicSpeakerCongregationID count here because false is passed.
            return GetTerritoryCurrentAssignment(territoryID, false)?.PublisherID ?? 0;
        }

        public int GetTerritoryAssignedFieldServiceGroupID(int territoryID)
        {
            // Also 0 when there is no current assignment, so a 0 result cannot tell "unassigned"
            // from an assignment without a group.
            return GetTerritoryCurrentAssignment(territoryID, false)?.FieldServiceGroupID ?? 0;
        }

        public string GetTerritoryAssignedPublicSpeakerCongregationID(int territoryID)
        {
            // Both a missing assignment and a null PublicSpeakerCongregationID become an empty
            // string.
            return GetTerritoryCurrentAssignment(territoryID, false)?.PublicSpeakerCongregationID ?? "";
        }

        #endregion

        #region Territory Addresses

        /// <summary>
        /// Swapping the collection also notifies TerritoryAddressesList.
        /// </summary>
        public ObservableCollection<TerritoryAddress> TerritoryAddresses
        {
            get => _territoryAddresses;
            set
            {
                if (_territoryAddresses != value)
                {
                    _territoryAddresses = value;
                    RaisePropertyChanged(nameof(TerritoryAddresses));
                    RaisePropertyChanged(nameof(TerritoryAddressesList));
                }
            }
        }

        /// <summary>
        /// Unlike most list views in this class, this one is not sorted and keeps collection order.
        /// </summary>
        public List<TerritoryAddress> TerritoryAddressesList => TerritoryAddresses.Where(x => !x.Deleted).ToList();

        /// <summary>
        /// Same load flow as LoadTerritories, for addresses, with their own save flag.
        /// </summary>
        public (bool success, string message) LoadTerritoryAddresses(bool restoreFromBackup)
        {
            try
            {
                foreach (var territoryAddress in FileReader.LoadTerritoryAddresses(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(territoryAddress.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, territoryAddress);
                        _savingTerritoryAddresses = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    territoryAddress.PropertyChanged += _territoryAddressChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TerritoryAddresses.Add(territoryAddress);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadTerritoryAddresses Error: " + ex);
            }
        }

        /// <summary>
        /// Besides the grouped 14-digit timestamp, sets TerritoryAddressOrApartmentTimestamp to the
        /// current Unix time in milliseconds. That value uses a different unit, is taken from the
        /// clock rather than from the timestamp argument, and is set for every ID, even one in no
        /// group.
        /// </summary>
        private void SetTerritoryAddressTimestamp(TerritoryAddress territoryAddress, long timestamp)
        {
            DataTimestamps.TerritoryAddressOrApartmentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            if (HelperMethods.IsIDInGroup(territoryAddress.ID, 1))
            {
                DataTimestamps.TerritoryAddresses1Timestamp = timestamp;
            }
            else if (HelperMethods.IsIDInGroup(territoryAddress.ID, 2))
            {
                DataTimestamps.TerritoryAddresses2Timestamp = timestamp;
            }
            else if (HelperMethods.IsIDInGroup(territoryAddress.ID, 3))
            {
                DataTimestamps.TerritoryAddresses3Timestamp = timestamp;
            }
        }

        /// <summary>
        /// fromApp marks an address that came from the congregation app: such an address is not
        /// flagged SendToApp, and the flag is passed to the log. fromSharing has no default here,
        /// unlike the other AddUpdate methods, so every caller must supply it.
        /// </summary>
        public void AddUpdateTerritoryAddress(TerritoryAddress territoryAddress, bool fromSharing, bool fromApp = false)
        {
            territoryAddress.PropertyChanged += _territoryAddressChangedEventHandler;

            var index = TerritoryAddresses.IndexOf(TerritoryAddresses.FirstOrDefault(x => x.ID == territoryAddress.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryAddresses[index] = territoryAddress;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryAddresses.Add(territoryAddress);
                });
            }

            if (!fromSharing)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                SetTerritoryAddressTimestamp(territoryAddress, timestamp);
                territoryAddress.Timestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && !fromApp)
                {
                    // Addresses are flagged only while their territory has a current
                    // in-congregation assignment; self-assign alone is not enough here, unlike in
                    // AddUpdateTerritory.
                    if (GetTerritoryDateAssigned(territoryAddress.TerritoryID, true).HasValue)
                    {
                        territoryAddress.SendToApp = true;
                    }
                }
            }

            _savingTerritoryAddresses = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryAddress, territoryAddress.Deleted, fromSharing, fromApp);
            RaisePropertyChanged(nameof(TerritoryAddresses));
            RaisePropertyChanged(nameof(TerritoryAddressesList));
        }

        /// <summary>
        /// IsSelected and UpdatingFromApp changes are ignored, so toggling either does not restamp
        /// or save. Any other change restamps the address and its group, and while UpdatingFromApp
        /// is set the address is saved but not flagged for the app.
        /// </summary>
        private void TerritoryAddressChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TerritoryAddress.IsSelected) || e.PropertyName == nameof(TerritoryAddress.UpdatingFromApp)) return;

            var territoryAddress = (TerritoryAddress)sender;
            var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            SetTerritoryAddressTimestamp(territoryAddress, timestamp);
            territoryAddress.Timestamp = timestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && e.PropertyName != nameof(TerritoryAddress.NotesFromPublisher) && !territoryAddress.UpdatingFromApp)
            {
                if (GetTerritoryDateAssigned(territoryAddress.TerritoryID, true).HasValue)
                {
                    territoryAddress.SendToApp = true;
                }
            }

            _savingTerritoryAddresses = true;
            StartResetSaveTimer();
            // Unlike the other change handlers, this one also notifies TerritoryAddresses, not
            // only the filtered list.
            RaisePropertyChanged(nameof(TerritoryAddresses));
            RaisePropertyChanged(nameof(TerritoryAddressesList));
        }

        /// <summary>
        /// Address status names in the program language, indexed by TerritoryAddressStatusTypes (the Status of an address or apartment).
        /// </summary>
        public List<string> TerritoryAddressStatusTypes
        {
            // Builds a new list on each read so that each enum value's int equals its index:
            // before a value is added, blank strings pad the list up to that value. For example,
            // if the values jumped from 2 to 5, indexes 3 and 4 would hold empty strings.
            // Enum.GetValues returns values sorted by unsigned magnitude, which for non-negative
            // values is ascending order.
            get
            {
                var statusTypes = new List<string>();
                foreach (UI_Objects.Enums.TerritoryAddressStatusTypes statusType in Enum.GetValues(typeof(UI_Objects.Enums.TerritoryAddressStatusTypes)))
                {
                    while (statusTypes.Count < (int)statusType)
                    {
                        statusTypes.Add("");
                    }

                    switch (statusType)
                    {
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.NotHome: statusTypes.Add(ProgramUI.NotHome); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Available: statusTypes.Add(ProgramUI.Available); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.DoNotCall: statusTypes.Add(ProgramUI.DoNotCall); break;
                        // The three custom texts come from the congregation app's button captions
                        // rather than from ProgramUI, so they follow that configuration.
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Custom1: statusTypes.Add(CongregationApp.AppTerritoryMapCustom1ButtonText); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Custom2: statusTypes.Add(CongregationApp.AppTerritoryMapCustom2ButtonText); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Custom3: statusTypes.Add(CongregationApp.AppTerritoryMapCustom3ButtonText); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Home: statusTypes.Add(ProgramUI.Home); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.NewFromPublisher: statusTypes.Add(ProgramUI.NewFromPublisher); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Completed: statusTypes.Add(ProgramUI.Completed); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Uncompleted: statusTypes.Add(ProgramUI.NotCompleted); break;
                        // Any value without a case shows its enum name.
                        default: statusTypes.Add(statusType.ToString()); break;
                    }
                }
                return statusTypes;
            }
        }

        #endregion

        #region Territory Labels

        /// <summary>
        /// Swapping the collection also notifies TerritoryLabelsList.
        /// </summary>
        public ObservableCollection<TerritoryLabel> TerritoryLabels
        {
            get => _territoryLabels;
            set
            {
                if (_territoryLabels != value)
                {
                    _territoryLabels = value;
                    RaisePropertyChanged(nameof(TerritoryLabels));
                    RaisePropertyChanged(nameof(TerritoryLabelsList));
                }
            }
        }

        /// <summary>
        /// Unsorted, like TerritoryAddressesList.
        /// </summary>
        public List<TerritoryLabel> TerritoryLabelsList => TerritoryLabels.Where(x => !x.Deleted).ToList();

        /// <summary>
        /// Same load flow as the other territory kinds, for labels.
        /// </summary>
        public (bool success, string message) LoadTerritoryLabels(bool restoreFromBackup)
        {
            try
            {
                foreach (var territoryLabel in FileReader.LoadTerritoryLabels(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(territoryLabel.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, territoryLabel);
                        _savingTerritoryLabels = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    territoryLabel.PropertyChanged += _territoryLabelChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TerritoryLabels.Add(territoryLabel);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadTerritoryLabels Error: " + ex);
            }
        }

        /// <summary>
        /// Upserts a label by ID. For a local edit with the app showing territories, the label's
        /// parent territory gets SendToApp, not the label, and only while that territory has a
        /// current in-congregation assignment.
        /// </summary>
        public void AddUpdateTerritoryLabel(TerritoryLabel territoryLabel, bool fromSharing = false)
        {
            territoryLabel.PropertyChanged += _territoryLabelChangedEventHandler;

            var index = TerritoryLabels.IndexOf(TerritoryLabels.FirstOrDefault(x => x.ID == territoryLabel.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryLabels[index] = territoryLabel;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryLabels.Add(territoryLabel);
                });
            }

            if (!fromSharing)
            {
                DataTimestamps.TerritoryLabelsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                territoryLabel.Timestamp = DataTimestamps.TerritoryLabelsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
                {
                    // TerritoriesList holds only live territories, so a label on a deleted or
                    // unknown territory flags nothing.
                    var territory = TerritoriesList.FirstOrDefault(x => x.ID == territoryLabel.TerritoryID);
                    if (territory != null && GetTerritoryDateAssigned(territory.ID, true).HasValue)
                    {
                        territory.SendToApp = true;
                    }
                }
            }

            _savingTerritoryLabels = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryLabel, territoryLabel.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(TerritoryLabels));
            RaisePropertyChanged(nameof(TerritoryLabelsList));
        }

        /// <summary>
        /// Runs for every property change with no filter by name, and repeats a local
        /// AddUpdateTerritoryLabel's restamp, send, parent-flagging and save steps.
        /// </summary>
        private void TerritoryLabelChanged(object sender, PropertyChangedEventArgs e)
        {
            var territoryLabel = (TerritoryLabel)sender;
            DataTimestamps.TerritoryLabelsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            territoryLabel.Timestamp = DataTimestamps.TerritoryLabelsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
            {
                var territory = TerritoriesList.FirstOrDefault(x => x.ID == territoryLabel.TerritoryID);
                if (territory != null && GetTerritoryDateAssigned(territory.ID, true).HasValue)
                {
                    territory.SendToApp = true;
                }
            }

            _savingTerritoryLabels = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryLabelsList));
        }

        #endregion

        #region Territory Categories

        /// <summary>
        /// Swapping the collection also notifies TerritoryCategoriesList.
        /// </summary>
        public ObservableCollection<TerritoryCategory> TerritoryCategories
        {
            get => _territoryCategories;
            set
            {
                if (_territoryCategories != value)
                {
                    _territoryCategories = value;
                    RaisePropertyChanged(nameof(TerritoryCategories));
                    RaisePropertyChanged(nameof(TerritoryCategoriesList));
                }
            }
        }

        /// <summary>
        /// Live categories sorted by Code, then Name.
        /// </summary>
        public List<TerritoryCategory> TerritoryCategoriesList => TerritoryCategories.Where(x => !x.Deleted).OrderBy(x => x.Code).ThenBy(x => x.Name).ToList();

        public (bool success, string message) LoadTerritoryCategories(bool restoreFromBackup)
        {
            try
            {
                foreach (var territoryCategory in FileReader.LoadTerritoryCategories(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(territoryCategory.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, territoryCategory);
                        _savingTerritoryCategories = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    territoryCategory.PropertyChanged += _territoryCategoryChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TerritoryCategories.Add(territoryCategory);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadTerritoryCategories Error: " + ex);
            }
        }

        /// <summary>
        /// Categories carry no app flag; otherwise this is the same upsert as for the other kinds.
        /// </summary>
        public void AddUpdateTerritoryCategory(TerritoryCategory territoryCategory, bool fromSharing = false)
        {
            territoryCategory.PropertyChanged += _territoryCategoryChangedEventHandler;

            var index = TerritoryCategories.IndexOf(TerritoryCategories.FirstOrDefault(x => x.ID == territoryCategory.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryCategories[index] = territoryCategory;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryCategories.Add(territoryCategory);
                });
            }

            if (!fromSharing)
            {
                DataTimestamps.TerritoryCategoriesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                territoryCategory.Timestamp = DataTimestamps.TerritoryCategoriesTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingTerritoryCategories = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryCategory, territoryCategory.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(TerritoryCategories));
            RaisePropertyChanged(nameof(TerritoryCategoriesList));
        }

        private void TerritoryCategoryChanged(object sender, PropertyChangedEventArgs e)
        {
            // Restamps TerritoryCategoriesTimestamp and the category on any property change,
            // starts sending if sharing is on, and marks categories for saving.
            var territoryCategory = (TerritoryCategory)sender;
            DataTimestamps.TerritoryCategoriesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            territoryCategory.Timestamp = DataTimestamps.TerritoryCategoriesTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingTerritoryCategories = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryCategoriesList));
        }

        /// <summary>
        /// Before soft-deleting, each territory in TerritoriesList with this CategoryID gets 0;
        /// deleted territories keep the old ID.
        /// </summary>
        public void DeleteTerritoryCategory(int id)
        {
            var territoryCategory = TerritoryCategories.FirstOrDefault(x => x.ID == id);
            if (territoryCategory != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.TerritoryCategoriesTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                foreach (var territory in TerritoriesList.Where(x => x.CategoryID == id))
                {
                    territory.CategoryID = 0;
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, territoryCategory, true, false, false);

                territoryCategory.Delete(timestamp);

                _savingTerritoryCategories = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(TerritoryCategories));
                RaisePropertyChanged(nameof(TerritoryCategoriesList));
            }
        }

        /// <summary>
        /// Same as the other UpdateAll methods: one new value for the kind and every category,
        /// deleted ones included.
        /// </summary>
        public void UpdateAllTerritoryCategoriesTimestamp()
        {
            DataTimestamps.TerritoryCategoriesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var territoryCategory in TerritoryCategories.ToList())
            {
                territoryCategory.Timestamp = DataTimestamps.TerritoryCategoriesTimestamp;
            }
        }

        /// <summary>
        /// pullData picks -1 over 0 for TerritoryCategoriesTimestamp.
        /// </summary>
        public void ClearAllTerritoryCategories(bool pullData = false)
        {
            TerritoryCategories.Clear();
            if (pullData)
            {
                DataTimestamps.TerritoryCategoriesTimestamp = -1;
            }
            else
            {
                DataTimestamps.TerritoryCategoriesTimestamp = 0;
            }

            _savingTerritoryCategories = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Same collision-checked draw, over categories only.
        /// </summary>
        public int TerritoryCategoriesNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (TerritoryCategories.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Deleted or unknown categories give an empty string.
        /// </summary>
        public string GetTerritoryCategoryName(int id)
        {
            var territoryCategory = TerritoryCategoriesList.FirstOrDefault(x => x.ID == id);
            if (territoryCategory != null)
            {
                return territoryCategory.Name;
            }
            return "";
        }

        /// <summary>
        /// Puts an entry with ID -1 before the live categories, named by joining ProgramUI.All,
        /// ProgramUI.SPACECHAR and ProgramUI.Categories. It is built anew on each read and is not
        /// added to TerritoryCategories.
        /// </summary>
        public List<TerritoryCategory> TerritoryCategoriesListWithAll => TerritoryCategoriesList.Prepend(new TerritoryCategory() { ID = -1, Name = ProgramUI.All + ProgramUI.SPACECHAR + ProgramUI.Categories }).ToList();

        /// <summary>
        /// Used by TerritoriesList for sorting; a deleted or unknown category gives an empty
        /// string.
        /// </summary>
        public string GetTerritoryCategoryCode(int id)
        {
            var territoryCategory = TerritoryCategoriesList.FirstOrDefault(x => x.ID == id);
            if (territoryCategory != null)
            {
                return territoryCategory.Code;
            }
            return "";
        }

        #endregion

        #region Territory Areas

        /// <summary>
        /// Swapping the collection also notifies TerritoryAreasList.
        /// </summary>
        public ObservableCollection<TerritoryArea> TerritoryAreas
        {
            get => _territoryAreas;
            set
            {
                if (_territoryAreas != value)
                {
                    _territoryAreas = value;
                    RaisePropertyChanged(nameof(TerritoryAreas));
                    RaisePropertyChanged(nameof(TerritoryAreasList));
                }
            }
        }

        /// <summary>
        /// Live areas sorted by Name.
        /// </summary>
        public List<TerritoryArea> TerritoryAreasList => TerritoryAreas.Where(x => !x.Deleted).OrderBy(x => x.Name).ToList();

        /// <summary>
        /// Same load flow as the other kinds, for areas.
        /// </summary>
        public (bool success, string message) LoadTerritoryAreas(bool restoreFromBackup)
        {
            try
            {
                foreach (var territoryArea in FileReader.LoadTerritoryAreas(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(territoryArea.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, territoryArea);
                        _savingTerritoryAreas = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    territoryArea.PropertyChanged += _territoryAreaChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TerritoryAreas.Add(territoryArea);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadTerritoryAreas Error: " + ex);
            }
        }

        /// <summary>
        /// Same upsert as for categories: only local edits are restamped and may start sending.
        /// </summary>
        public void AddUpdateTerritoryArea(TerritoryArea territoryArea, bool fromSharing = false)
        {
            territoryArea.PropertyChanged += _territoryAreaChangedEventHandler;

            var index = TerritoryAreas.IndexOf(TerritoryAreas.FirstOrDefault(x => x.ID == territoryArea.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryAreas[index] = territoryArea;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryAreas.Add(territoryArea);
                });
            }

            if (!fromSharing)
            {
                DataTimestamps.TerritoryAreasTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                territoryArea.Timestamp = DataTimestamps.TerritoryAreasTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingTerritoryAreas = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryArea, territoryArea.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(TerritoryAreas));
            RaisePropertyChanged(nameof(TerritoryAreasList));
        }

        /// <summary>
        /// Restamps TerritoryAreasTimestamp and the area on any property change, then marks areas
        /// for saving.
        /// </summary>
        private void TerritoryAreaChanged(object sender, PropertyChangedEventArgs e)
        {
            var territoryArea = (TerritoryArea)sender;
            DataTimestamps.TerritoryAreasTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            territoryArea.Timestamp = DataTimestamps.TerritoryAreasTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingTerritoryAreas = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryAreasList));
        }

        /// <summary>
        /// Before soft-deleting, each territory in TerritoriesList with this AreaID gets 0; deleted
        /// territories keep the old ID.
        /// </summary>
        public void DeleteTerritoryArea(int id)
        {
            var territoryArea = TerritoryAreas.FirstOrDefault(x => x.ID == id);
            if (territoryArea != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.TerritoryAreasTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                foreach (var territory in TerritoriesList.Where(x => x.AreaID == id))
                {
                    territory.AreaID = 0;
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, territoryArea, true, false, false);

                territoryArea.Delete(timestamp);

                _savingTerritoryAreas = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(TerritoryAreas));
                RaisePropertyChanged(nameof(TerritoryAreasList));
            }
        }

        /// <summary>
        /// One new value for the kind and every area, deleted ones included.
        /// </summary>
        public void UpdateAllTerritoryAreasTimestamp()
        {
            DataTimestamps.TerritoryAreasTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var territoryArea in TerritoryAreas.ToList())
            {
                territoryArea.Timestamp = DataTimestamps.TerritoryAreasTimestamp;
            }
        }

        /// <summary>
        /// pullData picks -1 over 0 for TerritoryAreasTimestamp.
        /// </summary>
        public void ClearAllTerritoryAreas(bool pullData = false)
        {
            TerritoryAreas.Clear();
            if (pullData)
            {
                DataTimestamps.TerritoryAreasTimestamp = -1;
            }
            else
            {
                DataTimestamps.TerritoryAreasTimestamp = 0;
            }

            _savingTerritoryAreas = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Same collision-checked draw, over areas only.
        /// </summary>
        public int TerritoryAreasNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (TerritoryAreas.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Deleted or unknown areas give an empty string.
        /// </summary>
        public string GetTerritoryAreaName(int id)
        {
            var territoryArea = TerritoryAreasList.FirstOrDefault(x => x.ID == id);
            if (territoryArea != null)
            {
                return territoryArea.Name;
            }
            return "";
        }

        /// <summary>
        /// Entry with ID -1 named ProgramUI.AllAreas, put before the live areas on each read and
        /// not added to TerritoryAreas.
        /// </summary>
        public List<TerritoryArea> TerritoryAreasListWithAll => TerritoryAreasList.Prepend(new TerritoryArea() { ID = -1, Name = ProgramUI.AllAreas }).ToList();

        #endregion

        #region Territory Campaigns

        /// <summary>
        /// Same load flow as the other kinds, for campaigns.
        /// </summary>
        public (bool success, string message) LoadTerritoryCampaigns(bool restoreFromBackup)
        {
            try
            {
                foreach (var territoryCampaign in FileReader.LoadTerritoryCampaigns(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(territoryCampaign.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, territoryCampaign);
                        _savingTerritoryCampaigns = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    territoryCampaign.PropertyChanged += _territoryCampaignChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TerritoryCampaigns.Add(territoryCampaign);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadTerritoryCampaigns Error: " + ex);
            }
        }

        /// <summary>
        /// Besides TerritoryCampaigns and TerritoryCampaignsList, this also notifies
        /// TerritoryCampaignsListActive so views bound to it refresh.
        /// </summary>
        public void AddUpdateTerritoryCampaign(TerritoryCampaign territoryCampaign, bool fromSharing = false)
        {
            territoryCampaign.PropertyChanged += _territoryCampaignChangedEventHandler;

            var index = TerritoryCampaigns.IndexOf(TerritoryCampaigns.FirstOrDefault(x => x.ID == territoryCampaign.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryCampaigns[index] = territoryCampaign;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TerritoryCampaigns.Add(territoryCampaign);
                });
            }

            if (!fromSharing)
            {
                DataTimestamps.TerritoryCampaignsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                territoryCampaign.Timestamp = DataTimestamps.TerritoryCampaignsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingTerritoryCampaigns = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryCampaign, territoryCampaign.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(TerritoryCampaigns));
            RaisePropertyChanged(nameof(TerritoryCampaignsList));
            RaisePropertyChanged(nameof(TerritoryCampaignsListActive));
        }

        /// <summary>
        /// Any property change restamps TerritoryCampaignsTimestamp and the campaign, marks
        /// campaigns for saving and refreshes both campaign list views.
        /// </summary>
        private void TerritoryCampaignChanged(object sender, PropertyChangedEventArgs e)
        {
            var territoryCampaign = (TerritoryCampaign)sender;
            DataTimestamps.TerritoryCampaignsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            territoryCampaign.Timestamp = DataTimestamps.TerritoryCampaignsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingTerritoryCampaigns = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryCampaignsList));
            RaisePropertyChanged(nameof(TerritoryCampaignsListActive));
        }

        /// <summary>
        /// Before soft-deleting, every assignment in TerritoryAssignmentsList linked to this
        /// campaign gets CampaignID 0.
        /// </summary>
        public void DeleteTerritoryCampaign(int id)
        {
            var territoryCampaign = TerritoryCampaigns.FirstOrDefault(x => x.ID == id);
            if (territoryCampaign != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.TerritoryCampaignsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                foreach (var territoryAssignment in TerritoryAssignmentsList.Where(x => x.CampaignID == id))
                {
                    territoryAssignment.CampaignID = 0;
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, territoryCampaign, true, false, false);

                territoryCampaign.Delete(timestamp);

                _savingTerritoryCampaigns = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(TerritoryCampaigns));
                RaisePropertyChanged(nameof(TerritoryCampaignsList));
            }
        }

        /// <summary>
        /// One new value for the kind and every campaign, deleted ones included.
        /// </summary>
        public void UpdateAllTerritoryCampaignsTimestamp()
        {
            DataTimestamps.TerritoryCampaignsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var territoryCampaign in TerritoryCampaigns.ToList())
            {
                territoryCampaign.Timestamp = DataTimestamps.TerritoryCampaignsTimestamp;
            }
        }

        /// <summary>
        /// pullData picks -1 over 0 for TerritoryCampaignsTimestamp.
        /// </summary>
        public void ClearAllTerritoryCampaigns(bool pullData = false)
        {
            TerritoryCampaigns.Clear();
            if (pullData)
            {
                DataTimestamps.TerritoryCampaignsTimestamp = -1;
            }
            else
            {
                DataTimestamps.TerritoryCampaignsTimestamp = 0;
            }

            _savingTerritoryCampaigns = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Same collision-checked draw, over campaigns only.
        /// </summary>
        public int TerritoryCampaignsNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (TerritoryCampaigns.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        #endregion

    }
}
