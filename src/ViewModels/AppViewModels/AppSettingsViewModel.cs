/*
 * Binds the app-feature settings screen to one shared JWSchedulerDataObject. Property setters
 * write straight into CongregationApp fields and mark the congregation and publishers for sending.
 * Each command handler runs after its toggle has already changed a CongregationApp flag, so it
 * reads that flag as the new state. Based on that state, a handler clears dependent settings and
 * sets SendToApp on the congregation and on the records the feature affects. FeaturesUpdated
 * collects, for the life of the view model, whether any of these changes happened.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.AppViewModels
{
    /// <summary>
    /// Holds no copy of any setting: every getter reads from CongregationApp and every setter
    /// writes back to it. Two instances built over the same data object therefore always show the
    /// same values.
    /// </summary>
    internal class AppSettingsViewModel : ObservableObject
    {
        /// <summary>
        /// Backing field for FeaturesUpdated. No code in this class ever sets it back to false.
        /// </summary>
        private bool _featuresUpdated;

        /// <summary>
        /// The one source and target for all state this view model touches. The setters and
        /// commands change objects inside it in place.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Only stores the reference. A null argument is not rejected here; it fails on the first
        /// property read or command that uses JWSchedulerDataObject.
        /// </summary>
        public AppSettingsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// The index setters share one pattern: ignore a value equal to the stored one or below 0,
        /// otherwise store it, raise the change, then mark the congregation and publishers and set
        /// FeaturesUpdated. For example, with 1 stored, setting 1 or -1 does nothing at all, while
        /// setting 2 stores 2 and sets the three flags.
        /// </summary>
        public int ShowPublisherInformationEldersContactInformationIndex
        {
            set
            {
                // The value >= 0 test keeps the stored index from ever going negative. The
                // inequality test keeps a repeated value from sending notifications or marking
                // records.
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersContactInformation != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersContactInformation = value;
                    RaisePropertyChanged("ShowPublisherInformationEldersContactInformationIndex");
                    // Both the congregation record and the publishers are marked, because this
                    // setting changes what is sent for each publisher, not just the congregation.
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersContactInformation;
            }
        }

        /// <summary>
        /// Boolean form of the same pattern, so it has no range check; only a real change marks
        /// records.
        /// </summary>
        public bool ShowPublisherInformationEldersAwayPeriods
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersAwayPeriods != value)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersAwayPeriods = value;
                    RaisePropertyChanged("ShowPublisherInformationEldersAwayPeriods");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersAwayPeriods;
            }
        }

        /// <summary>
        /// Same guard and side effects as the contact-information index. A negative value is
        /// silently dropped.
        /// </summary>
        public int ShowPublisherInformationEldersEmergencyContactInformationIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersEmergencyContactInformation != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersEmergencyContactInformation = value;
                    RaisePropertyChanged("ShowPublisherInformationEldersEmergencyContactInformationIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersEmergencyContactInformation;
            }
        }

        /// <summary>
        /// Stored in CongregationApp like the other elder settings. The handler that turns
        /// publisher information off does not reset this one.
        /// </summary>
        public int ShowPublisherInformationEldersSpiritualInformationIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSpiritualInformation != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSpiritualInformation = value;
                    RaisePropertyChanged("ShowPublisherInformationEldersSpiritualInformationIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSpiritualInformation;
            }
        }

        /// <summary>
        /// A value of 0 is what the disable path in EnableDisableAppShowPublisherInformationExecute
        /// writes here.
        /// </summary>
        public int ShowPublisherInformationEldersViewReportsIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersViewReports != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersViewReports = value;
                    RaisePropertyChanged("ShowPublisherInformationEldersViewReportsIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersViewReports;
            }
        }

        /// <summary>
        /// Same write-through pattern. When publisher information is switched off, the chained
        /// reset passes 0 through this setter.
        /// </summary>
        public int ShowPublisherInformationEldersSubmitReportsIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSubmitReports != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSubmitReports = value;
                    RaisePropertyChanged("ShowPublisherInformationEldersSubmitReportsIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSubmitReports;
            }
        }

        /// <summary>
        /// Ministerial-servant counterpart of the elder contact-information index, with the same
        /// guard against negative and unchanged values.
        /// </summary>
        public int ShowPublisherInformationMinisterialServantsContactInformationIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsContactInformation != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsContactInformation = value;
                    RaisePropertyChanged("ShowPublisherInformationMinisterialServantsContactInformationIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsContactInformation;
            }
        }

        /// <summary>
        /// Boolean counterpart for ministerial servants. The publisher-information disable path
        /// sets it to false along with the elder flag.
        /// </summary>
        public bool ShowPublisherInformationMinisterialServantsAwayPeriods
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsAwayPeriods != value)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsAwayPeriods = value;
                    RaisePropertyChanged("ShowPublisherInformationMinisterialServantsAwayPeriods");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsAwayPeriods;
            }
        }

        /// <summary>
        /// Same guard as the other index setters. A change marks both the congregation and the
        /// publishers.
        /// </summary>
        public int ShowPublisherInformationMinisterialServantsEmergencyContactInformationIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsEmergencyContactInformation != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsEmergencyContactInformation = value;
                    RaisePropertyChanged("ShowPublisherInformationMinisterialServantsEmergencyContactInformationIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsEmergencyContactInformation;
            }
        }

        /// <summary>
        /// Follows the same write-through and marking steps as its elder counterpart.
        /// </summary>
        public int ShowPublisherInformationMinisterialServantsSpiritualInformationIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSpiritualInformation != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSpiritualInformation = value;
                    RaisePropertyChanged("ShowPublisherInformationMinisterialServantsSpiritualInformationIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSpiritualInformation;
            }
        }
        /// <summary>
        /// Written as 0 by the chained reset when publisher information is turned off.
        /// </summary>
        public int ShowPublisherInformationMinisterialServantsViewReportsIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsViewReports != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsViewReports = value;
                    RaisePropertyChanged("ShowPublisherInformationMinisterialServantsViewReportsIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsViewReports;
            }
        }

        /// <summary>
        /// The last of the index settings. Setting it to its current value causes no notification
        /// and no SendToApp change.
        /// </summary>
        public int ShowPublisherInformationMinisterialServantsSubmitReportsIndex
        {
            set
            {
                if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSubmitReports != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSubmitReports = value;
                    RaisePropertyChanged("ShowPublisherInformationMinisterialServantsSubmitReportsIndex");
                    JWSchedulerDataObject.Congregation.SendToApp = true;
                    JWSchedulerDataObject.PublishersSendToApp = true;
                    FeaturesUpdated = true;
                }
            }
            get
            {
                return JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSubmitReports;
            }
        }

        /// <summary>
        /// Set to true by every setter and by almost every command.
        /// EnableDisableAllowSubmitMeetingAttendanceDutyIndexExecute and the blocked path of the
        /// publisher-information command leave it unchanged.
        /// </summary>
        public bool FeaturesUpdated
        {
            set
            {
                // The notification is raised only on a real change. Once it is true, later changes
                // raise nothing more for this property.
                if (_featuresUpdated != value)
                {
                    _featuresUpdated = value;
                    RaisePropertyChanged("FeaturesUpdated");
                }
            }
            get
            {
                return _featuresUpdated;
            }
        }

        /// <summary>
        /// Each read of a command property builds a new RelayCommand around its handler. A binding
        /// that reads the property twice therefore gets two separate but equivalent objects.
        /// </summary>
        public ICommand EnableDisableSubmitReports
        {
            get
            {
                return new RelayCommand(EnableDisableSubmitReportsExecute);
            }
        }

        /// <summary>
        /// Enabling or disabling report submission also turns off the data-processing message flag
        /// if it is on. Publishers are not marked, only the congregation.
        /// </summary>
        private void EnableDisableSubmitReportsExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;

            // Changes the model directly, so no property-change is raised from this view model for
            // that flag.
            if (JWSchedulerDataObject.CongregationApp.AppShowAllowDataProcessingMessage)
            {
                JWSchedulerDataObject.CongregationApp.AppShowAllowDataProcessingMessage = false;
            }

            FeaturesUpdated = true;
        }

        public ICommand EnableDisableShowAllowDataProcessingMessage
        {
            get
            {
                return new RelayCommand(EnableDisableShowAllowDataProcessingMessageExecute);
            }
        }

        /// <summary>
        /// The toggle itself is already applied to CongregationApp by the binding; this only marks
        /// the congregation and records the change.
        /// </summary>
        private void EnableDisableShowAllowDataProcessingMessageExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }

        public ICommand EnableDisableAllowSubmitMeetingAttendance
        {
            get
            {
                return new RelayCommand(EnableDisableAllowSubmitMeetingAttendanceExecute);
            }
        }

        /// <summary>
        /// Marks the congregation only. No attendance records are touched, whichever way the flag
        /// went.
        /// </summary>
        private void EnableDisableAllowSubmitMeetingAttendanceExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }

        public ICommand EnableDisableAllowSubmitMeetingAttendanceAppointedBrothers
        {
            get
            {
                return new RelayCommand(EnableDisableAllowSubmitMeetingAttendanceAppointedBrothersExecute);
            }
        }

        /// <summary>
        /// Same two steps as the other attendance toggles.
        /// </summary>
        private void EnableDisableAllowSubmitMeetingAttendanceAppointedBrothersExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }

        public ICommand EnableDisableAllowSubmitMeetingAttendanceDuty
        {
            get
            {
                return new RelayCommand(EnableDisableAllowSubmitMeetingAttendanceDutyExecute);
            }
        }

        /// <summary>
        /// Same two steps as the other attendance toggles.
        /// </summary>
        private void EnableDisableAllowSubmitMeetingAttendanceDutyExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }
        public ICommand EnableDisableAllowSubmitMeetingAttendanceDutyIndex
        {
            get
            {
                return new RelayCommand(EnableDisableAllowSubmitMeetingAttendanceDutyIndexExecute);
            }
        }

        /// <summary>
        /// Unlike the sibling handlers, this marks the congregation but leaves FeaturesUpdated as
        /// it is.
        /// </summary>
        private void EnableDisableAllowSubmitMeetingAttendanceDutyIndexExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;
        }


        public ICommand EnableDisableShowCLMTimingOnSchedule
        {
            get
            {
                return new RelayCommand(EnableDisableShowCLMTimingOnScheduleExecute);
            }
        }

        /// <summary>
        /// Only the congregation record carries this setting, so nothing else is marked.
        /// </summary>
        private void EnableDisableShowCLMTimingOnScheduleExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }

        public ICommand EnableDisableAllowHospitalityRequests
        {
            get
            {
                return new RelayCommand(EnableDisableAllowHospitalityRequestsExecute);
            }
        }

        /// <summary>
        /// The hospitality flag already holds its new value. Turning it off clears the notification
        /// addresses and turns off automatic assignment. Turning it on forces automatic assignment
        /// to true whatever it was, and keeps any notification addresses already entered.
        /// </summary>
        private void EnableDisableAllowHospitalityRequestsExecute()
        {
            if (!JWSchedulerDataObject.CongregationApp.AppAllowHospitalityRequests)
            {
                JWSchedulerDataObject.CongregationApp.AppHospitalityRequestsNotificationEmails = "";
                JWSchedulerDataObject.CongregationApp.AppAutomaticallyAssignHospitalityRequests = false;
            }
            else
            {
                JWSchedulerDataObject.CongregationApp.AppAutomaticallyAssignHospitalityRequests = true;
            }

            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }

        public ICommand EnableDisableShowFieldServiceSchedule
        {
            get
            {
                return new RelayCommand(EnableDisableShowFieldServiceScheduleExecute);
            }
        }

        /// <summary>
        /// When the field service schedule has just been turned on, it makes sure a schedule record
        /// exists for each weekly date in the window, and marks each one for sending. Turning it
        /// off touches no schedule records; only the congregation is marked.
        /// </summary>
        private void EnableDisableShowFieldServiceScheduleExecute()
        {
            if (JWSchedulerDataObject.CongregationApp.AppShowFieldServiceSchedule)
            {
                // Starts from the Monday that HelperMethods.GetNextWeekday returns for a date six
                // days back. It steps a week at a time and stops once the date reaches now plus
                // MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE months.
                for (DateTime weekDay = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday); weekDay < DateTime.Now.AddMonths(UI_Objects.ProgramConstants.MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE); weekDay = weekDay.AddDays(7))
                {
                    // Matches on calendar date only. A stored schedule for a Monday at midnight
                    // matches a loop date on that Monday at 14:30, because both sides go through
                    // .Date.
                    FieldServiceSchedule fieldServiceSchedule = JWSchedulerDataObject.FieldServiceSchedules.FirstOrDefault(x => x.Date.Date == weekDay.Date);
                    if (fieldServiceSchedule != null)
                    {
                        fieldServiceSchedule.SendToApp = true;
                        // An existing record is reused rather than duplicated, so running the
                        // command again only re-marks the same weeks.
                        continue;
                    }

                    // A new record gets the loop date exactly as computed, including any time of
                    // day it carries, and starts marked for sending.
                    JWSchedulerDataObject.FieldServiceSchedules.Add(new FieldServiceSchedule()
                    {
                        Date = weekDay,
                        SendToApp = true
                    });
                }
            }

            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }

        public ICommand EnableDisableShowPublicWitnessing
        {
            get
            {
                return new RelayCommand(EnableDisableShowPublicWitnessingExecute);
            }
        }

        /// <summary>
        /// When public witnessing has just been turned off, reservations are turned off too.
        /// Whatever the new state, the schedule flag and every reservation in
        /// PublicWitnessingReservationsList are marked for sending.
        /// </summary>
        private void EnableDisableShowPublicWitnessingExecute()
        {
            if (!JWSchedulerDataObject.CongregationApp.AppShowPublicWitnessing)
            {
                JWSchedulerDataObject.CongregationApp.AppAllowReservations = false;
            }

            JWSchedulerDataObject.Congregation.SendToApp = true;
            JWSchedulerDataObject.PublicWitnessingScheduleSendToApp = true;

            foreach (var publicWitnessingReservation in JWSchedulerDataObject.PublicWitnessingReservationsList)
            {
                publicWitnessingReservation.SendToApp = true;
            }

            FeaturesUpdated = true;
        }

        public ICommand EnableDisableAllowReservations
        {
            get
            {
                return new RelayCommand(EnableDisableAllowReservationsExecute);
            }
        }

        /// <summary>
        /// Marks the congregation only. Reservation records are marked by the public-witnessing
        /// toggle, not here.
        /// </summary>
        private void EnableDisableAllowReservationsExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }

        public ICommand EnableDisableSendFieldServiceAssignments
        {
            get
            {
                return new RelayCommand(EnableDisableSendFieldServiceAssignmentsExecute);
            }
        }

        /// <summary>
        /// Marks the congregation and every assignment whose type
        /// HelperMethods.IsAssignmentFieldService accepts. Other assignment types are left as they
        /// are.
        /// </summary>
        private void EnableDisableSendFieldServiceAssignmentsExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;

            // The filtered sequence is copied with ToList before any flag is set.
            foreach (var assignment in JWSchedulerDataObject.AssignmentsList.Where(x => HelperMethods.IsAssignmentFieldService(x.Type)).ToList())
            {
                assignment.SendToApp = true;
            }

            FeaturesUpdated = true;
        }

        public ICommand EnableDisableAppShowPublisherInformation
        {
            get
            {
                return new RelayCommand(EnableDisableAppShowPublisherInformationExecute);
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the first branch runs for Individual status
        /// whatever the flag holds, and for CongregationBronze only when the flag is now true. Any
        /// other status, or Bronze with the flag false, takes the else branch.
        /// </summary>
        private void EnableDisableAppShowPublisherInformationExecute()
        {
            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze && JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation)
            {
                // Undoes the toggle the user just made. FeaturesUpdated is not set on this path,
                // and nothing is marked for sending.
                JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation = false;

                // The dialog text comes from ProgramUI.FeatureAvailableInCongregationSilverOrGold.
                // The dialog is owned by the main window and uses this view model as its
                // DataContext.
                CustomMessageInformationSmallView customMessageInformationView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationSilverOrGold)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };

                // Modal: execution waits here until the dialog closes.
                customMessageInformationView.ShowDialog();
            }
            else
            {
                // Publishers are marked on both enable and disable, because the feature changes
                // what is sent per publisher.
                JWSchedulerDataObject.Congregation.SendToApp = true;
                JWSchedulerDataObject.PublishersSendToApp = true;

                if (!JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation)
                {
                    // C# evaluates the chain right to left and passes 0 to each setter in turn.
                    // Each listed index setter only stores, notifies and marks if its value was
                    // not already 0.
                    ShowPublisherInformationEldersViewReportsIndex = ShowPublisherInformationEldersSubmitReportsIndex =
                        ShowPublisherInformationEldersEmergencyContactInformationIndex = ShowPublisherInformationEldersContactInformationIndex =
                        ShowPublisherInformationMinisterialServantsViewReportsIndex = ShowPublisherInformationMinisterialServantsSubmitReportsIndex =
                        ShowPublisherInformationMinisterialServantsEmergencyContactInformationIndex = ShowPublisherInformationMinisterialServantsContactInformationIndex = 0;

                    // Both away-period flags go through their setters, so each raises a change
                    // only if it was true.
                    ShowPublisherInformationEldersAwayPeriods = ShowPublisherInformationMinisterialServantsAwayPeriods = false;
                }
                FeaturesUpdated = true;
            }
        }

        public ICommand EnableDisableShowMyFieldServiceHistory
        {
            get
            {
                return new RelayCommand(EnableDisableShowMyFieldServiceHistoryExecute);
            }
        }

        /// <summary>
        /// Marks the congregation and each person in PersonsListApp whose DelegateID is 0. Persons
        /// with any other DelegateID are not marked.
        /// </summary>
        private void EnableDisableShowMyFieldServiceHistoryExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;

            foreach (var person in JWSchedulerDataObject.PersonsListApp.Where(x => x.DelegateID == 0))
            {
                person.SendToApp = true;
            }

            FeaturesUpdated = true;
        }

        public ICommand EnableDisableShowMyContactInformation
        {
            get
            {
                return new RelayCommand(EnableDisableShowMyContactInformationExecute);
            }
        }

        /// <summary>
        /// Uses the same DelegateID == 0 selection as the field service history toggle. Turning
        /// contact information off also turns off emergency contacts.
        /// </summary>
        private void EnableDisableShowMyContactInformationExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;

            foreach (var person in JWSchedulerDataObject.PersonsListApp.Where(x => x.DelegateID == 0))
            {
                person.SendToApp = true;
            }

            // Emergency contacts are cleared only on disable. Enabling contact information does
            // not switch emergency contacts back on.
            if (!JWSchedulerDataObject.CongregationApp.AppShowMyContactInformation)
            {
                JWSchedulerDataObject.CongregationApp.AppShowMyEmergencyContacts = false;
            }

            FeaturesUpdated = true;
        }

        public ICommand EnableDisableShowMyEmergencyContacts
        {
            get
            {
                return new RelayCommand(EnableDisableShowMyEmergencyContactsExecute);
            }
        }

        /// <summary>
        /// Marks the same set of persons as the other personal-information toggles, and changes no
        /// other setting.
        /// </summary>
        private void EnableDisableShowMyEmergencyContactsExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;

            foreach (var person in JWSchedulerDataObject.PersonsListApp.Where(x => x.DelegateID == 0))
            {
                person.SendToApp = true;
            }

            FeaturesUpdated = true;
        }

        public ICommand EnableDisableSubmitAwayPeriods
        {
            get
            {
                return new RelayCommand(EnableDisableSubmitAwayPeriodsExecute);
            }
        }

        /// <summary>
        /// Same marking as the other personal-information toggles; each person with DelegateID 0 is
        /// marked whether the feature went on or off.
        /// </summary>
        private void EnableDisableSubmitAwayPeriodsExecute()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;

            foreach (var person in JWSchedulerDataObject.PersonsListApp.Where(x => x.DelegateID == 0))
            {
                person.SendToApp = true;
            }

            FeaturesUpdated = true;
        }

        public ICommand EnableDisableShowTerritories
        {
            get
            {
                return new RelayCommand(EnableDisableShowTerritoriesExecute);
            }
        }

        /// <summary>
        /// When territories have just been turned off, new-address submission, territory requests
        /// and the notification addresses are all cleared. In both states, every territory for
        /// which GetTerritoryDateAssigned(ID, true) returns a value is marked for sending.
        /// </summary>
        private void EnableDisableShowTerritoriesExecute()
        {
            if (!JWSchedulerDataObject.CongregationApp.AppShowTerritories)
            {
                JWSchedulerDataObject.CongregationApp.AppAllowSubmitNewAddresses = false;
                JWSchedulerDataObject.CongregationApp.AppAllowTerritoryRequests = false;
                JWSchedulerDataObject.CongregationApp.AppTerritoryNotificationEmails = "";
            }

            JWSchedulerDataObject.Congregation.SendToApp = true;

            // Territories for which the lookup returns null are not marked, whichever way the flag
            // changed.
            foreach (var territory in JWSchedulerDataObject.TerritoriesList.Where(x => JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) != null))
            {
                territory.SendToApp = true;

                // FirstOrDefault takes the first address listed for the territory, and only that
                // one is marked here.
                var territoryAddress = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.TerritoryID == territory.ID);
                if (territoryAddress != null)
                {
                    territoryAddress.SendToApp = true;
                }
            }

            FeaturesUpdated = true;
        }

        public ICommand EnableDisableAllowTerritoryRequests
        {
            get
            {
                return new RelayCommand(EnableDisableAllowTerritoryRequestsExecute);
            }
        }

        /// <summary>
        /// Clearing the addresses only when requests have just been turned off keeps stored
        /// addresses in place on enable.
        /// </summary>
        private void EnableDisableAllowTerritoryRequestsExecute()
        {
            if (!JWSchedulerDataObject.CongregationApp.AppAllowTerritoryRequests)
            {
                JWSchedulerDataObject.CongregationApp.AppTerritoryNotificationEmails = "";
            }

            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }

        public ICommand EnableDisableSubmitLiteratureRequests
        {
            get
            {
                return new RelayCommand(EnableDisableSubmitLiteratureRequestsExecute);
            }
        }

        /// <summary>
        /// Same pattern for literature requests: on disable the notification addresses are emptied,
        /// then the congregation is marked and the change recorded.
        /// </summary>
        private void EnableDisableSubmitLiteratureRequestsExecute()
        {
            if (!JWSchedulerDataObject.CongregationApp.AppAllowLiteratureRequests)
            {
                JWSchedulerDataObject.CongregationApp.AppLiteratureRequestsNotificationEmails = "";
            }

            JWSchedulerDataObject.Congregation.SendToApp = true;
            FeaturesUpdated = true;
        }
    }
}
