/*
 * Manages three collections of congregation information: events, announcements and documents. Load
 * adds the stored items on the UI dispatcher and drops expired ones. AddUpdate replaces the item
 * with the same ID or appends it. Each item's change handler restamps both the item and the
 * collection's shared timestamp. Deletes leave the item in the collection, and the ...List views
 * filter out items marked Deleted. Edits start the send timer while sharing is on and flag items
 * for the app while it is enabled; event changes also queue the meeting weeks they fall in. Every
 * change marks the collection for saving and starts the save timer.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Congregation Events

        public ObservableCollection<CongregationEvent> CongregationEvents
        {
            get => _congregationEvents;
            set
            {
                if (_congregationEvents != value)
                {
                    _congregationEvents = value;
                    RaisePropertyChanged(nameof(CongregationEvents));
                    // The filtered list is derived from the collection, so it is raised together
                    // with the collection.
                    RaisePropertyChanged(nameof(CongregationEventsList));
                }
            }
        }

        /// <summary>
        /// Hides items marked Deleted and sorts by StartDate. StartDate is nullable, and LINQ
        /// ordering puts events with no start date first.
        /// </summary>
        public List<CongregationEvent> CongregationEventsList => CongregationEvents.Where(x => !x.Deleted).OrderBy(x => x.StartDate).ToList();

        /// <summary>
        /// Each expired event is logged and skipped rather than added, and the set is marked for
        /// saving. Every event that is kept gets the change handler before it joins the collection.
        /// </summary>
        public (bool success, string message) LoadCongregationEvents(bool restoreFromBackup)
        {
            try
            {
                foreach (var congregationEvent in FileReader.LoadCongregationEvents(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(congregationEvent.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, congregationEvent);
                        _savingCongregationEvents = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    congregationEvent.PropertyChanged += _congregationEventChangedEventHandler;

                    // The collection is bound to views, so it is changed on the UI dispatcher.
                    // Invoke waits for each add, so events arrive in file order.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CongregationEvents.Add(congregationEvent);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregationEvents Error: " + ex);
            }
        }

        /// <summary>
        /// Upserts by ID: an event with a matching ID replaces the stored one at the same position,
        /// and any other event is appended. The handler is attached to the incoming object before
        /// the swap.
        /// </summary>
        public void AddUpdateCongregationEvent(CongregationEvent congregationEvent, bool fromSharing = false)
        {
            congregationEvent.PropertyChanged += _congregationEventChangedEventHandler;

            // FirstOrDefault gives null when no ID matches, IndexOf then returns -1, and that
            // selects the append branch.
            var index = CongregationEvents.IndexOf(CongregationEvents.FirstOrDefault(x => x.ID == congregationEvent.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CongregationEvents[index] = congregationEvent;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CongregationEvents.Add(congregationEvent);
                });
            }

            // Shared data keeps its received timestamp. It starts no new send and is not flagged
            // for the app.
            if (!fromSharing)
            {
                DataTimestamps.CongregationEventsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                congregationEvent.Timestamp = DataTimestamps.CongregationEventsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    SetCongregationEventSendToApp(congregationEvent);
                }
            }

            _savingCongregationEvents = true;
            StartResetSaveTimer();
            // Logged as a deletion when the incoming event already carries Deleted.
            LogWriter.WriteAddUpdateDeleteDataLog(this, congregationEvent, congregationEvent.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(CongregationEvents));
            RaisePropertyChanged(nameof(CongregationEventsList));
        }

        /// <summary>
        /// Runs when any stored event changes. The sender is the changed event, and it gets the
        /// same new stamp as the collection.
        /// </summary>
        private void CongregationEventChanged(object sender, PropertyChangedEventArgs e)
        {
            var congregationEvent = (CongregationEvent)sender;
            DataTimestamps.CongregationEventsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            congregationEvent.Timestamp = DataTimestamps.CongregationEventsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                SetCongregationEventSendToApp(congregationEvent);
            }

            _savingCongregationEvents = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationEventsList));
        }

        /// <summary>
        /// A current event within the range of schedules sent to the app: the app needs the event and the weeks it falls in.
        /// </summary>
        private void SetCongregationEventSendToApp(CongregationEvent congregationEvent)
        {
            // An event without a start date cannot be placed in a week, so it is not flagged.
            if (congregationEvent.StartDate is null) return;

            // An event is current if it started within the last six days or has not yet ended; a
            // null EndDate compares false. For example, an event that started ten days ago and
            // ended yesterday is not current, while one that started three days ago is.
            bool eventIsCurrent = congregationEvent.StartDate >= DateTime.Now.AddDays(-6) || congregationEvent.EndDate > DateTime.Now;
            // The event must also start no later than MONTHS_TO_SEND_CLM_SCHEDULE months from now.
            if (eventIsCurrent && congregationEvent.StartDate <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
            {
                congregationEvent.SendToApp = true;

                // Queues the midweek date derived from the start date for both assignments and
                // duties, keyed with the event's language group. The Contains checks keep each
                // (date, group) pair once.
                DateTime midweekDate = HelperMethods.GetMondayOfWeek(congregationEvent.StartDate.Value);
                if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((midweekDate, congregationEvent.LanguageGroupID)))
                {
                    MidweekMeetingScheduleAssignmentsSendToAppDates.Add((midweekDate, congregationEvent.LanguageGroupID));
                }
                if (!MidweekMeetingScheduleDutiesSendToAppDates.Contains((midweekDate, congregationEvent.LanguageGroupID)))
                {
                    MidweekMeetingScheduleDutiesSendToAppDates.Add((midweekDate, congregationEvent.LanguageGroupID));
                }

                // Does the same for the weekend date, so both meeting schedules around the event
                // are queued.
                DateTime weekendDate = HelperMethods.GetSaturdayOfWeek(congregationEvent.StartDate.Value);
                if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((weekendDate, congregationEvent.LanguageGroupID)))
                {
                    WeekendMeetingScheduleAssignmentsSendToAppDates.Add((weekendDate, congregationEvent.LanguageGroupID));
                }
                if (!WeekendMeetingScheduleDutiesSendToAppDates.Contains((weekendDate, congregationEvent.LanguageGroupID)))
                {
                    WeekendMeetingScheduleDutiesSendToAppDates.Add((weekendDate, congregationEvent.LanguageGroupID));
                }
            }
        }

        #endregion

        #region Congregation Announcements

        public ObservableCollection<CongregationAnnouncement> CongregationAnnouncements
        {
            get => _congregationAnnouncements;
            set
            {
                if (_congregationAnnouncements != value)
                {
                    _congregationAnnouncements = value;
                    RaisePropertyChanged(nameof(CongregationAnnouncements));
                    RaisePropertyChanged(nameof(CongregationAnnouncementsList));
                }
            }
        }

        /// <summary>
        /// Hides items marked Deleted and orders by Order. Within the same Order, the latest
        /// DisplayAfterDate comes first.
        /// </summary>
        public List<CongregationAnnouncement> CongregationAnnouncementsList => CongregationAnnouncements.Where(x => !x.Deleted).OrderBy(x => x.Order).ThenByDescending(x => x.DisplayAfterDate).ToList();

        public (bool success, string message) LoadCongregationAnnouncements(bool restoreFromBackup)
        {
            try
            {
                // Same load as events: expired announcements are logged, dropped and trigger a
                // save, and the rest get the handler and are added on the dispatcher.
                foreach (var congregationAnnouncement in FileReader.LoadCongregationAnnouncements(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(congregationAnnouncement.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, congregationAnnouncement);
                        _savingCongregationAnnouncements = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    congregationAnnouncement.PropertyChanged += _congregationAnnouncementChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CongregationAnnouncements.Add(congregationAnnouncement);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregationAnnouncements Error: " + ex);
            }
        }

        public void AddUpdateCongregationAnnouncement(CongregationAnnouncement congregationAnnouncement, bool fromSharing = false)
        {
            congregationAnnouncement.PropertyChanged += _congregationAnnouncementChangedEventHandler;

            // An announcement with a matching ID is replaced in place; with no match, IndexOf gets
            // null and returns -1, so the announcement is appended.
            var index = CongregationAnnouncements.IndexOf(CongregationAnnouncements.FirstOrDefault(x => x.ID == congregationAnnouncement.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CongregationAnnouncements[index] = congregationAnnouncement;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CongregationAnnouncements.Add(congregationAnnouncement);
                });
            }

            // Only local edits restamp, start a send or flag the app; shared data keeps its own
            // stamp.
            if (!fromSharing)
            {
                DataTimestamps.CongregationAnnouncementsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                congregationAnnouncement.Timestamp = DataTimestamps.CongregationAnnouncementsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    congregationAnnouncement.SendToApp = true;
                }
            }

            _savingCongregationAnnouncements = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, congregationAnnouncement, congregationAnnouncement.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(CongregationAnnouncements));
            RaisePropertyChanged(nameof(CongregationAnnouncementsList));
        }

        /// <summary>
        /// Restamps the changed announcement and the collection, and flags the announcement for the
        /// app when it is enabled.
        /// </summary>
        private void CongregationAnnouncementChanged(object sender, PropertyChangedEventArgs e)
        {
            var congregationAnnouncement = (CongregationAnnouncement)sender;
            DataTimestamps.CongregationAnnouncementsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            congregationAnnouncement.Timestamp = DataTimestamps.CongregationAnnouncementsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                congregationAnnouncement.SendToApp = true;
            }

            _savingCongregationAnnouncements = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationAnnouncementsList));
        }

        /// <summary>
        /// Does nothing when no announcement has the ID. Otherwise it stamps the collection, logs
        /// the item as deleted, then calls Delete with that same timestamp. The item stays in the
        /// collection, and CongregationAnnouncementsList leaves it out once Deleted is set.
        /// </summary>
        public void DeleteCongregationAnnouncement(int id)
        {
            var congregationAnnouncement = CongregationAnnouncements.FirstOrDefault(x => x.ID == id);
            if (congregationAnnouncement != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.CongregationAnnouncementsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    congregationAnnouncement.SendToApp = true;
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, congregationAnnouncement, true, false, false);

                congregationAnnouncement.Delete(timestamp);

                _savingCongregationAnnouncements = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(CongregationAnnouncements));
                RaisePropertyChanged(nameof(CongregationAnnouncementsList));
            }
        }

        /// <summary>
        /// Gives every announcement, deleted ones included, the collection's new timestamp, looping
        /// over a snapshot list. It does not mark anything for saving.
        /// </summary>
        public void UpdateAllCongregationAnnouncementsTimestamp()
        {
            DataTimestamps.CongregationAnnouncementsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var congregationAnnouncement in CongregationAnnouncements.ToList())
            {
                congregationAnnouncement.Timestamp = DataTimestamps.CongregationAnnouncementsTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection. The timestamp becomes -1 when pullData is true and 0 otherwise,
        /// so the two kinds of clear leave different stamps.
        /// </summary>
        public void ClearAllCongregationAnnouncements(bool pullData = false)
        {
            CongregationAnnouncements.Clear();
            if (pullData)
            {
                DataTimestamps.CongregationAnnouncementsTimestamp = -1;
            }
            else
            {
                DataTimestamps.CongregationAnnouncementsTimestamp = 0;
            }

            _savingCongregationAnnouncements = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Picks an ID from 1000000 to 9999999 that no announcement uses, deleted ones included,
        /// trying up to 1000 times. After that it returns one more random value without checking
        /// it.
        /// </summary>
        public int CongregationAnnouncementsNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (CongregationAnnouncements.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        #endregion

        #region Congregation Documents

        public ObservableCollection<CongregationDocument> CongregationDocuments
        {
            get => _congregationDocuments;
            set
            {
                if (_congregationDocuments != value)
                {
                    _congregationDocuments = value;
                    RaisePropertyChanged(nameof(CongregationDocuments));
                    RaisePropertyChanged(nameof(CongregationDocumentsList));
                }
            }
        }

        /// <summary>
        /// Hides items marked Deleted and orders by Order, then alphabetically by Title within the
        /// same Order.
        /// </summary>
        public List<CongregationDocument> CongregationDocumentsList => CongregationDocuments.Where(x => !x.Deleted).OrderBy(x => x.Order).ThenBy(x => x.Title).ToList();

        public (bool success, string message) LoadCongregationDocuments(bool restoreFromBackup)
        {
            try
            {
                // Expired documents are logged, dropped and trigger a save. The rest get the
                // handler and are added on the dispatcher in file order.
                foreach (var congregationDocument in FileReader.LoadCongregationDocuments(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(congregationDocument.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, congregationDocument);
                        _savingCongregationDocuments = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    congregationDocument.PropertyChanged += _congregationDocumentChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CongregationDocuments.Add(congregationDocument);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregationDocuments Error: " + ex);
            }
        }

        /// <summary>
        /// Upserts by ID like the other collections: it replaces the document in place when the ID
        /// matches and appends it otherwise. The handler is attached first.
        /// </summary>
        public void AddUpdateCongregationDocument(CongregationDocument congregationDocument, bool fromSharing = false)
        {
            congregationDocument.PropertyChanged += _congregationDocumentChangedEventHandler;

            var index = CongregationDocuments.IndexOf(CongregationDocuments.FirstOrDefault(x => x.ID == congregationDocument.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CongregationDocuments[index] = congregationDocument;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CongregationDocuments.Add(congregationDocument);
                });
            }

            // Only local edits restamp, start a send or flag the document for the app.
            if (!fromSharing)
            {
                DataTimestamps.CongregationDocumentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                congregationDocument.Timestamp = DataTimestamps.CongregationDocumentsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    congregationDocument.SendToApp = true;
                }
            }

            _savingCongregationDocuments = true;
            StartResetSaveTimer();
            // Logged as a deletion when the incoming document already carries Deleted.
            LogWriter.WriteAddUpdateDeleteDataLog(this, congregationDocument, congregationDocument.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(CongregationDocuments));
            RaisePropertyChanged(nameof(CongregationDocumentsList));
        }

        /// <summary>
        /// Restamps the changed document and the collection on any property change.
        /// </summary>
        private void CongregationDocumentChanged(object sender, PropertyChangedEventArgs e)
        {
            var congregationDocument = (CongregationDocument)sender;
            DataTimestamps.CongregationDocumentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            congregationDocument.Timestamp = DataTimestamps.CongregationDocumentsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                congregationDocument.SendToApp = true;
            }

            _savingCongregationDocuments = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationDocumentsList));
        }

        /// <summary>
        /// Does nothing for an unknown ID. Otherwise it stamps the collection, logs the deletion,
        /// then calls Delete with the same timestamp, leaving the document in the collection for
        /// the filtered list to hide.
        /// </summary>
        public void DeleteCongregationDocument(int id)
        {
            var congregationDocument = CongregationDocuments.FirstOrDefault(x => x.ID == id);
            if (congregationDocument != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.CongregationDocumentsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    congregationDocument.SendToApp = true;
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, congregationDocument, true, false, false);

                congregationDocument.Delete(timestamp);

                _savingCongregationDocuments = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(CongregationDocuments));
                RaisePropertyChanged(nameof(CongregationDocumentsList));
            }
        }

        /// <summary>
        /// Gives every document, deleted ones included, the same new stamp as the collection. It
        /// does not mark anything for saving.
        /// </summary>
        public void UpdateAllCongregationDocumentsTimestamp()
        {
            DataTimestamps.CongregationDocumentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var congregationDocument in CongregationDocuments.ToList())
            {
                congregationDocument.Timestamp = DataTimestamps.CongregationDocumentsTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection and sets the stamp to -1 when pullData is true, or 0 otherwise.
        /// </summary>
        public void ClearAllCongregationDocuments(bool pullData = false)
        {
            CongregationDocuments.Clear();
            if (pullData)
            {
                DataTimestamps.CongregationDocumentsTimestamp = -1;
            }
            else
            {
                DataTimestamps.CongregationDocumentsTimestamp = 0;
            }

            _savingCongregationDocuments = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Tries up to 1000 random IDs from 1000000 to 9999999 and returns the first one that no
        /// document uses. After that it returns an unchecked random value.
        /// </summary>
        public int CongregationDocumentsNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (CongregationDocuments.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        #endregion

    }
}
