using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using MicroMvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Members that congregation sharing (SharingConnector, CongregationSharingHelpers) calls: the congregation objects,
    /// and add/update, clear and timestamp members of the shared lists, following AddUpdateOtherGroup / ClearAllOtherGroups /
    /// UpdateAllOtherGroupsTimestamp (DataObjects/JWSchedulerDataObject_OtherGroups.cs) and, for the territory lists split into
    /// three groups by ID, AddUpdateTerritoryAddressApartment.
    /// </summary>
    public partial class JWSchedulerDataObject : ObservableObject
    {
        private static long SharingTimestampNow() => long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

        #region Congregation objects

        public CongregationApp CongregationApp
        {
            get => _congregationApp;
            set
            {
                if (!ReferenceEquals(_congregationApp, value))
                {
                    _congregationApp = value;
                    RaisePropertyChanged(nameof(CongregationApp));
                }
            }
        }

        public CongregationSchedule CongregationSchedule
        {
            get => _congregationSchedule;
            set
            {
                if (!ReferenceEquals(_congregationSchedule, value))
                {
                    _congregationSchedule = value;
                    RaisePropertyChanged(nameof(CongregationSchedule));
                }
            }
        }

        public CongregationTerritory CongregationTerritory
        {
            get => _congregationTerritory;
            set
            {
                if (!ReferenceEquals(_congregationTerritory, value))
                {
                    _congregationTerritory = value;
                    RaisePropertyChanged(nameof(CongregationTerritory));
                }
            }
        }

        public void UpdateCongregation(Congregation congregation, bool fromSharing)
        {
            if (Congregation != null)
            {
                Congregation.PropertyChanged -= _congregationChangedEventHandler;
            }

            congregation.PropertyChanged += _congregationChangedEventHandler;
            Congregation = congregation;

            if (!fromSharing)
            {
                DataTimestamps.CongregationTimestamp = SharingTimestampNow();
                congregation.Timestamp = DataTimestamps.CongregationTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            if (CongregationApp.AppEnabled)
            {
                Congregation.SendToApp = true;
            }

            _savingCongregation = true;
            StartResetSaveTimer();
        }

        public void UpdateCongregationApp(CongregationApp congregationApp, bool fromSharing)
        {
            if (CongregationApp != null)
            {
                CongregationApp.PropertyChanged -= _congregationAppChangedEventHandler;
            }

            congregationApp.PropertyChanged += _congregationAppChangedEventHandler;
            CongregationApp = congregationApp;

            if (!fromSharing)
            {
                DataTimestamps.CongregationAppTimestamp = SharingTimestampNow();
                congregationApp.Timestamp = DataTimestamps.CongregationAppTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingCongregationApp = true;
            StartResetSaveTimer();
        }

        public void UpdateCongregationSchedule(CongregationSchedule congregationSchedule, bool fromSharing)
        {
            if (CongregationSchedule != null)
            {
                CongregationSchedule.PropertyChanged -= _congregationScheduleChangedEventHandler;
            }

            congregationSchedule.PropertyChanged += _congregationScheduleChangedEventHandler;
            CongregationSchedule = congregationSchedule;

            if (!fromSharing)
            {
                DataTimestamps.CongregationScheduleTimestamp = SharingTimestampNow();
                congregationSchedule.Timestamp = DataTimestamps.CongregationScheduleTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingCongregationSchedule = true;
            StartResetSaveTimer();
        }

        public void UpdateCongregationTerritory(CongregationTerritory congregationTerritory, bool fromSharing)
        {
            if (CongregationTerritory != null)
            {
                CongregationTerritory.PropertyChanged -= _congregationTerritoryChangedEventHandler;
            }

            congregationTerritory.PropertyChanged += _congregationTerritoryChangedEventHandler;
            CongregationTerritory = congregationTerritory;

            if (!fromSharing)
            {
                DataTimestamps.CongregationTerritoryTimestamp = SharingTimestampNow();
                congregationTerritory.Timestamp = DataTimestamps.CongregationTerritoryTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingCongregationTerritory = true;
            StartResetSaveTimer();
        }

        #endregion Congregation objects

        #region Shared lists

        public ObservableCollection<MaintenanceTask> MaintenanceTasks
        {
            get => _maintenanceTasks;
            set
            {
                if (_maintenanceTasks != value)
                {
                    _maintenanceTasks = value;
                    RaisePropertyChanged(nameof(MaintenanceTasks));
                    RaisePropertyChanged("MaintenanceTasksList");
                }
            }
        }

        public ObservableCollection<COVisitActivity> COVisitActivities
        {
            get => _cOVisitActivities;
            set
            {
                if (_cOVisitActivities != value)
                {
                    _cOVisitActivities = value;
                    RaisePropertyChanged(nameof(COVisitActivities));
                    RaisePropertyChanged("COVisitActivitiesList");
                }
            }
        }

        public ObservableCollection<TerritoryLabel> TerritoryLabels
        {
            get => _territoryLabels;
            set
            {
                if (_territoryLabels != value)
                {
                    _territoryLabels = value;
                    RaisePropertyChanged(nameof(TerritoryLabels));
                    RaisePropertyChanged("TerritoryLabelsList");
                }
            }
        }

        public ObservableCollection<TerritoryCategory> TerritoryCategories
        {
            get => _territoryCategories;
            set
            {
                if (_territoryCategories != value)
                {
                    _territoryCategories = value;
                    RaisePropertyChanged(nameof(TerritoryCategories));
                    RaisePropertyChanged("TerritoryCategoriesList");
                }
            }
        }

        public ObservableCollection<TerritoryArea> TerritoryAreas
        {
            get => _territoryAreas;
            set
            {
                if (_territoryAreas != value)
                {
                    _territoryAreas = value;
                    RaisePropertyChanged(nameof(TerritoryAreas));
                    RaisePropertyChanged("TerritoryAreasList");
                }
            }
        }

        public void AddUpdateCongregationAnnouncement(CongregationAnnouncement congregationAnnouncement, bool fromSharing)
        {
            congregationAnnouncement.PropertyChanged += _congregationAnnouncementChangedEventHandler;
            int index = CongregationAnnouncements.IndexOf(CongregationAnnouncements.FirstOrDefault(x => x.ID == congregationAnnouncement.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    CongregationAnnouncements[index] = congregationAnnouncement;
                }
                else
                {
                    CongregationAnnouncements.Add(congregationAnnouncement);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.CongregationAnnouncementsTimestamp = SharingTimestampNow();
                congregationAnnouncement.Timestamp = DataTimestamps.CongregationAnnouncementsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    congregationAnnouncement.SendToApp = true;
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, congregationAnnouncement, congregationAnnouncement.Deleted, fromSharing, false);

            _savingCongregationAnnouncements = true;
            StartResetSaveTimer();
            RaisePropertyChanged("CongregationAnnouncements");
            RaisePropertyChanged("CongregationAnnouncementsList");
        }

        public void UpdateAllCongregationAnnouncementsTimestamp()
        {
            DataTimestamps.CongregationAnnouncementsTimestamp = SharingTimestampNow();

            foreach (CongregationAnnouncement item in CongregationAnnouncements.ToList())
            {
                item.Timestamp = DataTimestamps.CongregationAnnouncementsTimestamp;
            }
        }

        public void ClearAllCongregationAnnouncements(bool pullData = false)
        {
            CongregationAnnouncements.Clear();
            DataTimestamps.CongregationAnnouncementsTimestamp = pullData ? -1 : 0;

            _savingCongregationAnnouncements = true;
            StartResetSaveTimer();
        }

        public void AddUpdateCongregationDocument(CongregationDocument congregationDocument, bool fromSharing)
        {
            congregationDocument.PropertyChanged += _congregationDocumentChangedEventHandler;
            int index = CongregationDocuments.IndexOf(CongregationDocuments.FirstOrDefault(x => x.ID == congregationDocument.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    CongregationDocuments[index] = congregationDocument;
                }
                else
                {
                    CongregationDocuments.Add(congregationDocument);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.CongregationDocumentsTimestamp = SharingTimestampNow();
                congregationDocument.Timestamp = DataTimestamps.CongregationDocumentsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    congregationDocument.SendToApp = true;
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, congregationDocument, congregationDocument.Deleted, fromSharing, false);

            _savingCongregationDocuments = true;
            StartResetSaveTimer();
            RaisePropertyChanged("CongregationDocuments");
            RaisePropertyChanged("CongregationDocumentsList");
        }

        public void UpdateAllCongregationDocumentsTimestamp()
        {
            DataTimestamps.CongregationDocumentsTimestamp = SharingTimestampNow();

            foreach (CongregationDocument item in CongregationDocuments.ToList())
            {
                item.Timestamp = DataTimestamps.CongregationDocumentsTimestamp;
            }
        }

        public void ClearAllCongregationDocuments(bool pullData = false)
        {
            CongregationDocuments.Clear();
            DataTimestamps.CongregationDocumentsTimestamp = pullData ? -1 : 0;

            _savingCongregationDocuments = true;
            StartResetSaveTimer();
        }

        public void AddUpdateCongregationEvent(CongregationEvent congregationEvent, bool fromSharing)
        {
            congregationEvent.PropertyChanged += _congregationEventChangedEventHandler;
            int index = CongregationEvents.IndexOf(CongregationEvents.FirstOrDefault(x => x.ID == congregationEvent.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    CongregationEvents[index] = congregationEvent;
                }
                else
                {
                    CongregationEvents.Add(congregationEvent);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.CongregationEventsTimestamp = SharingTimestampNow();
                congregationEvent.Timestamp = DataTimestamps.CongregationEventsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    congregationEvent.SendToApp = true;
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, congregationEvent, congregationEvent.Deleted, fromSharing, false);

            _savingCongregationEvents = true;
            StartResetSaveTimer();
            RaisePropertyChanged("CongregationEvents");
            RaisePropertyChanged("CongregationEventsList");
        }

        public void AddUpdateMaintenanceTaskCategory(MaintenanceTaskCategory maintenanceTaskCategory, bool fromSharing)
        {
            maintenanceTaskCategory.PropertyChanged += _maintenanceTaskCategoryChangedEventHandler;
            int index = MaintenanceTaskCategories.IndexOf(MaintenanceTaskCategories.FirstOrDefault(x => x.ID == maintenanceTaskCategory.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    MaintenanceTaskCategories[index] = maintenanceTaskCategory;
                }
                else
                {
                    MaintenanceTaskCategories.Add(maintenanceTaskCategory);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.MaintenanceTaskCategoriesTimestamp = SharingTimestampNow();
                maintenanceTaskCategory.Timestamp = DataTimestamps.MaintenanceTaskCategoriesTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, maintenanceTaskCategory, maintenanceTaskCategory.Deleted, fromSharing, false);

            _savingMaintenanceTaskCategories = true;
            StartResetSaveTimer();
            RaisePropertyChanged("MaintenanceTaskCategories");
            RaisePropertyChanged("MaintenanceTaskCategoriesList");
        }

        public void UpdateAllMaintenanceTaskCategoriesTimestamp()
        {
            DataTimestamps.MaintenanceTaskCategoriesTimestamp = SharingTimestampNow();

            foreach (MaintenanceTaskCategory item in MaintenanceTaskCategories.ToList())
            {
                item.Timestamp = DataTimestamps.MaintenanceTaskCategoriesTimestamp;
            }
        }

        public void ClearAllMaintenanceTaskCategories(bool pullData = false)
        {
            MaintenanceTaskCategories.Clear();
            DataTimestamps.MaintenanceTaskCategoriesTimestamp = pullData ? -1 : 0;

            _savingMaintenanceTaskCategories = true;
            StartResetSaveTimer();
        }

        public void AddUpdateMaintenanceTask(MaintenanceTask maintenanceTask, bool fromSharing)
        {
            maintenanceTask.PropertyChanged += _maintenanceTaskChangedEventHandler;
            int index = MaintenanceTasks.IndexOf(MaintenanceTasks.FirstOrDefault(x => x.ID == maintenanceTask.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    MaintenanceTasks[index] = maintenanceTask;
                }
                else
                {
                    MaintenanceTasks.Add(maintenanceTask);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.MaintenanceTasksTimestamp = SharingTimestampNow();
                maintenanceTask.Timestamp = DataTimestamps.MaintenanceTasksTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, maintenanceTask, maintenanceTask.Deleted, fromSharing, false);

            _savingMaintenanceTasks = true;
            StartResetSaveTimer();
            RaisePropertyChanged("MaintenanceTasks");
            RaisePropertyChanged("MaintenanceTasksList");
        }

        public void UpdateAllMaintenanceTasksTimestamp()
        {
            DataTimestamps.MaintenanceTasksTimestamp = SharingTimestampNow();

            foreach (MaintenanceTask item in MaintenanceTasks.ToList())
            {
                item.Timestamp = DataTimestamps.MaintenanceTasksTimestamp;
            }
        }

        public void ClearAllMaintenanceTasks(bool pullData = false)
        {
            MaintenanceTasks.Clear();
            DataTimestamps.MaintenanceTasksTimestamp = pullData ? -1 : 0;

            _savingMaintenanceTasks = true;
            StartResetSaveTimer();
        }

        public void AddUpdateCOVisitActivity(COVisitActivity cOVisitActivity, bool fromSharing)
        {
            cOVisitActivity.PropertyChanged += _cOVisitActivityChangedEventHandler;
            int index = COVisitActivities.IndexOf(COVisitActivities.FirstOrDefault(x => x.ID == cOVisitActivity.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    COVisitActivities[index] = cOVisitActivity;
                }
                else
                {
                    COVisitActivities.Add(cOVisitActivity);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.COVisitActivitiesTimestamp = SharingTimestampNow();
                cOVisitActivity.Timestamp = DataTimestamps.COVisitActivitiesTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, cOVisitActivity, cOVisitActivity.Deleted, fromSharing, false);

            _savingCOVisitActivities = true;
            StartResetSaveTimer();
            RaisePropertyChanged("COVisitActivities");
            RaisePropertyChanged("COVisitActivitiesList");
        }

        public void UpdateAllCOVisitActivitiesTimestamp()
        {
            DataTimestamps.COVisitActivitiesTimestamp = SharingTimestampNow();

            foreach (COVisitActivity item in COVisitActivities.ToList())
            {
                item.Timestamp = DataTimestamps.COVisitActivitiesTimestamp;
            }
        }

        public void ClearAllCOVisitActivities(bool pullData = false)
        {
            COVisitActivities.Clear();
            DataTimestamps.COVisitActivitiesTimestamp = pullData ? -1 : 0;

            _savingCOVisitActivities = true;
            StartResetSaveTimer();
        }

        public void AddUpdateTerritoryArea(TerritoryArea territoryArea, bool fromSharing)
        {
            territoryArea.PropertyChanged += _territoryAreaChangedEventHandler;
            int index = TerritoryAreas.IndexOf(TerritoryAreas.FirstOrDefault(x => x.ID == territoryArea.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    TerritoryAreas[index] = territoryArea;
                }
                else
                {
                    TerritoryAreas.Add(territoryArea);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.TerritoryAreasTimestamp = SharingTimestampNow();
                territoryArea.Timestamp = DataTimestamps.TerritoryAreasTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryArea, territoryArea.Deleted, fromSharing, false);

            _savingTerritoryAreas = true;
            StartResetSaveTimer();
            RaisePropertyChanged("TerritoryAreas");
            RaisePropertyChanged("TerritoryAreasList");
        }

        public void UpdateAllTerritoryAreasTimestamp()
        {
            DataTimestamps.TerritoryAreasTimestamp = SharingTimestampNow();

            foreach (TerritoryArea item in TerritoryAreas.ToList())
            {
                item.Timestamp = DataTimestamps.TerritoryAreasTimestamp;
            }
        }

        public void ClearAllTerritoryAreas(bool pullData = false)
        {
            TerritoryAreas.Clear();
            DataTimestamps.TerritoryAreasTimestamp = pullData ? -1 : 0;

            _savingTerritoryAreas = true;
            StartResetSaveTimer();
        }

        public void AddUpdateTerritoryCampaign(TerritoryCampaign territoryCampaign, bool fromSharing)
        {
            territoryCampaign.PropertyChanged += _territoryCampaignChangedEventHandler;
            int index = TerritoryCampaigns.IndexOf(TerritoryCampaigns.FirstOrDefault(x => x.ID == territoryCampaign.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    TerritoryCampaigns[index] = territoryCampaign;
                }
                else
                {
                    TerritoryCampaigns.Add(territoryCampaign);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.TerritoryCampaignsTimestamp = SharingTimestampNow();
                territoryCampaign.Timestamp = DataTimestamps.TerritoryCampaignsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryCampaign, territoryCampaign.Deleted, fromSharing, false);

            _savingTerritoryCampaigns = true;
            StartResetSaveTimer();
            RaisePropertyChanged("TerritoryCampaigns");
            RaisePropertyChanged("TerritoryCampaignsList");
        }

        public void UpdateAllTerritoryCampaignsTimestamp()
        {
            DataTimestamps.TerritoryCampaignsTimestamp = SharingTimestampNow();

            foreach (TerritoryCampaign item in TerritoryCampaigns.ToList())
            {
                item.Timestamp = DataTimestamps.TerritoryCampaignsTimestamp;
            }
        }

        public void ClearAllTerritoryCampaigns(bool pullData = false)
        {
            TerritoryCampaigns.Clear();
            DataTimestamps.TerritoryCampaignsTimestamp = pullData ? -1 : 0;

            _savingTerritoryCampaigns = true;
            StartResetSaveTimer();
        }

        public void AddUpdateTerritoryCategory(TerritoryCategory territoryCategory, bool fromSharing)
        {
            territoryCategory.PropertyChanged += _territoryCategoryChangedEventHandler;
            int index = TerritoryCategories.IndexOf(TerritoryCategories.FirstOrDefault(x => x.ID == territoryCategory.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    TerritoryCategories[index] = territoryCategory;
                }
                else
                {
                    TerritoryCategories.Add(territoryCategory);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.TerritoryCategoriesTimestamp = SharingTimestampNow();
                territoryCategory.Timestamp = DataTimestamps.TerritoryCategoriesTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryCategory, territoryCategory.Deleted, fromSharing, false);

            _savingTerritoryCategories = true;
            StartResetSaveTimer();
            RaisePropertyChanged("TerritoryCategories");
            RaisePropertyChanged("TerritoryCategoriesList");
        }

        public void UpdateAllTerritoryCategoriesTimestamp()
        {
            DataTimestamps.TerritoryCategoriesTimestamp = SharingTimestampNow();

            foreach (TerritoryCategory item in TerritoryCategories.ToList())
            {
                item.Timestamp = DataTimestamps.TerritoryCategoriesTimestamp;
            }
        }

        public void ClearAllTerritoryCategories(bool pullData = false)
        {
            TerritoryCategories.Clear();
            DataTimestamps.TerritoryCategoriesTimestamp = pullData ? -1 : 0;

            _savingTerritoryCategories = true;
            StartResetSaveTimer();
        }

        public void AddUpdateTerritoryLabel(TerritoryLabel territoryLabel, bool fromSharing)
        {
            territoryLabel.PropertyChanged += _territoryLabelChangedEventHandler;
            int index = TerritoryLabels.IndexOf(TerritoryLabels.FirstOrDefault(x => x.ID == territoryLabel.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    TerritoryLabels[index] = territoryLabel;
                }
                else
                {
                    TerritoryLabels.Add(territoryLabel);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.TerritoryLabelsTimestamp = SharingTimestampNow();
                territoryLabel.Timestamp = DataTimestamps.TerritoryLabelsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryLabel, territoryLabel.Deleted, fromSharing, false);

            _savingTerritoryLabels = true;
            StartResetSaveTimer();
            RaisePropertyChanged("TerritoryLabels");
            RaisePropertyChanged("TerritoryLabelsList");
        }

        #endregion Shared lists

        #region Territories and territory addresses (three shared groups by the first digit of the ID)

        public void AddUpdateTerritory(Territory territory, bool fromSharing)
        {
            territory.PropertyChanged += _territoryChangedEventHandler;
            int index = Territories.IndexOf(Territories.FirstOrDefault(x => x.ID == territory.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    Territories[index] = territory;
                }
                else
                {
                    Territories.Add(territory);
                }
            }));

            if (!fromSharing)
            {
                long timestamp = SharingTimestampNow();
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
                territory.Timestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && IsTerritoryAssigned(territory.ID))
                {
                    territory.SendToApp = true;
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, territory, territory.Deleted, fromSharing, false);

            _savingTerritories = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(Territories));
            RaisePropertyChanged("TerritoriesList");
        }

        public void UpdateAllTerritoriesTimestamp()
        {
            long timestamp = SharingTimestampNow();
            DataTimestamps.Territories1Timestamp = DataTimestamps.Territories2Timestamp = DataTimestamps.Territories3Timestamp = timestamp;

            foreach (Territory territory in Territories.ToList())
            {
                territory.Timestamp = timestamp;
            }
        }

        public void ClearAllTerritories(bool pullData = false)
        {
            Territories.Clear();
            DataTimestamps.Territories1Timestamp = DataTimestamps.Territories2Timestamp = DataTimestamps.Territories3Timestamp = pullData ? -1 : 0;

            _savingTerritories = true;
            StartResetSaveTimer();
        }

        public void AddUpdateTerritoryAddress(TerritoryAddress territoryAddress, bool fromSharing, bool fromApp = false)
        {
            territoryAddress.PropertyChanged += _territoryAddressChangedEventHandler;
            int index = TerritoryAddresses.IndexOf(TerritoryAddresses.FirstOrDefault(x => x.ID == territoryAddress.ID));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (index != -1)
                {
                    TerritoryAddresses[index] = territoryAddress;
                }
                else
                {
                    TerritoryAddresses.Add(territoryAddress);
                }
            }));

            if (!fromSharing)
            {
                DataTimestamps.TerritoryAddressOrApartmentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();

                long timestamp = SharingTimestampNow();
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
                territoryAddress.Timestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories && !fromApp && IsTerritoryAssigned(territoryAddress.TerritoryID))
                {
                    territoryAddress.SendToApp = true;
                }
            }

            LogWriter.WriteAddUpdateDeleteDataLog(this, territoryAddress, territoryAddress.Deleted, fromSharing, fromApp);

            _savingTerritoryAddresses = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(TerritoryAddresses));
            RaisePropertyChanged("TerritoryAddressesList");
        }

        /// <summary>
        /// Whether the territory is assigned now (assigned and not completed): only such territories go to the app.
        /// </summary>
        private bool IsTerritoryAssigned(int territoryID)
        {
            return TerritoryAssignments.Any(x => !x.Deleted && x.TerritoryID == territoryID && x.DateAssigned.HasValue && !x.DateCompleted.HasValue);
        }

        /// <summary>
        /// The territory's code (its category's code and its number, e.g. "B-12") and its category's name, for logs and printouts.
        /// The territory is looked up by its ID where it is not given.
        /// </summary>
        public string GetTerritoryCodeAndName(int territoryID, Territory territory = null)
        {
            territory ??= Territories.FirstOrDefault(x => x.ID == territoryID);
            if (territory == null)
            {
                return "";
            }

            TerritoryCategory category = TerritoryCategories.FirstOrDefault(x => x.ID == territory.CategoryID && !x.Deleted);
            string code = category == null || string.IsNullOrWhiteSpace(category.Code) ? territory.DisplayNumber : category.Code + "-" + territory.DisplayNumber;

            return category == null || string.IsNullOrWhiteSpace(category.Name) ? code : code + " " + category.Name;
        }

        #endregion Territories and territory addresses
    }
}
