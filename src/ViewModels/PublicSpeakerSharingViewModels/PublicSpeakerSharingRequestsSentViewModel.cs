/*
 * Backs the screen for public speaker requests this congregation sent to other congregations.
 * Requests filters the shared JWSchedulerDataObject.PublicSpeakerRequests to those naming this
 * congregation as the requester and matching the status filter, sorted by send date. The selected
 * request drives the status text and color. The cancel command fills a heading and summary, opens
 * a confirmation dialog bound to this view model, and on confirmation sends a cancelled copy of
 * the request through the sharing connector. Only after the connector reports Connected is the
 * matching assignment removed, the local request marked cancelled and the selection cleared.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels
{
    class PublicSpeakerSharingRequestsSentViewModel : ObservableObject
    {
        /// <summary>
        /// Connection state shown to the user; it is set to Connecting before each connector call
        /// and to the connector's reported state afterwards.
        /// </summary>
        private PublicSpeakerSharingStatus _sharingStatus;
        private string _errorMessage = "";
        private PublicSpeakerRequest _selectedPublicSpeakerRequest;

        /// <summary>
        /// Requests, congregations, speakers, outlines, assignments, UI strings, settings and the
        /// connector are all read from here, so it must be set before use.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; set; }

        public PublicSpeakerSharingRequestsSentViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public PublicSpeakerSharingStatus SharingStatus
        {
            get => _sharingStatus;
            set
            {
                if (_sharingStatus != value)
                {
                    _sharingStatus = value;
                    RaisePropertyChanged(nameof(SharingStatus));
                }
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        /// <summary>
        /// Also raises the two computed status properties, since both derive from the selection.
        /// </summary>
        public PublicSpeakerRequest SelectedPublicSpeakerRequest
        {
            get => _selectedPublicSpeakerRequest;
            set
            {
                if (_selectedPublicSpeakerRequest != value)
                {
                    _selectedPublicSpeakerRequest = value;
                    RaisePropertyChanged(nameof(SelectedPublicSpeakerRequest));
                    RaisePropertyChanged(nameof(SelectedRequestStatus));
                    RaisePropertyChanged(nameof(SelectedRequestStatusColor));
                }
            }
        }

        /// <summary>
        /// Same filtering as on the received side, but keyed on RequesterCongregationID. Filter 0
        /// keeps every status, while e.g. a filter of 3 keeps only requests whose Status casts to
        /// 3. A new list is built on each read.
        /// </summary>
        public List<PublicSpeakerRequest> Requests
        {
            get
            {
                if (SelectedRequestsFilter != 0) 
                    return JWSchedulerDataObject.PublicSpeakerRequests.Where(x => x.RequesterCongregationID == JWSchedulerDataObject.Congregation.ID && (int)x.Status == SelectedRequestsFilter).OrderBy(x => x.DateRequestSent).ToList();
                else
                    return JWSchedulerDataObject.PublicSpeakerRequests.Where(x => x.RequesterCongregationID == JWSchedulerDataObject.Congregation.ID).OrderBy(x => x.DateRequestSent).ToList();
            }
        }        

        /// <summary>
        /// Indexes ProgramUI.PublicSpeakerRequestStatus by the status's integer value, so that
        /// array needs an entry for every status.
        /// </summary>
        public string SelectedRequestStatus
        {
            get
            {
                if (SelectedPublicSpeakerRequest == null)
                    return "";

                return JWSchedulerDataObject.ProgramUI.PublicSpeakerRequestStatus[(int)SelectedPublicSpeakerRequest.Status];
            }
        }

        /// <summary>
        /// Four known statuses map to their own brushes; no selection or any other status gives
        /// black.
        /// </summary>
        public SolidColorBrush SelectedRequestStatusColor
        {
            get
            {
                if (SelectedPublicSpeakerRequest != null)
                {
                    if (SelectedPublicSpeakerRequest.Status == PublicSpeakerRequestStatus.Approved)
                        return Brushes.DarkGreen;
                    else if (SelectedPublicSpeakerRequest.Status == PublicSpeakerRequestStatus.Requested)
                        return Brushes.DarkOrange;
                    else if (SelectedPublicSpeakerRequest.Status == PublicSpeakerRequestStatus.Denied)
                        return Brushes.Red;
                    else if (SelectedPublicSpeakerRequest.Status == PublicSpeakerRequestStatus.Cancelled)
                        return Brushes.Gray;
                }

                return Brushes.Black;
            }
        }

        /// <summary>
        /// 0 is the show-all value that Requests checks for.
        /// </summary>
        private int _selectedRequestsFilter = 0;
        public int SelectedRequestsFilter
        {
            get => _selectedRequestsFilter;
            set
            {
                if (_selectedRequestsFilter != value)
                {
                    _selectedRequestsFilter = value;
                    RaisePropertyChanged(nameof(SelectedRequestsFilter));
                    RaisePropertyChanged(nameof(Requests));
                }
            }
        }

        /// <summary>
        /// These raise no change notification; CancelRequestExecute sets them before creating the
        /// dialog that binds to them.
        /// </summary>
        public string SelectedRequestHeading { get; set; }
        public string SelectedRequestSummary { get; set; }

        private string _selectedRequestMessage = "";
        /// <summary>
        /// Note typed in the confirmation dialog; it is cleared before each dialog and passed into
        /// the new log entry.
        /// </summary>
        public string SelectedRequestMessage
        {
            get => _selectedRequestMessage;
            set
            {
                if (_selectedRequestMessage != value)
                {
                    _selectedRequestMessage = value;
                    RaisePropertyChanged(nameof(SelectedRequestMessage));
                }
            }
        }

        /// <summary>
        /// Sends a cancelled copy so the local request is untouched if the send fails, and captures
        /// the selection because it can change during the await. Because it is async void,
        /// CancelRequestExecute returns before the send finishes.
        /// </summary>
        private async void ProcessCancelMyRequest()
        {
            var selectedRequest = SelectedPublicSpeakerRequest;
            var request = new PublicSpeakerRequest()
            {
                ID = SelectedPublicSpeakerRequest.ID,
                CircuitID = SelectedPublicSpeakerRequest.CircuitID,
                DateRequestSent = SelectedPublicSpeakerRequest.DateRequestSent,
                DateRequested = SelectedPublicSpeakerRequest.DateRequested,
                RequesterCongregationID = SelectedPublicSpeakerRequest.RequesterCongregationID,
                RequestedCongregationID = SelectedPublicSpeakerRequest.RequestedCongregationID,
                SpeakerID = SelectedPublicSpeakerRequest.SpeakerID,
                PersonID = SelectedPublicSpeakerRequest.PersonID,
                OutlineNumber = SelectedPublicSpeakerRequest.OutlineNumber,
                Log = SelectedPublicSpeakerRequest.Log,
                Status = PublicSpeakerRequestStatus.Cancelled
            };

            // The entry is created from the copy, which already has the Cancelled status, and
            // appended to the existing log.
            request.Log += JWSchedulerDataObject.CreatePublicSpeakerRequestLog(request, SelectedRequestMessage);

            SharingStatus = PublicSpeakerSharingStatus.Connecting;

            var result = await JWSchedulerDataObject.PublicSpeakerSharingConnector.SendPublicSpeakerRequest(request);

            SharingStatus = result.Item1;
            ErrorMessage = result.Item2;

            // Nothing local changes and no message appears unless the connector reports Connected.
            if (SharingStatus == PublicSpeakerSharingStatus.Connected)
            {
                // Unlike the received side, this matches the requested date itself and compares
                // PublicSpeakerCongregationID with the requested congregation. It also requires
                // the same person, the away public talk type and LanguageGroupID -2.
                var oldAssignment = JWSchedulerDataObject.Assignments.FirstOrDefault(x => x.Date.Date == selectedRequest.DateRequested.Date && x.PersonID == selectedRequest.PersonID && x.PublicSpeakerCongregationID == selectedRequest.RequestedCongregationID && x.Type == AssignmentTypes.AwayPublicTalk && x.LanguageGroupID == -2);

                if (oldAssignment != null)
                {
                    JWSchedulerDataObject.RemoveAssignment(oldAssignment.ID, false);
                }

                // The local request is updated only after the remote send succeeded, and it takes
                // the log that was sent.
                selectedRequest.Status = PublicSpeakerRequestStatus.Cancelled;
                selectedRequest.Log = request.Log;

                // Clearing the selection raises the status text and color and makes both
                // can-execute checks return false until another request is selected.
                SelectedPublicSpeakerRequest = null;

                // Modal confirmation that the cancellation went through, owned by the main window.
                new Views.OtherViews.CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.RequestCancelled)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                }.ShowDialog();
            }
        }

        /// <summary>
        /// A new RelayCommand on each read; it needs a selection.
        /// </summary>
        public ICommand ShowPublicSpeakerRequestDetails => new RelayCommand(ShowPublicSpeakerRequestDetailsExecute, CanShowPublicSpeakerRequestDetailsExecute);

        private bool CanShowPublicSpeakerRequestDetailsExecute()
        {
            return SelectedPublicSpeakerRequest != null;
        }

        private void ShowPublicSpeakerRequestDetailsExecute()
        {
            new Views.PublicSpeakerSharingViews.PublicSpeakerSharingRequestStatusView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();
        }

        public ICommand CancelRequest => new RelayCommand(CancelRequestExecute, CanCancelRequestExecute);

        /// <summary>
        /// Any status except Cancelled can be cancelled, including Approved and Denied requests.
        /// </summary>
        private bool CanCancelRequestExecute()
        {
            return SelectedPublicSpeakerRequest != null && SelectedPublicSpeakerRequest.Status != PublicSpeakerRequestStatus.Cancelled;
        }

        /// <summary>
        /// Looks up the target congregation in PublicSpeakerCongregations and the speaker in
        /// PublicSpeakers, leaving either blank when not found. It then builds a four-line summary
        /// and shows the modal dialog, and only an explicit true result sends the cancellation.
        /// </summary>
        private void CancelRequestExecute()
        {
            var congregation = JWSchedulerDataObject.PublicSpeakerCongregations.FirstOrDefault(x => x.ID == SelectedPublicSpeakerRequest.RequestedCongregationID);
            var speaker = JWSchedulerDataObject.PublicSpeakers.FirstOrDefault(x => x.ID == SelectedPublicSpeakerRequest.SpeakerID);
            var outline = JWSchedulerDataObject.ProgramLanguageOutlines.FirstOrDefault(x => x.Number == SelectedPublicSpeakerRequest.OutlineNumber);

            SelectedRequestMessage = "";
            SelectedRequestHeading = JWSchedulerDataObject.ProgramUI.CancelRequest;
            SelectedRequestSummary =
                JWSchedulerDataObject.ProgramUI.Date + ": " + SelectedPublicSpeakerRequest.DateRequested.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine +
                JWSchedulerDataObject.ProgramUI.Congregation + ": " + (congregation != null ? congregation.Name : "") + Environment.NewLine +
                JWSchedulerDataObject.ProgramUI.PublicSpeaker + ": " + (speaker != null ? speaker.DisplayName : "") + Environment.NewLine +
                JWSchedulerDataObject.ProgramUI.Outline + ": " + (outline != null ? outline.DisplayName : "");

            bool? result = new Views.PublicSpeakerSharingViews.PublicSpeakerSharingConfirmRequestView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();

            if (result == true)
            {
                ProcessCancelMyRequest();
            }
        }

        /// <summary>
        /// Has no can-execute check, so a refresh can start while another is still awaiting.
        /// </summary>
        public ICommand RefreshRequests => new RelayCommand(RefreshRequestsExecuteAsync);

        /// <summary>
        /// Requests is raised even when the fetch did not connect, so the list is re-read from the
        /// shared collection either way.
        /// </summary>
        private async void RefreshRequestsExecuteAsync()
        {
            SharingStatus = PublicSpeakerSharingStatus.Connecting;

            var result = await JWSchedulerDataObject.PublicSpeakerSharingConnector.GetPublicSpeakerRequests();

            SharingStatus = result.Item1;
            ErrorMessage = result.Item2;

            RaisePropertyChanged(nameof(Requests));
        }
    }
}
