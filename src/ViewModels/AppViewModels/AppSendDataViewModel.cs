/*
 * Sends the pending changes listed in the shared data object's AppDataToSendSummary to the app
 * through its AppConnector, then lets the user clear pending items and shows notification results.
 * A send command first resets Notifications, then starts ProcessSendAppDataAsync, which runs the
 * congregation, person, publishers, public witnessing reservation, territory and territory address
 * stages in that order. AppConnector.AppStatus is the state the stages share: each connector call
 * sets it, a stage logs and clears its categories only when it reads Connected afterwards, and
 * most stages are skipped while it is Error. Log entries gathered along the way are uploaded at
 * the end, and so are any notifications the command built before the send began.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.AppViewModels
{
    /// <summary>
    /// View model bound to the send-to-app screen; it keeps no pending data of its own and reads
    /// and changes everything through JWSchedulerDataObject.
    /// </summary>
    class AppSendDataViewModel : ObservableObject
    {
        /// <summary>
        /// Backing field for SendNotificationsError; it starts false and the
        /// ClearSendNotificationsError command resets it.
        /// </summary>
        bool _sendNotificationsError = false;

        /// <summary>
        /// Starts empty, so ShowNone is true until CreateNotifications builds a set; each send
        /// command replaces this collection rather than emptying it.
        /// </summary>
        ObservableCollection<Notification> _notifications = new ObservableCollection<Notification>();

        /// <summary>
        /// The data object is stored once here and the property has no setter, so every command
        /// works against the same instance for the life of the view model.
        /// </summary>
        public AppSendDataViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public bool SendNotificationsError
        {
            get { return _sendNotificationsError; }
            set
            {
                // Raises the change only when the value really changes, so bound views are not
                // refreshed for no reason.
                if (_sendNotificationsError != value)
                {
                    _sendNotificationsError = value;
                    RaisePropertyChanged("SendNotificationsError");
                }
            }
        }

        public ObservableCollection<Notification> Notifications
        {
            get { return _notifications; }
            set
            {
                if (_notifications != value)
                {
                    // The whole collection is swapped for another one, so bindings to the old
                    // instance stop receiving item changes.
                    _notifications = value;
                    RaisePropertyChanged("Notifications");
                    // ShowNone is worked out from Notifications, so it must be raised whenever the
                    // collection is replaced. Items added to the same collection do not raise it.
                    RaisePropertyChanged("ShowNone");
                }
            }
        }

        public bool ShowNone
        {
            // Worked out on every read: true when there are no notifications, false as soon as one
            // exists.
            get { return Notifications.Count == 0; }
        }

        public bool CanSendToApp
        {
            // True only when a selected category still has items pending. This is the same test
            // the send commands use to decide whether they can run.
            get { return JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected); }
        }

        public int DataToSendCount
        {
            // Adds up the pending counts of selected categories only. For example, selected counts
            // 120 and 200 plus an unselected 50 give 320.
            get { return JWSchedulerDataObject.AppDataToSendSummary.Where(x => x.IsSelected == true).Sum(x => x.Count); }
        }

        public int NotificationsToSendCount
        {
            // Counts notifications whose Result is null, empty or whitespace. SendNotifications
            // fills Result with the sent or failure text, so this counts entries not yet answered.
            get { return Notifications.Count(x => string.IsNullOrWhiteSpace(x.Result)); }
        }

        public ICommand SendWithNotifications
        {
            get
            {
                // A new RelayCommand is built on every read of the property; the second delegate
                // decides whether the button is enabled.
                return new RelayCommand(() =>
                {
                    SendWithNotificationsExecute();
                }
                , () =>
                {
                    return CanSendWithNotificationsExecute();
                });
            }
        }

        bool CanSendWithNotificationsExecute()
        {
            // Enabled only when at least one selected category has a count above zero.
            return JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected);
        }

        void SendWithNotificationsExecute()
        {
            // Replacing the collection drops the results of any earlier send before the new run
            // starts.
            Notifications = new ObservableCollection<Notification>();

            // Notifications are built only when the selected pending total is at most 300. For
            // example, with 301 items the collection stays empty, so the final SendNotifications
            // step finds no IDs and sends nothing, while the data itself is still sent.
            if (JWSchedulerDataObject.AppDataToSendSummary.Where(x => x.IsSelected == true).Sum(x => x.Count) <= 300)
            {
                CreateNotifications();
            }

            // Started without awaiting, so the command returns as soon as the first connector call
            // begins and the stages go on in the background.
            ProcessSendAppDataAsync();
        }

        public ICommand SendWithoutNotifications
        {
            get
            {
                return new RelayCommand(() =>
                {
                    SendWithoutNotificationsExecute();
                }
                , () =>
                {
                    return CanSendWithoutNotificationsExecute();
                });
            }
        }

        bool CanSendWithoutNotificationsExecute()
        {
            // Uses the same test as the send-with-notifications command, so the two buttons are
            // always enabled together.
            return JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected);
        }

        void SendWithoutNotificationsExecute()
        {
            // Leaving Notifications empty is what makes this a send without notifications:
            // SendNotifications still runs at the end but has no IDs to loop over.
            Notifications = new ObservableCollection<Notification>();
            ProcessSendAppDataAsync();
        }


        /// <summary>
        /// Runs the upload stages one after another, each awaiting its connector call before the
        /// next stage reads AppStatus. Being async void, no caller can await it or learn when it
        /// has finished.
        /// </summary>
        async void ProcessSendAppDataAsync()
        {
            // Refreshes ShowNone for the collection the calling command has just put in place.
            RaisePropertyChanged("ShowNone");


            //COLLECT APP DATA LOGS
            List<AppDataLog> appDataLogs = new List<AppDataLog>();


            //MAKE A COPY IN CASE THE SOURCEDOBJECT IS CHANGED WHILE PROCESSING
            List<AppDataToSend> appDataToSendSummary = JWSchedulerDataObject.AppDataToSendSummary.ToList();

            //CONGREGATION INFORMATION
            if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && HelperMethods.IsCongregationObjectAppDataType(x.Type)))
            {
                // Each flag is true only for a category that is selected and has pending items;
                // the same flags later decide which categories get logged and cleared.
                bool updateCongregation = appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected == true && x.Type == AppDataToSendTypes.Congregation);
                bool updateInformationBoard = appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected == true && x.Type == AppDataToSendTypes.InformationBoard);
                bool updateCongregationEvents = appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected == true && x.Type == AppDataToSendTypes.CongregationEvent);

                // Each list of (WeekOf, OtherID) pairs is copied from the data object with ToList.
                // The log built after the await therefore lists the same pairs that were passed to
                // the connector. When the category is not selected, the list stays empty.
                List<(DateTime WeekOf, int OtherID)> updatedMidweekMeetingSchedulesAssignments = new List<(DateTime WeekOf, int OtherID)>();
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.MidweekMeetingScheduleAssignments))
                {
                    updatedMidweekMeetingSchedulesAssignments = JWSchedulerDataObject.MidweekMeetingScheduleAssignmentsSendToAppDates.ToList();
                }

                List<(DateTime WeekOf, int OtherID)> updatedMidweekMeetingSchedulesDuties = new List<(DateTime WeekOf, int OtherID)>();
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.MidweekMeetingScheduleDuties))
                {
                    updatedMidweekMeetingSchedulesDuties = JWSchedulerDataObject.MidweekMeetingScheduleDutiesSendToAppDates.ToList();
                }

                List<(DateTime WeekOf, int OtherID)> updatedWeekendMeetingSchedulesAssignments = new List<(DateTime WeekOf, int OtherID)>();
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.WeekendMeetingScheduleAssignments))
                {
                    updatedWeekendMeetingSchedulesAssignments = JWSchedulerDataObject.WeekendMeetingScheduleAssignmentsSendToAppDates.ToList();
                }

                List<(DateTime WeekOf, int OtherID)> updatedWeekendMeetingSchedulesDuties = new List<(DateTime WeekOf, int OtherID)>();
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.WeekendMeetingScheduleDuties))
                {
                    updatedWeekendMeetingSchedulesDuties = JWSchedulerDataObject.WeekendMeetingScheduleDutiesSendToAppDates.ToList();
                }

                // Field service and public witnessing schedules are sent as flags only; the
                // connector gets no item lists for them.
                bool updateFieldServiceSchedules = appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.FieldServiceSchedule);

                bool updatePublicWitnessingSchedule = appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.PublicWitnessingSchedule);

                List<Duty> congregationDutiesToUpdate = new List<Duty>();
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.CongregationDuty))
                {
                    // Only duties assigned to the congregation go with the congregation object.
                    // Duties assigned any other way are picked up in the person stage, so each
                    // duty marked SendToApp falls into exactly one of the two stages, depending on
                    // AssignTo.
                    congregationDutiesToUpdate = JWSchedulerDataObject.Duties.Where(x => x.SendToApp == true && x.AssignTo == ScheduleAssignToTypes.Congregation).ToList();
                }

                // A single call carries every congregation category. Its success is judged only by
                // the AppStatus it leaves behind, not by a return value.
                await JWSchedulerDataObject.AppConnector.UpdateCongregationObject(updateCongregation, updateInformationBoard, updateCongregationEvents,
                                                                                  updatedMidweekMeetingSchedulesAssignments, updatedMidweekMeetingSchedulesDuties,
                                                                                  updatedWeekendMeetingSchedulesAssignments, updatedWeekendMeetingSchedulesDuties,
                                                                                  updateFieldServiceSchedules, updatePublicWitnessingSchedule, congregationDutiesToUpdate);

                
                // When the status is anything other than Connected, nothing is logged or cleared
                // here, so the categories stay pending for a later send.
                if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected) //IF NO ERROR, CLEAR THE SENT ITEMS
                {
                    if (updateCongregation)
                    {
                        // Each block builds its log entry before it calls ClearAppDataToSend for
                        // its type, so the entry is made from the state that was sent.
                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.Congregation,
                            Data = JWSchedulerDataObject.Congregation.Name,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.Congregation);
                    }

                    if (updateInformationBoard)
                    {
                        string data = "";
                        // Lines read " - <Announcement label>: <announcement text>" and then " -
                        // <Document label>: <title>", each ending in a newline. The labels come
                        // from the localized ProgramUI strings.
                        foreach (var item in JWSchedulerDataObject.CongregationAnnouncements.Where(x => x.SendToApp == true))
                        {
                            // Builds the text by repeated string concatenation, which is enough
                            // for the small counts shown in a log.
                            data += " - " + JWSchedulerDataObject.ProgramUI.Announcement + ": " + item.Announcement + Environment.NewLine;
                        }

                        foreach (var item in JWSchedulerDataObject.CongregationDocuments.Where(x => x.SendToApp == true))
                        {
                            data += " - " + JWSchedulerDataObject.ProgramUI.Document + ": " + item.Title + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.InformationBoard,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.InformationBoard);
                    }

                    if (updateCongregationEvents)
                    {
                        string data = "";
                        // Reads the live collection filtered by SendToApp at log time, not a copy
                        // taken before the await.
                        foreach (var item in JWSchedulerDataObject.CongregationEvents.Where(x => x.SendToApp == true))
                        {
                            data += " - " + item.Name + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.CongregationEvent,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.CongregationEvent);
                    }

                    // The pair list is tested rather than a flag: it is non-empty only when the
                    // category was selected and pending dates were found.
                    if (updatedMidweekMeetingSchedulesAssignments.Count > 0)
                    {
                        string data = "";
                        foreach (var item in updatedMidweekMeetingSchedulesAssignments)
                        {
                            // Each line is " - <week date in the short date format> <other group
                            // name>", and one line is written for each copied pair.
                            data += " - " + item.WeekOf.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetOtherGroupName(item.OtherID) + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.MidweekMeetingScheduleAssignments,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.MidweekMeetingScheduleAssignments);
                    }

                    if (updatedMidweekMeetingSchedulesDuties.Count > 0)
                    {
                        string data = "";
                        foreach (var item in updatedMidweekMeetingSchedulesDuties)
                        {
                            data += " - " + item.WeekOf.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetOtherGroupName(item.OtherID) + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.MidweekMeetingScheduleDuties,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.MidweekMeetingScheduleDuties);
                    }

                    if (updatedWeekendMeetingSchedulesAssignments.Count > 0)
                    {
                        string data = "";
                        foreach (var item in updatedWeekendMeetingSchedulesAssignments)
                        {
                            data += " - " + item.WeekOf.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetOtherGroupName(item.OtherID) + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.WeekendMeetingScheduleAssignments,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.WeekendMeetingScheduleAssignments);
                    }

                    if (updatedWeekendMeetingSchedulesDuties.Count > 0)
                    {
                        string data = "";
                        foreach (var item in updatedWeekendMeetingSchedulesDuties)
                        {
                            data += " - " + item.WeekOf.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetOtherGroupName(item.OtherID) + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.WeekendMeetingScheduleDuties,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.WeekendMeetingScheduleDuties);
                    }

                    if (updateFieldServiceSchedules)
                    {                        
                        string data = "";
                        foreach (var item in JWSchedulerDataObject.FieldServiceSchedules.Where(x => x.SendToApp == true))
                        {
                            // Logs only the date of each field service schedule marked SendToApp.
                            data += " - " + item.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.FieldServiceSchedule,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.FieldServiceSchedule);
                    }

                    if (updatePublicWitnessingSchedule)
                    {
                        // Records only the localized label, because no item list is kept for this
                        // category.
                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.PublicWitnessingSchedule,
                            Data = JWSchedulerDataObject.ProgramUI.PublicWitnessingSchedule,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.PublicWitnessingSchedule);
                    }

                    if (congregationDutiesToUpdate.Count > 0)
                    {
                        string data = "";
                        foreach (var duty in congregationDutiesToUpdate)
                        {
                            // Each duty line here gets a " - " prefix and a newline. The person
                            // stage's duty log concatenates the creator's output with nothing
                            // added.
                            data += " - " + CongregationSharingLogCreator.CreateSharingLogDuty(JWSchedulerDataObject, duty, true) + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.CongregationDuty,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.CongregationDuty);
                    }
                }
            }

            //PERSON DATA            
            if (JWSchedulerDataObject.AppConnector.AppStatus != AppStatus.Error)
            {                
                // These locals start empty so that unselected categories pass empty lists to the
                // connector. The congregationDutiesToUpdate declared here is a new variable in
                // this block and holds duties not assigned to the congregation.
                List<Person> personsToUpdate = new List<Person>();
                List<Person> personsToDelete = new List<Person>();
                List<CLMAssignment> cLMAssignmentsToUpdate = new List<CLMAssignment>();
                List<Assignment> assignmentsToUpdate = new List<Assignment>();
                List<Duty> congregationDutiesToUpdate = new List<Duty>();

                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.Person))
                {
                    // Persons marked SendToApp are split by IsAppPerson: those still in the app
                    // are updated and the rest go into the delete list.
                    personsToUpdate = JWSchedulerDataObject.Persons.Where(x => x.SendToApp == true && x.IsAppPerson == true).ToList();
                    personsToDelete = JWSchedulerDataObject.Persons.Where(x => x.SendToApp == true && x.IsAppPerson == false).ToList();
                }

                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.CLMAssignment))
                {
                    cLMAssignmentsToUpdate = JWSchedulerDataObject.CLMAssignments.Where(x => x.SendToApp == true).ToList();                    
                }

                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.Assignment))
                {
                    assignmentsToUpdate = JWSchedulerDataObject.Assignments.Where(x => x.SendToApp == true).ToList();
                }

                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.Duty))
                {
                    congregationDutiesToUpdate = JWSchedulerDataObject.Duties.Where(x => x.SendToApp == true && x.AssignTo != ScheduleAssignToTypes.Congregation).ToList();
                }

                // Union drops duplicates. For example, update IDs {3, 5} and delete IDs {5, 7}
                // give {3, 5, 7}.
                List<int> personIDs = personsToUpdate.Select(x => x.PersonID).Union(personsToDelete.Select(x => x.PersonID)).ToList();
                foreach (var cLMAssignment in cLMAssignmentsToUpdate)
                {
                    // The assignment's person is looked up in PersonsList, and assignments with no
                    // matching person add nothing. When DelegateID is above zero, the delegate's
                    // ID is collected instead. For example, person 8 with DelegateID 12 adds 12.
                    var person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == cLMAssignment.PersonID);
                    if (person is object)
                    {
                        int addPersonID = person.PersonID;
                        if (person.DelegateID > 0)
                        {
                            addPersonID = person.DelegateID;
                        }

                        // The Contains check keeps each ID in the list only once, even when
                        // several assignments point to the same person or delegate.
                        if (personIDs.Contains(addPersonID) == false)
                        {
                            personIDs.Add(addPersonID);
                        }
                    }
                }

                foreach (var assignment in assignmentsToUpdate)
                {
                    var person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                    if (person is object)
                    {
                        int addPersonID = person.PersonID;
                        if (person.DelegateID > 0)
                        {
                            addPersonID = person.DelegateID;
                        }

                        if (personIDs.Contains(addPersonID) == false)
                        {
                            personIDs.Add(addPersonID);
                        }
                    }
                }

                // Duty person IDs are kept in their own de-duplicated list because the connector
                // receives them separately as well as inside personIDs.
                List<int> dutyPersonIDs = new List<int>();
                foreach (var dutiesToUpdate in congregationDutiesToUpdate)
                {
                    foreach (var dutyPersonID in JWSchedulerDataObject.GetDutyPersonIDs(dutiesToUpdate))
                    {
                        if (dutyPersonIDs.Contains(dutyPersonID) == false)
                        {
                            dutyPersonIDs.Add(dutyPersonID);
                        }
                    }
                }

                // The union merges the duty IDs in without repeating IDs already gathered from
                // persons and assignments.
                personIDs = personIDs.Union(dutyPersonIDs).ToList();

                // With no person IDs at all the connector is not called, and this stage logs and
                // clears nothing.
                if (personIDs.Count() > 0)
                {
                    await JWSchedulerDataObject.AppConnector.UpdatePersonObjects(personIDs, personsToUpdate, personsToDelete, cLMAssignmentsToUpdate, assignmentsToUpdate, dutyPersonIDs);

                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected) //IF NO ERROR, CLEAR THE SENT ITEMS
                    {
                        // One Person log entry covers both updated and deleted persons, and the
                        // Person category is cleared as a whole.
                        if (personsToUpdate.Count > 0 || personsToDelete.Count > 0)
                        {
                            string data = "";
                            foreach (var item in personsToUpdate)
                            {
                                data += " - " + item.DisplayName + Environment.NewLine;
                            }
                            foreach (var item in personsToDelete)
                            {
                                string displayName = item.DisplayName;
                                // Deleted persons are logged by their DeleteLog text in place of
                                // their display name.
                                if (item.Deleted)
                                {
                                    displayName = item.DeleteLog;
                                }
                                data += " - " + displayName + Environment.NewLine;
                            }

                            appDataLogs.Add(new AppDataLog()
                            {
                                SentType = AppDataToSendTypes.Person,
                                Data = data,
                                SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                                Date = DateTime.Now,
                                ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                            });

                            JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.Person);
                        }

                        if (cLMAssignmentsToUpdate.Count > 0)
                        {
                            string data = "";
                            foreach (var item in cLMAssignmentsToUpdate)
                            {
                                // The creator's output is appended with no separator or newline
                                // added here.
                                data += CongregationSharingLogCreator.CreateSharingLogCLMAssignment(JWSchedulerDataObject, item, true);
                            }

                            appDataLogs.Add(new AppDataLog()
                            {
                                SentType = AppDataToSendTypes.CLMAssignment,
                                Data = data,
                                SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                                Date = DateTime.Now,
                                ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                            });

                            JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.CLMAssignment);
                        }

                        if (assignmentsToUpdate.Count > 0)
                        {
                            string data = "";
                            foreach (var item in assignmentsToUpdate)
                            {
                                // Public talk and weekend assignments use the weekend log format;
                                // every other assignment type uses the field service format.
                                if (HelperMethods.IsAssignmentPublicTalkOrWeekend(item.Type))
                                {
                                    data += CongregationSharingLogCreator.CreateSharingLogAssignmentWeekend(JWSchedulerDataObject, item, true);
                                }
                                else
                                {
                                    data += CongregationSharingLogCreator.CreateSharingLogAssignmentFieldService(JWSchedulerDataObject, item, true);
                                }

                            }

                            appDataLogs.Add(new AppDataLog()
                            {
                                SentType = AppDataToSendTypes.Assignment,
                                Data = data,
                                SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                                Date = DateTime.Now,
                                ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                            });

                            JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.Assignment);
                        }

                        if (congregationDutiesToUpdate.Count > 0)
                        {
                            string data = "";
                            foreach (var duty in congregationDutiesToUpdate)
                            {
                                data += CongregationSharingLogCreator.CreateSharingLogDuty(JWSchedulerDataObject, duty, true);
                            }

                            appDataLogs.Add(new AppDataLog()
                            {
                                SentType = AppDataToSendTypes.Duty,
                                Data = data,
                                SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                                Date = DateTime.Now,
                                ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                            });

                            JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.Duty);
                        }
                    }
                }
            }

            //PUBLISH DATA            
            if (JWSchedulerDataObject.AppConnector.AppStatus != AppStatus.Error)
            {
                // Both the selected category and the data object's PublishersSendToApp flag are
                // needed before anything is sent.
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.Publishers) && JWSchedulerDataObject.PublishersSendToApp)
                {
                    // The congregation app setting decides whether publisher data is uploaded or
                    // removed from the app.
                    if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation)
                    {
                        await JWSchedulerDataObject.AppConnector.UpdatePublishersObject();
                    }
                    else
                    {
                        await JWSchedulerDataObject.AppConnector.RemovePublishersObject();
                    }

                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                    {
                        string data = JWSchedulerDataObject.ProgramUI.Publishers;
                        if (!JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation)
                        {
                            // When publishers are removed, the log reads "<Publishers label>
                            // <Deleted label in upper case>".
                            data = data + " " + JWSchedulerDataObject.ProgramUI.Deleted.ToUpper();
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.Publishers,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.Publishers);
                    }
                }
            }

            //PUBLIC WITNESSING RESERVATIONS
            if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.PublicWitnessingReservation))
            {
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.PublicWitnessingReservation))
                {
                    // The AppShowPublicWitnessing setting chooses between uploading the
                    // reservations and removing them.
                    if (JWSchedulerDataObject.CongregationApp.AppShowPublicWitnessing)
                    {
                        await JWSchedulerDataObject.AppConnector.UpdatePublicWitnessingReservations();
                    }
                    else
                    {
                        await JWSchedulerDataObject.AppConnector.RemovePublicWitnessingReservations();
                    }

                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                    {
                        string data = JWSchedulerDataObject.ProgramUI.PublicWitnessingReservations;
                        
                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.PublicWitnessingReservation,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.PublicWitnessingReservation);
                    }
                }
            }

            //TERRITORIES
            if (JWSchedulerDataObject.AppConnector.AppStatus != AppStatus.Error)
            {
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.Territory))
                {
                    // Sends territories that allow self-assignment or that have an assigned date
                    // according to GetTerritoryDateAssigned.
                    List<Territory> territoriesAssignedList = JWSchedulerDataObject.TerritoriesList.Where(x => x.AllowSelfAssign == true || JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, false) != null).ToList();
                    
                    (IDictionary<string, object> TerritoriesObject, string DelimitedData) = AppObjectCreator.CreateTerritoriesObject(JWSchedulerDataObject, territoriesAssignedList, false);
                    // The object is uploaded only when DelimitedData is empty or whitespace.
                    // Otherwise nothing is sent or logged and the Territory category stays
                    // pending.
                    if (string.IsNullOrWhiteSpace(DelimitedData))
                    {
                        // Adds a UTC timestamp in Unix milliseconds under "t", and an "expiryDate"
                        // set DATA_EXPIRY_DAYS_APP_TERRITORY_ADDRESS days from now and converted
                        // to UTC.
                        TerritoriesObject.Add("t", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                        TerritoriesObject.Add("expiryDate", DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_APP_TERRITORY_ADDRESS).ToUniversalTime());

                        await JWSchedulerDataObject.AppConnector.UpdateTerritoriesObject(TerritoriesObject);
                        if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected) //IF NO ERROR, CLEAR THE SENT ITEMS
                        {
                            string data = "";
                            foreach (var item in territoriesAssignedList)
                            {
                                // Passes the territory object with a zero ID; the address stage
                                // below passes an ID with a null object.
                                data += " - " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, item) + Environment.NewLine;
                            }

                            appDataLogs.Add(new AppDataLog()
                            {
                                SentType = AppDataToSendTypes.Territory,
                                Data = data,
                                SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                                Date = DateTime.Now,
                                ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                            });

                            JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.Territory);
                        }
                    }
                }
            }

            //TERRITORY ADDRESSES
            if (JWSchedulerDataObject.AppConnector.AppStatus != AppStatus.Error)
            {
                if (appDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.TerritoryAddress))
                {
                    // Distinct keeps one entry for each territory, however many of its addresses
                    // are marked SendToApp.
                    List<int> territoryIDsToUpdate = JWSchedulerDataObject.TerritoryAddresses.Where(x => x.SendToApp == true).Select(x => x.TerritoryID).Distinct().ToList();
                    await JWSchedulerDataObject.AppConnector.UpdateTerritoryAddressObjects(territoryIDsToUpdate);
                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                    {
                        string data = "";
                        foreach (var item in territoryIDsToUpdate)
                        {
                            data += " - " + JWSchedulerDataObject.GetTerritoryCodeAndName(item, null) + Environment.NewLine;
                        }

                        appDataLogs.Add(new AppDataLog()
                        {
                            SentType = AppDataToSendTypes.TerritoryAddress,
                            Data = data,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION
                        });

                        JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.TerritoryAddress);
                    }
                }
            }
            
            // Logs and notifications go out only when the final status is Connected. If the last
            // connector call failed, the log entries collected from earlier successful stages are
            // discarded.
            if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
            {
                if (appDataLogs.Count > 0)
                {
                    // All collected entries are sent in one call under the Sent category.
                    await JWSchedulerDataObject.AppConnector.SendAppDataLogs(appDataLogs, AppLogCategories.Sent);
                }

                //ONLY ON SEND WITH NOTIFICATIONS
                await SendNotifications();
            }
        }

        public ICommand RefreshAppDataToSendSummary
        {
            get
            {
                // No can-execute delegate is passed, so the RelayCommand gives no condition that
                // would disable refresh.
                return new RelayCommand(() =>
                {
                    RefreshAppDataToSendSummaryExecuteAsync();
                });
            }
        }

        void RefreshAppDataToSendSummaryExecuteAsync()
        {
            // Rebuilds the summary inside the data object; the send and clear commands' enabled
            // states depend on that summary.
            JWSchedulerDataObject.CreateAppDataToSendSummary();
        }

        public ICommand ClearAppData
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ClearAppDataExecuteAsync();
                }
                , () =>
                {
                    return CanClearAppDataExecute();
                });
            }
        }

        bool CanClearAppDataExecute()
        {
            // Uses the same selected-and-pending test as the send commands, so clearing is offered
            // exactly when sending is.
            return JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected == true);
        }

        void ClearAppDataExecuteAsync()
        {
            // The dialog is owned by the main window and bound to this view model. ShowDialog
            // blocks until it closes and returns true only when the user confirms.
            CustomAreYouSure areYouSure = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };

            if (areYouSure.ShowDialog() == true)
            {
                // The matching entries are copied into a list before the loop, so
                // AppDataToSendSummary is not being enumerated while categories are cleared.
                var itemsToRemove = JWSchedulerDataObject.AppDataToSendSummary.Where(x => x.Count > 0 && x.IsSelected == true).ToList();
                foreach (var item in itemsToRemove.ToList())
                {
                    JWSchedulerDataObject.ClearAppDataToSend(item.Type);
                }
            }
        }

        public ICommand ClearAllAppData
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ClearAllAppDataExecuteAsync();
                }
                , () =>
                {
                    return CanClearAllAppDataExecute();
                });
            }
        }

        bool CanClearAllAppDataExecute()
        {
            // Enabled whenever the summary has any entries at all, including unselected or
            // zero-count ones.
            return JWSchedulerDataObject.AppDataToSendSummary.Count > 0;
        }

        void ClearAllAppDataExecuteAsync()
        {
            CustomAreYouSure areYouSure = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };

            if (areYouSure.ShowDialog() == true)
            {
                // Clears every category in one call through the All type, without looking at
                // selection.
                JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.All);
            }
        }



        public ICommand ClearSendNotificationsError
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ClearSendNotificationsErrorExecuteAsync();
                }
                , () =>
                {
                    return CanClearSendNotificationsErrorExecute();
                });
            }
        }

        bool CanClearSendNotificationsErrorExecute()
        {
            // Always true, so the command is always enabled.
            return true;
        }

        /// <summary>
        /// Resets the error flag and forces AppStatus back to Connected. This lets later sends pass
        /// the stage checks that skip on Error.
        /// </summary>
        void ClearSendNotificationsErrorExecuteAsync()
        {
            SendNotificationsError = false;
            JWSchedulerDataObject.AppConnector.AppStatus = AppStatus.Connected;
        }

        public void CreateNotifications()
        {
            // Replacing Notifications through the property raises both Notifications and ShowNone.
            Notifications = AppNotificationsCreator.CreateNotifications(JWSchedulerDataObject);
        }

        /// <summary>
        /// Groups notifications by ID and sends each group once, with its device tokens joined by
        /// commas. Responses are matched to the group's entries by position. For example, tokens A,
        /// B and C with responses [success, failure "x"] set A to Sent, set B to "&lt;SendFail&gt;:
        /// x" and leave C with no Result, so C still counts in NotificationsToSendCount.
        /// </summary>
        async System.Threading.Tasks.Task SendNotifications()
        {
            foreach (var notificationID in Notifications.Select(x => x.ID).Distinct().ToList())
            {
                var notificationsToSend = Notifications.Where(x => x.ID == notificationID).ToList();
                // Only the first notification of each group is passed as the content; the others
                // in the group supply just their device tokens.
                var notification = notificationsToSend.FirstOrDefault();
                var deviceTokens = notificationsToSend.Select(x => x.DeviceToken).ToList();

                string deviceTokensList = string.Join(",", deviceTokens);

                // The result is dynamic, so responses, success and error.message are resolved at
                // run time, and a missing member throws a runtime binder exception.
                dynamic result = await JWSchedulerDataObject.AppConnector.SendNotifications(notification, deviceTokensList);
                // When this call does not leave the status Connected, the group's results stay
                // unset and the loop goes on to the next group.
                if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                {
                    int count = 0;
                    foreach (var response in result.responses)
                    {
                        // Responses beyond the group's size are skipped, though count still
                        // advances past them.
                        if (count < notificationsToSend.Count)
                        {
                            if (response.success)
                            {
                                notificationsToSend[count].Result = JWSchedulerDataObject.ProgramUI.Sent;
                            }
                            else
                            {
                                string error = JWSchedulerDataObject.ProgramUI.SendFail;
                                // The server's message is appended only when one is given;
                                // otherwise the plain localized failure text is stored.
                                if (response.error.message != null)
                                {
                                    error = error + ": " + response.error.message;
                                }
                                notificationsToSend[count].Result = error;
                            }
                        }
                        count++;
                    }
                }
            }
        }
    }
}
