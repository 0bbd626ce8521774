/*
 * Core of the territories view model. The constructor takes the shared JWSchedulerDataObject, and
 * the class exposes Action hooks, backing fields and change-notifying properties for the map view.
 * Selections cascade: changing the category, filter, sub-filter or search text refilters the
 * territory list and may redraw map layers, and choosing a territory clears the selected address
 * and fires TerritorySelected. Map-mode flags call UpdateMapFunctions, which re-raises the derived
 * Can* properties. The fields used by the dashboard live here too, including the defaults that set
 * its first filter state.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using JW_Scheduler.UI_Objects.Enums;
using static JW_Scheduler.UI_Objects.ProgramConstants;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    partial class TerritoriesViewModel : ObservableObject
    {
        /// <summary>
        /// Only stores the data object. Nothing is loaded or filtered until properties are set.
        /// </summary>
        public TerritoriesViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #region Public Variables

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Each hook starts as an empty delegate, so invoking it before a handler is assigned does
        /// nothing. The ?. at call sites also covers a hook that was set to null.
        /// </summary>
        public Action RefreshTerritoryCategoryLayers { get; set; } = delegate
        {

        };

        public Action TerritorySelected { get; set; } = delegate
        {

        };

        /// <summary>
        /// Declared as a field rather than a property, but it is assigned and invoked in the same
        /// way as the other hooks.
        /// </summary>
        public Action DeleteSelectedTerritoryBoundary = delegate
        {

        };

        public Action TerritoryAddressSelected { get; set; } = delegate
        {

        };

        /// <summary>
        /// Receives the address to look up and a flag telling the handler whether to hide errors.
        /// </summary>
        public Action<TerritoryAddress, bool> FindCoordinatesByAddress { get; set; } = delegate (TerritoryAddress territoryAddress, bool hideErrors)
        {

        };

        public Action ChangeMapOverly { get; set; } = delegate
        {

        };

        public Action AddAddressesToMap { get; set; } = delegate
        {

        };

        public Action AddLabelsToMap { get; set; } = delegate
        {

        };

        public Action FindKingdomHallAddress { get; set; } = delegate
        {

        };

        /// <summary>
        /// Invoked by the save-map opacity and thickness setters after they change a setting.
        /// </summary>
        public Action UpdateSaveMapTerritoryBoundaryView { get; set; } = delegate
        {

        };

        public Action MoveLabelsAction { get; set; } = delegate
        {

        };
        /// <summary>
        /// Apartments not yet stored in JWSchedulerDataObject. Moving an address to another
        /// territory updates these along with the stored apartments.
        /// </summary>
        public ObservableCollection<TerritoryAddressApartment> TerritoryAddressApartmentsToAdd { get; set; } = new();
        public int SelectedTerritoryAddressApartmentRange { get; set; } = 10;
        public bool ConvertTypeNotHome { get; set; } = true;

        #endregion

        #region Private Variables

        private string _mapFilename = "";
        /// <summary>
        /// Set by ShowLocateAddressErrorMessage before its dialog opens.
        /// </summary>
        private string _locateAddressResult = "";
        private string _locateAddressRequest = "";

        #endregion

        #region Backing Variables

        private TerritoriesListSortBy _territoriesListSortedBy;
        private bool _territoriesListSortDescending;
        /// <summary>
        /// Initial widths of the side and centre columns. Changing the centre width re-applies the
        /// address button style.
        /// </summary>
        private int _territoriesLeftRightColumnMaxWidth = 575;
        private double _territoriesCenterColumnWidth = 450;
        private bool _isLoading;
        private bool _isMapLoading;
        private int _selectedTerritoryCategoryIndex;
        private int _selectedTerritoryFilterIndex;
        private int _selectedTerritoryDataID;
        private string _territoriesSearchText;
        private ObservableCollection<Territory> _territoriesListFiltered = new();
        private int _selectedTerritoryCategoryIndexMoveAddress;
        private ObservableCollection<Territory> _territoriesListMoveAddress = new();
        private Territory _selectedTerritory;
        private int _selectedTerritoryDataSize;
        private TerritoryCategory _selectedEditTerritoryCategory;
        private bool _isDrawingShape;
        private bool _isEditingShape;
        private bool _isEditingAddressMarker;
        private bool _isSelectingAddressMarkers;
        private bool _hasSelectedAddressMarkers;
        private bool _isAddingEditingLabels;
        private bool _isMovingLabels;
        private TerritoryArea _selectedEditTerritoryArea;
        /// <summary>
        /// Looked up once from application resources when the view model is built, so
        /// Application.Current must exist by then. TryFindResource returns null rather than
        /// throwing if the key is absent.
        /// </summary>
        private System.Windows.Style _addressButtonsStyle = (System.Windows.Style)Application.Current.TryFindResource("ButtonSquareBig");
        private TerritoryAddress _selectedTerritoryAddress;
        private Territory _selectedTerritoryMoveAddressTerritory;
        private int _selectedTerritoryAddressTypeFilterIndex;
        private int _selectedTerritoryStatusTypeFilterIndex;
        private TerritoryAddressApartment _selectedTerritoryAddressApartment;
        private TerritoryLabel _selectedTerritoryLabel;
        private int _selectedLanguageIndex;
        private TerritoryAssignment _selectedTerritoryAssignment;
        private TerritoryAssignment _selectedAssignedTerritoryAssignment;
        private int _selectedTerritoryAssignToTypeIndex;
        private string _territoryAssignToSearchText;
        private List<Person> _publishersList;
        private Person _selectedPublisher;
        private List<FieldServiceGroup> _fieldServiceGroupsList;
        private FieldServiceGroup _selectedFieldServiceGroup;
        private List<PublicSpeakerCongregation> _publicSpeakerCongregationsList;
        private PublicSpeakerCongregation _selectedPublicSpeakerCongregation;
        private TerritoryCampaign _selectedTerritoryCampaign;
        private TerritoryAppDisplayTypes _selectedAppDisplayType;
        private bool _publisherLocked;
        private DateTime? _checkOutDate;
        private DateTime? _checkInDate;
        private long _mapOriginalSize;
        /// <summary>
        /// Compared with MAX_MAP_IMAGE_SIZE by CanSaveAndCompress.
        /// </summary>
        private long _mapCompressedSize;
        private bool _mapUploadingDownloading;
        private BitmapImage _selectedTerritoryMap = new();
        private int _mapCompressionQuality = 90;
        private int _dashboardTotalTerritoriesCount;
        private int _dashboardAssignedTerritoriesCount;
        private int _dashboardUnassignedTerritoriesCount;
        private string _dashboardCompletedTerritoriesText;
        private int _dashboardCurrentlyBeingWorkedTerritoriesCount;
        private int _dashboardNotWorkedTerritoriesCount;
        private string _averageTimeToCompleteTerritoryText;
        private string _estimatedTimeToCompleteTerritoryText;
        private string _mapLoadError = "";
        /// <summary>
        /// The dashboard starts on the period type whose enum value is 1.
        /// </summary>
        public int _selectedComparisonPeriodTypeIndex = 1;
        private int _selectedDashboardTerritoryCategoryIndex;
        /// <summary>
        /// Index 1 makes the dashboard start on territory type value 0, since index 0 means all
        /// types.
        /// </summary>
        private int _selectedDashboardTerritoryTypeIndex = 1;

        /// <summary>
        /// Created once; LoadChartData clears and refills these collections on each rebuild.
        /// </summary>
        public ObservableCollection<ChartModel> _overviewChartData = new();
        public ObservableCollection<ChartModel> _completedPerMonthChartChartData = new();

        /// <summary>
        /// These dictionaries are replaced by new ones on each dashboard rebuild.
        /// </summary>
        public Dictionary<int, string> _nextToAssignTerritories = new();
        public Dictionary<int, string> _recentlyCompletedTerritories = new();
        public Dictionary<int, string> _overdueTerritories = new();

        #endregion

        #region Main Grid

        /// <summary>
        /// Also serves as the re-entry guard of ProcessCreateTerritoryDashboard.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    RaisePropertyChanged("IsLoading");
                }
            }
        }

        public bool IsMapLoading
        {
            get { return _isMapLoading; }
            set
            {
                if (_isMapLoading != value)
                {
                    _isMapLoading = value;
                    RaisePropertyChanged("IsMapLoading");
                }
            }
        }

        public int TerritoriesLeftRightColumnMaxWidth
        {
            get { return _territoriesLeftRightColumnMaxWidth; }
            set
            {
                if (_territoriesLeftRightColumnMaxWidth != value)
                {
                    _territoriesLeftRightColumnMaxWidth = value;
                    RaisePropertyChanged("TerritoriesLeftRightColumnMaxWidth");
                }
            }
        }
        /// <summary>
        /// Every width change re-applies the address button style through SetAddressButtonStyle.
        /// </summary>
        public double TerritoriesCenterColumnWidth
        {
            get { return _territoriesCenterColumnWidth; }
            set
            {
                if (_territoriesCenterColumnWidth != value)
                {
                    _territoriesCenterColumnWidth = value;
                    RaisePropertyChanged("TerritoriesCenterColumnWidth");
                    SetAddressButtonStyle();
                }
            }

        }
        /// <summary>
        /// True when the congregation's country code or Kingdom Hall address is blank; either one
        /// being blank is enough.
        /// </summary>
        public bool ShowConfirmLocation => string.IsNullOrWhiteSpace(JWSchedulerDataObject.Congregation.CountryCode) || string.IsNullOrWhiteSpace(JWSchedulerDataObject.Congregation.KingdomHallAddress);

        #endregion

        #region Left Column Variables

        /// <summary>
        /// Steps run in order: notify, refilter, redraw layers, then clear SelectedTerritory if its
        /// CategoryID differs from the ID of the chosen entry. An index of -1 or one outside the
        /// list skips that last check.
        /// </summary>
        public int SelectedTerritoryCategoryIndex
        {
            get { return _selectedTerritoryCategoryIndex; }
            set
            {
                if (_selectedTerritoryCategoryIndex != value)
                {
                    _selectedTerritoryCategoryIndex = value;
                    RaisePropertyChanged("SelectedTerritoryCategoryIndex");
                    RaisePropertyChanged("SelectedTerritoryCategory");
                    SetTerritoriesListFiltered();
                    RefreshTerritoryCategoryLayers?.Invoke();
                    if (value != -1 && SelectedTerritoryCategory != null && SelectedTerritory != null)
                    {
                        if (SelectedTerritoryCategory.ID != SelectedTerritory.CategoryID)
                        {
                            SelectedTerritory = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null when the index lies outside TerritoryCategoriesListWithAll.
        /// </summary>
        public TerritoryCategory? SelectedTerritoryCategory => JWSchedulerDataObject.TerritoryCategoriesListWithAll.ElementAtOrDefault(SelectedTerritoryCategoryIndex);

        /// <summary>
        /// Also re-raises CanSelectSubFilter and TerritoryFilterDataList, since both depend on the
        /// filter type.
        /// </summary>
        public int SelectedTerritoryFilterIndex
        {
            get { return _selectedTerritoryFilterIndex; }
            set
            {
                if (_selectedTerritoryFilterIndex != value)
                {
                    _selectedTerritoryFilterIndex = value;
                    RaisePropertyChanged("SelectedTerritoryFilterIndex");
                    RaisePropertyChanged("CanSelectSubFilter");
                    RaisePropertyChanged("TerritoryFilterDataList");
                    SetTerritoriesListFiltered();
                    RefreshTerritoryCategoryLayers?.Invoke();
                }
            }
        }

        /// <summary>
        /// Only the Type, Area, AssignedTo and Group filters offer a second-level choice.
        /// </summary>
        public bool CanSelectSubFilter => SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Type || SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Area || SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.AssignedTo || SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Group;

        /// <summary>
        /// Built fresh on every read, always starting with key -1 for All. The other entries depend
        /// on the filter type.
        /// </summary>
        public Dictionary<int, string> TerritoryFilterDataList
        {
            get
            {
                Dictionary<int, string> dataList = new()
                {
                    { -1, JWSchedulerDataObject.ProgramUI.All }
                };
                if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Type)
                {
                    foreach (string type in JWSchedulerDataObject.ProgramUI.TerritoryTypes)
                    {
                        // The key is the name's position in TerritoryTypes, so the third name gets
                        // key 2.
                        dataList.Add(JWSchedulerDataObject.ProgramUI.TerritoryTypes.IndexOf(type), type);
                    }
                }
                else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Area)
                {
                    foreach (TerritoryArea area in JWSchedulerDataObject.TerritoryAreasList)
                    {
                        dataList.Add(area.ID, area.Name);
                    }
                }
                else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.AssignedTo)
                {
                    // Skips person ID 0 and any repeated ID, because Dictionary.Add throws on a
                    // duplicate key.
                    foreach (Person person in JWSchedulerDataObject.PersonListAssignTerritory.Where(x => x.PersonID != 0))
                    {
                        if (!dataList.ContainsKey(person.PersonID))
                        {
                            dataList.Add(person.PersonID, person.FullNameReverseComma);
                        }
                    }
                }
                else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Group)
                {
                    // Only groups with a positive ID are added, each ID once.
                    foreach (FieldServiceGroup fsg in JWSchedulerDataObject.FieldServiceGroupsList.Where(x => x.ID > 0))
                    {
                        if (!dataList.ContainsKey(fsg.ID))
                        {
                            dataList.Add(fsg.ID, fsg.Name);
                        }
                    }
                }
                return dataList;
            }
        }

        /// <summary>
        /// Refilters the list. Map layers are redrawn only when the filter type is Area.
        /// </summary>
        public int SelectedTerritoryDataID
        {
            get { return _selectedTerritoryDataID; }
            set
            {
                if (_selectedTerritoryDataID != value)
                {
                    _selectedTerritoryDataID = value;
                    RaisePropertyChanged("SelectedTerritoryDataID");
                    SetTerritoriesListFiltered();
                    if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Area)
                    {
                        RefreshTerritoryCategoryLayers?.Invoke();
                    }
                }
            }
        }
        /// <summary>
        /// Every change of the text refilters the list at once.
        /// </summary>
        public string TerritoriesSearchText
        {
            get { return _territoriesSearchText; }
            set
            {
                if (_territoriesSearchText != value)
                {
                    _territoriesSearchText = value;
                    RaisePropertyChanged("TerritoriesSearchText");
                    SetTerritoriesListFiltered();
                }
            }
        }
        public ObservableCollection<Territory> TerritoriesListFiltered
        {
            get { return _territoriesListFiltered; }
            set
            {
                if (_territoriesListFiltered != value)
                {
                    _territoriesListFiltered = value;
                    RaisePropertyChanged("TerritoriesListFiltered");
                }
            }
        }

        #endregion

        #region Move Address Variables

        /// <summary>
        /// Drives a separate territory list used when moving an address, independent of the left
        /// column filter.
        /// </summary>
        public int SelectedTerritoryCategoryIndexMoveAddress
        {
            get { return _selectedTerritoryCategoryIndexMoveAddress; }
            set
            {
                if (_selectedTerritoryCategoryIndexMoveAddress != value)
                {
                    _selectedTerritoryCategoryIndexMoveAddress = value;
                    RaisePropertyChanged("SelectedTerritoryCategoryIndexMoveAddress");
                    RaisePropertyChanged("SelectedTerritoryCategoryMoveAddress");
                    SetTerritoriesListMoveAddress();
                }
            }
        }

        public TerritoryCategory? SelectedTerritoryCategoryMoveAddress => JWSchedulerDataObject.TerritoryCategoriesListWithAll.ElementAtOrDefault(SelectedTerritoryCategoryIndexMoveAddress);

        public ObservableCollection<Territory> TerritoriesListMoveAddress
        {
            get { return _territoriesListMoveAddress; }
            set
            {
                if (_territoriesListMoveAddress != value)
                {
                    _territoriesListMoveAddress = value;
                    RaisePropertyChanged("TerritoriesListMoveAddress");
                }
            }
        }

		#endregion

		#region Right / Middle Variables

#       region Territory Boundary

        /// <summary>
        /// Order matters. SetSelectedAssignedTerritoryAssignment and UpdateDisplay run for the new
        /// territory before SelectedTerritoryAddress is cleared. TerritorySelected fires last, and
        /// only for a non-null territory.
        /// </summary>
        public Territory? SelectedTerritory
        {
            get { return _selectedTerritory; }
            set
            {
                if (_selectedTerritory != value)
                {
                    _selectedTerritory = value;
                    RaisePropertyChanged("SelectedTerritory");
                    RaisePropertyChanged("IsTerritorySelected");
                    SetSelectedAssignedTerritoryAssignment();
                    UpdateDisplay();
                    SelectedTerritoryAddress = null;
                    if (value != null)
                    {
                        TerritorySelected?.Invoke();
                    }
                }
            }
        }
        public bool IsTerritorySelected => SelectedTerritory != null;
        /// <summary>
        /// Returns 0 with no selection. The setter writes to the territory only when the value
        /// differs, but it raises the number, warning and display name and refilters on every
        /// assignment, even when nothing is selected.
        /// </summary>
        public int SelectedTerritoryNumber
        {
            get
            {
                if (SelectedTerritory != null)
                {
                    return SelectedTerritory.Number;
                }
                return 0;
            }
            set
            {
                if (SelectedTerritory != null && SelectedTerritory.Number != value)
                {
                    SelectedTerritory.Number = value;
                }
                RaisePropertyChanged("SelectedTerritoryNumber");
                RaisePropertyChanged("WarnNoTerritoryNumber");
                RaisePropertyChanged("SelectedTerritoryDisplayName");
                SetTerritoriesListFiltered();
            }
        }

        /// <summary>
        /// A number of 0 is treated as missing.
        /// </summary>
        public bool WarnNoTerritoryNumber => IsTerritorySelected && SelectedTerritoryNumber == 0;

        public string SelectedTerritoryDisplayName => JWSchedulerDataObject.GetTerritoryCodeAndName(0, SelectedTerritory);

        public int SelectedTerritoryDataSize
        {
            get { return _selectedTerritoryDataSize; }
            set
            {
                if (_selectedTerritoryDataSize != value)
                {
                    _selectedTerritoryDataSize = value;
                    RaisePropertyChanged("SelectedTerritoryDataSize");
                    RaisePropertyChanged("SelectedTerritoryDataSizeText");
                    RaisePropertyChanged("SelectedTerritoryVeryLargeWarning");
                }
            }
        }

        /// <summary>
        /// Byte count with group separators from the current culture; for example, 12345 becomes
        /// "12,345 B" under English formatting.
        /// </summary>
        public string SelectedTerritoryDataSizeText => string.Format("{0:n0}", SelectedTerritoryDataSize) + " B";

        /// <summary>
        /// The warning needs a size strictly greater than MAX_TERRITORY_DATA_SIZE_WARNING.
        /// </summary>
        public bool SelectedTerritoryVeryLargeWarning => SelectedTerritoryDataSize > MAX_TERRITORY_DATA_SIZE_WARNING;

        /// <summary>
        /// Null when nothing is selected or when the CategoryID matches no category.
        /// </summary>
        public TerritoryCategory SelectedTerritoryTerritoryCategory
        {
            get
            {
                if (SelectedTerritory == null)
                {
                    return null;
                }
                else
                {
                    return JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.ID == SelectedTerritory.CategoryID);
                }
            }
            set
            {
                // Null and unchanged values are ignored. CategoryID is written before the left
                // column index moves, so the index setter's category check finds a match and keeps
                // the territory selected. When the left column shows a specific category (ID not
                // -1), it follows the territory to its new category; under All it stays where it
                // is.
                if (SelectedTerritory != null && value != null && SelectedTerritory.CategoryID != value.ID)
                {
                    SelectedTerritory.CategoryID = value.ID;
                    RaisePropertyChanged("SelectedTerritoryTerritoryCategory");
                    RaisePropertyChanged("SelectedTerritoryDisplayName");
                    if (SelectedTerritoryCategory != null && SelectedTerritoryCategory.ID != -1)
                    {
                        SelectedTerritoryCategoryIndex = JWSchedulerDataObject.TerritoryCategoriesListWithAll.FindIndex(x => x.ID == value.ID);
                    }
                    SetTerritoriesListFiltered();
                }
            }
        }

        public TerritoryCategory SelectedEditTerritoryCategory
        {
            get { return _selectedEditTerritoryCategory; }
            set
            {
                if (_selectedEditTerritoryCategory != value)
                {
                    _selectedEditTerritoryCategory = value;
                    RaisePropertyChanged("SelectedEditTerritoryCategory");
                    RaisePropertyChanged("CanEditSelectedEditTerritoryCategory");
                }
            }
        }
        /// <summary>
        /// Editing needs an entry with an ID above 0, a program status other than Demo, and edit
        /// access to territories.
        /// </summary>
        public bool CanEditSelectedEditTerritoryCategory => SelectedEditTerritoryCategory != null && SelectedEditTerritoryCategory.ID > 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Demo && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        /// <summary>
        /// While a shape is being drawn the map is capped at 1200 by 800; otherwise the limit of
        /// 9999 leaves its size effectively unrestricted.
        /// </summary>
        public int MapViewMaxWidth => IsDrawingShape ? 1200 : 9999;

        public int MapViewMaxHeight => IsDrawingShape ? 800 : 9999;

        #endregion

        #region Map Functions

        /// <summary>
        /// Each map-mode setter below, except HasSelectedAddressMarkers, ends with
        /// UpdateMapFunctions so the derived flags refresh. This one also re-raises the map size
        /// limits.
        /// </summary>
        public bool IsDrawingShape
        {
            get { return _isDrawingShape; }
            set
            {
                if (_isDrawingShape != value)
                {
                    _isDrawingShape = value;
                    RaisePropertyChanged("IsDrawingShape");
                    RaisePropertyChanged("MapViewMaxWidth");
                    RaisePropertyChanged("MapViewMaxHeight");
                    UpdateMapFunctions();
                }
            }
        }

        public bool IsEditingShape
        {
            get { return _isEditingShape; }
            set
            {
                if (_isEditingShape != value)
                {
                    _isEditingShape = value;
                    RaisePropertyChanged("IsEditingShape");
                    UpdateMapFunctions();
                }
            }
        }

        public bool IsEditingAddressMarker
        {
            get { return _isEditingAddressMarker; }
            set
            {
                if (_isEditingAddressMarker != value)
                {
                    _isEditingAddressMarker = value;
                    RaisePropertyChanged("IsEditingAddressMarker");
                    UpdateMapFunctions();
                }
            }
        }

        public bool IsSelectingAddressMarkers
        {
            get { return _isSelectingAddressMarkers; }
            set
            {
                if (_isSelectingAddressMarkers != value)
                {
                    _isSelectingAddressMarkers = value;
                    RaisePropertyChanged("IsSelectingAddressMarkers");
                    UpdateMapFunctions();
                }
            }
        }
        public bool HasSelectedAddressMarkers
        {
            get { return _hasSelectedAddressMarkers; }
            set
            {
                if (_hasSelectedAddressMarkers != value)
                {
                    _hasSelectedAddressMarkers = value;
                    RaisePropertyChanged("HasSelectedAddressMarkers");
                }
            }
        }

        public bool IsAddingEditingLabels
        {
            get { return _isAddingEditingLabels; }
            set
            {
                if (_isAddingEditingLabels != value)
                {
                    _isAddingEditingLabels = value;
                    RaisePropertyChanged("IsAddingEditingLabels");
                    UpdateMapFunctions();
                }
            }
        }

        public bool IsMovingLabels
        {
            get { return _isMovingLabels; }
            set
            {
                if (_isMovingLabels != value)
                {
                    _isMovingLabels = value;
                    RaisePropertyChanged("IsMovingLabels");
                    UpdateMapFunctions();
                }
            }
        }

        public bool IsDrawingNewOrEditingShape => IsDrawingShape || IsEditingShape;

        /// <summary>
        /// Any active map mode disables the other map actions through the Can* properties.
        /// </summary>
        public bool IsPerformingMapFunctions => IsDrawingShape || IsEditingShape || IsEditingAddressMarker || IsSelectingAddressMarkers || IsAddingEditingLabels || IsMovingLabels;
        public bool CanFindAddress => !IsPerformingMapFunctions;

        public bool CanNewEditDeleteTerritoryBoundary => SelectedTerritoryCategory != null && SelectedTerritory != null && !IsPerformingMapFunctions;

        public bool CanImportBoundary => !IsPerformingMapFunctions && IsTerritorySelected;

        public bool CanMoveAddress => SelectedTerritory != null && SelectedTerritoryAddress != null && !IsPerformingMapFunctions;

        public bool CanSelectAddressMarkers => SelectedTerritory != null && !IsPerformingMapFunctions;

        public bool CanEditLabels => SelectedTerritory != null && !IsPerformingMapFunctions;

        /// <summary>
        /// Adding addresses also requires the selected territory to have a non-blank MapPolygon.
        /// </summary>
        public bool CanAddAddresses => !IsPerformingMapFunctions && SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapPolygon);

        public bool IsLetterWritingMap => SelectedTerritory != null && SelectedTerritory.Type == TerritoryTypes.LetterWriting;

        public bool IsPhoneWitnessingMap => SelectedTerritory != null && SelectedTerritory.Type == TerritoryTypes.Phone;

        /// <summary>
        /// The derived properties have no change notification of their own. This method raises them
        /// for the mode flags, the selected address and territory type changes.
        /// </summary>
        private void UpdateMapFunctions()
        {
            RaisePropertyChanged("IsDrawingNewOrEditingShape");
            RaisePropertyChanged("IsPerformingMapFunctions");
            RaisePropertyChanged("CanFindAddress");
            RaisePropertyChanged("CanNewEditDeleteTerritoryBoundary");
            RaisePropertyChanged("CanImportBoundary");
            RaisePropertyChanged("CanMoveAddress");
            RaisePropertyChanged("CanSelectAddressMarkers");
            RaisePropertyChanged("CanEditLabels");
            RaisePropertyChanged("CanAddAddresses");
        }

        #endregion

        #region Non-Letter Writing Variables

        /// <summary>
        /// The getter returns the enum value as an index, or 0 when nothing is selected. A change
        /// first asks for confirmation with CustomAreYouSure. Only a true dialog result changes
        /// Type and raises the dependent properties; otherwise the territory is left as it was.
        /// </summary>
        public int SelectedTerritoryTypeIndex
        {
            get
            {
                return SelectedTerritory == null ? 0 : (int)SelectedTerritory.Type;
            }
            set
            {
                if (SelectedTerritory != null && (int)SelectedTerritory.Type != value)
                {
                    CustomAreYouSure customAreYouSure = new()
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this,
                    };
                    if (customAreYouSure.ShowDialog() == true)
                    {
                        SelectedTerritory.Type = (TerritoryTypes)value;
                        RaisePropertyChanged("SelectedTerritoryTypeIndex");
                        RaisePropertyChanged("IsLetterWritingMap");
                        RaisePropertyChanged("IsPhoneWitnessingMap");
                        UpdateMapFunctions();
                    }
                }
            }
        }

        /// <summary>
        /// The getter yields -1 when the territory's AreaID is not in TerritoryAreasList. The
        /// setter ignores indexes outside the list but still raises the change, so a binding reads
        /// the real index back.
        /// </summary>
        public int SelectedTerritoryAreaIndex
        {
            get
            {
                return SelectedTerritory == null ? 0 : JWSchedulerDataObject.TerritoryAreasList.FindIndex(x => x.ID == SelectedTerritory.AreaID);
            }
            set
            {
                if (SelectedTerritory != null)
                {
                    TerritoryArea area = JWSchedulerDataObject.TerritoryAreasList.ElementAtOrDefault(value);
                    if (area != null && SelectedTerritory.AreaID != area.ID)
                    {
                        SelectedTerritory.AreaID = area.ID;
                    }
                    RaisePropertyChanged("SelectedTerritoryAreaIndex");
                }
            }
        }

        public TerritoryArea SelectedEditTerritoryArea
        {
            get { return _selectedEditTerritoryArea; }
            set
            {
                if (_selectedEditTerritoryArea != value)
                {
                    _selectedEditTerritoryArea = value;
                    RaisePropertyChanged("SelectedEditTerritoryArea");
                    RaisePropertyChanged("CanEditSelectedEditTerritoryArea");
                }
            }
        }

        /// <summary>
        /// Same rule as for categories: a positive ID, a program status other than Demo, and edit
        /// access.
        /// </summary>
        public bool CanEditSelectedEditTerritoryArea => SelectedEditTerritoryArea != null && SelectedEditTerritoryArea.ID > 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Demo && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;

#       endregion

        #region TerritoryAddresses

        public System.Windows.Style AddressButtonsStyle
        {
            get { return _addressButtonsStyle; }
            set
            {
                if (_addressButtonsStyle != value)
                {
                    _addressButtonsStyle = value;
                    RaisePropertyChanged("AddressButtonsStyle");
                }
            }
        }

        /// <summary>
        /// Re-raises the apartments list and the Can* flags, because CanMoveAddress depends on the
        /// address. The view is told only for an address that has coordinates while marker
        /// selection is off.
        /// </summary>
        public TerritoryAddress? SelectedTerritoryAddress
        {
            get { return _selectedTerritoryAddress; }
            set
            {
                if (_selectedTerritoryAddress != value)
                {
                    _selectedTerritoryAddress = value;
                    RaisePropertyChanged("SelectedTerritoryAddress");
                    RaisePropertyChanged("SelectedTerritoryAddressApartments");
                    UpdateMapFunctions();
                    if (value != null && value.HasCoordinates && !IsSelectingAddressMarkers)
                    {
                        TerritoryAddressSelected?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selected address to another territory. The new TerritoryID is written to the
        /// address and to all its apartments, both stored and still pending in
        /// TerritoryAddressApartmentsToAdd, so they stay together. Null or unchanged values are
        /// ignored.
        /// </summary>
        public Territory? SelectedTerritoryAddressTerritory
        {
            get
            {
                return SelectedTerritoryAddress == null ? null : JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == SelectedTerritoryAddress.TerritoryID);
            }
            set
            {
                if (value != null && SelectedTerritoryAddress != null && SelectedTerritoryAddress.TerritoryID != value.ID)
                {
                    SelectedTerritoryAddress.TerritoryID = value.ID;

                    foreach (TerritoryAddressApartment apartment in JWSchedulerDataObject.TerritoryAddressApartments.Concat(TerritoryAddressApartmentsToAdd).Where(x => x.TerritoryAddressID == SelectedTerritoryAddress.ID))
                    {
                        apartment.TerritoryID = value.ID;
                    }
                    RaisePropertyChanged("SelectedTerritoryAddressTerritory");
                }
            }
        }

        #endregion

        #endregion
    }
}
