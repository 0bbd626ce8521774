/*
 * Drives the exchange of public speakers between congregations: the bindable state for composing
 * an outgoing request and for replying to an incoming one, the listing of circuits, joining and
 * syncing them, and the sync run at start-up. Setters notify the view only on a real change, and
 * several cascade: choosing an approval sets the editable approved outline number, choosing an
 * outline sets the outline number, and choosing a schedule week sets the requested date.
 * GetCircuitsList and ConnectToCircuitAndSync are async void, run the connector calls through
 * Task.Run, and remember the location or circuit they started for, so a result that arrives after
 * the user has moved on does not overwrite the newer selection. The two start-up methods await the
 * connector directly and both end in FinishStartUpSync, which reduces the collected errors to one
 * status and one message. Requests are edited in memory, sent through the connector, and stored
 * locally only after a Connected result.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using JW_Scheduler.Views.PublicSpeakerSharingViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels
{
    /// <summary>
    /// Main part of PublicSpeakerSharingViewModel: the request and approval state the two other parts keep their fields for,
    /// the circuits (list, connect and sync), the start-up sync that MainViewModel runs, and opening an incoming request.
    /// All server work goes through JWSchedulerDataObject.PublicSpeakerSharingConnector.
    /// </summary>
    public partial class PublicSpeakerSharingViewModel : ObservableObject
    {
        //=======================================================================
        #region Request And Approval State

        public PublicSpeakerRequest NewEditOutgoingPublicSpeakerRequest
        {
            get => _newEditOutgoingPublicSpeakerRequest;
            set
            {
                // Assigning the same value again raises no notification, so bindings refresh only
                // on an actual change; the other setters below follow the same pattern.
                if (_newEditOutgoingPublicSpeakerRequest != value)
                {
                    _newEditOutgoingPublicSpeakerRequest = value;
                    RaisePropertyChanged("NewEditOutgoingPublicSpeakerRequest");
                }
            }
        }

        /// <summary>
        /// Filled by ProcessOpenIncomingRequest, either from the approvals a reply already holds or
        /// as freshly built ones; this is the list the reply dialog edits.
        /// </summary>
        public ObservableCollection<PublicSpeakerRequestApproval> PublicSpeakerRequestApprovals
        {
            get => _publicSpeakerRequestApprovals;
            set
            {
                if (_publicSpeakerRequestApprovals != value)
                {
                    _publicSpeakerRequestApprovals = value;
                    RaisePropertyChanged("PublicSpeakerRequestApprovals");
                }
            }
        }

        public PublicSpeakerRequestApproval SelectedPublicSpeakerRequestApproval
        {
            get => _selectedPublicSpeakerRequestApproval;
            set
            {
                if (_selectedPublicSpeakerRequestApproval != value)
                {
                    _selectedPublicSpeakerRequestApproval = value;
                    RaisePropertyChanged("SelectedPublicSpeakerRequestApproval");
                    // The speaker and the outline-editing permission both derive from the selected
                    // approval, so the view must re-read them whenever the selection changes.
                    RaisePropertyChanged("SelectedApprovedPublicSpeaker");
                    RaisePropertyChanged("CanChangeApprovedOutline");

                    // Seeds the editable number from the approval's outline so any edit starts
                    // from the current value; clearing the selection resets it to 0.
                    SelectedApprovedOutlineNumber = value?.Outline ?? 0;
                }
            }
        }

        /// <summary>The speaker of the selected approval: one of my congregation's speakers, or one of the other congregation's.</summary>
        public Person SelectedApprovedPublicSpeaker
        {
            get
            {
                // No approval selected, or one with a blank SpeakerID, shows no speaker.
                if (SelectedPublicSpeakerRequestApproval == null || string.IsNullOrWhiteSpace(SelectedPublicSpeakerRequestApproval.SpeakerID))
                {
                    return null;
                }

                // The approval's ID is first matched against ID in PublicSpeakersList; failing
                // that, it is converted by HelperMethods.SpeakerIDToPersonID and matched against
                // PersonID in AwayPublicSpeakersList. Null if neither list matches.
                return JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == SelectedPublicSpeakerRequestApproval.SpeakerID) ??
                    JWSchedulerDataObject.AwayPublicSpeakersList.FirstOrDefault(x => x.PersonID == HelperMethods.SpeakerIDToPersonID(SelectedPublicSpeakerRequestApproval.SpeakerID));
            }
        }

        public int SelectedApprovedOutlineNumber
        {
            get => _selectedApprovedOutlineNumber;
            set
            {
                if (_selectedApprovedOutlineNumber != value)
                {
                    _selectedApprovedOutlineNumber = value;
                    RaisePropertyChanged("SelectedApprovedOutlineNumber");
                }
            }
        }

        /// <summary>
        /// Set by ProcessSendOutgoingRequestAsync after each send attempt and reset to false
        /// whenever an incoming request is opened.
        /// </summary>
        public bool SendSuccess
        {
            get => _sendSuccess;
            set
            {
                if (_sendSuccess != value)
                {
                    _sendSuccess = value;
                    RaisePropertyChanged("SendSuccess");
                }
            }
        }

        public PublicSpeakerCongregation SelectedPublicSpeakerRequestedCongregation
        {
            get => _selectedPublicSpeakerRequestedCongregation;
            set
            {
                if (_selectedPublicSpeakerRequestedCongregation != value)
                {
                    _selectedPublicSpeakerRequestedCongregation = value;
                    RaisePropertyChanged("SelectedPublicSpeakerRequestedCongregation");
                }
            }
        }

        public DateTime? SelectedRequestedDate
        {
            get => _selectedRequestedDate;
            set
            {
                if (_selectedRequestedDate != value)
                {
                    _selectedRequestedDate = value;
                    RaisePropertyChanged("SelectedRequestedDate");
                }
            }
        }

        public ObservableCollection<DisplayWeekendSchedule> PublicTalkIncomingSchedule
        {
            get => _publicTalkIncomingSchedule;
            set
            {
                if (_publicTalkIncomingSchedule != value)
                {
                    _publicTalkIncomingSchedule = value;
                    RaisePropertyChanged("PublicTalkIncomingSchedule");
                }
            }
        }

        /// <summary>The week of the incoming schedule the request is for; choosing another week asks for that date.</summary>
        public int SelectedPublicTalkIncomingScheduleIndex
        {
            get => _selectedPublicTalkIncomingScheduleIndex;
            set
            {
                if (_selectedPublicTalkIncomingScheduleIndex != value)
                {
                    _selectedPublicTalkIncomingScheduleIndex = value;
                    RaisePropertyChanged("SelectedPublicTalkIncomingScheduleIndex");

                    // An index of -1 (no selection) or one past the end leaves
                    // SelectedRequestedDate unchanged instead of throwing; index 2 of a five-week
                    // schedule copies the third week's Date. PublicTalkIncomingSchedule must
                    // already be set before an index is assigned, because its Count is read here.
                    if (value >= 0 && value < PublicTalkIncomingSchedule.Count)
                    {
                        SelectedRequestedDate = PublicTalkIncomingSchedule[value].Date;
                    }
                }
            }
        }

        public ObservableCollection<Person> PublicSpeakersCanRequest
        {
            get => _publicSpeakersCanRequest;
            set
            {
                if (_publicSpeakersCanRequest != value)
                {
                    _publicSpeakersCanRequest = value;
                    RaisePropertyChanged("PublicSpeakersCanRequest");
                }
            }
        }

        public ObservableCollection<Outline> OutlinesSpeakerCanGive
        {
            get => _outlinesSpeakerCanGive;
            set
            {
                if (_outlinesSpeakerCanGive != value)
                {
                    _outlinesSpeakerCanGive = value;
                    RaisePropertyChanged("OutlinesSpeakerCanGive");
                }
            }
        }

        public Outline SelectedOutline
        {
            get => _selectedOutline;
            set
            {
                if (_selectedOutline != value)
                {
                    _selectedOutline = value;
                    RaisePropertyChanged("SelectedOutline");
                    // Keeps the number in step with the chosen outline, with 0 when the selection
                    // is cleared; setting SelectedOutlineNumber directly never changes
                    // SelectedOutline.
                    SelectedOutlineNumber = value?.Number ?? 0;
                }
            }
        }

        public int SelectedOutlineNumber
        {
            get => _selectedOutlineNumber;
            set
            {
                if (_selectedOutlineNumber != value)
                {
                    _selectedOutlineNumber = value;
                    RaisePropertyChanged("SelectedOutlineNumber");
                }
            }
        }

        /// <summary>The speaker of the selected requested speaker and outlines of the request.</summary>
        public Person SelectedRequestedPublicSpeaker
        {
            get => _selectedRequestedPublicSpeaker;
            set
            {
                if (_selectedRequestedPublicSpeaker != value)
                {
                    _selectedRequestedPublicSpeaker = value;
                    RaisePropertyChanged("SelectedRequestedPublicSpeaker");
                }
            }
        }

        #endregion

        //=======================================================================
        #region Commands

        public ICommand SendOutgoingRequestCommand => new RelayCommand(async () => await ProcessSendOutgoingRequestAsync());
        /// <summary>
        /// Every read of these properties builds a new RelayCommand; the async ones wrap the
        /// Task-returning methods below.
        /// </summary>
        public ICommand SendIncomingRequestReplyCommand => new RelayCommand(async () => await ProcessSendIncomingRequestReplyAsync());
        public ICommand AcknowledgeRequestCommand => new RelayCommand(ProcessAcknowledgeRequest);
        public ICommand CancelApprovalCommand => new RelayCommand(ProcessCancelApproval);
        public ICommand ChangeApprovedOutlineCommand => new RelayCommand(ChangeApprovedSpeakerOutlineNumber);
        /// <summary>
        /// Joining always targets the circuit selected at the moment of execution, with
        /// requestToJoin set to true.
        /// </summary>
        public ICommand RequestToJoinCircuitCommand => new RelayCommand(() => ConnectToCircuitAndSync(SelectedCircuit, true));

        #endregion

        //=======================================================================
        #region Circuits

        /// <summary>
        /// The location the circuits of the selected country (and, in the United States, region) are kept under on the server:
        /// the same number on every computer for the same country and region. 0: no location chosen yet.
        /// </summary>
        private int SelectedLocationID => Region.GetLocationID(SelectedCountryCode, SelectedRegionCode);

        /// <summary>Gets the shared circuits of the selected country and region, each with my congregation's status in it.</summary>
        private async void GetCircuitsList()
        {
            // The location is captured before the await so the result can afterwards be compared
            // with whatever location is selected by then.
            int locationID = SelectedLocationID;
            // 0 means no country or region has been chosen yet: no server call is made and the
            // loading and status flags are left as they are.
            if (locationID == 0)
            {
                return;
            }

            // Shows progress while the server call runs on a worker thread.
            IsLoading = true;
            SharingStatus = PublicSpeakerSharingStatus.Connecting;

            (PublicSpeakerSharingStatus status, string error, List<Circuit> circuits) = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.GetCircuits(locationID));

            // Another country or region was chosen meanwhile: its own call fills the list.
            if (locationID == SelectedLocationID)
            {
                SharingStatus = status;
                ErrorMessage = error;
                Circuits = circuits;
            }

            // Cleared whether or not the result was applied.
            IsLoading = false;
        }

        /// <summary>
        /// Connects to the circuit (refreshing my congregation's status in it). requestToJoin: my congregation asks to join it,
        /// sending its public data. A member (approved or guest) then syncs: sends my data, receives the other congregations'
        /// and the requests. The circuit's congregations are listed.
        /// </summary>
        private async void ConnectToCircuitAndSync(Circuit circuit, bool requestToJoin)
        {
            // Without a circuit nothing changes: no flags are set and no call is made.
            if (circuit == null)
            {
                return;
            }

            // Remembers which circuit this run belongs to; the check near the end compares against
            // it, so only the most recently chosen circuit updates the view.
            _connectedCircuitID = circuit.ID;
            IsLoading = true;
            SharingStatus = PublicSpeakerSharingStatus.Connecting;
            // Clears any earlier message so a stale error is not shown beside the new Connecting
            // status.
            ErrorMessage = "";

            (PublicSpeakerSharingStatus status, string error) = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.Connect(circuit));

            // A join request is sent only after a successful connect, only when one was asked for,
            // and only if the congregation is not already Approved or Guest.
            if (status == PublicSpeakerSharingStatus.Connected && requestToJoin && !IsMemberStatus(circuit.Status))
            {
                (status, error) = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.UpdateMyCongregationPublic(circuit.ID, false));

                // After a successful join request the circuit is added to my circuits once; the ID
                // check keeps a circuit that is already there from being added twice.
                if (status == PublicSpeakerSharingStatus.Connected && !JWSchedulerDataObject.Circuits.Any(x => x.ID == circuit.ID))
                {
                    JWSchedulerDataObject.AddUpdateCircuit(circuit, false);
                }
            }

            // circuit.Status is read again here, after Connect and any join request, to decide
            // whether this congregation is a member and may sync.
            if (status == PublicSpeakerSharingStatus.Connected && IsMemberStatus(circuit.Status))
            {
                (status, error) = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.SyncPublicSpeakerSharingData(circuit));
            }

            // Starts empty so a failed earlier step still yields an empty collection for the view,
            // not null.
            List<PublicSpeakerCongregation> congregations = new List<PublicSpeakerCongregation>();
            // Any earlier failure skips the listing; that step's status and error are what end up
            // shown.
            if (status == PublicSpeakerSharingStatus.Connected)
            {
                (status, error, congregations) = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.GetCongregationsPublic(circuit.ID));
            }

            // Another circuit was selected meanwhile: its own call shows its state.
            if (_connectedCircuitID == circuit.ID)
            {
                SharingStatus = status;
                ErrorMessage = error;
                PublicSpeakerCongregations = new ObservableCollection<PublicSpeakerCongregation>(congregations);
                RaisePropertyChanged("MyCircuitsList");
                RaisePropertyChanged("ShowNoMyCircuits");
                RaisePropertyChanged("CircuitsList");
                RaisePropertyChanged("RequestsList");
                // Loading is cleared only by the run that belongs to the current circuit; a stale
                // run leaves it for the newer one to clear.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Only Approved and Guest count as membership; every other status means no sync and allows
        /// a join request.
        /// </summary>
        private static bool IsMemberStatus(CircuitSharedCongregationStatuses status) =>
            status == CircuitSharedCongregationStatuses.Approved || status == CircuitSharedCongregationStatuses.Guest;

        /// <summary>
        /// At start-up, when my congregation has circuits: refreshes my status in each and syncs the circuits it is a member of
        /// (sends my data, receives the other congregations' and the requests). Runs off the UI thread: no collection of the view changes.
        /// </summary>
        public async Task InitialSyncMyCircuits()
        {
            // Circuits are handled one after another, and a failing circuit does not stop the
            // rest; its message is collected and the loop moves on.
            SharingStatus = PublicSpeakerSharingStatus.Connecting;
            List<string> errors = new List<string>();

            foreach (Circuit circuit in MyCircuitsList)
            {
                (PublicSpeakerSharingStatus status, string error) = await JWSchedulerDataObject.PublicSpeakerSharingConnector.Connect(circuit);

                if (status == PublicSpeakerSharingStatus.Connected && IsMemberStatus(circuit.Status))
                {
                    (status, error) = await JWSchedulerDataObject.PublicSpeakerSharingConnector.SyncPublicSpeakerSharingData(circuit);
                }

                // Only the Error status is reported; other statuses other than Connected are
                // neither synced nor added to the list. Each entry reads as the circuit name, a
                // colon, and the error text.
                if (status == PublicSpeakerSharingStatus.Error)
                {
                    errors.Add(circuit.Name + ": " + error);
                }
            }

            FinishStartUpSync(errors);
        }

        /// <summary>
        /// At start-up, when my congregation has no circuits yet: connects to my congregation's own circuit only to refresh its
        /// status there (it may have been approved meanwhile), and receives the requests if it is a member; nothing is sent.
        /// </summary>
        public async Task ConnectReadOnly()
        {
            SharingStatus = PublicSpeakerSharingStatus.Connecting;
            List<string> errors = new List<string>();

            // My circuit is the one in CircuitsList whose ID equals the congregation schedule's
            // CircuitID; if none matches, nothing connects and start-up ends with no errors.
            Circuit myCircuit = JWSchedulerDataObject.CircuitsList.FirstOrDefault(x => x.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID);
            if (myCircuit != null)
            {
                (PublicSpeakerSharingStatus status, string error) = await JWSchedulerDataObject.PublicSpeakerSharingConnector.Connect(myCircuit);

                // Only a member fetches requests; this path never sends any of my data.
                if (status == PublicSpeakerSharingStatus.Connected && IsMemberStatus(myCircuit.Status))
                {
                    (status, error) = await JWSchedulerDataObject.PublicSpeakerSharingConnector.GetPublicSpeakerRequests();
                }

                if (status == PublicSpeakerSharingStatus.Error)
                {
                    errors.Add(myCircuit.Name + ": " + error);
                }
            }

            FinishStartUpSync(errors);
        }

        private void FinishStartUpSync(List<string> errors)
        {
            // With no errors the result is Connected and an empty message; with two failing
            // circuits it is Error and the two entries on separate lines.
            SharingStatus = errors.Count == 0 ? PublicSpeakerSharingStatus.Connected : PublicSpeakerSharingStatus.Error;
            ErrorMessage = string.Join(Environment.NewLine, errors);

            if (errors.Count > 0)
            {
                // The combined message is logged once, not once per circuit.
                LogWriter.WriteErrorLog("PublicSpeakerSharingViewModel start-up sync: " + ErrorMessage);
            }

            // Recomputed after the sync because the requests and their ActionRequired flags may
            // have changed.
            JWSchedulerDataObject.SetShowPublicSpeakerSharingWarnings();

            RaisePropertyChanged("MyCircuitsList");
            RaisePropertyChanged("ShowNoMyCircuits");
            RaisePropertyChanged("RequestsList");
        }

        #endregion

        //=======================================================================
        #region Requests

        private void RefreshShowIncomingButtons()
        {
            // These properties are computed from the selected request and its approvals, so the
            // view must re-read them after any change to either.
            RaisePropertyChanged("ShowIncomingSendReply");
            RaisePropertyChanged("ShowIncomingAcknowledgeRequest");
            RaisePropertyChanged("ShowIncomingUpdateReply");
            RaisePropertyChanged("CanEditRequest");
            RaisePropertyChanged("CanChangeApprovedOutline");
            RaisePropertyChanged("IsCancelledOrNoApprovalsRequestSelected");
        }

        /// <summary>Shows the speaker and the first outline of the selected requested speaker and outlines.</summary>
        private void SetSelectedRequestedPublicSpeakerData()
        {
            // With no pair selected, the speaker is cleared and the outline number is set to 0.
            PublicSpeakerRequestSpeakerAndOutlinePair pair = SelectedRequestedSpeakerAndOutlinePair;

            if (pair == null)
            {
                SelectedRequestedPublicSpeaker = null;
                SelectedOutlineNumber = 0;
                return;
            }

            // Null when the pair's SpeakerID is not among my congregation's speakers.
            SelectedRequestedPublicSpeaker = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == pair.SpeakerID);
            // The pair's first outline number, or 0 when it lists no outlines.
            SelectedOutlineNumber = pair.Outlines.FirstOrDefault();

            Outline outline = OutlinesSpeakerCanGive.FirstOrDefault(x => x.Number == SelectedOutlineNumber);
            if (outline != null)
            {
                // The field is written directly, bypassing the setter, so SelectedOutlineNumber is
                // not set a second time; if the number is not among OutlinesSpeakerCanGive,
                // SelectedOutline keeps its previous value.
                _selectedOutline = outline;
                RaisePropertyChanged("SelectedOutline");
            }
        }

        /// <summary>
        /// Sends the new or edited outgoing request: the chosen week, and the chosen speaker and outline if any.
        /// </summary>
        private async Task ProcessSendOutgoingRequestAsync()
        {
            // No request is being composed, so there is nothing to send.
            if (NewEditOutgoingPublicSpeakerRequest == null)
            {
                return;
            }

            PublicSpeakerRequest request = NewEditOutgoingPublicSpeakerRequest;

            // A chosen week replaces all earlier dates with that one; with no week chosen, the
            // request keeps the dates it already had.
            if (SelectedRequestedDate.HasValue)
            {
                request.RequestedDates = new ObservableCollection<DateTime> { SelectedRequestedDate.Value };
            }

            // With no outline chosen (0), only the speaker is requested.
            if (SelectedPublicSpeaker != null)
            {
                if (SelectedOutlineNumber > 0)
                {
                    // AddOutline adds only to a speaker the request lists: a speaker chosen in the dialog is added first.
                    if (!request.RequestedSpeakersAndOutlines.Any(x => x.SpeakerID == SelectedPublicSpeaker.ID))
                    {
                        request.AddSpeaker(SelectedPublicSpeaker.ID);
                    }
                    request.AddOutline(SelectedPublicSpeaker.ID, SelectedOutlineNumber);
                }
                else
                {
                    request.AddSpeaker(SelectedPublicSpeaker.ID);
                }
            }

            // The request is stamped with the send time, its ActionRequired flag is cleared
            // because this side has now acted, and a log entry is appended before sending.
            request.DateRequested = DateTime.Now;
            request.ActionRequired = false;
            request.RequestLog += HelperMethods.CreatePublicSpeakerRequestLog(JWSchedulerDataObject, request, "");

            // Set before the await so the view shows progress; the tuple assignment then sets both
            // the status and the message from the result.
            SharingStatus = PublicSpeakerSharingStatus.Connecting;
            (SharingStatus, ErrorMessage) = await JWSchedulerDataObject.PublicSpeakerSharingConnector.SendPublicSpeakerRequest(request);

            // Only a Connected result stores the request, clears both change flags and selects the
            // sent request. Any other result keeps the in-memory edits unsent and marks them as
            // not sent.
            if (SharingStatus == PublicSpeakerSharingStatus.Connected)
            {
                // An edited request replaces the local one.
                JWSchedulerDataObject.AddUpdatePublicSpeakerRequest(request, false);
                SendSuccess = true;
                _requestChangedNotSent = false;
                _requestOutlineChanged = false;
                SelectedPublicSpeakerRequest = request;
            }
            else
            {
                SendSuccess = false;
                _requestChangedNotSent = true;
            }

            // Raised after both success and failure so the list shows the current state.
            RaisePropertyChanged("RequestsList");
        }

        /// <summary>Opens a request made to my congregation, to reply to it (or to see the reply sent).</summary>
        public void ProcessOpenIncomingRequest(int publicSpeakerRequestID = 0)
        {
            // Clears the flags left over from any earlier request, so the dialog starts clean.
            SendSuccess = false;
            _requestChangedNotSent = false;
            _requestOutlineChanged = false;

            // An ID above 0 switches to incoming requests and selects that request; 0 keeps the
            // current selection. An ID with no matching request leaves the selection null and the
            // method returns.
            if (publicSpeakerRequestID > 0)
            {
                OutgoingRequestsSelected = false;
                SelectedPublicSpeakerRequest = JWSchedulerDataObject.PublicSpeakerRequestsList.FirstOrDefault(x => x.ID == publicSpeakerRequestID);
            }

            if (SelectedPublicSpeakerRequest == null)
            {
                return;
            }

            // The requested speakers and dates are copied into new lists for the dialog to
            // display.
            SelectedPublicSpeakerRequestRequestedSpeakersAndOutlines = SelectedPublicSpeakerRequest.RequestedSpeakersAndOutlines.ToList();
            SelectedPublicSpeakerRequestRequestedDates = SelectedPublicSpeakerRequest.RequestedDates.ToList();

            if (SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals.Count > 0)
            {
                // A request that has already been replied to shows its approvals rebuilt into a
                // new collection, so the dialog edits that collection and not the request's own
                // list.
                PublicSpeakerRequestApprovals = SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals.ToList().ConvertAll(x => new PublicSpeakerRequestApproval(x)).ToObservableCollection();
            }
            else
            {
                // Not replied yet: one approval a requested date, for the first requested speaker and outline; the reply may cancel it.
                PublicSpeakerRequestSpeakerAndOutlinePair firstRequested = SelectedPublicSpeakerRequest.RequestedSpeakersAndOutlines.FirstOrDefault();

                // Two requested dates give two approvals in date order, each set to the first
                // requested speaker and that speaker's first outline. With no requested speaker,
                // SpeakerID is "" and Outline is 0.
                PublicSpeakerRequestApprovals = SelectedPublicSpeakerRequest.RequestedDates
                    .OrderBy(x => x)
                    .Select(x => new PublicSpeakerRequestApproval
                    {
                        Date = x,
                        SpeakerID = firstRequested?.SpeakerID ?? "",
                        Outline = firstRequested?.Outlines.FirstOrDefault() ?? 0,
                        Status = PublicSpeakerRequestApprovalStatuses.NotRequested
                    })
                    .ToList()
                    .ToObservableCollection();

                // A freshly built reply counts as unsent only when there is at least one approval
                // and the send-reply button is shown, so closing without sending triggers the
                // warning.
                _requestChangedNotSent = PublicSpeakerRequestApprovals.Count > 0 && ShowIncomingSendReply;
            }

            // The buttons must reflect the new approvals before the dialog opens.
            RefreshShowIncomingButtons();

            PublicSpeakerSharingIncomingRequestAndOutgoingReplyHeading = JWSchedulerDataObject.ProgramUI.IncomingRequest;
            RaisePropertyChanged("PublicSpeakerSharingIncomingRequestAndOutgoingReplyHeading");

            // Modal dialog bound to this view model; a window closed without a result yields null,
            // which is treated as false.
            bool dialogResult = new PublicSpeakerSharingIncomingRequestAndOutgoingReplyView
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ?? false;

            // The warning appears only when the dialog was not confirmed and changes are still
            // unsent.
            if (!dialogResult && _requestChangedNotSent)
            {
                new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingChangesMadeNotSent)
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this
                }.ShowDialog();
            }
        }

        /// <summary>The other congregation's confirmation or cancellation has been seen: no action is required any more.</summary>
        private void ProcessAcknowledgeRequest()
        {
            if (SelectedPublicSpeakerRequest != null)
            {
                // Only the local flag changes here; nothing is sent to the server.
                SelectedPublicSpeakerRequest.ActionRequired = false;
                JWSchedulerDataObject.SetShowPublicSpeakerSharingWarnings();
                RefreshShowIncomingButtons();
                RaisePropertyChanged("RequestsList");
            }
        }

        /// <summary>The reply will not approve the selected date.</summary>
        private void ProcessCancelApproval()
        {
            // An approval that is already cancelled is left alone, so the unsent flag is not
            // raised when nothing has actually changed.
            if (SelectedPublicSpeakerRequestApproval != null && SelectedPublicSpeakerRequestApproval.Status != PublicSpeakerRequestApprovalStatuses.Cancelled)
            {
                SelectedPublicSpeakerRequestApproval.Status = PublicSpeakerRequestApprovalStatuses.Cancelled;
                _requestChangedNotSent = true;
                // The item's status changed but the collection did not, so the collection property
                // is raised again for the view to re-read the items.
                RaisePropertyChanged("PublicSpeakerRequestApprovals");
            }
        }

        #endregion
    }
}
