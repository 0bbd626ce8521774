/*
 * Handles replies to incoming public speaker requests and the opening or creation of outgoing
 * requests, all through the shared Selected… and PublicSpeakerRequestApprovals state of this view
 * model. ProcessSendIncomingRequestReplyAsync snapshots the selected request, applies the edited
 * approvals, status and expiry, and sends it through the sharing connector. On success it creates,
 * updates or deletes away-talk assignments to match each approval; on failure it puts the snapshot
 * back. The outgoing methods reset the _requestChangedNotSent and _requestOutlineChanged flags,
 * build the weekly incoming schedule, and show a modal dialog bound to this instance.
 * ChangeApprovedSpeakerOutlineNumber sets those flags, which the send method and the close
 * warnings later read.
 */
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
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels
{
    public partial class PublicSpeakerSharingViewModel : ObservableObject
    {
        //=======================================================================
        #region Edit And Send Replies To Requests

        private async Task ProcessSendIncomingRequestReplyAsync()
        {
            // Snapshot of status, approvals and log, taken before anything is changed; the failure
            // branch writes these back. The approvals are rebuilt as new objects so that later
            // edits to the request's own approvals cannot alter the snapshot.
            PublicSpeakerRequestStatuses originalStatus = SelectedPublicSpeakerRequest.RequestStatus;
            ObservableCollection<PublicSpeakerRequestApproval> originalApprovals = new ObservableCollection<PublicSpeakerRequestApproval>(SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals.ToList().ConvertAll(x => { return new PublicSpeakerRequestApproval(x); }));
            string originalLog = SelectedPublicSpeakerRequest.RequestLog;

            // Picks the reply status in priority order. All() is true on an empty list, so a reply
            // with no approvals also becomes RepliedNoApprovals. Example: approvals [Cancelled,
            // Confirmed] with an outline change give ConfirmedUpdated, and without one give
            // RepliedApprovals; [Cancelled, Cancelled] give RepliedNoApprovals even if an outline
            // was changed.
            if (PublicSpeakerRequestApprovals.All(x => x.Status == PublicSpeakerRequestApprovalStatuses.Cancelled))
            {
                SelectedPublicSpeakerRequest.RequestStatus = PublicSpeakerRequestStatuses.RepliedNoApprovals;
            }
            else if (_requestOutlineChanged)
            {
                SelectedPublicSpeakerRequest.RequestStatus = PublicSpeakerRequestStatuses.ConfirmedUpdated;
            }
            else
            {
                SelectedPublicSpeakerRequest.RequestStatus = PublicSpeakerRequestStatuses.RepliedApprovals;
            }

            // Sending a reply clears the flag; the failure branch sets it back to true.
            SelectedPublicSpeakerRequest.ActionRequired = false;

            // The request gets its own new approval objects, so further edits in the dialog's
            // PublicSpeakerRequestApprovals list do not leak into the stored request.
            SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals = new ObservableCollection<PublicSpeakerRequestApproval>(PublicSpeakerRequestApprovals.ToList().ConvertAll(x => { return new PublicSpeakerRequestApproval(x); }));

            // Expiry is counted from now when there are no approvals, otherwise from the earliest
            // approval date. Example: approvals on the 3rd and 10th of a month expire
            // DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST days after the 3rd. Count > 0 here means
            // FirstOrDefault cannot return null.
            if (SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals.Count == 0)
            {
                SelectedPublicSpeakerRequest.ExpiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST);
            }
            else
            {
                SelectedPublicSpeakerRequest.ExpiryDate = SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals.OrderBy(x => x.Date).FirstOrDefault().Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST);
            }

            // UTC time written as a 14-digit number, year first, so larger values are always later
            // moments.
            SelectedPublicSpeakerRequest.Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            // Appended after status and approvals are set so the log entry is built from the reply
            // as it will be sent.
            SelectedPublicSpeakerRequest.RequestLog += HelperMethods.CreatePublicSpeakerRequestLog(JWSchedulerDataObject, SelectedPublicSpeakerRequest, "");

            // Set first so bound UI shows the in-progress state while awaiting; the tuple
            // assignment then replaces it with the connector's result.
            SharingStatus = PublicSpeakerSharingStatus.Connecting;
            (SharingStatus, ErrorMessage) = await JWSchedulerDataObject.PublicSpeakerSharingConnector.SendPublicSpeakerRequest(SelectedPublicSpeakerRequest);

            // Only Connected counts as success; every other status takes the restore branch.
            if (SharingStatus == PublicSpeakerSharingStatus.Connected)
            {
                SendSuccess = true;
                // Clearing both flags stops the "changes not sent" warning when the dialog closes
                // and resets the ConfirmedUpdated choice for the next reply.
                _requestChangedNotSent = false;
                _requestOutlineChanged = false;

                // Brings local assignments in line with the sent approvals, matching assignments
                // by calendar date and this request's ID.
                foreach (var publicSpeakerRequestApproval in SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals)
                {
                    // NotRequested and Confirmed approvals must have an away talk; an existing one
                    // only has its outline number updated.
                    if (publicSpeakerRequestApproval.Status == PublicSpeakerRequestApprovalStatuses.NotRequested || publicSpeakerRequestApproval.Status == PublicSpeakerRequestApprovalStatuses.Confirmed)
                    {
                        Assignment assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == publicSpeakerRequestApproval.Date.Date && x.RequestID == SelectedPublicSpeakerRequest.ID);

                        if (assignment == null)
                        {
                            Assignment newAssignment = new Assignment
                            {
                                ID = JWSchedulerDataObject.AssignmentNextID(),
                                RequestID = SelectedPublicSpeakerRequest.ID,
                                Date = publicSpeakerRequestApproval.Date,
                                Type = AssignmentTypes.AwayPublicTalk,
                                PublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID,
                                OutgoingTalkCongregationID = SelectedPublicSpeakerRequest.RequesterCongregationID,
                                PersonID = HelperMethods.SpeakerIDToPersonID(publicSpeakerRequestApproval.SpeakerID),
                                OutlineNumber = publicSpeakerRequestApproval.Outline
                            };
                            JWSchedulerDataObject.AddUpdateAssignment(newAssignment, false);
                        }
                        else if (assignment.OutlineNumber != publicSpeakerRequestApproval.Outline)
                        {
                            assignment.OutlineNumber = publicSpeakerRequestApproval.Outline;
                        }
                    }
                    else
                    {
                        // Any other status removes every matching assignment for that date. ToList
                        // fixes the matches before DeleteAssignment runs, so the loop does not
                        // enumerate AssignmentsList while deletions may change it.
                        foreach (var publicSpeakerRequestApprovalAssignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == publicSpeakerRequestApproval.Date.Date && x.RequestID == SelectedPublicSpeakerRequest.ID).ToList())
                        {
                            JWSchedulerDataObject.DeleteAssignment(publicSpeakerRequestApprovalAssignment.ID);
                        }
                    }
                }
            }
            else
            {
                // Restores the snapshot. The approvals are copied again so the snapshot stays
                // independent if another send is tried.
                SendSuccess = false;
                SelectedPublicSpeakerRequest.RequestStatus = originalStatus;
                SelectedPublicSpeakerRequest.ActionRequired = true;
                SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals = new ObservableCollection<PublicSpeakerRequestApproval>(originalApprovals.ToList().ConvertAll(x => { return new PublicSpeakerRequestApproval(x); }));
                SelectedPublicSpeakerRequest.RequestLog = originalLog;
            }

            // Raised on both outcomes so the requests list redraws either the new reply state or
            // the restored one.
            RaisePropertyChanged(nameof(RequestsList));
        }

        /// <summary>
        /// Rebuilds PublicTalkIncomingSchedule as weekly rows, joining local public talk
        /// assignments, outgoing requests and weekend meeting schedules for each date.
        /// </summary>
        private void ProcessSetLimitedPublicTalkIncomingSchedule()
        {
            PublicTalkIncomingSchedule.Clear();

            // Deferred query; it is evaluated again for each week in the loop below.
            IEnumerable<Assignment> publicTalkAssignments = JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == AssignmentTypes.LocalPublicTalk);

            //Add 6 months inc past weeks to make sure not clash with requests
            for (DateTime date = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-6), DayOfWeek.Saturday);
                date <= DateTime.UtcNow.AddMonths(18);
                date = date.AddDays(7))
            {
                // The loop starts from GetNextWeekday six months before today (UTC), steps seven
                // days, and stops after today plus 18 months, so past weeks with requests are
                // shown too.
                Assignment publicTalkAssignment = publicTalkAssignments.FirstOrDefault(x => x.Date.Date == date.Date);

                string publicTalkAssignmentCongregation = "";

                PublicSpeakerRequestStatuses publicSpeakerSharingRequestStatus = PublicSpeakerRequestStatuses.NotRequested;
                // Only requests where this congregation is not the requested party are considered,
                // and only the first one covering this date.
                PublicSpeakerRequest publicSpeakerSharingRequest = JWSchedulerDataObject.PublicSpeakerRequestsList.FirstOrDefault(x => x.RequestedCongregationID != JWSchedulerDataObject.Congregation.ID && x.RequestedDates.Any(y => y.Date == date.Date));

                if (publicSpeakerSharingRequest != null)
                {
                    // A confirmed request shows its status only when a confirmed approval falls on
                    // this exact date, and leaves the congregation name empty. Pending statuses
                    // show the requested congregation's name; any other status stays NotRequested.
                    if ((publicSpeakerSharingRequest.RequestStatus == PublicSpeakerRequestStatuses.Confirmed || publicSpeakerSharingRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated) &&
                        publicSpeakerSharingRequest.PublicSpeakerRequestApprovals.Any(x => x.Status == PublicSpeakerRequestApprovalStatuses.Confirmed && x.Date.Date == date.Date))
                    {
                        publicSpeakerSharingRequestStatus = publicSpeakerSharingRequest.RequestStatus;
                    }
                    else if (publicSpeakerSharingRequest.RequestStatus == PublicSpeakerRequestStatuses.NewRequest || publicSpeakerSharingRequest.RequestStatus == PublicSpeakerRequestStatuses.Edited || publicSpeakerSharingRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedApprovals)
                    {
                        publicTalkAssignmentCongregation = JWSchedulerDataObject.GetPublicSpeakerCongregationName(publicSpeakerSharingRequest.RequestedCongregationID, null);
                        publicSpeakerSharingRequestStatus = publicSpeakerSharingRequest.RequestStatus;
                    }
                }

                // A local talk assignment overrides any congregation name taken from a request,
                // preferring the typed VisitingCongregationName when it is not blank.
                if (publicTalkAssignment != null)
                {
                    if (!string.IsNullOrWhiteSpace(publicTalkAssignment.VisitingCongregationName))
                    {
                        publicTalkAssignmentCongregation = publicTalkAssignment.VisitingCongregationName;
                    }
                    else
                    {
                        publicTalkAssignmentCongregation = JWSchedulerDataObject.GetPublicSpeakerCongregationName(publicTalkAssignment.PublicSpeakerCongregationID, publicTalkAssignment);
                    }
                }

                // Weeks are only listed when a weekend schedule exists whose Date equals the loop
                // date exactly, time part included.
                WeekendMeetingSchedule weekendMeetingSchedule = JWSchedulerDataObject.WeekendMeetingSchedules.FirstOrDefault(x => x.Date == date);
                if (weekendMeetingSchedule != null)
                {
                    DisplayWeekendSchedule displayWeekendSchedule = new DisplayWeekendSchedule
                    {
                        Date = date,
                        Congregation = publicTalkAssignmentCongregation,
                        HasEvent = HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, date, -2, null) != null,
                        NoMeeting = weekendMeetingSchedule.NoMeeting,
                        PublicSpeakerSharingRequestStatus = publicSpeakerSharingRequestStatus
                    };
                    PublicTalkIncomingSchedule.Add(displayWeekendSchedule);
                }
            }
        }

        /// <summary>
        /// Applies SelectedApprovedOutlineNumber to the selected approval after a confirmation
        /// dialog, and only when the number differs. A null dialog result counts as "no".
        /// </summary>
        public void ChangeApprovedSpeakerOutlineNumber()
        {
            if (SelectedPublicSpeakerRequestApproval != null && (SelectedPublicSpeakerRequestApproval.Outline != SelectedApprovedOutlineNumber))
            {
                bool result = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingOutlineAlreadyApproved, JWSchedulerDataObject.ProgramUI.AreYouSure, "")
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this
                }.ShowDialog() ?? false;

                if (result)
                {
                    // Both flags are set: the unsent flag triggers the warning on close, and the
                    // outline flag makes the next send use ConfirmedUpdated unless every approval
                    // is cancelled.
                    _requestChangedNotSent = true;
                    _requestOutlineChanged = true;
                    SelectedPublicSpeakerRequestApproval.Outline = SelectedApprovedOutlineNumber;
                    // The approval object was changed in place, so the collection property is
                    // raised to refresh bindings.
                    RaisePropertyChanged(nameof(PublicSpeakerRequestApprovals));
                }
            }
        }

        #endregion

        /// <summary>
        /// Starts a new outgoing request for the given congregation and date, optionally with one
        /// speaker and outline, and shows the new/edit dialog.
        /// </summary>
        public void ProcessOutgoingNewRequest(string selectedPublicSpeakerRequestedCongregationID, DateTime selectedPublicSpeakerRequestDate, string selectedRequestedSpeakerID, int selectedOutline)
        {
            // Clears the send state left over from any earlier dialog.
            SendSuccess = false;
            _requestChangedNotSent = false;
            _requestOutlineChanged = false;

            //Both Required
            SelectedPublicSpeakerRequestedCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == selectedPublicSpeakerRequestedCongregationID);
            SelectedRequestedDate = selectedPublicSpeakerRequestDate;

            // The schedule must be rebuilt before the index lookup; FindIndex gives -1 when the
            // date has no row, for example when it lies outside the loop range or has no weekend
            // schedule.
            ProcessSetLimitedPublicTalkIncomingSchedule();

            SelectedPublicTalkIncomingScheduleIndex = PublicTalkIncomingSchedule.ToList().FindIndex(x => x.Date.Date == selectedPublicSpeakerRequestDate.Date);

            //Optional
            PublicSpeakersCanRequest = JWSchedulerDataObject.PublicSpeakersList.Where(x => x.CongregationID == SelectedPublicSpeakerRequestedCongregation.ID).OrderBy(x => x.LastName).ToList().ToObservableCollection();

            // A new request starts with no approvals.
            PublicSpeakerRequestApprovals = new ObservableCollection<PublicSpeakerRequestApproval>();

            // Uses the next free request ID and sets the requested date as the only requested
            // date.
            NewEditOutgoingPublicSpeakerRequest = new PublicSpeakerRequest
            {
                ID = JWSchedulerDataObject.PublicSpeakerRequestsNextID(),
                CircuitID = SelectedPublicSpeakerRequestedCongregation.CircuitID,
                Date = DateTime.Now,
                RequesterCongregationID = JWSchedulerDataObject.Congregation.ID,
                RequestedCongregationID = SelectedPublicSpeakerRequestedCongregation.ID,
                RequestStatus = PublicSpeakerRequestStatuses.NewRequest,
                RequestedDates = new ObservableCollection<DateTime>() { selectedPublicSpeakerRequestDate }
            };

            // The speaker is optional. An outline is only added when greater than 0, so 0 leaves
            // the speaker's outline list empty.
            if (!string.IsNullOrWhiteSpace(selectedRequestedSpeakerID))
            {
                ObservableCollection<int> outline = new ObservableCollection<int>();

                if (selectedOutline > 0)
                {
                    outline.Add(selectedOutline);
                }

                NewEditOutgoingPublicSpeakerRequest.RequestedSpeakersAndOutlines.Add(new PublicSpeakerRequestSpeakerAndOutlinePair { SpeakerID = selectedRequestedSpeakerID, Outlines = outline });
            }

            // SelectedPublicSpeakerRequest and NewEditOutgoingPublicSpeakerRequest refer to the
            // same object here, unlike in ProcessOutgoingOpenRequest.
            SelectedPublicSpeakerRequest = NewEditOutgoingPublicSpeakerRequest;

            // The dialog result is not checked; what is saved depends on the dialog's own
            // commands.
            new PublicSpeakerSharingNewEditRequestView
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();
        }

        /// <summary>
        /// Opens an existing outgoing request. With the default ID of 0 it reuses the current
        /// SelectedPublicSpeakerRequest; an unknown ID leaves it null, and nothing is shown.
        /// </summary>
        public void ProcessOutgoingOpenRequest(int publicSpeakerRequestID = 0)
        {
            SendSuccess = false;
            _requestChangedNotSent = false;
            _requestOutlineChanged = false;

            PublicSpeakerRequestApprovals = new ObservableCollection<PublicSpeakerRequestApproval>();

            if (publicSpeakerRequestID > 0)
            {
                // Switches the view to the outgoing requests side before selecting the request.
                OutgoingRequestsSelected = true;
                SelectedPublicSpeakerRequest = JWSchedulerDataObject.PublicSpeakerRequestsList.FirstOrDefault(x => x.ID == publicSpeakerRequestID);
            }

            if (SelectedPublicSpeakerRequest != null)
            {
                //Optional
                PublicSpeakersCanRequest = JWSchedulerDataObject.PublicSpeakersList.Where(x => x.CongregationID == SelectedPublicSpeakerRequest.RequestedCongregationID).OrderBy(x => x.LastName).ToList().ToObservableCollection();

                // Approvals are copied into new objects so edits in the dialog do not touch the
                // stored request until sent.
                PublicSpeakerRequestApprovals = SelectedPublicSpeakerRequest.PublicSpeakerRequestApprovals.ToList().ConvertAll(x => { return new PublicSpeakerRequestApproval(x); }).ToObservableCollection();

                // List snapshots of the request's speakers and dates, taken at opening time.
                SelectedPublicSpeakerRequestRequestedSpeakersAndOutlines = SelectedPublicSpeakerRequest.RequestedSpeakersAndOutlines.ToList();
                SelectedPublicSpeakerRequestRequestedDates = SelectedPublicSpeakerRequest.RequestedDates.ToList();

                // Edits go to a copy; the stored request keeps its status and data until the copy
                // is sent.
                NewEditOutgoingPublicSpeakerRequest = new PublicSpeakerRequest(SelectedPublicSpeakerRequest);

                // Reopening a NewRequest marks the copy as Edited, so a resend is a change rather
                // than a new request.
                if (NewEditOutgoingPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.NewRequest)
                {
                    NewEditOutgoingPublicSpeakerRequest.RequestStatus = PublicSpeakerRequestStatuses.Edited;
                }

                // Requests still waiting for a reply open in the edit dialog with the schedule;
                // replied or confirmed ones open in the read/reply view.
                if (SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.NewRequest || SelectedPublicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Edited)
                {
                    ProcessSetLimitedPublicTalkIncomingSchedule();

                    // If RequestedDates is empty this is default(DateTime), which has no schedule
                    // row, so the index becomes -1.
                    DateTime requestedDate = SelectedPublicSpeakerRequest.RequestedDates.FirstOrDefault();
                    SelectedPublicTalkIncomingScheduleIndex = PublicTalkIncomingSchedule.ToList().FindIndex(x => x.Date.Date == requestedDate.Date);

                    bool dialogResult = new PublicSpeakerSharingNewEditRequestView
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog() ?? false;

                    // Warns only when the dialog was not accepted and a change was marked as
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
                else
                {
                    // Sets the heading the shared incoming/outgoing view uses to show this is a
                    // reply to our request.
                    PublicSpeakerSharingIncomingRequestAndOutgoingReplyHeading = JWSchedulerDataObject.ProgramUI.OutgoingRequestReply;

                    bool dialogResult = new PublicSpeakerSharingIncomingRequestAndOutgoingReplyView
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog() ?? false;

                    if (!dialogResult && _requestChangedNotSent)
                    {
                        new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingChangesMadeNotSent)
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this
                        }.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Fills OutlinesSpeakerCanGive with the program outlines whose numbers the selected
        /// speaker can give, each marked with when and by whom it was last given locally.
        /// </summary>
        public void SetOutlinesSpeakerCanGive()
        {
            if (SelectedPublicSpeaker != null)
            {
                // The speaker's talk numbers act as a filter over ProgramLanguageOutlines.
                OutlinesSpeakerCanGive = JWSchedulerDataObject.ProgramLanguageOutlines.Where(x => SelectedPublicSpeaker.PublicTalkNumbersCanGive.Any(y => y == x.Number)).ToObservableCollection();

                foreach (Outline outline in OutlinesSpeakerCanGive)
                {
                    // Looks for the latest local public talk with this outline by any speaker, not
                    // only the selected one.
                    Assignment assignment = JWSchedulerDataObject.AssignmentsList
                        .Where(x => x.Type == AssignmentTypes.LocalPublicTalk && x.OutlineNumber == outline.Number)
                        .OrderByDescending(x => x.Date).FirstOrDefault();

                    if (assignment != null)
                    {
                        outline.LastGiven = assignment.Date;

                        // Speakers from this congregation are looked up as persons; others are
                        // looked up as public speakers with the assignment passed along.
                        if (!string.IsNullOrWhiteSpace(assignment.PublicSpeakerCongregationID) && assignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                        {
                            outline.LastGivenName = JWSchedulerDataObject.GetPersonLastName(assignment.SpeakerID);
                        }
                        else
                        {
                            outline.LastGivenName = JWSchedulerDataObject.GetPublicSpeakerLastName(assignment.SpeakerID, assignment);
                        }
                    }
                    else
                    {
                        // Reset so values from an earlier call do not remain on outlines that have
                        // never been given.
                        outline.LastGiven = null;
                        outline.LastGivenName = "";
                    }
                }
            }
            else
            {
                // With no speaker selected the list is emptied rather than left with the previous
                // speaker's outlines.
                OutlinesSpeakerCanGive = new ObservableCollection<Outline>();
            }
        }
    }
}
