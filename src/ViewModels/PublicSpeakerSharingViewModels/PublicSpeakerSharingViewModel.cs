/*
 * Backs the public speaker sharing screen with bindable properties over the shared
 * JWSchedulerDataObject. Each setter acts only when the value actually changes, and it raises
 * change notifications by property name. Choosing a country, and for "US" also a region, leads to
 * GetCircuitsList; picking a circuit fixes its primary or guest role and then calls
 * ConnectToCircuitAndSync. Many read-only properties are rebuilt on every read from the data
 * object or from other properties, so the setters raise those dependent names themselves. On the
 * requests tab, requests are split into incoming and outgoing by the congregation's ID, and the
 * selected request's status decides which actions are offered.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels
{
    public partial class PublicSpeakerSharingViewModel : ObservableObject
    {
        #region Private/Public Variables

        /// <summary>
        /// Set once by the constructor. Settings, circuit lists, requests and the congregation's
        /// own CircuitID are all read and written through this object.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Starts as Connecting until something assigns another status.
        /// </summary>
        private Enums.PublicSpeakerSharingStatus _sharingStatus = Enums.PublicSpeakerSharingStatus.Connecting;
        public Enums.PublicSpeakerSharingStatus SharingStatus
        {
            get
            {
                return _sharingStatus;
            }
            set
            {
                if(_sharingStatus != value)
                {
                    _sharingStatus = value;
                    RaisePropertyChanged("SharingStatus");
                }
            }
        }

        private string _errorMessage = "";
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if(_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        private bool _isLoading = false;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    RaisePropertyChanged("IsLoading");
                }
            }
        }

        /// <summary>
        /// Starts true, so the own-circuits view is the first one shown. The setter's side effects
        /// run only when the value flips.
        /// </summary>
        private bool _myCircuitsSelected = true;
        public bool MyCircuitsSelected
        {
            get
            {
                return _myCircuitsSelected;
            }
            set
            {
                if(_myCircuitsSelected != value)
                {
                    _myCircuitsSelected = value;
                    RaisePropertyChanged("MyCircuitsSelected");
                    // Clears the selection when the view switches. A null value skips both the
                    // role update and the sync in the SelectedCircuit setter.
                    SelectedCircuit = null;
                    // The last browsed country and region are restored from settings only when
                    // switching away from own circuits.
                    if (!value)
                    {
                        if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.LastCountryCode))
                        {
                            SelectedCountryCode = JWSchedulerDataObject.Settings.LastCountryCode;
                        }
                        // This check runs after the country step. A non-US country blanks the
                        // region, which also writes an empty LastRegionCode, so this restore is
                        // then skipped. For "US" the saved region survives, and restoring it
                        // fetches that region's circuits.
                        if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.LastRegionCode))
                        {
                            SelectedRegionCode = JWSchedulerDataObject.Settings.LastRegionCode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt on each read. Circuits with status NA or Create are dropped, Approved ones come
        /// first, and within each group Primary-type ones come first. OrderByDescending on a bool
        /// puts true before false, so an Approved Guest circuit precedes a Requested Primary one.
        /// </summary>
        public List<Circuit> MyCircuitsList
        {
            get
            {
                return JWSchedulerDataObject.CircuitsList
                    .Where(x => x.Status != Enums.CircuitSharedCongregationStatuses.NA && x.Status != Enums.CircuitSharedCongregationStatuses.Create)
                    .OrderByDescending(x => x.Status == Enums.CircuitSharedCongregationStatuses.Approved)
                    .ThenByDescending(x => x.Type == Enums.CircuitSharedTypes.Primary)
                    .ToList();
            }
        }

        /// <summary>
        /// Starts empty, so ShowSelectCountry stays true until a country is chosen.
        /// </summary>
        private string _selectedCountryCode = "";
        public string SelectedCountryCode
        {
            get
            {
                return _selectedCountryCode;
            }
            set
            {
                if(_selectedCountryCode != value)
                {
                    _selectedCountryCode = value;
                    RaisePropertyChanged("SelectedCountryCode");
                    // These dependents are computed from the country code, so the setter raises
                    // them here.
                    RaisePropertyChanged("ShowSelectCountry");
                    RaisePropertyChanged("ShowRegions");
                    RaisePropertyChanged("ShowSelectRegion");
                    RaisePropertyChanged("Regions");
                    // Saved so that switching back from own circuits can restore this country.
                    JWSchedulerDataObject.Settings.LastCountryCode = SelectedCountryCode;

                    // "US" circuits are fetched per region, so the old lists are cleared in place
                    // until a region is picked. Circuits is a plain List and its Clear raises
                    // nothing, so the derived names are raised by hand.
                    if (value == "US")
                    {
                        PublicSpeakerCongregations.Clear();
                        Circuits.Clear();

                        RaisePropertyChanged("PublicSpeakerCongregations");
                        RaisePropertyChanged("PublicSpeakerCongregationsOrdered");
                        RaisePropertyChanged("Circuits");
                        RaisePropertyChanged("CircuitsList");
                        RaisePropertyChanged("ShowNoCircuits");
                    }
                    else
                    {
                        // Any other country has no region step. The region is blanked, which also
                        // saves an empty LastRegionCode, and circuits are fetched for the country
                        // at once. The blank region value keeps the region setter from fetching a
                        // second time.
                        SelectedRegionCode = "";
                        GetCircuitsList();
                    }
                }
            }
        }

        /// <summary>
        /// Only "US" shows the region picker. This matches ShowSelectRegion and the branch in the
        /// country setter.
        /// </summary>
        public bool ShowRegions
        {
            get
            {
                return SelectedCountryCode == "US";
            }
        }

        /// <summary>
        /// Starts null rather than "", so the first blanking done by the country setter counts as a
        /// change and is saved.
        /// </summary>
        private string _selectedRegionCode;
        public string SelectedRegionCode
        {
            get
            {
                return _selectedRegionCode;
            }
            set
            {
                if(_selectedRegionCode != value)
                {
                    _selectedRegionCode = value;
                    RaisePropertyChanged("SelectedRegionCode");
                    RaisePropertyChanged("ShowSelectRegion");
                    // Saved even when blank, which is how a non-US country clears the stored
                    // region.
                    JWSchedulerDataObject.Settings.LastRegionCode = SelectedRegionCode;
                    // A blank region is only recorded and does not fetch, so the current circuits
                    // stay as they are.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        GetCircuitsList();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt from UI.Regions on each read, keeping only regions of the selected country and
        /// sorting them by name. It is empty while no country is chosen.
        /// </summary>
        public List<Region> Regions
        {
            get
            {
                return JWSchedulerDataObject.UI.Regions
                    .Where(x => x.CountryCode == SelectedCountryCode)
                    .OrderBy(x => x.Name)
                    .ToList();
            }
        }

        /// <summary>
        /// Raises no notification, so values the view types in reach it, but writes from code do
        /// not refresh the view.
        /// </summary>
        public string NewCircuitName { get; set; } = "";

        /// <summary>
        /// The setter compares references, so only assigning a new list raises the derived names.
        /// In-place edits must raise them by hand, as the "US" branch does.
        /// </summary>
        private List<Circuit> _circuits = new List<Circuit>();
        public List<Circuit> Circuits
        {
            get
            {
                return _circuits;
            }
            set
            {
                if(_circuits != value)
                {
                    _circuits = value;
                    RaisePropertyChanged("Circuits");
                    RaisePropertyChanged("CircuitsList");
                    RaisePropertyChanged("ShowNoCircuits");
                }
            }
        }

        /// <summary>
        /// Sort keys, in order: the congregation's own circuit first; then Status by descending
        /// enum value; then the text before the first '-', which is the whole name when there is no
        /// dash because Split always returns at least one element ("AB-12" gives "AB"); then what
        /// HelperMethods.GetNumbersFromString returns for the name; and last the reversed name as a
        /// tie-breaker.
        /// </summary>
        public List<Circuit> CircuitsList
        {
            get
            {
                return Circuits
                    .OrderByDescending(x => x.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID)
                    .ThenByDescending(x => x.Status)
                    .ThenBy(x => x.Name.Split('-').FirstOrDefault())
                    .ThenBy(x => HelperMethods.GetNumbersFromString(x.Name, true))
                    .ThenBy(x => new string(x.Name.Reverse().ToArray()))
                    .ToList();
            }
        }

        private Circuit _selectedCircuit;
        public Circuit SelectedCircuit
        {
            get
            {
                return _selectedCircuit;
            }
            set
            {
                if(_selectedCircuit != value)
                {
                    _selectedCircuit = value;
                    RaisePropertyChanged("SelectedCircuit");
                    RaisePropertyChanged("IsCircuitSelected");

                    if(value != null)
                    {
                        // The role comes from whether this circuit is the congregation's
                        // CircuitID. Because the derived value always agrees with that ID, the
                        // SelectedMyCircuitType setter takes neither dialog branch here, so
                        // selecting a circuit never prompts.
                        SelectedMyCircuitType = value.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID ? Enums.CircuitSharedTypes.Primary : Enums.CircuitSharedTypes.Guest;
                        // Runs only for a non-null circuit and only after the role is set, so
                        // clearing the selection never starts a connection.
                        ConnectToCircuitAndSync(value, false);
                    }
                }
            }
        }
        public bool IsCircuitSelected
        {
            get
            {
                return SelectedCircuit != null;
            }
        }

        /// <summary>
        /// Starts as Primary. It is a separate value from SelectedMyCircuitType, which reflects the
        /// selected circuit's role.
        /// </summary>
        private Enums.CircuitSharedTypes _selectedCircuitType = Enums.CircuitSharedTypes.Primary;
        public Enums.CircuitSharedTypes SelectedCircuitType
        {
            get
            {
                return _selectedCircuitType;
            }
            set
            {
                if(_selectedCircuitType != value)
                {
                    _selectedCircuitType = value;
                    RaisePropertyChanged("SelectedCircuitType");
                }
            }
        }

        /// <summary>
        /// Starts at the enum's default value until a circuit is selected.
        /// </summary>
        private Enums.CircuitSharedTypes _selectedMyCircuitType;
        public Enums.CircuitSharedTypes SelectedMyCircuitType
        {
            get
            {
                return _selectedMyCircuitType;
            }
            // SelectedCircuit must be set whenever the value differs, because its ID is read
            // below. Changing a circuit's role so that it no longer matches the stored CircuitID
            // asks for confirmation first.
            set
            {
                if (_selectedMyCircuitType != value)
                {
                    if (value == Enums.CircuitSharedTypes.Primary)
                    {
                        if (SelectedCircuit.ID != JWSchedulerDataObject.CongregationSchedule.CircuitID)
                        {
                            // A modal dialog owned by the main window, with this view model as its
                            // DataContext so the dialog can bind to it. Only a true result counts
                            // as confirmation; false or null are treated as declined.
                            CustomAreYouSure customAreYouSure = new CustomAreYouSure
                            {
                                Owner = Application.Current.MainWindow,
                                DataContext = this
                            };
                            bool? result = customAreYouSure.ShowDialog();

                            if (result == true)
                            {
                                _selectedMyCircuitType = value;
                                // Confirmed: storing this ID makes the circuit the congregation's
                                // primary circuit, which also changes how it sorts in CircuitsList
                                // and the role derived when it is next selected.
                                JWSchedulerDataObject.CongregationSchedule.CircuitID = SelectedCircuit.ID;
                                RaisePropertyChanged("MyCircuitsList");
                                RaisePropertyChanged("SelectedMyCircuitType");
                                return;
                            }
                            // Declined: the field keeps its old value. Raising the name makes the
                            // bound control read that value back and revert the user's choice.
                            RaisePropertyChanged("SelectedMyCircuitType");
                            return;
                        }
                    }
                    else
                    {
                        // Guest on the circuit that is currently the primary one would leave the
                        // congregation without a primary circuit, so this also needs confirmation.
                        if (SelectedCircuit.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID)
                        {
                            CustomAreYouSure customAreYouSure = new CustomAreYouSure
                            {
                                Owner = Application.Current.MainWindow,
                                DataContext = this
                            };
                            bool? result = customAreYouSure.ShowDialog();

                            if (result == true)
                            {
                                _selectedMyCircuitType = value;
                                // Confirmed: CircuitID becomes "0000-0000", so this circuit no
                                // longer matches it in the checks above or in CircuitsList
                                // ordering.
                                JWSchedulerDataObject.CongregationSchedule.CircuitID = "0000-0000";
                                RaisePropertyChanged("MyCircuitsList");
                                RaisePropertyChanged("SelectedMyCircuitType");
                                return;
                            }
                            RaisePropertyChanged("SelectedMyCircuitType");
                            return;
                        }
                    }

                    // Reached when no prompt is needed, for example when Primary is set on the
                    // circuit that already matches CircuitID.
                    _selectedMyCircuitType = value;
                }
                // Raised even when the value did not change, so the bound control always shows the
                // stored role.
                RaisePropertyChanged("SelectedMyCircuitType");
            }
        }

        /// <summary>
        /// The ordered view is rebuilt from this collection, so its contents and the warning flag
        /// are only re-evaluated when a new collection is assigned.
        /// </summary>
        private ObservableCollection<PublicSpeakerCongregation> _publicSpeakerCongregations = new ObservableCollection<PublicSpeakerCongregation>();
        public ObservableCollection<PublicSpeakerCongregation> PublicSpeakerCongregations
        {
            get
            {
                return _publicSpeakerCongregations;
            }
            set
            {
                if(_publicSpeakerCongregations != value)
                {
                    _publicSpeakerCongregations = value;
                    RaisePropertyChanged("PublicSpeakerCongregations");
                    RaisePropertyChanged("PublicSpeakerCongregationsOrdered");

                    if(value != null)
                    {
                        // The data object's warning is on when any congregation is still
                        // Requested. For example, one Requested among three Approved sets it to
                        // true.
                        if (value.Any(x => x.Status == Enums.CircuitSharedCongregationStatuses.Requested))
                        {
                            JWSchedulerDataObject.ShowPublicSpeakerSharingCongregationsWarning = true;
                            return;
                        }
                    }
                    // A null collection, or one with no Requested entries, turns the warning off.
                    JWSchedulerDataObject.ShowPublicSpeakerSharingCongregationsWarning = false;
                }
            }
        }

        /// <summary>
        /// Rebuilt on each read: Approved first, then Primary type first, then by circuit name and
        /// by congregation name.
        /// </summary>
        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsOrdered
        {
            get
            {
                return PublicSpeakerCongregations
                    .OrderByDescending(x => x.Status == Enums.CircuitSharedCongregationStatuses.Approved)
                    .ThenByDescending(x => x.Type == Enums.CircuitSharedTypes.Primary)
                    .ThenBy(x => x.CircuitName)
                    .ThenBy(x => x.Name)
                    .ToList();
            }
        }

        private PublicSpeakerCongregation _selectedPublicSpeakerCongregation;
        public PublicSpeakerCongregation SelectedPublicSpeakerCongregation
        {
            get
            {
                return _selectedPublicSpeakerCongregation;
            }
            set
            {
                if(_selectedPublicSpeakerCongregation != value)
                {
                    _selectedPublicSpeakerCongregation = value;
                    RaisePropertyChanged("SelectedPublicSpeakerCongregation");
                    RaisePropertyChanged("IsCongregationSelected");
                }
            }
        }
        public bool IsCongregationSelected
        {
            get
            {
                return SelectedPublicSpeakerCongregation != null;
            }
        }

        private string _selectedPublicSpeakerCongregationCOBEInformation;
        public string SelectedPublicSpeakerCongregationCOBEInformation
        {
            get
            {
                return _selectedPublicSpeakerCongregationCOBEInformation;
            }
            set
            {
                if(_selectedPublicSpeakerCongregationCOBEInformation != value)
                {
                    _selectedPublicSpeakerCongregationCOBEInformation = value;
                    RaisePropertyChanged("SelectedPublicSpeakerCongregationCOBEInformation");
                }
            }
        }

        private string _selectedPublicSpeakerCongregationPTCInformation;
        public string SelectedPublicSpeakerCongregationPTCInformation
        {
            get
            {
                return _selectedPublicSpeakerCongregationPTCInformation;
            }
            set
            {
                if(_selectedPublicSpeakerCongregationPTCInformation != value)
                {
                    _selectedPublicSpeakerCongregationPTCInformation = value;
                    RaisePropertyChanged("SelectedPublicSpeakerCongregationPTCInformation");
                }
            }
        }

        private string _connectedCircuitID;


        /// <summary>
        /// Rebuilds MyCircuitsList on every read just to count it.
        /// </summary>
        public bool ShowNoMyCircuits
        {
            get
            {
                return MyCircuitsList.Count() == 0;
            }
        }

        public bool ShowSelectCountry
        {
            get
            {
                return string.IsNullOrWhiteSpace(SelectedCountryCode);
            }
        }

        /// <summary>
        /// True only for "US" with a blank region. Once a region is chosen the prompt goes away and
        /// ShowNoCircuits can take over.
        /// </summary>
        public bool ShowSelectRegion
        {
            get
            {
                return SelectedCountryCode == "US" && string.IsNullOrWhiteSpace(SelectedRegionCode);
            }
        }

        /// <summary>
        /// Reports "no circuits" only after the location is fully chosen. "US" with a blank region
        /// gives false so the region prompt shows instead, while "DE" with an empty Circuits list
        /// gives true.
        /// </summary>
        public bool ShowNoCircuits
        {
            get
            {
                if(!string.IsNullOrWhiteSpace(SelectedCountryCode))
                {
                    if(SelectedCountryCode != "US" || !string.IsNullOrWhiteSpace(SelectedRegionCode))
                    {
                        return Circuits.Count() == 0;
                    }
                }
                return false;
            }
        }

        #region Requests Tab Variables

        private bool _requestChangedNotSent;
        private bool _requestOutlineChanged;

        /// <summary>
        /// Starts false, so incoming requests are shown first.
        /// </summary>
        private bool _outgoingRequestsSelected;
        public bool OutgoingRequestsSelected
        {
            get
            {
                return _outgoingRequestsSelected;
            }
            set
            {
                if(_outgoingRequestsSelected != value)
                {
                    _outgoingRequestsSelected = value;
                    RaisePropertyChanged("OutgoingRequestsSelected");
                    RaisePropertyChanged("RequestsList");
                    // Clears the selection so that a request from the other list does not stay
                    // selected. This also runs the selection setter's button refresh.
                    SelectedPublicSpeakerRequest = null;
                }
            }
        }

        /// <summary>
        /// Raises no notification, so changes made from code after binding are not shown.
        /// </summary>
        public string PublicSpeakerSharingIncomingRequestAndOutgoingReplyHeading { get; set; }

        private PublicSpeakerRequest _selectedPublicSpeakerRequest;
        public PublicSpeakerRequest SelectedPublicSpeakerRequest
        {
            get
            {
                return _selectedPublicSpeakerRequest;
            }
            set
            {
                if(_selectedPublicSpeakerRequest != value)
                {
                    _selectedPublicSpeakerRequest = value;
                    RaisePropertyChanged("SelectedPublicSpeakerRequest");
                    RaisePropertyChanged("IsPublicSpeakerRequestSelected");
                    RaisePropertyChanged("SelectedPublicSpeakerRequestCongregation");
                    // Runs after the notifications so it sees the new selection.
                    RefreshShowIncomingButtons();
                }
            }
        }
        public bool IsPublicSpeakerRequestSelected
        {
            get
            {
                return SelectedPublicSpeakerRequest != null;
            }
        }

        /// <summary>
        /// Incoming requests show the congregation that sent them and outgoing ones show the
        /// congregation asked. Both are looked up by ID in PublicSpeakerCongregationsList and give
        /// null when no congregation matches.
        /// </summary>
        public PublicSpeakerCongregation SelectedPublicSpeakerRequestCongregation
        {
            get
            {
                if(SelectedPublicSpeakerRequest != null)
                {
                    if(!OutgoingRequestsSelected)
                    {
                        return JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == SelectedPublicSpeakerRequest.RequesterCongregationID);
                    }
                    else
                    {
                        return JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == SelectedPublicSpeakerRequest.RequestedCongregationID);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Reply is offered only for incoming requests that are still NewRequest or Edited.
        /// </summary>
        public bool ShowIncomingSendReply
        {
            get
            {
                return !OutgoingRequestsSelected && SelectedPublicSpeakerRequest != null && (SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.NewRequest ||
                    SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Edited);
            }
        }

        /// <summary>
        /// Acknowledge applies only to incoming ConfirmedUpdated or Cancelled requests, and only
        /// while ActionRequired is set.
        /// </summary>
        public bool ShowIncomingAcknowledgeRequest
        {
            get
            {
                if(!OutgoingRequestsSelected && SelectedPublicSpeakerRequest != null)
                {
                    if(SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated ||
                        SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Cancelled)
                    {
                        return SelectedPublicSpeakerRequest.ActionRequired;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Excludes whatever Acknowledge shows. For example, an incoming ConfirmedUpdated request
        /// with ActionRequired true shows Acknowledge only; once ActionRequired is false it shows
        /// Update instead.
        /// </summary>
        public bool ShowIncomingUpdateReply
        {
            get
            {
                return !OutgoingRequestsSelected && ShowIncomingAcknowledgeRequest == false && SelectedPublicSpeakerRequest != null && (SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedApprovals ||
                    SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Confirmed || SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated);
            }
        }

        /// <summary>
        /// Unlike the incoming buttons, this ignores direction and looks only at the NewRequest and
        /// Edited statuses.
        /// </summary>
        public bool CanEditRequest
        {
            get
            {
                return SelectedPublicSpeakerRequest != null && (SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.NewRequest ||
                    SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Edited);
            }
        }

        /// <summary>
        /// Needs both an approved speaker selection and a request that has at least been replied to
        /// with approvals.
        /// </summary>
        public bool CanChangeApprovedOutline
        {
            get
            {
                return SelectedApprovedPublicSpeaker != null && (SelectedPublicSpeakerRequest != null && (SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedApprovals ||
                    SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Confirmed || SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated));
            }
        }

        /// <summary>
        /// True for requests that ended without a booking: Cancelled, or replied with no approvals.
        /// </summary>
        public bool IsCancelledOrNoApprovalsRequestSelected
        {
            get
            {
                return SelectedPublicSpeakerRequest != null && (SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Cancelled ||
                    SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedNoApprovals);
            }
        }

        /// <summary>
        /// A request is incoming when it asks this congregation and outgoing otherwise. Both lists
        /// are rebuilt on each read, newest date first.
        /// </summary>
        public List<PublicSpeakerRequest> RequestsList
        {
            get
            {
                if(!OutgoingRequestsSelected)
                {
                    return JWSchedulerDataObject.PublicSpeakerRequestsList
                        .Where(x => x.RequestedCongregationID == JWSchedulerDataObject.Congregation.ID)
                        .OrderByDescending(x => x.Date)
                        .ToList();
                }
                else
                {
                    return JWSchedulerDataObject.PublicSpeakerRequestsList
                        .Where(x => x.RequestedCongregationID != JWSchedulerDataObject.Congregation.ID)
                        .OrderByDescending(x => x.Date)
                        .ToList();
                }
            }
        }

        private ObservableCollection<PublicSpeakerRequestApproval> _publicSpeakerRequestApprovals = new ObservableCollection<PublicSpeakerRequestApproval>();

        private List<PublicSpeakerRequestSpeakerAndOutlinePair> _selectedPublicSpeakerRequestRequestedSpeakersAndOutlines;
        public List<PublicSpeakerRequestSpeakerAndOutlinePair> SelectedPublicSpeakerRequestRequestedSpeakersAndOutlines
        {
            get
            {
                return _selectedPublicSpeakerRequestRequestedSpeakersAndOutlines;
            }
            set
            {
                if(_selectedPublicSpeakerRequestRequestedSpeakersAndOutlines != value)
                {
                    _selectedPublicSpeakerRequestRequestedSpeakersAndOutlines = value;
                    RaisePropertyChanged("SelectedPublicSpeakerRequestRequestedSpeakersAndOutlines");
                }
            }
        }

        private List<DateTime> _selectedPublicSpeakerRequestRequestedDates;
        public List<DateTime> SelectedPublicSpeakerRequestRequestedDates
        {
            get
            {
                return _selectedPublicSpeakerRequestRequestedDates;
            }
            set
            {
                if(_selectedPublicSpeakerRequestRequestedDates != value)
                {
                    _selectedPublicSpeakerRequestRequestedDates = value;
                    RaisePropertyChanged("SelectedPublicSpeakerRequestRequestedDates");
                }
            }
        }

        private PublicSpeakerRequestSpeakerAndOutlinePair _selectedRequestedSpeakerAndOutlinePair;
        public PublicSpeakerRequestSpeakerAndOutlinePair SelectedRequestedSpeakerAndOutlinePair
        {
            get
            {
                return _selectedRequestedSpeakerAndOutlinePair;
            }
            set
            {
                if(_selectedRequestedSpeakerAndOutlinePair != value)
                {
                    _selectedRequestedSpeakerAndOutlinePair = value;
                    RaisePropertyChanged("SelectedRequestedSpeakerAndOutlinePair");
                    RaisePropertyChanged("CanSelectOutline");

                    // Runs after the notifications, so the refresh sees the new pair.
                    SetSelectedRequestedPublicSpeakerData();
                }
            }
        }
        /// <summary>
        /// Outline selection stays disabled until a requested speaker pair is selected.
        /// </summary>
        public bool CanSelectOutline
        {
            get
            {
                return SelectedRequestedSpeakerAndOutlinePair != null;
            }
        }

        private Person _selectedPublicSpeaker;
        public Person SelectedPublicSpeaker
        {
            get
            {
                return _selectedPublicSpeaker;
            }
            set
            {
                if(_selectedPublicSpeaker != value)
                {
                    _selectedPublicSpeaker = value;
                    RaisePropertyChanged("SelectedPublicSpeaker");
                    // The speaker's outlines are refreshed before the pair lookup below.
                    SetOutlinesSpeakerCanGive();

                    if (value != null && NewEditOutgoingPublicSpeakerRequest != null)
                    {
                        // Only while a new or edited outgoing request exists. The pair is null
                        // when the speaker is not in that request, which turns CanSelectOutline
                        // off.
                        SelectedRequestedSpeakerAndOutlinePair = NewEditOutgoingPublicSpeakerRequest.RequestedSpeakersAndOutlines.FirstOrDefault(x => x.SpeakerID == value.ID);
                    }
                }
            }
        }

        private Person _selectedRequestedPublicSpeaker;

        private ObservableCollection<Person> _publicSpeakersCanRequest = new ObservableCollection<Person>();
        private ObservableCollection<Outline> _outlinesSpeakerCanGive = new ObservableCollection<Outline>();

        private Outline _selectedOutline;

        private int _selectedOutlineNumber;

        private PublicSpeakerRequestApproval _selectedPublicSpeakerRequestApproval;

        private int _selectedApprovedOutlineNumber;

        private bool _sendSuccess;

        private PublicSpeakerCongregation _selectedPublicSpeakerRequestedCongregation;

        private PublicSpeakerRequest _newEditOutgoingPublicSpeakerRequest;

        private int _selectedPublicTalkIncomingScheduleIndex;
        private ObservableCollection<DisplayWeekendSchedule> _publicTalkIncomingSchedule = new ObservableCollection<DisplayWeekendSchedule>();
        private DateTime? _selectedRequestedDate;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the data object. All other state starts from the field initializers, such as
        /// Connecting status, the own-circuits view and an empty country.
        /// </summary>
        public PublicSpeakerSharingViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #endregion
    }
}
