/*
 * Keeps the duty collection on the shared data object up to date and maps duty types to their
 * configured display names. User-made adds, edits and deletes stamp a UTC timestamp on the
 * collection and the duty, start the sharing timer when congregation sharing is on, and, when the
 * app is enabled and the duty's date is recent enough, flag duties for sending and queue
 * week-start dates into the midweek and weekend send-to-app lists. Every change path sets
 * _savingDuties and restarts the save timer. AddUpdateDuty subscribes _dutiesChangedEventHandler
 * to each duty it stores, and DutyChanged repeats the marking for a single edited duty. The name
 * lookups read the schedule settings, the congregation language text and the program text.
 */
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JW_Scheduler.UI_Objects;
using CsvHelper;
using Firebase.Auth;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;
using JW_Scheduler.DataConnection;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// The main data object for this program. This holds everything that is saved.
    /// </summary>
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// Adds or updates a duty.
        /// </summary>
        /// <param name="duty">The duty to update.</param>
        public void AddUpdateDuty(Duty duty, bool fromSharing = false)
        {
            // The handler is attached before the lookup, so it is attached whether the duty
            // replaces an existing one or is new. Passing the same instance twice attaches it
            // twice, so one property change then raises the handler twice.
            duty.PropertyChanged += _dutiesChangedEventHandler;
            // Duties are matched only by ID. An unknown ID leaves persists null, and the index
            // check below treats that as not found, so the duty is appended.
            var persists = Duties.FirstOrDefault(x => x.ID == duty.ID);
            var index = Duties.IndexOf(persists);
            if (index != -1)
            {
                // Dispatcher.Invoke runs the change synchronously on the UI thread. Views bound to
                // Duties are then updated on their own thread, and this call blocks until the
                // change is done.
                Application.Current.Dispatcher.Invoke(() => {
                    // An existing duty is replaced at the same index, so its position in the list
                    // is kept.
                    Duties[index] = duty;
                });
                
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => {
                    Duties.Add(duty);
                });
            }

            //Mark congregation data as modified by user
            if(!fromSharing)
            {
                // The UTC time is written as year, month, day, hour, minute and second digits and
                // parsed to a 14-digit long. Later times therefore compare as larger numbers. This
                // runs only when fromSharing is false, so duties received through sharing keep the
                // timestamp they arrived with and do not restart the sharing timer or the app
                // marking.
                DataTimestamps.DutiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                duty.Timestamp = DataTimestamps.DutiesTimestamp;

                // The timer is only started here, so several quick edits can be sent together when
                // it fires.
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // The marking below only sets flags and queues week dates for the app. Nothing is
                // sent from this method.
                if (CongregationApp.AppEnabled)
                {
                    // A duty qualifies when it is dated within the last 7 days or later. A monthly
                    // garden care duty, or any maintenance duty, also qualifies if it is dated on
                    // or after the first of the current local month. For example, on the 20th a
                    // monthly garden care duty dated the 3rd passes through the first clause even
                    // though it is 17 days old.
                    if ((
                                (HelperMethods.IsGardenCareDuty(duty.Type) && CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month && duty.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) || (
                                HelperMethods.IsMaintenanceDuty(duty.Type) && duty.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) ||
                                duty.Date >= DateTime.Now.AddDays(-7)
                            ))
                    {
                        //Don't send assignments to other congregations (except for those that are assingned to another congregation
                        if (duty.AssignTo != ScheduleAssignToTypes.NeighborCongregation && duty.UserID > 0)
                        {
                            // Here only a positive UserID and an assignee other than
                            // NeighborCongregation lead to SendToApp being set. The week queuing
                            // below still runs for a duty that fails this test.
                            duty.SendToApp = true;
                        }

                        // Maintenance duties never reach the week queues. They are handled by the
                        // same-task loop further down instead.
                        if (!HelperMethods.IsMaintenanceDuty(duty.Type))
                        {
                            // Upper bound: only duties dated no more than
                            // MONTHS_TO_SEND_CLM_SCHEDULE months from now queue a week. The lower
                            // bound comes from the window test above.
                            if (duty.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                            {
                                // A Monday-dated duty, a weekly cleaning duty or any garden care
                                // duty queues its midweek week. Cleaning and garden care duties
                                // can also match the weekend test below, so one duty may queue
                                // both lists.
                                if (duty.Date.DayOfWeek == DayOfWeek.Monday ||
                                    (HelperMethods.IsCleaningDuty(duty.Type) && CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week) ||
                                    HelperMethods.IsGardenCareDuty(duty.Type))
                                {
                                    // The date is reduced to the Monday of its week, so every duty
                                    // in that week shares one entry. The Contains check keeps each
                                    // (Monday, -2) pair in the list only once.
                                    DateTime mondayOfWeek = HelperMethods.GetMondayOfWeek(duty.Date);

                                    //After a duty change will be set to M1 NEW.
                                    if (!MidweekMeetingScheduleDutiesSendToAppDates.Contains((mondayOfWeek, -2)))
                                    {
                                        //After a duty change will be set to M1 NEW.
                                        MidweekMeetingScheduleDutiesSendToAppDates.Add((mondayOfWeek, -2));
                                    }
                                }
                                // A standard duty queues its weekend week whatever its weekday
                                // when DutiesAssignBy is 0. Otherwise only a Saturday date, a
                                // weekly cleaning duty or a garden care duty qualifies.
                                if (duty.Date.DayOfWeek == DayOfWeek.Saturday ||
                                    (HelperMethods.IsStandardDuty(duty.Type) && CongregationSchedule.DutiesAssignBy == 0) ||
                                    (HelperMethods.IsCleaningDuty(duty.Type) && CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week) ||
                                    HelperMethods.IsGardenCareDuty(duty.Type))
                                {
                                    // The date is reduced to the Saturday of the week. Hospitality
                                    // goes into the weekend assignments list, and every other duty
                                    // type goes into the weekend duties list, each with the same
                                    // -2 marker and the same duplicate check.
                                    DateTime saturdayOfWeek = HelperMethods.GetSaturdayOfWeek(duty.Date);

                                    //Special case, if hospitality, we need to push up new assignments in case the host group changes.
                                    if (duty.Type == DutyTypes.Hospitality)
                                    {
                                        //After a duty change will be set to W1 NEW.
                                        if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((saturdayOfWeek, -2)))
                                        {
                                            //After a duty change will be set to W1 NEW.
                                            WeekendMeetingScheduleAssignmentsSendToAppDates.Add((saturdayOfWeek, -2));
                                        }
                                    }
                                    else
                                    {
                                        //After a duty change will be set to W1 NEW.
                                        if (!WeekendMeetingScheduleDutiesSendToAppDates.Contains((saturdayOfWeek, -2)))
                                        {
                                            //After a duty change will be set to W1 NEW.
                                            WeekendMeetingScheduleDutiesSendToAppDates.Add((saturdayOfWeek, -2));
                                        }
                                    }
                                }
                            }
                        }

                        

                        // For a maintenance duty, every other duty with the same MaintenanceTaskID
                        // on the same calendar day is also flagged for sending. This applies
                        // unless that duty is assigned to a neighbor congregation, and no UserID
                        // test is made here.
                        if (HelperMethods.IsMaintenanceDuty(duty.Type))
                        {
                            // Comparing Date.Date ignores the time of day, and excluding duty.ID
                            // keeps the duty being saved out of the loop. The query reads
                            // DutiesList, not Duties.
                            var maintenanceDuties = DutiesList.Where(x => x.MaintenanceTaskID == duty.MaintenanceTaskID && x.ID != duty.ID && x.Date.Date == duty.Date.Date);
                            //This is actually only for auto clean. For manual clean, the page already has the scan with updated lists.
                            //It also gets around the issue of wanting to preserve the usernames.
                            foreach (Duty maintenanceDuty in maintenanceDuties)
                            {
                                //Don't send assignments to other congregations (except for those that are assingned to another congregation
                                if (maintenanceDuty.AssignTo != ScheduleAssignToTypes.NeighborCongregation)
                                {
                                    maintenanceDuty.SendToApp = true;
                                }
                            }
                        }
                    }
                }

                // Exactly one diagnostics flag is set per change: cleaning, then garden care, and
                // all remaining types, including maintenance and hospitality, fall through to
                // Duties. This runs only for changes that did not come from sharing.
                if (HelperMethods.IsCleaningDuty(duty.Type))
                {
                    DiagnosticsReport.Cleaning = true;
                }
                else if (HelperMethods.IsGardenCareDuty(duty.Type))
                {
                    DiagnosticsReport.GardenCare = true;
                }
                else
                {
                    DiagnosticsReport.Duties = true;
                }
            }
            // Unlike the steps above, the save flag, timer restart and log run for shared input
            // too, so data received from sharing is also saved.
            _savingDuties = true;
            StartResetSaveTimer();
            // The deleted flag comes from the duty itself, so a duty that arrives already marked
            // deleted is logged as a deletion.
            LogWriter.WriteAddUpdateDeleteDataLog(this, duty, deleted: duty.Deleted, fromSharing: fromSharing, fromApp: false);

            // Both Duties and DutiesList are raised so bindings to either property refresh.
            RaisePropertyChanged(nameof(Duties));
            RaisePropertyChanged(nameof(DutiesList));
        }

        /// <summary>
        /// Runs when a duty is changed, in case the PropertyChanged is false in the backend.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DutyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast throws if the sender is not a Duty. The method stamps the timestamp and
            // runs the same sharing and app marking as AddUpdateDuty, but it has no fromSharing
            // check, writes no log, raises no property change and does not flag other duties of
            // the same maintenance task.
            var duty = (Duty)sender;
            // Each property change gives the whole collection and this duty a new 14-digit UTC
            // timestamp.
            DataTimestamps.DutiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            duty.Timestamp = DataTimestamps.DutiesTimestamp;

            // The sharing timer is started whenever sharing is enabled, whatever property changed.
            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            // The same recency window applies: the last 7 days or later, or the current month for
            // monthly garden care and for maintenance duties.
            if (CongregationApp.AppEnabled)
            {
                // An older duty is still timestamped and saved, but it is neither flagged nor
                // queued for the app.
                if ((
                            (HelperMethods.IsGardenCareDuty(duty.Type) && CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month && duty.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) || (
                            HelperMethods.IsMaintenanceDuty(duty.Type) && duty.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) ||
                            duty.Date >= DateTime.Now.AddDays(-7)
                        ))
                {
                    //Don't send assignments to other congregations (except for those that are assingned to another congregation
                    if (duty.AssignTo != ScheduleAssignToTypes.NeighborCongregation && duty.UserID != 0)
                    {
                        // Any nonzero UserID passes this test, negative values included, whereas
                        // AddUpdateDuty requires a positive one.
                        duty.SendToApp = true;
                    }

                    // Maintenance duties skip week queuing here as well.
                    if (!HelperMethods.IsMaintenanceDuty(duty.Type))
                    {
                        // Duties dated further ahead than MONTHS_TO_SEND_CLM_SCHEDULE months are
                        // not queued.
                        if (duty.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                        {
                            // The midweek rules match AddUpdateDuty: a Monday date, weekly
                            // cleaning, or any garden care duty.
                            if (duty.Date.DayOfWeek == DayOfWeek.Monday ||
                                (HelperMethods.IsCleaningDuty(duty.Type) && CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week) ||
                                HelperMethods.IsGardenCareDuty(duty.Type))
                            {
                                // Normalizing to Monday makes the Contains check below work per
                                // week rather than per day.
                                DateTime mondayOfWeek = HelperMethods.GetMondayOfWeek(duty.Date);

                                //After a duty change will be set to M1 NEW.
                                if (!MidweekMeetingScheduleDutiesSendToAppDates.Contains((mondayOfWeek, -2)))
                                {
                                    //After a duty change will be set to M1 NEW.
                                    MidweekMeetingScheduleDutiesSendToAppDates.Add((mondayOfWeek, -2));
                                }
                            }
                            // Weekly cleaning and garden care duties satisfy both this test and
                            // the midweek test, so they queue both weeks.
                            if (duty.Date.DayOfWeek == DayOfWeek.Saturday ||
                                (HelperMethods.IsStandardDuty(duty.Type) && CongregationSchedule.DutiesAssignBy == 0) ||
                                (HelperMethods.IsCleaningDuty(duty.Type) && CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week) ||
                                HelperMethods.IsGardenCareDuty(duty.Type))
                            {
                                // Hospitality again goes to the weekend assignments list and every
                                // other type to the weekend duties list.
                                DateTime saturdayOfWeek = HelperMethods.GetSaturdayOfWeek(duty.Date);

                                //Special case, if hospitality, we need to push up new assignments in case the host group changes.
                                if (duty.Type == DutyTypes.Hospitality)
                                {
                                    //After a duty change will be set to W1 NEW.
                                    if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((saturdayOfWeek, -2)))
                                    {
                                        //After a duty change will be set to W1 NEW.
                                        WeekendMeetingScheduleAssignmentsSendToAppDates.Add((saturdayOfWeek, -2));
                                    }
                                }
                                else
                                {
                                    //After a duty change will be set to W1 NEW.
                                    if (!WeekendMeetingScheduleDutiesSendToAppDates.Contains((saturdayOfWeek, -2)))
                                    {
                                        //After a duty change will be set to W1 NEW.
                                        WeekendMeetingScheduleDutiesSendToAppDates.Add((saturdayOfWeek, -2));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The save is scheduled through the timer rather than written directly.
            _savingDuties = true;
            StartResetSaveTimer();

            // The diagnostics category follows the same order as in AddUpdateDuty.
            if (HelperMethods.IsCleaningDuty(duty.Type))
            {
                DiagnosticsReport.Cleaning = true;
            }
            else if (HelperMethods.IsGardenCareDuty(duty.Type))
            {
                DiagnosticsReport.GardenCare = true;
            }
            else
            {
                DiagnosticsReport.Duties = true;
            }
        }

        /// <summary>
        /// Deletes a duty.
        /// </summary>
        /// <param name="id">The id of the duty to delete.</param>
        public void DeleteDuty(int id)
        {
            // An ID with no matching duty makes the whole method do nothing: no timestamp, no log,
            // no save.
            var persists = Duties.FirstOrDefault(x => x.ID == id);
            if (persists != null)
            {
                // The timestamp is kept in a local so the same value goes to both the collection
                // stamp and persists.Delete.
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.DutiesTimestamp = timestamp;

                // Sharing is triggered for a deletion exactly as for an edit.
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // The app marking is evaluated against the date and type of the duty being
                // deleted.
                if (CongregationApp.AppEnabled)
                {
                    // A deleted duty outside the recency window is neither flagged nor queued.
                    if ((
                                (HelperMethods.IsGardenCareDuty(persists.Type) && CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month && persists.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) || (
                                HelperMethods.IsMaintenanceDuty(persists.Type) && persists.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) ||
                                persists.Date >= DateTime.Now.AddDays(-7)
                            ))
                    {
                        //Don't send assignments to other congregations (except for those that are assingned to another congregation
                        if (persists.AssignTo != ScheduleAssignToTypes.NeighborCongregation && persists.UserID != 0)
                        {
                            // The deleted duty is flagged the same way an edited one is.
                            persists.SendToApp = true;
                        }

                        // Unlike AddUpdateDuty, a deletion does not flag the other duties of the
                        // same maintenance task.
                        if (!HelperMethods.IsMaintenanceDuty(persists.Type))
                        {
                            // The forward limit is MONTHS_TO_SEND_CLM_SCHEDULE months from now.
                            if (persists.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                            {
                                // The midweek week is queued by the same three rules as for edits.
                                if (persists.Date.DayOfWeek == DayOfWeek.Monday ||
                                    (HelperMethods.IsCleaningDuty(persists.Type) && CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week) ||
                                    HelperMethods.IsGardenCareDuty(persists.Type))
                                {
                                    // Monday of the week of the deleted duty.
                                    DateTime mondayOfWeek = HelperMethods.GetMondayOfWeek(persists.Date);

                                    //After a duty change will be set to M1 NEW.
                                    if (!MidweekMeetingScheduleDutiesSendToAppDates.Contains((mondayOfWeek, -2)))
                                    {
                                        //After a duty change will be set to M1 NEW.
                                        MidweekMeetingScheduleDutiesSendToAppDates.Add((mondayOfWeek, -2));
                                    }
                                }
                                // The weekend rules are the same as for edits.
                                if (persists.Date.DayOfWeek == DayOfWeek.Saturday ||
                                    (HelperMethods.IsStandardDuty(persists.Type) && CongregationSchedule.DutiesAssignBy == 0) ||
                                    (HelperMethods.IsCleaningDuty(persists.Type) && CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week) ||
                                    HelperMethods.IsGardenCareDuty(persists.Type))
                                {
                                    // Saturday of the week of the deleted duty.
                                    DateTime saturdayOfWeek = HelperMethods.GetSaturdayOfWeek(persists.Date);

                                    //Special case, if hospitality, we need to push up new assignments in case the host group changes.
                                    if (persists.Type == DutyTypes.Hospitality)
                                    {
                                        //After a duty change will be set to W1 NEW.
                                        if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((saturdayOfWeek, -2)))
                                        {
                                            //After a duty change will be set to W1 NEW.
                                            WeekendMeetingScheduleAssignmentsSendToAppDates.Add((saturdayOfWeek, -2));
                                        }
                                    }
                                    else
                                    {
                                        //After a duty change will be set to W1 NEW.
                                        if (!WeekendMeetingScheduleDutiesSendToAppDates.Contains((saturdayOfWeek, -2)))
                                        {
                                            //After a duty change will be set to W1 NEW.
                                            WeekendMeetingScheduleDutiesSendToAppDates.Add((saturdayOfWeek, -2));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The log is written before Delete runs, with deleted passed as true.
                LogWriter.WriteAddUpdateDeleteDataLog(this, persists, deleted: true, fromSharing: false, fromApp: false);

                // The duty is not removed from Duties here. It stays in the collection and Delete
                // receives the shared timestamp.
                persists.Delete(timestamp);

                // The save is scheduled only after the duty has been marked by Delete.
                _savingDuties = true;
                StartResetSaveTimer();

                // Property notifications follow, so views re-read the collection after the change.
                RaisePropertyChanged(nameof(Duties));
                RaisePropertyChanged(nameof(DutiesList));
            }
        }

        /// <summary>
        /// One timestamp is generated and copied to the collection and to every duty, including
        /// deleted ones, so they all compare equal.
        /// </summary>
        public void UpdateAllDutiesTimestamp()
        {
            DataTimestamps.DutiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            // ToList takes a snapshot, so the loop is not disturbed if the collection changes
            // while timestamps are written.
            foreach (Duty duty in Duties.ToList())
            {
                duty.Timestamp = DataTimestamps.DutiesTimestamp;
            }
        }

        /// <summary>
        /// Clears the assignments list.
        /// </summary>
        public void ClearAllDuties(bool pullData = false)
        {
            // The collection is emptied directly, without the dispatcher call that AddUpdateDuty
            // uses, and the handlers attached to the duties stay attached.
            Duties.Clear();
            _savingDuties = true;
            StartResetSaveTimer();

            // Two sentinel values are written instead of a real timestamp: -1 when pullData is
            // true and 0 otherwise, so later code reading DutiesTimestamp can tell which clear
            // took place.
            if (pullData)
            {
                DataTimestamps.DutiesTimestamp = -1;
            }
            else
            {
                DataTimestamps.DutiesTimestamp = 0;
            }
        }

        /// <summary>
        /// Gets the next available random ID and uses that one.
        /// </summary>
        /// <returns>An unused id.</returns>
        public int DutyNextID()
        {
            // Make 100,000 attempts to find a unique ID that is not already in use, and then use that one. If we don't
            // find a unique one within that many attempts, just go with a random ID and hope for the best.

            for (int i = 0; i < 100000; ++i)
            {
                // Candidates are seven-digit numbers, and each candidate is tested with a linear
                // scan over all duties, deleted ones included. In the worst case that is 100,000
                // scans.
                var id = Random.Next(1000000, 9999999);
                if (!Duties.Any(x => x.ID == id))
                {
                    return id;
                }
            }

            // The fallback is drawn from a lower range than the normal candidates and is not
            // checked against existing IDs, so it may repeat one.
            return Random.Next(1, 100000);
        }

        /// <summary>
        /// All of the duties currently available for assigning.
        /// </summary>
        public List<string> DutyNames
        {
            // A new list is built on every get, so changing it does not change the schedule
            // settings.
            get
            {
                // The order is fixed: index 0 is Duty1Name through index 8, which is Duty9Name.
                return new List<string>
                {
                    CongregationSchedule.Duty1Name,
                    CongregationSchedule.Duty2Name,
                    CongregationSchedule.Duty3Name,
                    CongregationSchedule.Duty4Name,
                    CongregationSchedule.Duty5Name,
                    CongregationSchedule.Duty6Name,
                    CongregationSchedule.Duty7Name,
                    CongregationSchedule.Duty8Name,
                    CongregationSchedule.Duty9Name
                };
            }
        }

        /// <summary>
        /// Gets a duty name from the duty type.
        /// This method is only called at Add/Update duties
        /// </summary>
        /// <returns>The name of the duty.</returns>
        public string GetDutyName(DutyTypes dutyType)
        {
            // Each duty number shares one name across its slots: P1 and P2, or for duty 4 the four
            // slots P1 to P4. A name set for Duty4Name is therefore returned for all four slots.
            if (dutyType == DutyTypes.Duty1P1 || dutyType == DutyTypes.Duty1P2)
            {
                // Returns the name as stored in the schedule settings.
                return CongregationSchedule.Duty1Name;
            }
            else if (dutyType == DutyTypes.Duty2P1 || dutyType == DutyTypes.Duty2P2)
            {
                // Duty2P1 and Duty2P2 share this name.
                return CongregationSchedule.Duty2Name;
            }
            else if (dutyType == DutyTypes.Duty3P1 || dutyType == DutyTypes.Duty3P2)
            {
                // Duty3P1 and Duty3P2 share this name.
                return CongregationSchedule.Duty3Name;
            }
            else if (dutyType == DutyTypes.Duty4P1 || dutyType == DutyTypes.Duty4P2 ||
                      dutyType == DutyTypes.Duty4P3 || dutyType == DutyTypes.Duty4P4)
            {
                // Duty 4 is the only numbered duty with four slots.
                return CongregationSchedule.Duty4Name;
            }
            else if (dutyType == DutyTypes.Duty5P1 || dutyType == DutyTypes.Duty5P2)
            {
                // Duty5P1 and Duty5P2 share this name.
                return CongregationSchedule.Duty5Name;
            }
            else if (dutyType == DutyTypes.Duty6P1 || dutyType == DutyTypes.Duty6P2)
            {
                // Duty6P1 and Duty6P2 share this name.
                return CongregationSchedule.Duty6Name;
            }
            else if (dutyType == DutyTypes.Duty7P1 || dutyType == DutyTypes.Duty7P2)
            {
                // Duty7P1 and Duty7P2 share this name.
                return CongregationSchedule.Duty7Name;
            }
            else if (dutyType == DutyTypes.Duty8P1 || dutyType == DutyTypes.Duty8P2)
            {
                // Duty8P1 and Duty8P2 share this name.
                return CongregationSchedule.Duty8Name;
            }
            else if (dutyType == DutyTypes.Duty9P1 || dutyType == DutyTypes.Duty9P2)
            {
                // Duty9P1 and Duty9P2 share this name.
                return CongregationSchedule.Duty9Name;
            }
            else if (dutyType == DutyTypes.CleaningType1U1 || dutyType == DutyTypes.CleaningType1U2)
            {
                // Cleaning types map their U1 and U2 slots to one cleaning type name.
                return CongregationSchedule.CleaningType1;
            }
            else if (dutyType == DutyTypes.CleaningType2U1 || dutyType == DutyTypes.CleaningType2U2)
            {
                // CleaningType2U1 and CleaningType2U2 share this name.
                return CongregationSchedule.CleaningType2;
            }
            else if (dutyType == DutyTypes.CleaningType3U1 || dutyType == DutyTypes.CleaningType3U2)
            {
                // CleaningType3U1 and CleaningType3U2 share this name.
                return CongregationSchedule.CleaningType3;
            }
            else if (dutyType == DutyTypes.CleaningType4U1 || dutyType == DutyTypes.CleaningType4U2)
            {
                // CleaningType4U1 and CleaningType4U2 share this name.
                return CongregationSchedule.CleaningType4;
            }
            else if (dutyType == DutyTypes.GardenCareType1U1 || dutyType == DutyTypes.GardenCareType1U2)
            {
                // Garden care types map their U1 and U2 slots to one name in the same way.
                return CongregationSchedule.GardenCareType1;
            }
            else if (dutyType == DutyTypes.GardenCareType2U1 || dutyType == DutyTypes.GardenCareType2U2)
            {
                // GardenCareType2U1 and GardenCareType2U2 share this name.
                return CongregationSchedule.GardenCareType2;
            }
            else if (HelperMethods.IsMaintenanceDuty(dutyType))
            {
                // Maintenance duties all get the one generic title here.
                // GetDutyNameCongregationLanguage returns the individual task name instead.
                return CongregationLanguageUI.MaintenanceTask;
            }
            else if (dutyType == DutyTypes.Hospitality)
            {
                // Hospitality is read from ProgramUI, whereas the congregation language lookup
                // reads CongregationLanguageUI.
                return ProgramUI.Hospitality;
            }

            // Any type not matched above gives an empty string rather than null.
            return "";
        }

        /// <summary>
        /// Sets the duty name for the duty type. Used when updating duty names on the schedule page.
        /// </summary>
        /// <param name="dutyType">The type of duty to update.</param>
        /// <param name="name">The name of the duty.</param>
        public void SetDutyName(DutyTypes dutyType, string name)
        {
            // Writing through any slot renames every slot of that duty. For example,
            // SetDutyName(DutyTypes.Duty4P3, name) changes Duty4Name, which GetDutyName then
            // returns for Duty4P1 through Duty4P4.
            if (dutyType == DutyTypes.Duty1P1 || dutyType == DutyTypes.Duty1P2)
            {
                // The new name goes straight into the schedule settings. No timestamp or save
                // timer is started here.
                CongregationSchedule.Duty1Name = name;
            }
            else if (dutyType == DutyTypes.Duty2P1 || dutyType == DutyTypes.Duty2P2)
            {
                // Duty2P1 and Duty2P2 both write Duty2Name.
                CongregationSchedule.Duty2Name = name;
            }
            else if (dutyType == DutyTypes.Duty3P1 || dutyType == DutyTypes.Duty3P2)
            {
                // Duty3P1 and Duty3P2 both write Duty3Name.
                CongregationSchedule.Duty3Name = name;
            }
            else if (dutyType == DutyTypes.Duty4P1 || dutyType == DutyTypes.Duty4P2 ||
                      dutyType == DutyTypes.Duty4P3 || dutyType == DutyTypes.Duty4P4)
            {
                // Any of the four duty 4 slots writes the shared Duty4Name.
                CongregationSchedule.Duty4Name = name;
            }
            else if (dutyType == DutyTypes.Duty5P1 || dutyType == DutyTypes.Duty5P2)
            {
                // Duty5P1 and Duty5P2 both write Duty5Name.
                CongregationSchedule.Duty5Name = name;
            }
            else if (dutyType == DutyTypes.Duty6P1 || dutyType == DutyTypes.Duty6P2)
            {
                // Duty6P1 and Duty6P2 both write Duty6Name.
                CongregationSchedule.Duty6Name = name;
            }
            else if (dutyType == DutyTypes.Duty7P1 || dutyType == DutyTypes.Duty7P2)
            {
                // Duty7P1 and Duty7P2 both write Duty7Name.
                CongregationSchedule.Duty7Name = name;
            }
            else if (dutyType == DutyTypes.Duty8P1 || dutyType == DutyTypes.Duty8P2)
            {
                // Duty8P1 and Duty8P2 both write Duty8Name.
                CongregationSchedule.Duty8Name = name;
            }
            else if (dutyType == DutyTypes.Duty9P1 || dutyType == DutyTypes.Duty9P2)
            {
                // Duty9P1 and Duty9P2 both write Duty9Name.
                CongregationSchedule.Duty9Name = name;
            }
            else if (dutyType == DutyTypes.CleaningType1U1 || dutyType == DutyTypes.CleaningType1U2)
            {
                // Both U slots of a cleaning type write the same cleaning type name.
                CongregationSchedule.CleaningType1 = name;
            }
            else if (dutyType == DutyTypes.CleaningType2U1 || dutyType == DutyTypes.CleaningType2U2)
            {
                // CleaningType2U1 and CleaningType2U2 both write CleaningType2.
                CongregationSchedule.CleaningType2 = name;
            }
            else if (dutyType == DutyTypes.CleaningType3U1 || dutyType == DutyTypes.CleaningType3U2)
            {
                // CleaningType3U1 and CleaningType3U2 both write CleaningType3.
                CongregationSchedule.CleaningType3 = name;
            }
            else if (dutyType == DutyTypes.CleaningType4U1 || dutyType == DutyTypes.CleaningType4U2)
            {
                // CleaningType4U1 and CleaningType4U2 both write CleaningType4.
                CongregationSchedule.CleaningType4 = name;
            }
            else if (dutyType == DutyTypes.GardenCareType1U1 || dutyType == DutyTypes.GardenCareType1U2)
            {
                // Both U slots of a garden care type write the same garden care type name.
                CongregationSchedule.GardenCareType1 = name;
            }
            else if (dutyType == DutyTypes.GardenCareType2U1 || dutyType == DutyTypes.GardenCareType2U2)
            {
                // GardenCareType2U1 and GardenCareType2U2 both write GardenCareType2.
                CongregationSchedule.GardenCareType2 = name;
            }
            else if (HelperMethods.IsMaintenanceDuty(dutyType))
            {
                //Has multiple names, but for now, just set the title name
                CongregationLanguageUI.MaintenanceTask = name;
            }
            else if (dutyType == DutyTypes.Hospitality)
            {
                // Writes ProgramUI.Hospitality, which GetDutyName reads. A type matching no branch
                // is ignored without error.
                ProgramUI.Hospitality = name;
            }
        }

        /// <summary>
        /// Gets a duty name from the duty type.
        /// This method is only called from the Congregation Language UI.
        /// </summary>
        /// <returns>The name of the duty.</returns>
        public string GetDutyNameCongregationLanguage(Duty duty)
        {
            // Takes the whole duty rather than its type because the maintenance branch needs
            // MaintenanceTaskID. A null duty throws on the first Type access.
            if (duty.Type == DutyTypes.Duty1P1 || duty.Type == DutyTypes.Duty1P2)
            {
                // The numbered duties, cleaning and garden care branches return the same settings
                // names as GetDutyName.
                return CongregationSchedule.Duty1Name;
            }
            else if (duty.Type == DutyTypes.Duty2P1 || duty.Type == DutyTypes.Duty2P2)
            {
                return CongregationSchedule.Duty2Name;
            }
            else if (duty.Type == DutyTypes.Duty3P1 || duty.Type == DutyTypes.Duty3P2)
            {
                return CongregationSchedule.Duty3Name;
            }
            else if (duty.Type == DutyTypes.Duty4P1 || duty.Type == DutyTypes.Duty4P2 ||
                      duty.Type == DutyTypes.Duty4P3 || duty.Type == DutyTypes.Duty4P4)
            {
                // Duty 4 again covers four slots.
                return CongregationSchedule.Duty4Name;
            }
            else if (duty.Type == DutyTypes.Duty5P1 || duty.Type == DutyTypes.Duty5P2)
            {
                return CongregationSchedule.Duty5Name;
            }
            else if (duty.Type == DutyTypes.Duty6P1 || duty.Type == DutyTypes.Duty6P2)
            {
                return CongregationSchedule.Duty6Name;
            }
            else if (duty.Type == DutyTypes.Duty7P1 || duty.Type == DutyTypes.Duty7P2)
            {
                return CongregationSchedule.Duty7Name;
            }
            else if (duty.Type == DutyTypes.Duty8P1 || duty.Type == DutyTypes.Duty8P2)
            {
                return CongregationSchedule.Duty8Name;
            }
            else if (duty.Type == DutyTypes.Duty9P1 || duty.Type == DutyTypes.Duty9P2)
            {
                return CongregationSchedule.Duty9Name;
            }
            else if (duty.Type == DutyTypes.CleaningType1U1 || duty.Type == DutyTypes.CleaningType1U2)
            {
                // Cleaning types map their U1 and U2 slots to one name.
                return CongregationSchedule.CleaningType1;
            }
            else if (duty.Type == DutyTypes.CleaningType2U1 || duty.Type == DutyTypes.CleaningType2U2)
            {
                return CongregationSchedule.CleaningType2;
            }
            else if (duty.Type == DutyTypes.CleaningType3U1 || duty.Type == DutyTypes.CleaningType3U2)
            {
                return CongregationSchedule.CleaningType3;
            }
            else if (duty.Type == DutyTypes.CleaningType4U1 || duty.Type == DutyTypes.CleaningType4U2)
            {
                return CongregationSchedule.CleaningType4;
            }
            else if (duty.Type == DutyTypes.GardenCareType1U1 || duty.Type == DutyTypes.GardenCareType1U2)
            {
                // Garden care types map their U1 and U2 slots to one name.
                return CongregationSchedule.GardenCareType1;
            }
            else if (duty.Type == DutyTypes.GardenCareType2U1 || duty.Type == DutyTypes.GardenCareType2U2)
            {
                return CongregationSchedule.GardenCareType2;
            }
            else if (HelperMethods.IsMaintenanceDuty(duty.Type))
            {
                //Get individual programmed maintenance task
                var maintenanceTask = MaintenanceTasksList.FirstOrDefault(x => x.ID == duty.MaintenanceTaskID);
                // If no task with that ID exists in MaintenanceTasksList, the generic maintenance
                // title is returned instead of an empty string.
                if (maintenanceTask != null)
                {
                    // The task's own name is returned, so duties of different tasks show different
                    // names.
                    return maintenanceTask.Name;
                }
                // Fallback when the task is missing.
                return CongregationLanguageUI.MaintenanceTask;
            }
            else if (duty.Type == DutyTypes.Hospitality)
            {
                // This branch reads CongregationLanguageUI.Hospitality, not the ProgramUI value
                // used by GetDutyName and SetDutyName.
                return CongregationLanguageUI.Hospitality;
            }

            // Unmatched types give an empty string.
            return "";
        }

        /// <summary>
        /// Resolves the assignee name from UserID according to AssignTo. A null duty yields an
        /// empty string.
        /// </summary>
        public string GetDutyUserName(Duty duty)
        {
            var userName = "";

            if (duty != null)
            {
                // For field service groups and other groups, UserID is read as a group ID rather
                // than a person ID.
                if (duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    userName = GetFieldServiceGroupName(duty.UserID);
                }
                else if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    userName = GetOtherGroupName(duty.UserID);
                }
                else
                {
                    // Every other AssignTo value, NeighborCongregation included, is looked up as a
                    // person in display-name format.
                    userName = GetPersonName(duty.UserID, NameFormats.DisplayName);
                }

                // When the lookup gives null, empty or whitespace, the name stored on the duty is
                // used instead. That stored name may itself be empty.
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = duty.UserName;
                }
            }

            // Returns an empty string for a null duty or when both the lookup and the stored name
            // are empty.
            return userName;
        }
    }
}
