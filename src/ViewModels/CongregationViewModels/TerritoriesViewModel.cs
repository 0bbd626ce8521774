/*
 * Drives the territory screen: it filters and searches the shared territory list and edits one
 * selected territory. It checks territories out to a publisher or field service group and back in,
 * keeps the assignment history in step, and handles map files and their upload or download. All
 * data lives in the JWSchedulerDataObject passed to the constructor; this class holds only
 * selection and form state. Setting SelectedTerritory runs UpdateDisplay, which copies the
 * territory's assignee and dates into the form, sets the lock state, raises change notices for the
 * derived properties and reloads the map image. Most commands end by calling UpdateDisplay, and by
 * raising TerritoriesListFiltered when territories were added or removed.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.CongregationViews;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class TerritoriesViewModel : ObservableObject
    {
        #region - Variables -
        // General
        private int _selectedTerritoryFilterIndex = 0;
        /// <summary>
        /// Key chosen from TerritoryFilterDataList for sub-filters 1 to 4, where -1 lets every
        /// entry through. It starts at 0 and the filter index setter does not reset it. Until an
        /// entry is picked, a sub-filter keeps only territories whose matching ID is 0.
        /// </summary>
        private int _selectedTerritoryDataID = 0;
        /// <summary>
        /// Territory being edited. Its setter runs UpdateDisplay, so change the selection through
        /// the property and not through this field.
        /// </summary>
        private Territory _selectedTerritory = null;

        // Territory Assignment
        private int _selectedAssignToTypeIndex = 0;
        /// <summary>
        /// Assignee picks in the form. While the territory is checked out, changing either one
        /// rewrites its open history record through the Update...TerritoryAssignment methods.
        /// Otherwise they only feed CheckOutTerritoryExecute.
        /// </summary>
        private Person _selectedPublisher = null;
        private FieldServiceGroup _selectedFieldServiceGroup = null;

        // Territory Types/Areas Edit
        private TerritoryType _selectedEditTerritoryType = null;
        /// <summary>
        /// Area open in the areas dialog; the field above does the same for the types dialog. Both
        /// are separate from the selected territory's own AreaID and TypeID.
        /// </summary>
        private TerritoryArea _selectedEditTerritoryArea = null;

        // Territory History
        private TerritoryAssignment _selectedTerritoryAssignment = null;
        /// <summary>
        /// Dates shown in the check-out and check-in pickers. UpdateDisplay sets one of them to the
        /// current time, depending on whether the territory is out, and nulls the other. The check
        /// commands copy them onto the territory and its history records.
        /// </summary>
        private DateTime? _checkOutDate = null;
        private DateTime? _checkInDate = null;

        // Map image
        private string _mapFilename = "";
        /// <summary>
        /// Search text. It is applied only when the filter index is 0, 8, 9 or any value above 9.
        /// The empty default matches every territory, because string.Contains returns true for an
        /// empty string.
        /// </summary>
        private string _searchText = "";
        /// <summary>
        /// Image bound to the map preview. LoadImage replaces it with a new instance on every
        /// refresh, and the new image is left empty when there is nothing to show.
        /// </summary>
        private BitmapImage _selectedTerritoryMap = new BitmapImage();
        /// <summary>
        /// Byte sizes shown in the compress dialog: the size of the picked file, and the size of
        /// the JPEG that UpdateMapCompression produced at the current quality.
        /// </summary>
        private long _mapOriginalSize = 0;
        private long _mapCompressedSize = 0;
        /// <summary>
        /// JPEG quality passed to ImageResizer, 90 at start. Setting it through the property
        /// re-encodes the picked image to refresh the size estimate.
        /// </summary>
        private int _mapCompressionQuality = 90;
        /// <summary>
        /// True while an upload or download is awaited. ProcessUploadMap and ProcessDownloadMap set
        /// it just before the connector call and clear it just after.
        /// </summary>
        private bool _mapUploadingDownloading = false;
        /// <summary>
        /// True when the assignee is locked. UpdateDisplay sets it each time a territory is shown:
        /// locked when the territory is out, unlocked when it is in, and locked when nothing is
        /// selected.
        /// </summary>
        private bool _publisherLocked = false;
        #endregion

        #region - Constructor -
        /// <summary>
        /// Keeps a reference to the shared data object. Every list, lookup, add and remove in this
        /// class goes through that object.
        /// </summary>
        public TerritoriesViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }
        #endregion

        #region - Public Properties -
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        /// <summary>
        /// Chooses how TerritoriesListFiltered selects: 1 by type, 2 by area, 3 by publisher, 4 by
        /// field service group, 5 overdue, and 6 and 7 idle for 6 or 12 months. 8 is campaign plus
        /// search, 9 is non-campaign plus search, and 0 or anything above 9 is search only. The
        /// setter raises the sub-filter list and the result so both re-query.
        /// </summary>
        public int SelectedTerritoryFilterIndex
        {
            get { return _selectedTerritoryFilterIndex; }
            set
            {
                if (_selectedTerritoryFilterIndex != value)
                {
                    _selectedTerritoryFilterIndex = value;
                    RaisePropertyChanged(nameof(SelectedTerritoryFilterIndex));
                    RaisePropertyChanged(nameof(CanSelectSubFilter));
                    RaisePropertyChanged(nameof(TerritoryFilterDataList));
                    RaisePropertyChanged(nameof(TerritoriesListFiltered));
                }
            }
        }
        /// <summary>
        /// Sub-filter choices exist only for indices 1 to 4, which compare a territory ID field
        /// with the key picked from TerritoryFilterDataList.
        /// </summary>
        public bool CanSelectSubFilter
        {
            get { return SelectedTerritoryFilterIndex == 1 || SelectedTerritoryFilterIndex == 2 || SelectedTerritoryFilterIndex == 3 || SelectedTerritoryFilterIndex == 4; }
        }
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                    RaisePropertyChanged(nameof(TerritoriesListFiltered));
                }
            }
        }
        /// <summary>
        /// Built fresh on each read. Key -1 with the localized "all" label is always present, and
        /// the other entries come from the list that matches the filter index. Dictionary.Add
        /// throws on a repeated key, so IDs in each source list must be unique and must not be -1.
        /// Example: with index 2 and areas 3 and 7, the result holds keys -1, 3 and 7.
        /// </summary>
        public Dictionary<int, string> TerritoryFilterDataList
        {
            get
            {
                Dictionary<int, string> filterList = new Dictionary<int, string>();
                filterList.Add(-1, JWSchedulerDataObject.ProgramUI.All);

                if (SelectedTerritoryFilterIndex == 1)
                {
                    foreach (TerritoryType territoryType in JWSchedulerDataObject.TerritoryTypesList)
                    {
                        filterList.Add(territoryType.ID, territoryType.DisplayName);
                    }
                }
                else if (SelectedTerritoryFilterIndex == 2)
                {
                    foreach (TerritoryArea territoryArea in JWSchedulerDataObject.TerritoryAreasList)
                    {
                        filterList.Add(territoryArea.ID, territoryArea.Name);
                    }
                }
                else if (SelectedTerritoryFilterIndex == 3)
                {
                    // People and groups with an ID of 0 or less are left out of the choices.
                    foreach (Person person in JWSchedulerDataObject.PersonListAssignTerritory.Where(x => x.PersonID > 0))
                    {
                        filterList.Add(person.PersonID, person.FullNameReverseComma);
                    }
                }
                else if (SelectedTerritoryFilterIndex == 4)
                {
                    foreach (FieldServiceGroup fieldServiceGroup in JWSchedulerDataObject.FieldServiceGroups.Where(x => x.ID > 0))
                    {
                        filterList.Add(fieldServiceGroup.ID, fieldServiceGroup.Name);
                    }
                }
                return filterList;
            }
        }
        public int SelectedTerritoryDataID
        {
            get { return _selectedTerritoryDataID; }
            set
            {
                if (_selectedTerritoryDataID != value)
                {
                    _selectedTerritoryDataID = value;
                    RaisePropertyChanged(nameof(SelectedTerritoryDataID));
                    RaisePropertyChanged(nameof(TerritoriesListFiltered));
                }
            }
        }
        /// <summary>
        /// Re-runs the whole query against the full territory list on each read; nothing is cached,
        /// so every change notice for this property rebuilds the collection.
        /// </summary>
        public ObservableCollection<Territory> TerritoriesListFiltered
        {
            get
            {
                if (SelectedTerritoryFilterIndex == 1)
                {
                    // Sub-filters 1 to 4 compare one ID with SelectedTerritoryDataID, and -1 lets
                    // every territory through. Search text is not applied in these branches.
                    return JWSchedulerDataObject.TerritoriesList.Where(x => x.TypeID == SelectedTerritoryDataID || SelectedTerritoryDataID == -1).ToObservableCollection();
                }
                else if (SelectedTerritoryFilterIndex == 2)
                {
                    return JWSchedulerDataObject.TerritoriesList.Where(x => x.AreaID == SelectedTerritoryDataID || SelectedTerritoryDataID == -1).ToObservableCollection();
                }
                else if (SelectedTerritoryFilterIndex == 3)
                {
                    return JWSchedulerDataObject.TerritoriesList.Where(x => x.PublisherID == SelectedTerritoryDataID || SelectedTerritoryDataID == -1).ToObservableCollection();
                }
                else if (SelectedTerritoryFilterIndex == 4)
                {
                    return JWSchedulerDataObject.TerritoriesList.Where(x => x.FieldServiceGroupID == SelectedTerritoryDataID || SelectedTerritoryDataID == -1).ToObservableCollection();
                }
                else if (SelectedTerritoryFilterIndex == 5)
                {
                    // Overdue means checked out and the congregation's overdue period, in months,
                    // has passed. Example: with a period of 4, a territory checked out on day D is
                    // listed once the current time passes D plus 4 months.
                    return JWSchedulerDataObject.TerritoriesList.Where(x => x.DateAssigned.HasValue && DateTime.Now > x.DateAssigned.Value.AddMonths(JWSchedulerDataObject.Congregation.TerritoriesOverduePeriod)).ToObservableCollection();
                }
                else if (SelectedTerritoryFilterIndex == 6)
                {
                    // Idle means not checked out, and either never completed or completed more
                    // than 6 months ago. The next branch is the same with a 12-month gap.
                    return JWSchedulerDataObject.TerritoriesList.Where(x => !x.DateAssigned.HasValue && (!x.DateCompleted.HasValue || x.DateCompleted.Value.AddMonths(6) < DateTime.Now)).ToObservableCollection();
                }
                else if (SelectedTerritoryFilterIndex == 7)
                {
                    return JWSchedulerDataObject.TerritoriesList.Where(x => !x.DateAssigned.HasValue && (!x.DateCompleted.HasValue || x.DateCompleted.Value.AddMonths(12) < DateTime.Now)).ToObservableCollection();
                }
                else if (SelectedTerritoryFilterIndex == 8)
                {
                    // A territory counts as campaign if its own flag is set or if any history
                    // record for it carries the flag. The search then applies as in the default
                    // branch.
                    return JWSchedulerDataObject.TerritoriesList.Where(x => (x.Campaign || JWSchedulerDataObject.TerritoryAssignments.Any(y => y.TerritoryID == x.ID && y.Campaign))
                        && (x.Number.ToString().Contains(SearchText.ToUpper()) || JWSchedulerDataObject.GetTerritoryAreaName(x.AreaID).ToUpper().Contains(SearchText.ToUpper()) || JWSchedulerDataObject.GetPersonName(x.PublisherID, NameFormats.DisplayName, "", false).ToUpper().Contains(SearchText.ToUpper()))).ToObservableCollection();
                }
                else if (SelectedTerritoryFilterIndex == 9)
                {
                    // Complement of index 8: neither the territory nor any of its history records
                    // is marked campaign, and the same search applies.
                    return JWSchedulerDataObject.TerritoriesList.Where(x => !x.Campaign && !JWSchedulerDataObject.TerritoryAssignments.Any(y => y.TerritoryID == x.ID && y.Campaign)
                        && (x.Number.ToString().Contains(SearchText.ToUpper()) || JWSchedulerDataObject.GetTerritoryAreaName(x.AreaID).ToUpper().Contains(SearchText.ToUpper()) || JWSchedulerDataObject.GetPersonName(x.PublisherID, NameFormats.DisplayName, "", false).ToUpper().Contains(SearchText.ToUpper()))).ToObservableCollection();
                }

                // Default search: the number's text, the upper-cased area name or the upper-cased
                // publisher display name must contain the upper-cased search text. Example: "oak"
                // becomes "OAK" and matches an area named Oakwood. "12" matches any territory
                // whose number text contains 12.
                return JWSchedulerDataObject.TerritoriesList.Where(x => x.Number.ToString().Contains(SearchText.ToUpper()) || JWSchedulerDataObject.GetTerritoryAreaName(x.AreaID).ToUpper().Contains(SearchText.ToUpper()) || JWSchedulerDataObject.GetPersonName(x.PublisherID, NameFormats.DisplayName, "", false).ToUpper().Contains(SearchText.ToUpper())).ToObservableCollection();
            }
        }
        /// <summary>
        /// Changing the selection triggers UpdateDisplay. Assigning the same instance does nothing,
        /// so code that changes the territory in place must call UpdateDisplay itself, as the
        /// commands here do.
        /// </summary>
        public Territory SelectedTerritory
        {
            get { return _selectedTerritory; }
            set
            {
                if (_selectedTerritory != value)
                {
                    _selectedTerritory = value;
                    RaisePropertyChanged(nameof(SelectedTerritory));
                    UpdateDisplay();
                }
            }
        }
        /// <summary>
        /// 0 assigns to a publisher and 1 to a field service group. Changing the index runs
        /// UpdateSelectedAssignToType, which clears the other kind of assignee on the territory
        /// itself.
        /// </summary>
        public int SelectedAssignToTypeIndex
        {
            get { return _selectedAssignToTypeIndex; }
            set
            {
                if (_selectedAssignToTypeIndex != value)
                {
                    _selectedAssignToTypeIndex = value;
                    RaisePropertyChanged(nameof(SelectedAssignToTypeIndex));
                    RaisePropertyChanged(nameof(IsAssignToPublisherSelected));
                    UpdateSelectedAssignToType();
                }
            }
        }
        public bool IsAssignToPublisherSelected
        {
            get { return SelectedAssignToTypeIndex == 0; }
        }
        /// <summary>
        /// When the territory is out, changing this can rewrite history through
        /// UpdateAnyPublisherTerritoryAssignment. That method calls UpdateDisplay, which sets this
        /// property again. The recursion stops because the territory's PublisherID by then equals
        /// the selected ID.
        /// </summary>
        public Person SelectedPublisher
        {
            get { return _selectedPublisher; }
            set
            {
                if (_selectedPublisher != value)
                {
                    _selectedPublisher = value;
                    RaisePropertyChanged(nameof(SelectedPublisher));
                    UpdateAnyPublisherTerritoryAssignment();
                }
            }
        }
        public FieldServiceGroup SelectedFieldServiceGroup
        {
            get { return _selectedFieldServiceGroup; }
            set
            {
                if (_selectedFieldServiceGroup != value)
                {
                    _selectedFieldServiceGroup = value;
                    RaisePropertyChanged(nameof(SelectedFieldServiceGroup));
                    UpdateAnyFieldServiceGroupTerritoryAssignment();
                }
            }
        }
        /// <summary>
        /// True only for a selected territory whose Link text is longer than 74 characters.
        /// </summary>
        public bool SelectedTerritoryURLTooLongForQRCode
        {
            get { return SelectedTerritory != null && SelectedTerritory.Link.Length > 74; }
        }
        /// <summary>
        /// Looks the type up by the territory's TypeID on each read, so it is null when nothing is
        /// selected or no type has that ID. The setter writes the ID straight into the territory
        /// and ignores null or an unchanged ID.
        /// </summary>
        public TerritoryType SelectedTerritoryType
        {
            get
            {
                if (SelectedTerritory == null) return null;
                return JWSchedulerDataObject.TerritoryTypes.FirstOrDefault(x => x.ID == SelectedTerritory.TypeID);
            }
            set
            {
                if (SelectedTerritory != null && value != null && SelectedTerritory.TypeID != value.ID)
                {
                    SelectedTerritory.TypeID = value.ID;
                    RaisePropertyChanged(nameof(SelectedTerritoryType));
                }
            }
        }
        public TerritoryType SelectedEditTerritoryType
        {
            get { return _selectedEditTerritoryType; }
            set
            {
                if (_selectedEditTerritoryType != value)
                {
                    _selectedEditTerritoryType = value;
                    RaisePropertyChanged(nameof(SelectedEditTerritoryType));
                    RaisePropertyChanged(nameof(CanEditSelectedEditTerritoryType));
                }
            }
        }
        /// <summary>
        /// Editing the type open in the dialog needs an entry with a positive ID, a non-trial
        /// program and edit rights on territories. The matching area property below uses the same
        /// rules.
        /// </summary>
        public bool CanEditSelectedEditTerritoryType
        {
            get { return SelectedEditTerritoryType != null && SelectedEditTerritoryType.ID > 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit; }
        }
        /// <summary>
        /// Same lookup and write-through as SelectedTerritoryType, using AreaID and the area list.
        /// </summary>
        public TerritoryArea SelectedTerritoryArea
        {
            get
            {
                if (SelectedTerritory == null) return null;
                return JWSchedulerDataObject.TerritoryAreas.FirstOrDefault(x => x.ID == SelectedTerritory.AreaID);
            }
            set
            {
                if (SelectedTerritory != null && value != null && SelectedTerritory.AreaID != value.ID)
                {
                    SelectedTerritory.AreaID = value.ID;
                    RaisePropertyChanged(nameof(SelectedTerritoryArea));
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
                    RaisePropertyChanged(nameof(SelectedEditTerritoryArea));
                    RaisePropertyChanged(nameof(CanEditSelectedEditTerritoryArea));
                }
            }
        }
        public bool CanEditSelectedEditTerritoryArea
        {
            get { return SelectedEditTerritoryArea != null && SelectedEditTerritoryArea.ID > 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit; }
        }
        public TerritoryAssignment SelectedTerritoryAssignment
        {
            get { return _selectedTerritoryAssignment; }
            set
            {
                if (_selectedTerritoryAssignment != value)
                {
                    _selectedTerritoryAssignment = value;
                    RaisePropertyChanged(nameof(SelectedTerritoryAssignment));
                }
            }
        }
        public DateTime? CheckOutDate
        {
            get { return _checkOutDate; }
            set
            {
                if (_checkOutDate != value)
                {
                    _checkOutDate = value;
                    RaisePropertyChanged(nameof(CheckOutDate));
                }
            }
        }
        /// <summary>
        /// Check-out and check-in are told apart only by DateAssigned: a set date means the
        /// territory is out.
        /// </summary>
        public bool CanCheckOut
        {
            get { return SelectedTerritory != null && SelectedTerritory.DateAssigned == null; }
        }
        public bool CanCheckIn
        {
            get { return SelectedTerritory != null && SelectedTerritory.DateAssigned != null; }
        }
        public DateTime? CheckInDate
        {
            get { return _checkInDate; }
            set
            {
                if (_checkInDate != value)
                {
                    _checkInDate = value;
                    RaisePropertyChanged(nameof(CheckInDate));
                }
            }
        }
        public BitmapImage SelectedTerritoryMap
        {
            get { return _selectedTerritoryMap; }
            set
            {
                if (_selectedTerritoryMap != value)
                {
                    _selectedTerritoryMap = value;
                    RaisePropertyChanged(nameof(SelectedTerritoryMap));
                }
            }
        }
        public long MapOriginalSize
        {
            get { return _mapOriginalSize; }
            set
            {
                if (_mapOriginalSize != value)
                {
                    _mapOriginalSize = value;
                    RaisePropertyChanged(nameof(MapOriginalSize));
                    RaisePropertyChanged(nameof(MapOriginalSizeText));
                }
            }
        }
        /// <summary>
        /// Whole kilobytes by integer division, which rounds down. Example: 150000 bytes gives
        /// 146KB; the compressed text below works the same way.
        /// </summary>
        public string MapOriginalSizeText
        {
            get { return (MapOriginalSize / 1024).ToString() + "KB"; }
        }
        public long MapCompressedSize
        {
            get { return _mapCompressedSize; }
            set
            {
                if (_mapCompressedSize != value)
                {
                    _mapCompressedSize = value;
                    RaisePropertyChanged(nameof(MapCompressedSize));
                    RaisePropertyChanged(nameof(MapCompressedSizeText));
                    RaisePropertyChanged(nameof(MapCompressedSizeTextColor));
                    RaisePropertyChanged(nameof(CanSaveAndCompress));
                }
            }
        }
        public string MapCompressedSizeText
        {
            get { return (MapCompressedSize / 1024).ToString() + "KB"; }
        }
        /// <summary>
        /// Red once the compressed estimate exceeds MAX_MAP_IMAGE_SIZE. That is the same bound
        /// CanSaveAndCompress uses, so the colour and the save button change together.
        /// </summary>
        public Brush MapCompressedSizeTextColor
        {
            get
            {
                return MapCompressedSize <= ProgramConstants.MAX_MAP_IMAGE_SIZE ? Brushes.Black : Brushes.Red;
            }
        }
        /// <summary>
        /// Each change re-encodes the whole picked image in UpdateMapCompression, so a slider bound
        /// here runs one encode for each distinct value it passes.
        /// </summary>
        public int MapCompressionQuality
        {
            get { return _mapCompressionQuality; }
            set
            {
                if (_mapCompressionQuality != value)
                {
                    _mapCompressionQuality = value;
                    RaisePropertyChanged(nameof(MapCompressionQuality));
                    RaisePropertyChanged(nameof(MapCompressionQualityText));
                    UpdateMapCompression();
                }
            }
        }
        public string MapCompressionQualityText
        {
            get { return MapCompressionQuality.ToString() + "%"; }
        }
        public bool MapUploadingDownloading
        {
            get { return _mapUploadingDownloading; }
            set
            {
                if (_mapUploadingDownloading != value)
                {
                    _mapUploadingDownloading = value;
                    RaisePropertyChanged(nameof(MapUploadingDownloading));
                }
            }
        }
        /// <summary>
        /// Uploaded means the territory has both a file name and a download URL. RemoveMapExecute
        /// clears both.
        /// </summary>
        public bool SelectedMapUploaded
        {
            get
            {
                return SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && !string.IsNullOrWhiteSpace(SelectedTerritory.MapDownloadURL);
            }
        }
        public bool SelectedTerritoryHasMap
        {
            get { return SelectedTerritory != null && (!string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName)); }
        }
        /// <summary>
        /// The extension is compared in upper case, so ".pdf" and ".PDF" both count. LoadImage
        /// leaves the preview empty for PDFs.
        /// </summary>
        public bool IsSelectedTerritoryMapPDF
        {
            get { return SelectedTerritoryHasMap && Path.GetExtension(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName).ToUpper() == ".PDF"; }
        }
        /// <summary>
        /// Missing means a file name is recorded but no file of that name exists in the maps
        /// folder. The CanDownload variant below also needs a download URL.
        /// </summary>
        public bool SelectedTerritoryMapMissing
        {
            get { return SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && !System.IO.File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName); }
        }
        public bool SelectedTerritoryMapMissingCanDownload
        {
            get { return SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && !string.IsNullOrWhiteSpace(SelectedTerritory.MapDownloadURL) && !System.IO.File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName); }
        }
        /// <summary>
        /// History of the selected territory ordered by DateAssigned, and then by DateCompleted for
        /// equal assignment dates. LINQ's default comparer sorts null dates before any value.
        /// </summary>
        public List<TerritoryAssignment> TerritoryHistory
        {
            get
            {
                if (SelectedTerritory == null) return new List<TerritoryAssignment>();
                return JWSchedulerDataObject.TerritoryAssignments.Where(x => x.TerritoryID == SelectedTerritory.ID).OrderBy(x => x.DateAssigned).ThenBy(x => x.DateCompleted).ToList();
            }
        }
        public bool IsTerritorySelected
        {
            get { return SelectedTerritory != null; }
        }
        /// <summary>
        /// Enables saving in the compress dialog. MapCompressedSize raises it, since the estimate
        /// is the only input.
        /// </summary>
        public bool CanSaveAndCompress
        {
            get
            {
                return MapCompressedSize <= ProgramConstants.MAX_MAP_IMAGE_SIZE;
            }
        }
        public bool PublisherLocked
        {
            get { return _publisherLocked; }
            set
            {
                if (_publisherLocked != value)
                {
                    _publisherLocked = value;
                    RaisePropertyChanged(nameof(PublisherLocked));
                    RaisePropertyChanged(nameof(PublisherUnLocked));
                    RaisePropertyChanged(nameof(ShowPublisherUnlock));
                    RaisePropertyChanged(nameof(ShowPublisherLock));
                }
            }
        }
        public bool PublisherUnLocked
        {
            get { return !PublisherLocked; }
        }
        /// <summary>
        /// The lock and unlock buttons show only while the territory is out, and only one of them
        /// at a time, depending on PublisherLocked.
        /// </summary>
        public bool ShowPublisherUnlock
        {
            get { return SelectedTerritory == null ? false : SelectedTerritory.DateAssigned == null ? false : PublisherLocked; }
        }
        public bool ShowPublisherLock
        {
            get { return SelectedTerritory == null ? false : SelectedTerritory.DateAssigned == null ? false : !PublisherLocked; }
        }
        #endregion

        #region - Private Methods -
        /// <summary>
        /// Builds a new preview image from the maps folder. An empty name, a missing file or a PDF
        /// leaves a blank image, and a file that fails to load also ends with a blank image instead
        /// of an exception.
        /// </summary>
        private void LoadImage()
        {
            SelectedTerritoryMap = new BitmapImage();

            if (SelectedTerritory != null && !string.IsNullOrEmpty(SelectedTerritory.MapFileName) && File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName) && Path.GetExtension(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName).ToUpper() != ".PDF")
            {
                try
                {
                    SelectedTerritoryMap.BeginInit();
                    // OnLoad reads the whole file during EndInit and then releases it, so the file
                    // shown can still be deleted by RemoveMapExecute or overwritten by
                    // AddMapExecute.
                    SelectedTerritoryMap.CacheOption = BitmapCacheOption.OnLoad;
                    // IgnoreImageCache makes WPF read the file again instead of reusing a cached
                    // image for the same URI, so a replaced file shows its new content.
                    SelectedTerritoryMap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    // The Uri needs a path it can parse as absolute; one it cannot parse throws
                    // and lands in the catch below.
                    SelectedTerritoryMap.UriSource = new Uri(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName);
                    SelectedTerritoryMap.EndInit();
                }
                catch (Exception)
                {
                    SelectedTerritoryMap = new BitmapImage();
                }
            }
            // Raised again after initialization, because the setter fired while the new image was
            // still empty.
            RaisePropertyChanged(nameof(SelectedTerritoryMap));
        }
        /// <summary>
        /// Syncs all form state from SelectedTerritory and raises change notices for every property
        /// computed from it. Callers run this after changing a territory in place, since those
        /// changes do not pass through any setter here.
        /// </summary>
        private void UpdateDisplay()
        {
            if (SelectedTerritory != null)
            {
                if (SelectedTerritory.PublisherID > 0)
                {
                    // The index is set before the assignee. Setting it to 0 runs
                    // UpdateSelectedAssignToType, which clears the group side. The publisher
                    // looked up next has the territory's own ID, so
                    // UpdateAnyPublisherTerritoryAssignment sees no change and leaves history
                    // alone.
                    SelectedAssignToTypeIndex = 0;
                    SelectedPublisher = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == SelectedTerritory.PublisherID);
                    SelectedFieldServiceGroup = null;
                }
                else if (SelectedTerritory.FieldServiceGroupID > 0)
                {
                    // Mirror of the publisher branch for groups. A territory with neither a
                    // positive PublisherID nor a positive group ID keeps whatever index and
                    // selections were shown before.
                    SelectedAssignToTypeIndex = 1;
                    SelectedFieldServiceGroup = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.ID == SelectedTerritory.FieldServiceGroupID);
                    SelectedPublisher = null;
                }

                // A territory that is out gets the current time as its proposed check-in date, and
                // one that is in gets it as its proposed check-out date.
                if (SelectedTerritory.DateAssigned != null)
                {
                    CheckInDate = DateTime.Now;
                    CheckOutDate = null;
                }
                else
                {
                    CheckOutDate = DateTime.Now;
                    CheckInDate = null;
                }

                // Out territories start locked and in territories start unlocked; the lock state
                // is reset every time a territory is shown.
                PublisherLocked = SelectedTerritory.DateAssigned == null ? false : true;
            }
            else
            {
                SelectedPublisher = null;
                SelectedFieldServiceGroup = null;
                CheckInDate = null;
                CheckOutDate = null;
                // With nothing selected, all form values are cleared and the lock stays on.
                PublisherLocked = true;
            }

            RaisePropertyChanged(nameof(SelectedTerritoryType));
            RaisePropertyChanged(nameof(SelectedTerritoryArea));
            RaisePropertyChanged(nameof(CanCheckOut));
            RaisePropertyChanged(nameof(CanCheckIn));
            RaisePropertyChanged(nameof(IsTerritorySelected));
            RaisePropertyChanged(nameof(TerritoryHistory));
            RaisePropertyChanged(nameof(SelectedMapUploaded));
            RaisePropertyChanged(nameof(SelectedTerritoryHasMap));
            RaisePropertyChanged(nameof(IsSelectedTerritoryMapPDF));
            RaisePropertyChanged(nameof(SelectedTerritoryMapMissing));
            RaisePropertyChanged(nameof(SelectedTerritoryMapMissingCanDownload));
            RaisePropertyChanged(nameof(SelectedTerritoryURLTooLongForQRCode));

            LoadImage();
        }
        /// <summary>
        /// Keeps the territory assigned to at most one kind of assignee. Switching to groups zeroes
        /// PublisherID, switching to publishers zeroes FieldServiceGroupID, and the matching
        /// selection is cleared. This writes the territory directly, even while it is out, and does
        /// not touch history records.
        /// </summary>
        private void UpdateSelectedAssignToType()
        {
            if (SelectedTerritory != null)
            {
                if (SelectedAssignToTypeIndex == 1) // Field Service Group
                {
                    SelectedTerritory.PublisherID = 0;
                    SelectedPublisher = null;
                }
                if (SelectedAssignToTypeIndex == 0) // Assigned To Person
                {
                    SelectedTerritory.FieldServiceGroupID = 0;
                    SelectedFieldServiceGroup = null;
                }
            }
        }
        /// <summary>
        /// When a checked-out territory is given a different real publisher, this replaces its
        /// history record so the new publisher holds the same check-out date. Nothing happens when
        /// the territory is in, when the chosen ID is 0 or less, or when the ID already matches.
        /// </summary>
        private void UpdateAnyPublisherTerritoryAssignment()
        {
            if (SelectedTerritory != null)
            {
                if (SelectedTerritory.DateAssigned != null && SelectedPublisher != null && SelectedPublisher.PersonID > 0 && SelectedTerritory.PublisherID != SelectedPublisher.PersonID)
                {
                    // Finds the old record by territory, by calendar day of DateAssigned and by
                    // the previous publisher; .Date ignores the time of day. Example: a territory
                    // out since morning of day D with publisher 5 switched to 8 loses the day-D
                    // record for 5 and gains one for 8 dated the same.
                    TerritoryAssignment existingTerritoryAssignment = JWSchedulerDataObject.TerritoryAssignments.Where(x => x.TerritoryID == SelectedTerritory.ID)
                        .Where(x => x.DateAssigned.HasValue)
                        .Where(x => x.DateAssigned != null && x.DateAssigned.Value.Date == SelectedTerritory.DateAssigned.Value.Date)
                        .Where(x => x.PublisherID == SelectedTerritory.PublisherID)
                        .FirstOrDefault();

                    if (existingTerritoryAssignment != null)
                    {
                        // When no old record matches, a new one is still added, so history gains a
                        // record instead of replacing one.
                        JWSchedulerDataObject.RemoveTerritoryAssignment(existingTerritoryAssignment.ID); // Remove existing territory assignment
                    }

                    // The ID is written before UpdateDisplay, so the lookup there selects the new
                    // publisher and the ID check above stops any further rewrite.
                    SelectedTerritory.PublisherID = SelectedPublisher.PersonID;
                    JWSchedulerDataObject.AddUpdateTerritoryAssignment(new TerritoryAssignment { ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(), TerritoryID = SelectedTerritory.ID, PublisherID = SelectedPublisher.PersonID, DateAssigned = SelectedTerritory.DateAssigned, Campaign = SelectedTerritory.Campaign }); // Add new territory assignment

                    UpdateDisplay();
                }
            }
        }
        /// <summary>
        /// Same replacement as for publishers, keyed on FieldServiceGroupID. PublisherID is not
        /// cleared here; UpdateSelectedAssignToType handles that when the index changes.
        /// </summary>
        private void UpdateAnyFieldServiceGroupTerritoryAssignment()
        {
            if (SelectedTerritory != null)
            {
                if (SelectedTerritory.DateAssigned != null && SelectedFieldServiceGroup != null && SelectedFieldServiceGroup.ID > 0 && SelectedTerritory.FieldServiceGroupID != SelectedFieldServiceGroup.ID)
                {
                    TerritoryAssignment existingTerritoryAssignment = JWSchedulerDataObject.TerritoryAssignments.Where(x => x.TerritoryID == SelectedTerritory.ID)
                        .Where(x => x.DateAssigned.HasValue)
                        .Where(x => x.DateAssigned != null && x.DateAssigned.Value.Date == SelectedTerritory.DateAssigned.Value.Date)
                        .Where(x => x.FieldServiceGroupID == SelectedTerritory.FieldServiceGroupID)
                        .FirstOrDefault();

                    if (existingTerritoryAssignment != null)
                    {
                        JWSchedulerDataObject.RemoveTerritoryAssignment(existingTerritoryAssignment.ID); // Remove existing territory assignment
                    }

                    SelectedTerritory.FieldServiceGroupID = SelectedFieldServiceGroup.ID;
                    JWSchedulerDataObject.AddUpdateTerritoryAssignment(new TerritoryAssignment { ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(), TerritoryID = SelectedTerritory.ID, FieldServiceGroupID = SelectedFieldServiceGroup.ID, DateAssigned = SelectedTerritory.DateAssigned, Campaign = SelectedTerritory.Campaign }); // Add new territory assignment

                    UpdateDisplay();
                }
            }
        }
        /// <summary>
        /// Encodes the image at _mapFilename, the file AddMapExecute picked, to JPEG in memory only
        /// to measure its size. The result goes to MapCompressedSize, which updates the size text,
        /// its colour and CanSaveAndCompress; nothing is written to disk.
        /// </summary>
        private void UpdateMapCompression()
        {
            MemoryStream stream = new MemoryStream();
            try
            {
                ImageResizer.ImageBuilder.Current.Build(_mapFilename, stream, new ImageResizer.ResizeSettings() { Quality = MapCompressionQuality, Format = "jpg" });
                MapCompressedSize = stream.Length;
                stream.Dispose();
            }
            catch (Exception ex)
            {
                // On failure a dialog is shown and MapCompressedSize keeps its previous value.
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    new CustomErrorMediumView("Cannot process image file. Please use try another image. ", ex.Message)
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
            }

        }
        /// <summary>
        /// Uploads the given territory's map through the sharing connector. The busy flag covers
        /// only the await. UpdateDisplay then refreshes flags such as SelectedMapUploaded from
        /// SelectedTerritory, and any failure is reported afterwards with the connector's error
        /// text.
        /// </summary>
        async private Task ProcessUploadMap(Territory territory)
        {
            MapUploadingDownloading = true;
            (bool success, string error) = await JWSchedulerDataObject.SharingConnector.UploadMap(territory);
            MapUploadingDownloading = false;

            UpdateDisplay();

            if (!success)
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    new CustomErrorMediumView("Map Upload Failed. Please check your internet connecting or try again later.", error)
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
            }
        }
        /// <summary>
        /// Download counterpart with the same flag, refresh and error handling. The refresh reloads
        /// the preview once the file exists locally.
        /// </summary>
        async private Task ProcessDownloadMap(Territory territory)
        {
            MapUploadingDownloading = true;
            (bool success, string error) = await JWSchedulerDataObject.SharingConnector.DownloadMap(territory);
            MapUploadingDownloading = false;

            UpdateDisplay();

            if (!success)
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.MapDownloadFailedMessage, error)
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
            }
        }
        #endregion

        #region - Commands -
        /// <summary>
        /// Each command property returns a new RelayCommand on every read; their enabled state is
        /// computed from this view model's fields. The types dialog opens modally with this view
        /// model as its DataContext.
        /// </summary>
        public ICommand OpenTerritoryTypes
        {
            get { return new RelayCommand(OpenTerritoryTypesExecute); }
        }
        private void OpenTerritoryTypesExecute()
        {
            new TerritoriesTypesView()
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand ClearTerritoryType
        {
            get { return new RelayCommand(ClearTerritoryTypesExecute, CanClearTerritoryTypesExecute); }
        }
        /// <summary>
        /// Needs a selected territory, a non-trial program and edit rights on territories. Most
        /// edit commands below repeat the last two checks.
        /// </summary>
        private bool CanClearTerritoryTypesExecute()
        {
            return SelectedTerritory != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        private void ClearTerritoryTypesExecute()
        {
            if ((bool)new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                // UpdateDisplay then re-raises SelectedTerritoryType so the picker shows the
                // cleared value.
                SelectedTerritory.TypeID = 0;
                UpdateDisplay();
            }
        }

        public ICommand NewTerritoryType
        {
            get { return new RelayCommand(NewTerritoryTypeExecute, CanNewTerritoryTypeExecute); }
        }
        private bool CanNewTerritoryTypeExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Adds the new type at once, with a placeholder name in angle brackets built from the
        /// localized word for name, and selects it in the types dialog for editing.
        /// </summary>
        private void NewTerritoryTypeExecute()
        {
            SelectedEditTerritoryType = new TerritoryType { ID = JWSchedulerDataObject.TerritoryTypesNextID(), Name = "<" + JWSchedulerDataObject.ProgramUI.Name + ">" };
            JWSchedulerDataObject.AddUpdateTerritoryType(SelectedEditTerritoryType);
        }

        public ICommand DeleteTerritoryType
        {
            get { return new RelayCommand(DeleteTerritoryTypeExecute, CanDeleteTerritoryTypeExecute); }
        }
        private bool CanDeleteTerritoryTypeExecute()
        {
            return SelectedEditTerritoryType != null && SelectedEditTerritoryType.ID > 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        private void DeleteTerritoryTypeExecute()
        {
            if ((bool)new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                // Every territory using the type is reset to TypeID 0 before the type is removed,
                // so no territory is left pointing at a removed ID.
                foreach (Territory territory in JWSchedulerDataObject.Territories.Where(x => x.TypeID == SelectedEditTerritoryType.ID).ToList())
                {
                    territory.TypeID = 0;
                }
                // SelectedEditTerritoryType still refers to the removed object after this.
                JWSchedulerDataObject.RemoveTerritoryType(SelectedEditTerritoryType.ID);
            }
        }

        public ICommand OpenTerritoryAreas
        {
            get { return new RelayCommand(OpenTerritoryAreasExecute); }
        }
        private void OpenTerritoryAreasExecute()
        {
            new TerritoriesAreasView()
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand ClearTerritoryArea
        {
            get { return new RelayCommand(ClearTerritoryAreasExecute, CanClearTerritoryAreasExecute); }
        }
        private bool CanClearTerritoryAreasExecute()
        {
            return SelectedTerritory != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Same as clearing a type: AreaID 0 is written and UpdateDisplay re-raises
        /// SelectedTerritoryArea.
        /// </summary>
        private void ClearTerritoryAreasExecute()
        {
            if ((bool)new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                SelectedTerritory.AreaID = 0;
                UpdateDisplay();
            }
        }

        public ICommand NewTerritoryArea
        {
            get { return new RelayCommand(NewTerritoryAreaExecute, CanNewTerritoryAreaExecute); }
        }
        private bool CanNewTerritoryAreaExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// New area added at once with the same placeholder name and selected for editing.
        /// </summary>
        private void NewTerritoryAreaExecute()
        {
            SelectedEditTerritoryArea = new TerritoryArea { ID = JWSchedulerDataObject.TerritoryAreasNextID(), Name = "<" + JWSchedulerDataObject.ProgramUI.Name + ">" };
            JWSchedulerDataObject.AddUpdateTerritoryArea(SelectedEditTerritoryArea);
        }

        public ICommand DeleteTerritoryArea
        {
            get { return new RelayCommand(DeleteTerritoryAreaExecute, CanDeleteTerritoryAreaExecute); }
        }
        private bool CanDeleteTerritoryAreaExecute()
        {
            return SelectedEditTerritoryArea != null && SelectedEditTerritoryArea.ID > 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        private void DeleteTerritoryAreaExecute()
        {
            if ((bool)new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                // Territories in the area are reset to AreaID 0 before the area is removed.
                foreach (Territory territory in JWSchedulerDataObject.Territories.Where(x => x.AreaID == SelectedEditTerritoryArea.ID).ToList())
                {
                    territory.AreaID = 0;
                }
                JWSchedulerDataObject.RemoveTerritoryArea(SelectedEditTerritoryArea.ID);
            }
        }

        public ICommand NewTerritory
        {
            get { return new RelayCommand(NewTerritoryExecute, CanNewTerritoryExecute); }
        }
        private bool CanNewTerritoryExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Programs other than CongregationPremium stop at 100 territories, and every program stops
        /// at 1000; both limits show the same message. Example: a non-premium program with 100
        /// existing is refused, while premium with 999 existing gets the 1000th.
        /// </summary>
        private void NewTerritoryExecute()
        {
            if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationPremium && JWSchedulerDataObject.Territories.Count >= 100)
            {
                new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded100Territories)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                return;
            }

            if (JWSchedulerDataObject.Territories.Count >= 1000)
            {
                new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded100Territories)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                return;
            }

            // The territory is selected before it is added, so UpdateDisplay runs from the setter
            // and again after adding. The list is then re-queried so the new entry appears.
            Territory newTerritory = new Territory { ID = JWSchedulerDataObject.TerritoriesNextID() };
            SelectedTerritory = newTerritory;
            JWSchedulerDataObject.AddUpdateTerritory(newTerritory);
            UpdateDisplay();
            RaisePropertyChanged(nameof(TerritoriesListFiltered));
        }

        public ICommand DeleteTerritories
        {
            get { return new RelayCommand(DeleteTerritoriesExecute, CanDeleteTerritoriesExecute); }
        }
        private bool CanDeleteTerritoriesExecute()
        {
            return SelectedTerritory != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Deletes every territory whose IsSelected flag is set, not only SelectedTerritory, which
        /// only has to be non-null to enable the command. More than 50 flagged is refused before
        /// any confirmation; exactly 50 is allowed.
        /// </summary>
        private void DeleteTerritoriesExecute()
        {
            if (JWSchedulerDataObject.Territories.Where(x => x.IsSelected == true).Count() > 50)
            {
                new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.OnlyDelete50Territories)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                return;
            }

            if ((bool)new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                foreach (Territory territory in JWSchedulerDataObject.Territories.Where(x => x.IsSelected == true).ToList())
                {
                    // A territory's history records are removed before the territory itself.
                    // ToList takes a snapshot of the matches before anything is removed.
                    foreach (TerritoryAssignment territoryAssignment in JWSchedulerDataObject.TerritoryAssignments.Where(x => x.TerritoryID == territory.ID).ToList())
                    {
                        JWSchedulerDataObject.RemoveTerritoryAssignment(territoryAssignment.ID);
                    }

                    JWSchedulerDataObject.RemoveTerritory(territory.ID);
                }

                // The selection is cleared because the selected territory may have been among
                // those removed.
                SelectedTerritory = null;
                UpdateDisplay();
                RaisePropertyChanged(nameof(TerritoriesListFiltered));
            }
        }

        public ICommand ImportTerritoriesAndAssignments
        {
            get { return new RelayCommand(ImportTerritoriesAndAssignmentsExecute, CanImportTerritoriesAndAssignmentsExecute); }
        }
        private bool CanImportTerritoriesAndAssignmentsExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        private void ImportTerritoriesAndAssignmentsExecute()
        {
            // Opens the import dialog modally with this view model as its DataContext.
            new ImportTerritoriesView()
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand ImportTerritories
        {
            get { return new RelayCommand(ImportTerritoriesExecute); }
        }
        /// <summary>
        /// Reads territories from a chosen CSV file. The importer returns a text log, which
        /// SaveOpenImportLog offers to save. Any exception, from the importer or the log save, is
        /// shown in full, and the display refreshes whether or not a file was imported.
        /// </summary>
        private void ImportTerritoriesExecute()
        {
            string log = "";
            try
            {
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog() { Filter = "CSV (.csv)|*.csv" };
                if ((bool)ofd.ShowDialog())
                {
                    log = DataImporterCSV.ImportTerritoriesFromCSV(ofd.FileName, JWSchedulerDataObject);
                    SaveOpenImportLog(log, JWSchedulerDataObject.ProgramUI.Territories);
                }
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, ex.ToString())
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
            }

            UpdateDisplay();
            RaisePropertyChanged(nameof(TerritoriesListFiltered));
        }

        public ICommand ImportTerritoriesFromTerritoryHelper
        {
            get { return new RelayCommand(ImportTerritoriesFromTerritoryHelperExecute); }
        }
        /// <summary>
        /// Same flow with a JSON file read by the territory-helper importer.
        /// </summary>
        private void ImportTerritoriesFromTerritoryHelperExecute()
        {
            string log = "";
            try
            {
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog() { Filter = "JSON (.json)|*.json" };
                if ((bool)ofd.ShowDialog())
                {
                    log = DataImporterTerritoryHelper.ImportTerritoriesFromTerritoryHelper(ofd.FileName, JWSchedulerDataObject);
                    SaveOpenImportLog(log, JWSchedulerDataObject.ProgramUI.Territories);
                }
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, ex.ToString())
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
            }

            UpdateDisplay();
            RaisePropertyChanged(nameof(TerritoriesListFiltered));
        }

        public ICommand ImportTerritoryAssignments
        {
            get { return new RelayCommand(ImportTerritoryAssignmentsExecute); }
        }
        /// <summary>
        /// Same flow for history records from CSV; the log file name uses the assignments label.
        /// </summary>
        private void ImportTerritoryAssignmentsExecute()
        {
            string log = "";
            try
            {
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog() { Filter = "CSV (.csv)|*.csv" };
                if ((bool)ofd.ShowDialog())
                {
                    log = DataImporterCSV.ImportTerritoryAssignmentsFromCSV(ofd.FileName, JWSchedulerDataObject);
                    SaveOpenImportLog(log, JWSchedulerDataObject.ProgramUI.TerritoryAssignments);
                }
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, ex.ToString())
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
            }

            UpdateDisplay();
            RaisePropertyChanged(nameof(TerritoriesListFiltered));
        }

        public ICommand ExportTerritoriesAndAssignments
        {
            get { return new RelayCommand(ExportTerritoriesAndAssignmentsExecute, CanExportTerritoriesAndAssignmentsExecute); }
        }
        private bool CanExportTerritoriesAndAssignmentsExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        private void ExportTerritoriesAndAssignmentsExecute()
        {
            new ExportTerritoriesView()
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand ExportTerritories
        {
            get { return new RelayCommand(ExportTerritoriesExecute); }
        }
        /// <summary>
        /// Writes one CSV row per territory, sorted by type code and then by number. CsvHelper
        /// takes the header from the anonymous type's property names, so renaming a property here
        /// renames a column.
        /// </summary>
        private void ExportTerritoriesExecute()
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog
            {
                FileName = JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.Territories,
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };

            if ((bool)sfd.ShowDialog())
            {
                // Area falls back to an empty string when no area has the territory's AreaID.
                var records = JWSchedulerDataObject.Territories.OrderBy(x => JWSchedulerDataObject.GetTerritoryTypeCode(x.TypeID))
                                                                .ThenBy(x => x.Number)
                                                                .Select(x => new { x.ID, TypeCode = JWSchedulerDataObject.GetTerritoryTypeCode(x.TypeID), Type = JWSchedulerDataObject.GetTerritoryTypeName(x.TypeID), x.Number, x.Suffix, Area = JWSchedulerDataObject.TerritoryAreas.FirstOrDefault(y => y.ID == x.AreaID)?.Name ?? "", x.Link, x.CustomNotes1, x.CustomNotes2 }).ToList();
                // An IOException, such as the file being open in another program, gets its own
                // message; any other error shows full details.
                try
                {
                    // FileMode.Create replaces any existing file. The false argument means the
                    // CsvWriter does not leave the writer open, and the using blocks close both in
                    // turn.
                    using (var writer = new StreamWriter(new FileStream(sfd.FileName, FileMode.Create), Encoding.UTF8))
                    using (var csv = new CsvHelper.CsvWriter(writer, CultureInfo.InvariantCulture, false))
                        csv.WriteRecords(records);

                    // After a successful write the user may open the file. An empty Verb starts
                    // the default action for the file's type, and a failure to start shows its own
                    // error.
                    if ((bool)new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow)
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
                    {
                        Process fileopener = new Process();
                        fileopener.StartInfo.FileName = sfd.FileName;
                        fileopener.StartInfo.Verb = "";
                        try { fileopener.Start(); } catch (Exception ex) { Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile, ex.ToString()) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }); }
                    }
                }
                catch (IOException) { Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorView(JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }); }
                catch (Exception ex) { Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, ex.ToString()) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }); }
            }
        }

        public ICommand ExportTerritoryAssignments
        {
            get { return new RelayCommand(ExportTerritoryAssignmentsExecute); }
        }
        /// <summary>
        /// Exports history: territories in the same order as the territory export, each followed by
        /// its records ordered by DateAssigned. Dates are written as eight digits, year then month
        /// then day, or left empty when unset. Publisher and group names fall back to empty when no
        /// match is found.
        /// </summary>
        private void ExportTerritoryAssignmentsExecute()
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog
            {
                FileName = JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.TerritoryAssignments,
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };

            if ((bool)sfd.ShowDialog())
            {
                // A list of object lets each territory's records be appended in turn, since they
                // are anonymous-typed.
                var records = new List<object>();
                foreach (Territory territory in JWSchedulerDataObject.Territories.OrderBy(x => JWSchedulerDataObject.GetTerritoryTypeCode(x.TypeID))
                                                                                 .ThenBy(x => x.Number))
                {
                    records.AddRange(JWSchedulerDataObject.TerritoryAssignments.Where(x => x.TerritoryID == territory.ID)
                                                                               .OrderBy(x => x.DateAssigned)
                                                                               .Select(x => new { TerritoryID = territory.ID, TypeCode = JWSchedulerDataObject.GetTerritoryTypeCode(territory.TypeID), TerritoryNumber = territory.Number, territory.Suffix, DateCompleted = x.DateCompleted.HasValue ? x.DateCompleted.Value.ToString("yyyyMMdd") : "", DateAssigned = x.DateAssigned.HasValue ? x.DateAssigned.Value.ToString("yyyyMMdd") : "", x.Campaign, Publisher = JWSchedulerDataObject.Persons.FirstOrDefault(y => y.PersonID == x.PublisherID)?.DisplayName ?? "", FieldServiceGroup = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(y => y.ID == x.FieldServiceGroupID)?.Name ?? "" }).ToList());
                }

                try
                {
                    using (var writer = new StreamWriter(new FileStream(sfd.FileName, FileMode.Create), Encoding.UTF8))
                    using (var csv = new CsvHelper.CsvWriter(writer, CultureInfo.InvariantCulture, false))
                        csv.WriteRecords(records);

                    if ((bool)new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow)
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
                    {
                        Process fileopener = new Process();
                        fileopener.StartInfo.FileName = sfd.FileName;
                        fileopener.StartInfo.Verb = "";
                        try { fileopener.Start(); } catch (Exception ex) { Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile, ex.ToString()) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }); }
                    }
                }
                catch (IOException) { Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorView(JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }); }
                catch (Exception ex) { Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, ex.ToString()) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }); }
            }
        }

        public ICommand CheckOutTerritory
        {
            get { return new RelayCommand(CheckOutTerritoryExecute, CanCheckOutTerritoryExecute); }
        }
        private bool CanCheckOutTerritoryExecute()
        {
            return SelectedTerritory != null && (SelectedFieldServiceGroup != null || SelectedPublisher != null) && SelectedTerritory.DateAssigned == null && JWSchedulerDataObject.UserAccess.TerritoryAssignmentsAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial;
        }
        /// <summary>
        /// Enabled only for a territory that is in, with an assignee picked, edit rights on
        /// assignments and a non-trial program. On confirmation it clears DateCompleted, stamps
        /// CheckOutDate and opens a history record without DateCompleted, which check-in later
        /// closes. A picked publisher wins over a picked group.
        /// </summary>
        private void CheckOutTerritoryExecute()
        {
            if ((bool)new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                SelectedTerritory.DateCompleted = null;
                SelectedTerritory.DateAssigned = CheckOutDate;

                if (SelectedPublisher != null)
                {
                    SelectedTerritory.PublisherID = SelectedPublisher.PersonID;
                    JWSchedulerDataObject.AddUpdateTerritoryAssignment(new TerritoryAssignment { ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(), TerritoryID = SelectedTerritory.ID, PublisherID = SelectedPublisher.PersonID, DateAssigned = CheckOutDate, Campaign = SelectedTerritory.Campaign });
                }
                else
                {
                    SelectedTerritory.FieldServiceGroupID = SelectedFieldServiceGroup.ID;
                    JWSchedulerDataObject.AddUpdateTerritoryAssignment(new TerritoryAssignment { ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(), TerritoryID = SelectedTerritory.ID, FieldServiceGroupID = SelectedFieldServiceGroup.ID, DateAssigned = CheckOutDate, Campaign = SelectedTerritory.Campaign });
                }
            }
            // UpdateDisplay also runs when the dialog is cancelled; it then only resets the form
            // from the unchanged territory.
            UpdateDisplay();
        }

        public ICommand CheckInTerritory
        {
            get { return new RelayCommand(CheckInTerritoryExecute, CanCheckInTerritoryExecute); }
        }
        private bool CanCheckInTerritoryExecute()
        {
            return SelectedTerritory != null && SelectedTerritory.DateAssigned != null && JWSchedulerDataObject.UserAccess.TerritoryAssignmentsAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial;
        }
        /// <summary>
        /// Marks the territory in: DateAssigned is cleared, DateCompleted is set from CheckInDate
        /// and both assignee IDs are zeroed. The first history record for the territory without
        /// DateCompleted is then closed with the same date and the territory's current Campaign
        /// flag. With no open record, only the territory changes.
        /// </summary>
        private void CheckInTerritoryExecute()
        {
            if ((bool)new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                SelectedTerritory.DateAssigned = null;
                SelectedTerritory.DateCompleted = CheckInDate;
                SelectedTerritory.PublisherID = 0;
                SelectedTerritory.FieldServiceGroupID = 0;

                TerritoryAssignment territoryAssignment = JWSchedulerDataObject.TerritoryAssignments.FirstOrDefault(x => x.TerritoryID == SelectedTerritory.ID && x.DateCompleted == null);
                if (territoryAssignment != null)
                {
                    territoryAssignment.DateCompleted = CheckInDate;
                    territoryAssignment.Campaign = SelectedTerritory.Campaign;
                }
            }
            UpdateDisplay();
        }

        public ICommand UnlockPublisher
        {
            get { return new RelayCommand(UnlockPublisherExecute, CanUnlockPublisherExecute); }
        }
        /// <summary>
        /// Unlocking is possible only while the territory is out and locked, and it asks for
        /// confirmation; locking below needs none.
        /// </summary>
        private bool CanUnlockPublisherExecute()
        {
            if (SelectedTerritory != null)
            {
                if (SelectedTerritory.DateAssigned != null)
                {
                    return PublisherLocked;
                }
            }
            return false;
        }
        private void UnlockPublisherExecute()
        {
            if ((bool)new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                PublisherLocked = false;
            }
        }

        public ICommand LockPublisher
        {
            get { return new RelayCommand(LockPublisherExecute, CanLockPublisherExecute); }
        }
        private bool CanLockPublisherExecute()
        {
            if (SelectedTerritory != null)
            {
                if (SelectedTerritory.DateAssigned != null)
                {
                    return !PublisherLocked;
                }
            }
            return false;
        }
        private void LockPublisherExecute()
        {
            PublisherLocked = true;
        }

        public ICommand AddMap
        {
            get { return new RelayCommand(AddMapExecute, CanAddMapExecute); }
        }
        private bool CanAddMapExecute()
        {
            return SelectedTerritory != null && string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Requires sharing to be enabled. Files over MAX_MAP_IMAGE_SIZE are handled by type: PDFs
        /// are refused with advice on shrinking them, and images go through the compress dialog.
        /// Smaller files are copied unchanged. The stored name is the territory ID, a dash, a
        /// random number from 100 to 998 and the extension, and the map is uploaded at once when
        /// the sharing connection is up.
        /// </summary>
        async private void AddMapExecute()
        {
            if (!JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.CongregationSharingNotEnabled)
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
                return;
            }

            var op = new Microsoft.Win32.OpenFileDialog { Filter = "Map Types (.jpg, .png, .pdf)|*.jpg;*.png;*.pdf" };
            if ((bool)op.ShowDialog())
            {
                FileInfo fi = new FileInfo(op.FileName);

                if (fi.Length > ProgramConstants.MAX_MAP_IMAGE_SIZE)
                {
                    if (fi.Extension.ToUpper() == ".PDF")
                    {
                        new CustomWarningInformationMediumView(JWSchedulerDataObject.ProgramUI.MapFileTooBig + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.ReducePDFSizeMessage1 + Environment.NewLine + JWSchedulerDataObject.ProgramUI.ReducePDFSizeMessage2 + Environment.NewLine + JWSchedulerDataObject.ProgramUI.ReducePDFSizeMessage3 + Environment.NewLine + JWSchedulerDataObject.ProgramUI.ReducePDFSizeMessage4)
                        { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                    }
                    else
                    {
                        // Sets the state the compress dialog binds to before it opens: the
                        // original size, the source path for UpdateMapCompression, and a first
                        // size estimate at the current quality.
                        MapOriginalSize = fi.Length;
                        _mapFilename = op.FileName;
                        UpdateMapCompression();

                        if ((bool)new TerritoryAssignmentsCompressView { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
                        {
                            try
                            {
                                if (!Directory.Exists(ProgramConstants.MAPS_FOLDER_NEW)) Directory.CreateDirectory(ProgramConstants.MAPS_FOLDER_NEW);

                                int mapID = JWSchedulerDataObject.Random.Next(100, 999);
                                // Compressed maps are always stored as JPEG. Example: territory 42
                                // with random 517 becomes "42-517.JPG".
                                string mapFileName = SelectedTerritory.ID.ToString() + "-" + mapID.ToString() + ".JPG";

                                // Writes the JPEG at the quality last chosen in the dialog, with
                                // the same settings that produced the size estimate in memory.
                                ImageResizer.ImageBuilder.Current.Build(op.FileName, ProgramConstants.MAPS_FOLDER_NEW + mapFileName, new ImageResizer.ResizeSettings() { Quality = MapCompressionQuality, Format = "jpg" });
                                await Task.Delay(1000);

                                // The ID and name are recorded only after the file is written, so
                                // a failed encode leaves the territory without a map.
                                SelectedTerritory.MapID = mapID;
                                SelectedTerritory.MapFileName = mapFileName;

                                if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled && JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                                {
                                    await ProcessUploadMap(SelectedTerritory);
                                }
                                else
                                {
                                    UpdateDisplay();
                                }
                            }
                            catch (Exception ex)
                            {
                                Application.Current.Dispatcher.Invoke((Action)delegate
                                {
                                    new CustomErrorMediumView("Cannot process image file. Please use try another image. ", ex.Message)
                                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                                });
                            }
                        }
                    }
                }
                else
                {
                    if (!Directory.Exists(ProgramConstants.MAPS_FOLDER_NEW)) Directory.CreateDirectory(ProgramConstants.MAPS_FOLDER_NEW);
                    SelectedTerritory.MapID = JWSchedulerDataObject.Random.Next(100, 999);
                    // Keeps the original extension in upper case. Example: territory 42, random
                    // 517 and "plan.png" give "42-517.PNG". The copy below overwrites any file of
                    // that name.
                    SelectedTerritory.MapFileName = SelectedTerritory.ID.ToString() + "-" + SelectedTerritory.MapID.ToString() + fi.Extension.ToUpper();

                    System.IO.File.Copy(op.FileName, ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName, true);
                    await Task.Delay(1000);

                    if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled && JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                    {
                        await ProcessUploadMap(SelectedTerritory);
                    }
                    else
                    {
                        UpdateDisplay();
                    }
                }
            }
        }

        public ICommand RemoveMap
        {
            get { return new RelayCommand(RemoveMapExecute, CanRemoveMapExecute); }
        }
        private bool CanRemoveMapExecute()
        {
            return SelectedTerritory != null && (!string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName)) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Deletes the local file if there is one and, with sharing enabled, queues the name for
        /// deletion on the sharing side. It then clears the territory's map ID, name and URL. If
        /// the delete throws, the fields are kept and an error is shown.
        /// </summary>
        private void RemoveMapExecute()
        {
            if ((bool)new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                if (System.IO.File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName))
                {
                    try
                    {
                        System.IO.File.Delete(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName);

                        if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                        {
                            JWSchedulerDataObject.AddMapsToDelete(SelectedTerritory.MapFileName);
                        }

                        SelectedTerritory.MapID = 0;
                        SelectedTerritory.MapFileName = "";
                        SelectedTerritory.MapDownloadURL = "";

                        UpdateDisplay();
                    }
                    catch (IOException)
                    {
                        Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorView(JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); });
                    }
                    catch (Exception ex)
                    {
                        // The last frame of the exception's trace is this method's own call, and
                        // its line is reported. GetFileLineNumber gives 0 when no symbol
                        // information is available.
                        var st = new StackTrace(ex, true);
                        var line = st.GetFrame(st.FrameCount - 1).GetFileLineNumber();
                        Application.Current.Dispatcher.Invoke((Action)delegate
                        {
                            new CustomErrorLargeView("RemoveMap() - Line: " + line.ToString() + Environment.NewLine + ex.ToString())
                            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                        });
                    }
                }
                else
                {
                    // With no local file, the name is still queued and the fields cleared, so a
                    // map that was never downloaded can be removed as well.
                    if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                    {
                        JWSchedulerDataObject.AddMapsToDelete(SelectedTerritory.MapFileName);
                    }

                    SelectedTerritory.MapID = 0;
                    SelectedTerritory.MapFileName = "";
                    SelectedTerritory.MapDownloadURL = "";
                    UpdateDisplay();
                }
            }
        }

        public ICommand UploadMap
        {
            get { return new RelayCommand(UploadMapExecuteAsync, CanUploadMapExecute); }
        }
        /// <summary>
        /// Upload needs a non-trial program, edit rights, sharing enabled and a live connection.
        /// Download below needs only a selection, sharing and the connection.
        /// </summary>
        private bool CanUploadMapExecute()
        {
            return SelectedTerritory != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.Congregation.CongregationSharingEnabled && JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected;
        }
        /// <summary>
        /// async void, so it fits RelayCommand's parameterless action; the work is done in
        /// ProcessUploadMap.
        /// </summary>
        async private void UploadMapExecuteAsync()
        {
            await ProcessUploadMap(SelectedTerritory);
        }

        public ICommand DownloadMap
        {
            get { return new RelayCommand(DownloadMapExecuteAsync, CanDownloadMapExecute); }
        }
        private bool CanDownloadMapExecute()
        {
            return SelectedTerritory != null && JWSchedulerDataObject.Congregation.CongregationSharingEnabled && JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected;
        }
        async private void DownloadMapExecuteAsync()
        {
            await ProcessDownloadMap(SelectedTerritory);
        }

        public ICommand OpenMapImage
        {
            get { return new RelayCommand(OpenMapImageExecute, CanOpenMapImageExecute); }
        }
        private bool CanOpenMapImageExecute()
        {
            return SelectedTerritory != null;
        }
        /// <summary>
        /// Opens the map with the program associated with its file type. An empty file name leaves
        /// just the folder path, which File.Exists reports as false, so nothing happens.
        /// </summary>
        private void OpenMapImageExecute()
        {
            if (System.IO.File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName))
            {
                Process fileopener = new Process();
                fileopener.StartInfo.FileName = ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName;
                fileopener.StartInfo.Verb = "";
                try { fileopener.Start(); } catch (Exception) { Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorMediumView("Sorry, Windows 10 Default Image Viewer not found.", "Please set your Windows 10 Default Image Viewer") { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }); }
            }
        }

        public ICommand DeleteTerritoryAssignment
        {
            get { return new RelayCommand(DeleteTerritoryAssignmentExecute, CanDeleteTerritoryAssignmentExecute); }
        }
        private bool CanDeleteTerritoryAssignmentExecute()
        {
            return SelectedTerritory != null && SelectedTerritoryAssignment != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Trial && JWSchedulerDataObject.UserAccess.TerritoryAssignmentsAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Removes one history record, then repairs the territory's own dates if that record was
        /// the one they came from, matched by calendar day.
        /// </summary>
        private void DeleteTerritoryAssignmentExecute()
        {
            if ((bool)new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                JWSchedulerDataObject.RemoveTerritoryAssignment(SelectedTerritoryAssignment.ID);

                // If the removed record supplied the territory's DateCompleted, the date is taken
                // from the remaining record with the latest DateCompleted. Descending order puts
                // null dates last. Example: remaining records completed on days 3 and 9 give day
                // 9.
                if (SelectedTerritoryAssignment.DateCompleted != null && SelectedTerritory.DateCompleted != null && SelectedTerritoryAssignment.DateCompleted.Value.Date == SelectedTerritory.DateCompleted.Value.Date)
                {
                    var territoryAssignment = JWSchedulerDataObject.TerritoryAssignments.Where(x => x.TerritoryID == SelectedTerritory.ID).OrderByDescending(x => x.DateCompleted).FirstOrDefault();
                    if (territoryAssignment != null)
                    {
                        SelectedTerritory.DateCompleted = territoryAssignment.DateCompleted;
                    }
                    else
                    {
                        SelectedTerritory.DateCompleted = null;
                    }
                }

                // If the removed record is the current check-out, the territory is treated as in.
                // DateAssigned and PublisherID are cleared, and DateCompleted again comes from the
                // latest remaining record, or becomes null when none remain.
                if (SelectedTerritoryAssignment.DateAssigned != null && SelectedTerritory.DateAssigned != null && SelectedTerritoryAssignment.DateAssigned.Value.Date == SelectedTerritory.DateAssigned.Value.Date)
                {
                    var territoryAssignment = JWSchedulerDataObject.TerritoryAssignments.Where(x => x.TerritoryID == SelectedTerritory.ID).OrderByDescending(x => x.DateCompleted).FirstOrDefault();
                    if (territoryAssignment != null)
                    {
                        SelectedTerritory.DateAssigned = null;
                        SelectedTerritory.DateCompleted = territoryAssignment.DateCompleted;
                        SelectedTerritory.PublisherID = 0;
                    }
                    else
                    {
                        SelectedTerritory.DateAssigned = null;
                        SelectedTerritory.DateCompleted = null;
                        SelectedTerritory.PublisherID = 0;
                    }
                }

                // The removed record is still referenced up to here, which the date checks above
                // rely on.
                SelectedTerritoryAssignment = null;
                RaisePropertyChanged(nameof(TerritoryHistory));
                UpdateDisplay();
            }
        }

        #endregion

        #region - Other Methods -
        /// <summary>
        /// Tells the user the import finished, then offers to save the log as a text file named
        /// with the date in year-month-day form and the given label in brackets. Cancelling the
        /// save dialog discards the log. A write error propagates to the calling import command's
        /// catch, and after saving the file can be opened with its default program.
        /// </summary>
        private void SaveOpenImportLog(string log, string program)
        {
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                new CustomMessageInformationBig(JWSchedulerDataObject.ProgramUI.ImportCompleted, JWSchedulerDataObject.ProgramUI.PleaseSaveImportLog)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
            });

            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog
            {
                FileName = DateTime.Now.ToString("yyyy-MM-dd") + " Import Log (" + program + ")",
                DefaultExt = ".txt",
                Filter = "TXT (.txt)|*.txt"
            };

            if ((bool)sfd.ShowDialog())
            {
                File.WriteAllText(sfd.FileName, log);
                if ((bool)new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.LogFileSavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
                {
                    Process fileopener = new Process();
                    fileopener.StartInfo.FileName = sfd.FileName;
                    fileopener.StartInfo.Verb = "";
                    try { fileopener.Start(); } catch (Exception ex) { Application.Current.Dispatcher.Invoke((Action)delegate { new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile, ex.ToString()) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }); }
                }
            }
        }
        #endregion
    }
}
