/*
 * Drives a literature screen with two lists built over the shared JWSchedulerDataObject:
 * literature requests and catalogue items. Filter indexes and search texts feed
 * SetLiteratureRequestsFiltered, which stores a new request list. LiteratureItemsFiltered is
 * instead recomputed on every read after a change notification. Selecting a request runs
 * UpdateDisplay, which syncs the free-text mode, the category, that category's item list and the
 * item index, so edits in the detail pane write straight into the selected request object.
 * Commands allow creation and deletion only when the user is signed in and has edit access, and
 * the affected list is refreshed after each change.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    public class LiteratureViewModel : ObservableObject
    {
        /// <summary>
        /// The constructor builds no list, so LiteratureRequestsFiltered stays empty until
        /// SetLiteratureRequestsFiltered is called, either by a filter or search change or by a
        /// caller.
        /// </summary>
        public LiteratureViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }


        /// <summary>
        /// A request holds either an item ID or free text. Switching mode clears the other field on
        /// the selected request.
        /// </summary>
        private bool _freeTextSelected;
        /// <summary>
        /// UpdateDisplay also sets this on each selection change, and the clearing then applies to
        /// the newly selected request. For example, a request with free text gets its
        /// LiteratureItemID reset to 0.
        /// </summary>
        public bool FreeTextSelected
        {
            get
            {
                return _freeTextSelected;
            }
            set
            {
                if (_freeTextSelected != value)
                {
                    _freeTextSelected = value;
                    if (value)
                    {
                        // Clear Literature ID
                        if (SelectedLiteratureRequest != null)
                        {
                            // 0 means no item. SelectedLiteratureRequestItemIndex falls back to
                            // the same value when an index is out of range.
                            SelectedLiteratureRequest.LiteratureItemID = 0;
                        }
                    }
                    else
                    {
                        // Clear Free Text
                        if (SelectedLiteratureRequest != null)
                        {
                            SelectedLiteratureRequest.LiteratureItemFreeText = "";
                        }
                    }
                    RaisePropertyChanged(nameof(FreeTextSelected));
                }
            }
        }


        /// <summary>
        /// Index 0 shows every stored request, and index n shows only status n - 1. For example,
        /// index 3 keeps requests whose Status is 2.
        /// </summary>
        private int _selectedLiteratureRequestsFilterIndex;
        public int SelectedLiteratureRequestsFilterIndex
        {
            get
            {
                return _selectedLiteratureRequestsFilterIndex;
            }
            set
            {
                if (_selectedLiteratureRequestsFilterIndex != value)
                {
                    _selectedLiteratureRequestsFilterIndex = value;
                    RaisePropertyChanged(nameof(SelectedLiteratureRequestsFilterIndex));
                    // The request list is a stored field, not a computed property, so it has to be
                    // rebuilt here rather than just notified.
                    SetLiteratureRequestsFiltered();
                }
            }
        }

        /// <summary>
        /// Index 0 shows all items, and index n shows only Category n - 1. LiteratureItemsFiltered
        /// is computed, so raising its notification is enough to make the view re-read it.
        /// </summary>
        private int _selectedLiteratureItemsFilterIndex;
        public int SelectedLiteratureItemsFilterIndex
        {
            get
            {
                return _selectedLiteratureItemsFilterIndex;
            }
            set
            {
                if (_selectedLiteratureItemsFilterIndex != value)
                {
                    _selectedLiteratureItemsFilterIndex = value;
                    RaisePropertyChanged(nameof(SelectedLiteratureItemsFilterIndex));
                    RaisePropertyChanged(nameof(LiteratureItemsFiltered));
                }
            }
        }

        /// <summary>
        /// A null or whitespace value turns search off, because the filter checks
        /// IsNullOrWhiteSpace before it calls LiteratureRequestSearchMatch, which calls ToUpper on
        /// this text.
        /// </summary>
        private string _searchTextLiteratureRequests = "";
        public string SearchTextLiteratureRequests
        {
            get
            {
                return _searchTextLiteratureRequests;
            }
            set
            {
                if (_searchTextLiteratureRequests != value)
                {
                    _searchTextLiteratureRequests = value;
                    RaisePropertyChanged(nameof(SearchTextLiteratureRequests));
                    SetLiteratureRequestsFiltered();
                }
            }
        }

        private string _searchTextLiteratureItems = "";
        public string SearchTextLiteratureItems
        {
            get
            {
                return _searchTextLiteratureItems;
            }
            set
            {
                if (_searchTextLiteratureItems != value)
                {
                    _searchTextLiteratureItems = value;
                    RaisePropertyChanged(nameof(SearchTextLiteratureItems));
                    RaisePropertyChanged(nameof(LiteratureItemsFiltered));
                }
            }
        }

        /// <summary>
        /// Holds the items in the selected request's category, sorted by title.
        /// SelectedLiteratureRequestItemIndex is a position in this list, so the list has to be
        /// rebuilt before that index is set.
        /// </summary>
        private List<LiteratureItem> _literatureItemsInCategory = new List<LiteratureItem>();
        public List<LiteratureItem> LiteratureItemsInCategory
        {
            get
            {
                return _literatureItemsInCategory;
            }
            set
            {
                if (_literatureItemsInCategory != value)
                {
                    _literatureItemsInCategory = value;

                    RaisePropertyChanged(nameof(LiteratureItemsInCategory));
                }
            }
        }

        /// <summary>
        /// The setter compares references, so each new list from SetLiteratureRequestsFiltered
        /// raises a notification even when its contents are the same.
        /// </summary>
        private List<LiteratureRequest> _literatureRequestsFiltered = new List<LiteratureRequest>();
        public List<LiteratureRequest> LiteratureRequestsFiltered
        {
            get
            {
                return _literatureRequestsFiltered;
            }
            set
            {
                if (_literatureRequestsFiltered != value)
                {
                    _literatureRequestsFiltered = value;

                    RaisePropertyChanged(nameof(LiteratureRequestsFiltered));
                }
            }
        }


        /// <summary>
        /// Rebuilt on every read and sorted by Category, then ItemNumber. For example, category 1
        /// item 5 comes before category 2 item 1.
        /// </summary>
        public List<LiteratureItem> LiteratureItemsFiltered
        {
            get
            {
                if (SelectedLiteratureItemsFilterIndex == 0)
                {
                    return (from x in JWSchedulerDataObject.LiteratureItemsList
                            where string.IsNullOrWhiteSpace(SearchTextLiteratureItems) || LiteratureItemSearchMatch(x)
                            orderby x.Category, x.ItemNumber
                            select x).ToList();
                    // Return All Items
                }
                else
                {
                    // Return Category Items
                    return (from x in JWSchedulerDataObject.LiteratureItemsList
                            where x.Category == SelectedLiteratureItemsFilterIndex - 1 && (string.IsNullOrWhiteSpace(SearchTextLiteratureItems) || LiteratureItemSearchMatch(x))
                            orderby x.Category, x.ItemNumber
                            select x).ToList();
                }
            }
        }

        private LiteratureRequest _selectedLiteratureRequest;
        /// <summary>
        /// Null is allowed, for example after a delete. The editable flag and all detail fields are
        /// refreshed through UpdateDisplay.
        /// </summary>
        public LiteratureRequest SelectedLiteratureRequest
        {
            get
            {
                return _selectedLiteratureRequest;
            }
            set
            {
                if (_selectedLiteratureRequest != value)
                {
                    _selectedLiteratureRequest = value;
                    RaisePropertyChanged(nameof(SelectedLiteratureRequest));
                    RaisePropertyChanged(nameof(IsEditableLiteratureRequestSelected));
                    UpdateDisplay();
                }
            }
        }

        private int _selectedLiteratureRequestItemIndex;
        /// <summary>
        /// A position in LiteratureItemsInCategory that writes the chosen item's ID into the
        /// selected request.
        /// </summary>
        public int SelectedLiteratureRequestItemIndex
        {
            get
            {
                return _selectedLiteratureRequestItemIndex;
            }
            set
            {
                if (_selectedLiteratureRequestItemIndex != value)
                {
                    _selectedLiteratureRequestItemIndex = value;
                    RaisePropertyChanged(nameof(SelectedLiteratureRequestItemIndex));
                    // Update Selection
                    if (SelectedLiteratureRequest != null)
                    {
                        // FindIndex gives -1 when the request's item is not in the list. Skipping
                        // negative values keeps the request's existing ID instead of overwriting
                        // it.
                        if (value >= 0)
                        {
                            // An index past the end gives 0. For example, index 2 in a two-item
                            // list yields null from ElementAtOrDefault and so ID 0.
                            SelectedLiteratureRequest.LiteratureItemID = LiteratureItemsInCategory.ElementAtOrDefault(value)?.ID ?? 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// IDs 1 to 4 belong to the summary rows that SetLiteratureRequestsFiltered builds, so only
        /// stored requests count as editable.
        /// </summary>
        public bool IsEditableLiteratureRequestSelected
        {
            get
            {
                return SelectedLiteratureRequest != null && SelectedLiteratureRequest.ID > 4;
            }
        }

        public int SelectedLiteratureRequestCategory
        {
            // The getter has a side effect: each read rebuilds LiteratureItemsInCategory, so a
            // change notification for this property also refreshes the item list once the view
            // reads it. With no request selected it uses category 0.
            get
            {
                // Update Literature Items In Category
                UpdateLiteratureItemsInCategory(SelectedLiteratureRequest?.LiteratureItemCategory ?? 0);
                return SelectedLiteratureRequest?.LiteratureItemCategory ?? 0;
            }
            set
            {
                // Does nothing when no request is selected, so a category picked in that state is
                // dropped.
                if (SelectedLiteratureRequest != null && value != SelectedLiteratureRequest.LiteratureItemCategory)
                {
                    SelectedLiteratureRequest.LiteratureItemCategory = value;
                    // Update Literature Items In Category
                    UpdateLiteratureItemsInCategory(value);
                    RaisePropertyChanged(nameof(SelectedLiteratureRequestCategory));
                }
            }
        }

        public int SelectedLiteratureRequestStatus
        {
            get
            {
                // Reads 0 when no request is selected. The setter ignores writes in that state.
                return SelectedLiteratureRequest?.Status ?? 0;
            }
            set
            {
                if (SelectedLiteratureRequest != null && value != SelectedLiteratureRequest.Status)
                {
                    SelectedLiteratureRequest.Status = value;
                    // The expiry is counted from now. Any other status leaves the request's
                    // existing ExpiryDate unchanged.
                    if (SelectedLiteratureRequest.Status == 3 || SelectedLiteratureRequest.Status == 4)
                    {
                        // Delivered/Cancelled
                        SelectedLiteratureRequest.ExpiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_LITERATURE_REQUEST_DELIVERED_CANCELLED);
                    }
                    RaisePropertyChanged(nameof(SelectedLiteratureRequestStatus));
                }
            }
        }

        /// <summary>
        /// Filters stored requests by status and search text and sorts them by Date (newest first),
        /// then PersonID. It then appends up to four summary rows with IDs 1 to 4. The status
        /// filter and search text never affect the summary rows, and they are not added to
        /// LiteratureRequestsList here.
        /// </summary>
        public void SetLiteratureRequestsFiltered()
        {
            List<LiteratureRequest> literatureRequestsFiltered = new List<LiteratureRequest>();

            if (SelectedLiteratureRequestsFilterIndex == 0)
            {
                // Return All
                literatureRequestsFiltered = (from x in JWSchedulerDataObject.LiteratureRequestsList
                                              where string.IsNullOrWhiteSpace(SearchTextLiteratureRequests) || LiteratureRequestSearchMatch(x)
                                              orderby x.Date descending, x.PersonID
                                              select x).ToList();
            }
            else
            {
                // Return Selected Status
                literatureRequestsFiltered = (from x in JWSchedulerDataObject.LiteratureRequestsList
                                              where x.Status == SelectedLiteratureRequestsFilterIndex - 1 && (string.IsNullOrWhiteSpace(SearchTextLiteratureRequests) || LiteratureRequestSearchMatch(x))
                                              orderby x.Date descending, x.PersonID
                                              select x).ToList();
            }

            // Check no mag
            if (JWSchedulerDataObject.PersonsList.Where(x => !x.Moved).Where(x => x.PrintedStudyWatchtower && !x.PrintedStudyWatchtowerLarge).Count() > 0)
            {
                // Quantity counts persons not marked Moved whose PrintedStudyWatchtower flag is
                // set without PrintedStudyWatchtowerLarge. For example, 5 such persons give
                // Quantity 5. Date is set to the moment of the rebuild.
                LiteratureRequest quickAdd = new LiteratureRequest()
                {
                    ID = 1,
                    Date = DateTime.Now,
                    Quantity = JWSchedulerDataObject.PersonsList.Where(x => !x.Moved).Where(x => x.PrintedStudyWatchtower && !x.PrintedStudyWatchtowerLarge).Count(),
                    Language = JWSchedulerDataObject.Congregation.LanguageCode,
                    LiteratureItemID = 100049,
                    LiteratureItemCategory = 6,
                    Status = 5
                };
                literatureRequestsFiltered.Add(quickAdd);
            }

            // This row counts the Large flag regardless of the other flag, so a person with both
            // flags is counted only here and not in row 1.
            if (JWSchedulerDataObject.PersonsList.Where(x => !x.Moved).Where(x => x.PrintedStudyWatchtowerLarge).Count() > 0)
            {
                LiteratureRequest quickAddLarge = new LiteratureRequest()
                {
                    ID = 2,
                    Date = DateTime.Now,
                    Quantity = JWSchedulerDataObject.PersonsList.Where(x => !x.Moved).Where(x => x.PrintedStudyWatchtowerLarge).Count(),
                    Language = JWSchedulerDataObject.Congregation.LanguageCode,
                    LiteratureItemID = 100051,
                    LiteratureItemCategory = 6,
                    Status = 5
                };
                literatureRequestsFiltered.Add(quickAddLarge);
            }

            // Check no mwb
            if (JWSchedulerDataObject.PersonsList.Where(x => !x.Moved).Where(x => x.PrintedMeetingWorkbook && !x.PrintedMeetingWorkbookLarge).Count() > 0)
            {
                // Same pattern as row 1 for the meeting workbook flags. The person count is
                // evaluated twice, once for the test and once for Quantity.
                LiteratureRequest quickAdd = new LiteratureRequest()
                {
                    ID = 3,
                    Date = DateTime.Now,
                    Quantity = JWSchedulerDataObject.PersonsList.Where(x => !x.Moved).Where(x => x.PrintedMeetingWorkbook && !x.PrintedMeetingWorkbookLarge).Count(),
                    Language = JWSchedulerDataObject.Congregation.LanguageCode,
                    LiteratureItemID = 100050,
                    LiteratureItemCategory = 6,
                    Status = 5
                };
                literatureRequestsFiltered.Add(quickAdd);
            }

            // As with row 2, a person with both workbook flags is counted only in this Large row.
            if (JWSchedulerDataObject.PersonsList.Where(x => !x.Moved).Where(x => x.PrintedMeetingWorkbookLarge).Count() > 0)
            {
                LiteratureRequest quickAddLarge = new LiteratureRequest()
                {
                    ID = 4,
                    Date = DateTime.Now,
                    Quantity = JWSchedulerDataObject.PersonsList.Where(x => !x.Moved).Where(x => x.PrintedMeetingWorkbookLarge).Count(),
                    Language = JWSchedulerDataObject.Congregation.LanguageCode,
                    LiteratureItemID = 100052,
                    LiteratureItemCategory = 6,
                    Status = 5
                };
                literatureRequestsFiltered.Add(quickAddLarge);
            }

            // Assigning through the property raises the change notification, since the list is
            // always a new instance.
            LiteratureRequestsFiltered = literatureRequestsFiltered;
        }

        /// <summary>
        /// Sorted by Title, unlike the catalogue list, which sorts by category and number. Item
        /// indexes therefore refer to this title order.
        /// </summary>
        private void UpdateLiteratureItemsInCategory(int category)
        {
            LiteratureItemsInCategory = (from x in JWSchedulerDataObject.LiteratureItemsList
                                         where x.Category == category
                                         orderby x.Title
                                         select x).ToList();
        }

        /// <summary>
        /// The order matters. FreeTextSelected is set first and may clear a field. The category
        /// notification and the explicit rebuild then refresh LiteratureItemsInCategory. Only after
        /// that can the item index be looked up, because it is a position in the rebuilt list.
        /// </summary>
        private void UpdateDisplay()
        {
            FreeTextSelected = !string.IsNullOrWhiteSpace(SelectedLiteratureRequest?.LiteratureItemFreeText);

            RaisePropertyChanged(nameof(SelectedLiteratureRequestCategory));
            UpdateLiteratureItemsInCategory(SelectedLiteratureRequest?.LiteratureItemCategory ?? 0);

            // With no request selected, the comparison with null never matches, so the index
            // becomes -1 and the setter makes no write.
            SelectedLiteratureRequestItemIndex = LiteratureItemsInCategory.FindIndex(x => x.ID == SelectedLiteratureRequest?.LiteratureItemID);

            RaisePropertyChanged(nameof(SelectedLiteratureRequestStatus));
        }

        private LiteratureItem _selectedLiteratureItem;
        /// <summary>
        /// The catalogue selection, independent of SelectedLiteratureRequest.
        /// </summary>
        public LiteratureItem SelectedLiteratureItem
        {
            get
            {
                return _selectedLiteratureItem;
            }
            set
            {
                if (_selectedLiteratureItem != value)
                {
                    _selectedLiteratureItem = value;
                    RaisePropertyChanged(nameof(SelectedLiteratureItem));
                    RaisePropertyChanged(nameof(CanEditLiteratureItem));
                }
            }
        }

        public bool CanEditLiteratureItem
        {
            get
            {
                // Inbuilt items cannot be edited, and a null selection reads as not editable.
                return SelectedLiteratureItem != null && !SelectedLiteratureItem.Inbuilt;
            }
        }

        /// <summary>
        /// Case-insensitive substring match on the person's DisplayName, or on the linked item's
        /// Symbol, ItemNumber or Title. A missing person or item simply skips that check.
        /// </summary>
        private bool LiteratureRequestSearchMatch(LiteratureRequest literatureRequest)
        {
            // Check Name Match
            Person person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == literatureRequest.PersonID);
            if (person != null)
            {
                if (person.DisplayName.ToUpper().Contains(SearchTextLiteratureRequests.ToUpper()))
                {
                    return true;
                }
            }

            // Check Item Title, Symbol or Number Match
            LiteratureItem literatureItem = JWSchedulerDataObject.LiteratureItemsList.FirstOrDefault(x => x.ID == literatureRequest.LiteratureItemID);
            if (literatureItem != null)
            {
                // Uppercasing the search text does not change digits, so the number test is a
                // plain substring test. For example, "12" matches ItemNumber 1203.
                if (literatureItem.Symbol.ToUpper().Contains(SearchTextLiteratureRequests.ToUpper()) ||
                    literatureItem.ItemNumber.ToString().Contains(SearchTextLiteratureRequests.ToUpper()) ||
                    literatureItem.Title.ToUpper().Contains(SearchTextLiteratureRequests.ToUpper()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same item test as in LiteratureRequestSearchMatch, but using the catalogue search text.
        /// </summary>
        private bool LiteratureItemSearchMatch(LiteratureItem literatureItem)
        {
            if (literatureItem.Symbol.ToUpper().Contains(SearchTextLiteratureItems.ToUpper()) ||
                literatureItem.ItemNumber.ToString().Contains(SearchTextLiteratureItems.ToUpper()) ||
                literatureItem.Title.ToUpper().Contains(SearchTextLiteratureItems.ToUpper()))
            {
                return true;
            }

            return false;
        }

        // LITERATURE REQUESTS
        public ICommand NewLiteratureRequest
        {
            get
            {
                // A new RelayCommand is created on each read of the property.
                return new RelayCommand(NewLiteratureRequestExecute, CanNewLiteratureRequestExecute);
            }
        }
        /// <summary>
        /// Requires a signed-in program status and edit access to literature.
        /// </summary>
        private bool CanNewLiteratureRequestExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.SignedOut && JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Individual and Bronze statuses may hold at most one stored request. Summary rows are not
        /// in LiteratureRequestsList, so they do not count toward that limit.
        /// </summary>
        private void NewLiteratureRequestExecute()
        {
            // If Individual or Bronze
            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze)
            {
                // One Literature Request Limit (On Desktop)
                if (JWSchedulerDataObject.LiteratureRequestsList.Count >= 1)
                {
                    CustomMessageInformationSmallView customMessageInformationSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationSilverOrGold);
                    customMessageInformationSmallView.Owner = System.Windows.Application.Current.MainWindow;
                    // The dialog binds to this view model as its DataContext.
                    customMessageInformationSmallView.DataContext = this;
                    customMessageInformationSmallView.ShowDialog();
                    return;
                }
            }

            // Create New Literature Request
            LiteratureRequest newLiteratureRequest = new LiteratureRequest()
            {
                ID = JWSchedulerDataObject.LiteratureRequestsNextID(),
                Date = DateTime.Now,
                ExpiryDate = DateTime.Now.AddYears(1),
                Quantity = 1
            };

            // New requests start with quantity 1, the next ID from the data object and an expiry
            // one year ahead. They are selected before being stored, then the list is rebuilt so
            // the request appears.
            SelectedLiteratureRequest = newLiteratureRequest;
            JWSchedulerDataObject.AddUpdateLiteratureRequest(newLiteratureRequest, false);
            SetLiteratureRequestsFiltered();
        }

        // Delete Literature Request Command
        public ICommand DeleteLiteratureRequest
        {
            get
            {
                return new RelayCommand(DeleteLiteratureRequestExecute, CanDeleteLiteratureRequestExecute);
            }
        }
        /// <summary>
        /// ID &gt; 4 keeps the synthesized summary rows from being deleted.
        /// </summary>
        private bool CanDeleteLiteratureRequestExecute()
        {
            // Can only delete your own entries
            return SelectedLiteratureRequest != null && SelectedLiteratureRequest.ID > 4 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.SignedOut && JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.Edit;
        }
        private void DeleteLiteratureRequestExecute()
        {
            CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure);
            customWarningSmallView.Owner = System.Windows.Application.Current.MainWindow;
            customWarningSmallView.DataContext = this;
            // ShowDialog returns a nullable bool, and only an explicit true deletes. Cancelling or
            // closing the dialog leaves the data unchanged.
            if (customWarningSmallView.ShowDialog() == true)
            {
                // The ID has to be read before the selection is cleared on the next line.
                JWSchedulerDataObject.DeleteLiteratureRequest(SelectedLiteratureRequest.ID);
                SelectedLiteratureRequest = null;
                SetLiteratureRequestsFiltered();
            }
        }


        // LITERATURE ITEMS
        // Add New Literature Item Command
        public ICommand NewLiteratureItem
        {
            get
            {
                return new RelayCommand(NewLiteratureItemExecute, CanNewLiteratureItemExecute);
            }
        }
        private bool CanNewLiteratureItemExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.SignedOut && JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Only the ID is set, so every other field keeps the LiteratureItem defaults until the
        /// user edits it.
        /// </summary>
        private void NewLiteratureItemExecute()
        {
            // Create New Literature Item
            LiteratureItem newLiteratureItem = new LiteratureItem()
            {
                ID = JWSchedulerDataObject.LiteratureItemsNextID()
            };

            SelectedLiteratureItem = newLiteratureItem;
            JWSchedulerDataObject.AddUpdateLiteratureItem(newLiteratureItem, false);
            RaisePropertyChanged(nameof(LiteratureItemsFiltered));
        }

        // Delete Literature Item Command
        public ICommand DeleteLiteratureItem
        {
            get
            {
                return new RelayCommand(DeleteLiteratureItemExecute, CanDeleteLiteratureItemExecute);
            }
        }
        /// <summary>
        /// Inbuilt items cannot be deleted.
        /// </summary>
        private bool CanDeleteLiteratureItemExecute()
        {
            // Can only delete your own entries
            return SelectedLiteratureItem != null && !SelectedLiteratureItem.Inbuilt && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.SignedOut && JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.Edit;
        }
        private void DeleteLiteratureItemExecute()
        {
            CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure);
            customWarningSmallView.Owner = System.Windows.Application.Current.MainWindow;
            customWarningSmallView.DataContext = this;
            if (customWarningSmallView.ShowDialog() == true)
            {
                // As with requests, the ID is read before the selection is cleared, and then the
                // computed catalogue list is re-notified.
                JWSchedulerDataObject.DeleteLiteratureItem(SelectedLiteratureItem.ID);
                SelectedLiteratureItem = null;
                RaisePropertyChanged(nameof(LiteratureItemsFiltered));
            }
        }
    }
}
