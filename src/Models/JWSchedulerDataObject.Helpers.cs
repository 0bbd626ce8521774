using System.Collections.ObjectModel;

namespace JW_Scheduler.Models
{
    // Data-object members that the helpers, converters, persistence and app connection read (FileWriter.EncryptWriteAllBackupData,
    // JWSchedulerConvertors, HelperMethods, AppObjectCreator, DiagnosticsConnector): the properties over the backing fields
    // declared in JWSchedulerData.cs, written as Congregation and Families are (the change handlers are attached where the data is loaded).
    public partial class JWSchedulerDataObject
    {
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

        public ObservableCollection<MaintenanceTask> MaintenanceTasks
        {
            get => _maintenanceTasks;
            set
            {
                if (_maintenanceTasks != value)
                {
                    _maintenanceTasks = value;
                    RaisePropertyChanged(nameof(MaintenanceTasks));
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
                }
            }
        }
    }
}
