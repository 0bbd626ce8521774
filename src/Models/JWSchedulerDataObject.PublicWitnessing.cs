/*
 * Keeps the in-memory collections for field service templates, public witnessing locations,
 * reservations and templates, and maintenance task categories in step with local edits, shared
 * data and loaded files. Every kind follows the same pattern: loading from the data folder drops
 * expired items, add-or-update matches by ID and changes the collection on the UI thread, and a
 * per-item change handler restamps later edits. Deletes mark items rather than removing them. Each
 * mutation writes a UTC stamp to DataTimestamps, sets that collection's saving flag and starts the
 * reset-save timer. When congregation sharing is on, it also starts the shared-data timer.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.DataConnection;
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
        #region FieldServiceTemplate

        // Add/Update Field Service Template
        public void AddUpdateFieldServiceTemplate(FieldServiceTemplate fieldServiceTemplate, bool fromSharing)
        {
            // Subscribing the incoming object means its own later property edits restamp the
            // collection. The item it replaces is not unsubscribed here.
            fieldServiceTemplate.PropertyChanged += _fieldServiceTemplateChangedEventHandler;
            // Matching is by ID only. When no item has this ID, FirstOrDefault yields null and
            // IndexOf(null) gives -1, which routes to the add branch.
            var oldFieldServiceTemplate = FieldServiceTemplates.FirstOrDefault(x => x.ID == fieldServiceTemplate.ID);
            var oldIndex = FieldServiceTemplates.IndexOf(oldFieldServiceTemplate);
            if (oldIndex != -1)
            {
                // ObservableCollection edits raise CollectionChanged to bound WPF views, and those
                // must run on the UI thread. Invoke is synchronous, so the replacement is done
                // before the method continues. Replacing at the same index keeps the item's
                // position in the list.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    FieldServiceTemplates[oldIndex] = fieldServiceTemplate;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    FieldServiceTemplates.Add(fieldServiceTemplate);
                }));
            }

            //Set Timestamp
            if (!fromSharing)
            {
                // Only local edits get a new stamp. An item received through sharing keeps the
                // Timestamp it arrived with and does not restart the send timer. The stamp is the
                // UTC time written as a 14-digit yyyyMMddHHmmss number, for example ending in
                // 130509 for 13:05:09, so a later time always gives a larger number.
                DataTimestamps.FieldServiceTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                fieldServiceTemplate.Timestamp = DataTimestamps.FieldServiceTemplatesTimestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            // Every mutator of field service templates sets this flag and then starts the timer,
            // in that order. Keep the pair together in any new mutator.
            _savingFieldServiceTemplates = true;
            StartResetSaveTimer();

            // The item's own Deleted value is passed, so an incoming item that is already deleted
            // goes to the log as deleted. The last argument is the from-app flag, which only the
            // reservation methods pass as anything but false.
            LogWriter.WriteAddUpdateDeleteDataLog(this, fieldServiceTemplate, fieldServiceTemplate.Deleted, fromSharing, false);
            // Both names are raised because the List property is a fresh filtered copy built on
            // each read. Bindings must be told to read it again.
            RaisePropertyChanged(nameof(FieldServiceTemplates));
            RaisePropertyChanged(nameof(FieldServiceTemplatesList));
        }
        /// <summary>
        /// Runs for any property change on a subscribed template. In-place edits made after adding
        /// restamp both the item and the collection timestamp, as a local AddUpdate does, but do
        /// not touch collection membership or the log.
        /// </summary>
        private void FieldServiceTemplateChanged(object sender, PropertyChangedEventArgs e)
        {
            var fieldServiceTemplate = (FieldServiceTemplate)sender;

            //Set Timestamp
            DataTimestamps.FieldServiceTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            fieldServiceTemplate.Timestamp = DataTimestamps.FieldServiceTemplatesTimestamp;
            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingFieldServiceTemplates = true;
            StartResetSaveTimer();
        }

        // Delete Field Service Template
        public void DeleteFieldServiceTemplate(int id)
        {
            // The lookup includes items already marked deleted. An unknown ID makes the method do
            // nothing.
            var fieldServiceTemplate = FieldServiceTemplates.FirstOrDefault(x => x.ID == id);
            if (fieldServiceTemplate != null)
            {
                // One stamp is computed once, so the collection timestamp and the value handed to
                // Delete are identical.
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.FieldServiceTemplatesTimestamp = timestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
                // Logged before Delete is called, while the item still holds its state from before
                // the deletion. The true argument marks the entry as a deletion.
                LogWriter.WriteAddUpdateDeleteDataLog(this, fieldServiceTemplate, true, false, false);
                
                fieldServiceTemplate.Delete(timestamp); //Set Deleted to True and Timestamp
                // The item stays in FieldServiceTemplates. Only FieldServiceTemplatesList filters
                // it out, by its Deleted value.
                _savingFieldServiceTemplates = true;
                StartResetSaveTimer();

                RaisePropertyChanged(nameof(FieldServiceTemplates));
                RaisePropertyChanged(nameof(FieldServiceTemplatesList));
            }
        }

        public void UpdateAllFieldServiceTemplatesTimestamp()
        {
            // The value is computed once, so every item ends with the same stamp as the
            // collection. The loop walks a ToList copy rather than the live ObservableCollection.
            // Nothing here marks saving or starts a timer.
            DataTimestamps.FieldServiceTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var fieldServiceTemplate in FieldServiceTemplates.ToList())
            {
                fieldServiceTemplate.Timestamp = DataTimestamps.FieldServiceTemplatesTimestamp;
            }
        }

        public void ClearAllFieldServiceTemplates(bool pullData = false)
        {
            // Runs without the dispatcher and raises no property names. ObservableCollection
            // raises its own CollectionChanged. pullData chooses -1 and otherwise 0, and both sort
            // below any real 14-digit stamp.
            FieldServiceTemplates.Clear();
            if (pullData)
            {
                DataTimestamps.FieldServiceTemplatesTimestamp = -1;
            }
            else
            {
                DataTimestamps.FieldServiceTemplatesTimestamp = 0;
            }

            _savingFieldServiceTemplates = true;
            StartResetSaveTimer();
        }

        #endregion

        #region FieldServiceTemplateHelpers
        /// <summary>
        /// Draws seven-digit IDs. Random.Next excludes its upper bound, so values run from 1000000
        /// to 9999998. Up to 10000 draws are each checked against every existing ID, deleted items
        /// included. If all of them collide, a final draw is returned without being checked.
        /// </summary>
        public int FieldServiceTemplatesNextID()
        {
            for (var i = 0; i < 10000; i++)
            {
                var number = Random.Next(1000000, 9999999);
                if (!FieldServiceTemplates.Any(x => x.ID == number))
                {
                    return number;
                }
            }
            return Random.Next(1000000, 9999999);
        }

        public string GetFieldServiceTemplateName(string id)
        {
            // Compares the ID's string form with id, so "1234567" matches ID 1234567 but
            // "01234567" or " 1234567" do not. Only non-deleted templates are searched.
            var fieldServiceTemplate = FieldServiceTemplatesList.FirstOrDefault(x => x.ID.ToString() == id);
            if (fieldServiceTemplate != null)
            {
                return fieldServiceTemplate.Name;
            }
            // Returned both for an unknown ID and for a template that is marked deleted.
            return "NO NAME";
        }

        #endregion

        #region PublicWitnessingLocation

        /// <summary>
        /// The setter compares references, so assigning the same instance raises nothing. A new
        /// instance raises only this name, not PublicWitnessingLocationsList.
        /// </summary>
        public ObservableCollection<PublicWitnessingLocation> PublicWitnessingLocations
        {
            get => _publicWitnessingLocations;
            set
            {
                if (_publicWitnessingLocations != value)
                {
                    _publicWitnessingLocations = value;
                    RaisePropertyChanged(nameof(PublicWitnessingLocations));
                }
            }
        }

        /// <summary>
        /// Recomputed on each read and returned as a new List, so adding to or removing from it
        /// does not change the collection.
        /// </summary>
        public List<PublicWitnessingLocation> PublicWitnessingLocationsList =>
            PublicWitnessingLocations.Where(x => x.Deleted == false).ToList();


        public (bool Success, string Message) LoadPublicWitnessingLocations(bool restoreFromBackup)
        {
            try
            {
                // Results are appended to whatever the collection already holds. Nothing is
                // cleared first.
                var loadedPublicWitnessingLocations = FileReader.LoadPublicWitnessingLocations(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                foreach (var value in loadedPublicWitnessingLocations)
                {
                    // Expired items are logged and left out, so they never get a change handler.
                    // The collection is still marked for saving even though nothing was added, and
                    // the timer is restarted once per expired item.
                    if (CongregationSharingHelpers.HasDataExpired(value.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, value);
                        _savingPublicWitnessingLocations = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // Subscribed on the calling thread, then added on the UI thread through a
                        // synchronous Invoke.
                        value.PropertyChanged += _publicWitnessingLocationChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            PublicWitnessingLocations.Add(value);
                        }));
                    }
                }
                RaisePropertyChanged(nameof(PublicWitnessingLocations));
                return (true, "");
            }
            catch (Exception e)
            {
                // Any exception, from the reader or from one item, ends the loop. Items added
                // before it stay in the collection. The message carries the exception's full
                // ToString, stack trace included.
                return (false, "LoadPublicWitnessingLocations Error: " + e);
            }
        }



        /// <summary>
        /// fromSharing defaults to false here, unlike the other AddUpdate methods, so a call
        /// without it is treated as a local edit.
        /// </summary>
        public void AddUpdatePublicWitnessingLocation(PublicWitnessingLocation publicWitnessingLocation, bool fromSharing = false)
        {
            publicWitnessingLocation.PropertyChanged += _publicWitnessingLocationChangedEventHandler;
            var oldPublicWitnessingLocation = PublicWitnessingLocations.FirstOrDefault(x => x.ID == publicWitnessingLocation.ID);
            var oldIndex = PublicWitnessingLocations.IndexOf(oldPublicWitnessingLocation);
            if (oldIndex != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    PublicWitnessingLocations[oldIndex] = publicWitnessingLocation; 
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    PublicWitnessingLocations.Add(publicWitnessingLocation); 
                }));
            }

            //Set Timestamp
            if (!fromSharing)
            {
                // As with the other collections, sharing input keeps its own stamp. Local input
                // gets the current UTC yyyyMMddHHmmss value on both the collection and the item.
                DataTimestamps.PublicWitnessingLocationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                publicWitnessingLocation.Timestamp = DataTimestamps.PublicWitnessingLocationsTimestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingPublicWitnessingLocations = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, publicWitnessingLocation, publicWitnessingLocation.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(PublicWitnessingLocations));
        }

        /// <summary>
        /// Unlike the template handlers, a location edit also sets the schedule-wide
        /// PublicWitnessingScheduleSendToApp flag when the congregation app is enabled and shows
        /// public witnessing. This method only ever sets it to true.
        /// </summary>
        private void PublicWitnessingLocationChanged(object sender, PropertyChangedEventArgs e)
        {
            var publicWitnessingLocation = (PublicWitnessingLocation)sender;

            //Set Timestamp
            DataTimestamps.PublicWitnessingLocationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            publicWitnessingLocation.Timestamp = DataTimestamps.PublicWitnessingLocationsTimestamp;
            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }
            if (CongregationApp.AppEnabled && CongregationApp.AppShowPublicWitnessing)
            {
                PublicWitnessingScheduleSendToApp = true;
            }

            _savingPublicWitnessingLocations = true;
            StartResetSaveTimer();
        }

        public void DeletePublicWitnessingLocation(int id)
        {
            var publicWitnessingLocation = PublicWitnessingLocations.FirstOrDefault(x => x.ID == id);
            if (publicWitnessingLocation != null)
            {
                // The collection stamp, the sharing timer, the app flag, the log entry and Delete
                // all follow from this single stamp, with the log written before the item changes.
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.PublicWitnessingLocationsTimestamp = timestamp; //set new timestamp
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
                if (CongregationApp.AppEnabled && CongregationApp.AppShowPublicWitnessing)
                {
                    PublicWitnessingScheduleSendToApp = true;
                }
                LogWriter.WriteAddUpdateDeleteDataLog(this, publicWitnessingLocation, true, false, false);
                
                // The location stays in PublicWitnessingLocations. Only
                // PublicWitnessingLocationsList hides it.
                publicWitnessingLocation.Delete(timestamp); //Set Deleted to True and Timestamp
                _savingPublicWitnessingLocations = true;
                StartResetSaveTimer();

                RaisePropertyChanged(nameof(PublicWitnessingLocations));
            }
        }

        public void UpdateAllPublicWitnessingLocationsTimestamp()
        {
            DataTimestamps.PublicWitnessingLocationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            // Every location takes the same stamp, read once from the collection timestamp. The
            // loop runs over a copy of the collection.
            foreach (var publicWitnessingLocation in PublicWitnessingLocations.ToList())
            {
                publicWitnessingLocation.Timestamp = DataTimestamps.PublicWitnessingLocationsTimestamp;
            }
        }

        public void ClearAllPublicWitnessingLocations(bool pullData = false)
        {
            // Uses the same -1 or 0 rule as the other ClearAll methods and likewise leaves
            // bindings to CollectionChanged.
            PublicWitnessingLocations.Clear();
            if (pullData)
            {
                DataTimestamps.PublicWitnessingLocationsTimestamp = -1;
            }
            else
            {
                DataTimestamps.PublicWitnessingLocationsTimestamp = 0;
            }

            _savingPublicWitnessingLocations = true;
            StartResetSaveTimer();
        }

        #endregion

        #region Public Witnessing Clear All
        /// <summary>
        /// Clears locations, reservations and templates in that order, each with the same pullData,
        /// so all three collection timestamps end at the same -1 or 0. Field service templates are
        /// not part of this.
        /// </summary>
        public void ClearAllPublicWitnessing(bool pullData = false)
        {
            ClearAllPublicWitnessingLocations(pullData);
            ClearAllPublicWitnessingReservations(pullData);
            ClearAllPublicWitnessingTemplates(pullData);
        }
        #endregion

        #region PublicWitnessingLocationHelpers
        /// <summary>
        /// Same scheme as the other NextID methods. IDs are unique only within locations, so the
        /// same number can appear in another collection.
        /// </summary>
        public int PublicWitnessingLocationsNextID()
        {
            for (var i = 0; i < 10000; i++)
            {
                var number = Random.Next(1000000, 9999999);
                if (!PublicWitnessingLocations.Any(x => x.ID == number))
                {
                    return number;
                }
            }
            return Random.Next(1000000, 9999999);
        }
        #endregion

        #region PublicWitnessingReservation

        public ObservableCollection<PublicWitnessingReservation> PublicWitnessingReservations
        {
            get => _publicWitnessingReservations;
            set
            {
                if (_publicWitnessingReservations != value)
                {
                    _publicWitnessingReservations = value;
                    RaisePropertyChanged(nameof(PublicWitnessingReservations));
                }
            }
        }

        /// <summary>
        /// Like the other List properties, this is rebuilt on every read. Reservation mutators
        /// raise it by name alongside the collection.
        /// </summary>
        public List<PublicWitnessingReservation> PublicWitnessingReservationsList =>
            PublicWitnessingReservations.Where(x => x.Deleted == false).ToList();


        public (bool Success, string Message) LoadPublicWitnessingReservations(bool restoreFromBackup)
        {
            try
            {
                // Follows the location loader. Expired reservations are dropped and logged, the
                // rest are subscribed and added on the UI thread. This loader also raises the List
                // name.
                var loadedPublicWitnessingReservations = FileReader.LoadPublicWitnessingReservations(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                foreach (var value in loadedPublicWitnessingReservations)
                {
                    if (CongregationSharingHelpers.HasDataExpired(value.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, value);
                        _savingPublicWitnessingReservations = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        value.PropertyChanged += _publicWitnessingReservationChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            PublicWitnessingReservations.Add(value);
                        }));
                    }
                }
                RaisePropertyChanged(nameof(PublicWitnessingReservations));
                RaisePropertyChanged(nameof(PublicWitnessingReservationsList));
                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadPublicWitnessingReservations Error: " + e);
            }
        }



        /// <summary>
        /// fromApp marks a reservation that came from the congregation app. It is stamped and
        /// shared like a local edit and passed to the log, but does not set SendToApp on the
        /// reservation.
        /// </summary>
        public void AddUpdatePublicWitnessingReservation(PublicWitnessingReservation publicWitnessingReservation, bool fromSharing, bool fromApp)
        {
            publicWitnessingReservation.PropertyChanged += _publicWitnessingReservationChangedEventHandler;
            var oldPublicWitnessingReservation = PublicWitnessingReservations.FirstOrDefault(x => x.ID == publicWitnessingReservation.ID);
            var oldIndex = PublicWitnessingReservations.IndexOf(oldPublicWitnessingReservation);
            if (oldIndex != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    PublicWitnessingReservations[oldIndex] = publicWitnessingReservation;
                }));
                
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    PublicWitnessingReservations.Add(publicWitnessingReservation);
                }));
            }

            //Set Timestamp
            if (!fromSharing)
            {
                DataTimestamps.PublicWitnessingReservationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                publicWitnessingReservation.Timestamp = DataTimestamps.PublicWitnessingReservationsTimestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
                // Only local, non-sharing, non-app updates reach the app flag, and only while the
                // app is enabled and shows public witnessing.
                if (!fromApp && CongregationApp.AppEnabled && CongregationApp.AppShowPublicWitnessing)
                {
                    // Only reservations dated after the moment six days before now are flagged.
                    // With now at 12:00, the cutoff is 12:00 six days earlier. A reservation whose
                    // Date is midnight of that day is not flagged, but one dated the next day is.
                    // The cutoff uses local DateTime.Now, while the stamps use UTC.
                    if (publicWitnessingReservation.Date > DateTime.Now.AddDays(-6))
                    {
                        publicWitnessingReservation.SendToApp = true;
                    }
                }
            }

            _savingPublicWitnessingReservations = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, publicWitnessingReservation, publicWitnessingReservation.Deleted, fromSharing, fromApp);
            RaisePropertyChanged(nameof(PublicWitnessingReservations));
            RaisePropertyChanged(nameof(PublicWitnessingReservationsList));
        }

        /// <summary>
        /// Unlike AddUpdate and Delete, this handler has no fromApp check. Any property change on a
        /// subscribed reservation flags it for the app when its date passes the six-day cutoff.
        /// </summary>
        private void PublicWitnessingReservationChanged(object sender, PropertyChangedEventArgs e)
        {
            var publicWitnessingReservation = (PublicWitnessingReservation)sender;

            //Set Timestamp
            DataTimestamps.PublicWitnessingReservationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            publicWitnessingReservation.Timestamp = DataTimestamps.PublicWitnessingReservationsTimestamp;
            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }
            if (CongregationApp.AppEnabled && CongregationApp.AppShowPublicWitnessing)
            {
                if (publicWitnessingReservation.Date > DateTime.Now.AddDays(-6))
                {
                    publicWitnessingReservation.SendToApp = true;
                }
            }

            _savingPublicWitnessingReservations = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// fromApp suppresses SendToApp as it does in AddUpdate. It is also forwarded to the log,
        /// while the from-sharing argument is fixed at false.
        /// </summary>
        public void DeletePublicWitnessingReservation(int id, bool fromApp)
        {
            var publicWitnessingReservation = PublicWitnessingReservations.FirstOrDefault(x => x.ID == id);
            if (publicWitnessingReservation != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.PublicWitnessingReservationsTimestamp = timestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
                if (!fromApp && CongregationApp.AppEnabled && CongregationApp.AppShowPublicWitnessing)
                {
                    if (publicWitnessingReservation.Date > DateTime.Now.AddDays(-6))
                    {
                        publicWitnessingReservation.SendToApp = true;
                    }
                }
                LogWriter.WriteAddUpdateDeleteDataLog(this, publicWitnessingReservation, true, false, fromApp);

                // The reservation stays in the collection with the shared stamp.
                // PublicWitnessingReservationsList filters it out afterwards.
                publicWitnessingReservation.Delete(timestamp);
                _savingPublicWitnessingReservations = true;
                StartResetSaveTimer();

                RaisePropertyChanged(nameof(PublicWitnessingReservations));
                RaisePropertyChanged(nameof(PublicWitnessingReservationsList));
            }
        }

        public void UpdateAllPublicWitnessingReservationsTimestamp()
        {
            DataTimestamps.PublicWitnessingReservationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            // Every reservation takes the same stamp. Unlike the change handler, this sets no
            // SendToApp flag and starts no timer.
            foreach (var publicWitnessingReservation in PublicWitnessingReservations.ToList())
            {
                publicWitnessingReservation.Timestamp = DataTimestamps.PublicWitnessingReservationsTimestamp;
            }
        }

        public void ClearAllPublicWitnessingReservations(bool pullData = false)
        {
            // Same -1 for a pull and 0 otherwise as the other collections. No app flag is touched.
            PublicWitnessingReservations.Clear();
            if (pullData)
            {
                DataTimestamps.PublicWitnessingReservationsTimestamp = -1;
            }
            else
            {
                DataTimestamps.PublicWitnessingReservationsTimestamp = 0;
            }

            _savingPublicWitnessingReservations = true;
            StartResetSaveTimer();
        }

        #endregion

        #region PublicWitnessingReservationHelpers
        /// <summary>
        /// Same draw-and-check loop. An ID of a deleted reservation is still treated as taken.
        /// </summary>
        public int PublicWitnessingReservationsNextID()
        {
            for (var i = 0; i < 10000; i++)
            {
                var number = Random.Next(1000000, 9999999);
                if (!PublicWitnessingReservations.Any(x => x.ID == number))
                {
                    return number;
                }
            }
            return Random.Next(1000000, 9999999);
        }
        #endregion

        #region PublicWitnessingTemplate

        public ObservableCollection<PublicWitnessingTemplate> PublicWitnessingTemplates
        {
            get => _publicWitnessingTemplates;
            set
            {
                if (_publicWitnessingTemplates != value)
                {
                    _publicWitnessingTemplates = value;
                    RaisePropertyChanged(nameof(PublicWitnessingTemplates));
                }
            }
        }

        public List<PublicWitnessingTemplate> PublicWitnessingTemplatesList =>
            PublicWitnessingTemplates.Where(x => x.Deleted == false).ToList();


        public (bool Success, string Message) LoadPublicWitnessingTemplates(bool restoreFromBackup)
        {
            try
            {
                // Same load pattern. Unlike reservations, only the collection name is raised
                // afterwards.
                var loadedPublicWitnessingTemplates = FileReader.LoadPublicWitnessingTemplates(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                foreach (var value in loadedPublicWitnessingTemplates)
                {
                    if (CongregationSharingHelpers.HasDataExpired(value.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, value);
                        _savingPublicWitnessingTemplates = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        value.PropertyChanged += _publicWitnessingTemplateChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            PublicWitnessingTemplates.Add(value);
                        }));
                    }
                }
                RaisePropertyChanged(nameof(PublicWitnessingTemplates));
                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadPublicWitnessingTemplates Error: " + e);
            }
        }



        /// <summary>
        /// fromSharing has no default here. Templates carry no app flag, so the last log argument
        /// stays false.
        /// </summary>
        public void AddUpdatePublicWitnessingTemplate(PublicWitnessingTemplate publicWitnessingTemplate, bool fromSharing)
        {
            publicWitnessingTemplate.PropertyChanged += _publicWitnessingTemplateChangedEventHandler;
            var oldPublicWitnessingTemplate = PublicWitnessingTemplates.FirstOrDefault(x => x.ID == publicWitnessingTemplate.ID);
            var oldIndex = PublicWitnessingTemplates.IndexOf(oldPublicWitnessingTemplate);
            if (oldIndex != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    PublicWitnessingTemplates[oldIndex] = publicWitnessingTemplate; 
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    PublicWitnessingTemplates.Add(publicWitnessingTemplate); 
                }));
            }

            //Set Timestamp
            if (!fromSharing)
            {
                // Local template input gets the current UTC stamp on the collection and the item.
                // Shared input keeps its own.
                DataTimestamps.PublicWitnessingTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                publicWitnessingTemplate.Timestamp = DataTimestamps.PublicWitnessingTemplatesTimestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingPublicWitnessingTemplates = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, publicWitnessingTemplate, publicWitnessingTemplate.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(PublicWitnessingTemplates));
        }
        /// <summary>
        /// Restamps the template and the collection on any property change. Unlike location and
        /// reservation edits, it sets no app flag.
        /// </summary>
        private void PublicWitnessingTemplateChanged(object sender, PropertyChangedEventArgs e)
        {
            var publicWitnessingTemplate = (PublicWitnessingTemplate)sender;

            //Set Timestamp
            DataTimestamps.PublicWitnessingTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            publicWitnessingTemplate.Timestamp = DataTimestamps.PublicWitnessingTemplatesTimestamp;
            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingPublicWitnessingTemplates = true;
            StartResetSaveTimer();
        }

        public void DeletePublicWitnessingTemplate(int id)
        {
            var publicWitnessingTemplate = PublicWitnessingTemplates.FirstOrDefault(x => x.ID == id);
            if (publicWitnessingTemplate != null)
            {
                // One stamp serves both the collection timestamp and Delete, with the log written
                // before the template is marked.
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.PublicWitnessingTemplatesTimestamp = timestamp; //set new timestamp
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
                LogWriter.WriteAddUpdateDeleteDataLog(this, publicWitnessingTemplate, true, false, false);

                publicWitnessingTemplate.Delete(timestamp); //Set Deleted to True and Timestamp
                _savingPublicWitnessingTemplates = true;
                StartResetSaveTimer();

                RaisePropertyChanged(nameof(PublicWitnessingTemplates));
            }
        }

        public void RemoveAllPublicWitnessingTemplates()
        {
            // Unlike ClearAllPublicWitnessingTemplates, this does nothing on an empty collection.
            // It stamps the collection with the current time rather than 0 or -1, starts the
            // shared-data timer whether or not congregation sharing is on, and removes items
            // outright instead of marking them deleted.
            if (PublicWitnessingTemplates.Count > 0)
            {
                StartSendSharedDataTimer();
                DataTimestamps.PublicWitnessingTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                PublicWitnessingTemplates.Clear();
                _savingPublicWitnessingTemplates = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(PublicWitnessingTemplates));
            }
        }

        public void UpdateAllPublicWitnessingTemplatesTimestamp()
        {
            DataTimestamps.PublicWitnessingTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            // Every template takes the same stamp, read once. The loop runs over a ToList copy.
            foreach (var publicWitnessingTemplate in PublicWitnessingTemplates.ToList())
            {
                publicWitnessingTemplate.Timestamp = DataTimestamps.PublicWitnessingTemplatesTimestamp;
            }
        }

        public void ClearAllPublicWitnessingTemplates(bool pullData = false)
        {
            // Same -1 or 0 choice as the other ClearAll methods. ClearAllPublicWitnessing calls
            // this last.
            PublicWitnessingTemplates.Clear();

            if (pullData)
            {
                DataTimestamps.PublicWitnessingTemplatesTimestamp = -1;
            }
            else
            {
                DataTimestamps.PublicWitnessingTemplatesTimestamp = 0;
            }

            _savingPublicWitnessingTemplates = true;
            StartResetSaveTimer();
        }

        #endregion

        #region PublicWitnessingTemplateHelpers
        /// <summary>
        /// Same ID range and retry limit as the other NextID methods, checked only against
        /// templates.
        /// </summary>
        public int PublicWitnessingTemplatesNextID()
        {
            for (var i = 0; i < 10000; i++)
            {
                var number = Random.Next(1000000, 9999999);
                if (!PublicWitnessingTemplates.Any(x => x.ID == number))
                {
                    return number;
                }
            }
            return Random.Next(1000000, 9999999);
        }
        #endregion


        #region MaintenanceTaskCategories

        /// <summary>
        /// The setter raises both names because MaintenanceTaskCategoriesList is derived from this
        /// collection.
        /// </summary>
        public ObservableCollection<MaintenanceTaskCategory> MaintenanceTaskCategories
        {
            get => _maintenanceTaskCategories;
            set
            {
                if (_maintenanceTaskCategories != value)
                {
                    _maintenanceTaskCategories = value;
                    RaisePropertyChanged(nameof(MaintenanceTaskCategories));
                    RaisePropertyChanged(nameof(MaintenanceTaskCategoriesList));
                }
            }
        }

        /// <summary>
        /// Non-deleted categories are sorted by Name, then a placeholder with ID 0 named
        /// ProgramUI.NoCategory is put first. Index 0 is therefore always the placeholder, even
        /// with no categories, and a new placeholder object is built on every read.
        /// </summary>
        public List<MaintenanceTaskCategory> MaintenanceTaskCategoriesList =>
            MaintenanceTaskCategories.Where(x => x.Deleted == false)
            .OrderBy(x => x.Name)
            .Prepend(new MaintenanceTaskCategory { ID = 0, Name = ProgramUI.NoCategory })
            .ToList();

        #endregion
    }
}
