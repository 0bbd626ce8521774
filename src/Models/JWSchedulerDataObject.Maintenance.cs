/*
 * Keeps the in-memory maintenance tasks, maintenance task categories and CO visit activities, each
 * in an observable collection with a filtered, sorted list view, and runs all three through one
 * lifecycle. Load methods fill a collection from the data folder and drop expired entries.
 * AddUpdate methods, change handlers and Delete methods stamp the per-kind timestamp in
 * DataTimestamps and the item, start the shared-data send timer when congregation sharing is on,
 * and set a per-kind save flag before starting the reset-save timer. Deleted entries stay in their
 * collection, marked deleted and hidden by the *List properties, while Clear methods empty a
 * collection and set its timestamp to a marker value.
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
        #region Maintenance Tasks

        /// <summary>
        /// Replacing the whole collection also notifies MaintenanceTasksList, because that list is
        /// computed from the collection on every read and bindings to it would otherwise keep the
        /// old projection.
        /// </summary>
        public ObservableCollection<MaintenanceTask> MaintenanceTasks
        {
            get => _maintenanceTasks;
            set
            {
                if (_maintenanceTasks != value)
                {
                    _maintenanceTasks = value;
                    RaisePropertyChanged(nameof(MaintenanceTasks));
                    RaisePropertyChanged(nameof(MaintenanceTasksList));
                }
            }
        }

        /// <summary>
        /// Recomputed on each read: deleted tasks are filtered out and the rest sorted by Name into
        /// a fresh list, so adding to or removing from the returned list does not change
        /// MaintenanceTasks.
        /// </summary>
        public List<MaintenanceTask> MaintenanceTasksList => MaintenanceTasks.Where(x => !x.Deleted).OrderBy(x => x.Name).ToList();

        /// <summary>
        /// Reads the saved tasks, or the backup when restoreFromBackup is set, and adds each live
        /// one. An exception stops the loop and comes back as (false, text) instead of being
        /// thrown, and tasks added before the failure stay in the collection.
        /// </summary>
        public (bool success, string message) LoadMaintenanceTasks(bool restoreFromBackup)
        {
            try
            {
                foreach (var maintenanceTask in FileReader.LoadMaintenanceTasks(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    // An expired task is logged and skipped rather than loaded, and the save flag
                    // and reset-save timer are set so that the collection is marked for saving
                    // without it.
                    if (CongregationSharingHelpers.HasDataExpired(maintenanceTask.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, maintenanceTask);
                        _savingMaintenanceTasks = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    // Subscribing here lets later property edits on a loaded task reach this
                    // object; tasks skipped as expired are not subscribed.
                    maintenanceTask.PropertyChanged += _maintenanceTaskChangedEventHandler;

                    // The add runs through the WPF dispatcher so the observable collection, which
                    // the UI may be bound to, is changed on the UI thread even when loading runs
                    // on another thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MaintenanceTasks.Add(maintenanceTask);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadMaintenanceTasks Error: " + ex);
            }
        }

        /// <summary>
        /// Inserts a new task or, when one with the same ID exists, replaces it at the same
        /// position. A local edit (fromSharing false) gets a fresh timestamp and may start the send
        /// timer; a task received from sharing keeps the timestamp it arrived with and starts no
        /// send timer. Both paths mark tasks for saving, write a log entry and refresh the
        /// bindings.
        /// </summary>
        public void AddUpdateMaintenanceTask(MaintenanceTask maintenanceTask, bool fromSharing = false)
        {
            maintenanceTask.PropertyChanged += _maintenanceTaskChangedEventHandler;

            // FirstOrDefault yields null when no task has this ID, and IndexOf then returns -1,
            // which selects the add branch.
            var index = MaintenanceTasks.IndexOf(MaintenanceTasks.FirstOrDefault(x => x.ID == maintenanceTask.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MaintenanceTasks[index] = maintenanceTask;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MaintenanceTasks.Add(maintenanceTask);
                });
            }

            if (!fromSharing)
            {
                // Timestamps are the UTC time formatted as yyyyMMddHHmmss and parsed into a
                // 14-digit long, so numeric order follows time order at one-second resolution. The
                // same value goes to the kind-wide timestamp and to the task.
                DataTimestamps.MaintenanceTasksTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                maintenanceTask.Timestamp = DataTimestamps.MaintenanceTasksTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingMaintenanceTasks = true;
            StartResetSaveTimer();
            // The deleted flag given to the log is the task's own Deleted value, so passing in a
            // task that is already marked deleted is logged as a delete.
            LogWriter.WriteAddUpdateDeleteDataLog(this, maintenanceTask, maintenanceTask.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(MaintenanceTasks));
            RaisePropertyChanged(nameof(MaintenanceTasksList));
        }

        /// <summary>
        /// Runs for every property change on a subscribed task, whatever the property. It restamps
        /// both the kind-wide and the task timestamp, starts sending if sharing is on and marks
        /// tasks for saving. Only MaintenanceTasksList is refreshed, since the collection itself is
        /// unchanged.
        /// </summary>
        private void MaintenanceTaskChanged(object sender, PropertyChangedEventArgs e)
        {
            var maintenanceTask = (MaintenanceTask)sender;
            DataTimestamps.MaintenanceTasksTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            maintenanceTask.Timestamp = DataTimestamps.MaintenanceTasksTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingMaintenanceTasks = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(MaintenanceTasksList));
        }

        /// <summary>
        /// The task stays in MaintenanceTasks and only drops out of MaintenanceTasksList; an
        /// unknown ID does nothing. The log entry is written before Delete marks the task, and the
        /// timestamp written to DataTimestamps is the one passed to Delete.
        /// </summary>
        public void DeleteMaintenanceTask(int id)
        {
            var maintenanceTask = MaintenanceTasks.FirstOrDefault(x => x.ID == id);
            if (maintenanceTask != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.MaintenanceTasksTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, maintenanceTask, true, false, false);

                maintenanceTask.Delete(timestamp);

                _savingMaintenanceTasks = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(MaintenanceTasks));
                RaisePropertyChanged(nameof(MaintenanceTasksList));
            }
        }

        /// <summary>
        /// Gives the kind and every task, deleted ones included, one new shared timestamp; it
        /// starts no send or save timer itself. ToList iterates over a copy of the collection's
        /// references.
        /// </summary>
        public void UpdateAllMaintenanceTasksTimestamp()
        {
            DataTimestamps.MaintenanceTasksTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var maintenanceTask in MaintenanceTasks.ToList())
            {
                maintenanceTask.Timestamp = DataTimestamps.MaintenanceTasksTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection and sets the kind timestamp to -1 when pullData is set, otherwise
        /// 0. No per-item log is written, but the save flag and timer are set.
        /// </summary>
        public void ClearAllMaintenanceTasks(bool pullData = false)
        {
            MaintenanceTasks.Clear();
            if (pullData)
            {
                DataTimestamps.MaintenanceTasksTimestamp = -1;
            }
            else
            {
                DataTimestamps.MaintenanceTasksTimestamp = 0;
            }

            _savingMaintenanceTasks = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Draws up to 1000 candidates from Random.Next(1000000, 9999999) and returns the first one
        /// that no task uses, deleted tasks included since the whole collection is checked. If
        /// every draw collides, one more draw is returned without the check.
        /// </summary>
        public int MaintenanceTasksNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (MaintenanceTasks.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Looks the ID up in MaintenanceTasksList, so a deleted or unknown task gives an empty
        /// string.
        /// </summary>
        public string GetMaintenanceTaskName(int id)
        {
            var maintenanceTask = MaintenanceTasksList.FirstOrDefault(x => x.ID == id);
            if (maintenanceTask != null)
            {
                return maintenanceTask.Name;
            }
            return "";
        }

        #endregion

        #region Maintenance Task Categories

        /// <summary>
        /// Same load flow as LoadMaintenanceTasks, for categories: expired ones are logged and
        /// skipped with the save flag set, live ones are subscribed and added on the UI thread, and
        /// a failure is returned as (false, text).
        /// </summary>
        public (bool success, string message) LoadMaintenanceTaskCategories(bool restoreFromBackup)
        {
            try
            {
                foreach (var maintenanceTaskCategory in FileReader.LoadMaintenanceTaskCategories(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(maintenanceTaskCategory.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, maintenanceTaskCategory);
                        _savingMaintenanceTaskCategories = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    maintenanceTaskCategory.PropertyChanged += _maintenanceTaskCategoryChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MaintenanceTaskCategories.Add(maintenanceTaskCategory);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadMaintenanceTaskCategories Error: " + ex);
            }
        }

        /// <summary>
        /// Upserts a category by ID in the way AddUpdateMaintenanceTask does; only local edits are
        /// restamped and may start the send timer.
        /// </summary>
        public void AddUpdateMaintenanceTaskCategory(MaintenanceTaskCategory maintenanceTaskCategory, bool fromSharing = false)
        {
            maintenanceTaskCategory.PropertyChanged += _maintenanceTaskCategoryChangedEventHandler;

            var index = MaintenanceTaskCategories.IndexOf(MaintenanceTaskCategories.FirstOrDefault(x => x.ID == maintenanceTaskCategory.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MaintenanceTaskCategories[index] = maintenanceTaskCategory;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MaintenanceTaskCategories.Add(maintenanceTaskCategory);
                });
            }

            if (!fromSharing)
            {
                DataTimestamps.MaintenanceTaskCategoriesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                maintenanceTaskCategory.Timestamp = DataTimestamps.MaintenanceTaskCategoriesTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingMaintenanceTaskCategories = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, maintenanceTaskCategory, maintenanceTaskCategory.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(MaintenanceTaskCategories));
            RaisePropertyChanged(nameof(MaintenanceTaskCategoriesList));
        }

        /// <summary>
        /// Any property change on a category restamps MaintenanceTaskCategoriesTimestamp and the
        /// category, starts sending if sharing is on, and marks categories for saving.
        /// </summary>
        private void MaintenanceTaskCategoryChanged(object sender, PropertyChangedEventArgs e)
        {
            var maintenanceTaskCategory = (MaintenanceTaskCategory)sender;
            DataTimestamps.MaintenanceTaskCategoriesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            maintenanceTaskCategory.Timestamp = DataTimestamps.MaintenanceTaskCategoriesTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingMaintenanceTaskCategories = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(MaintenanceTaskCategoriesList));
        }

        /// <summary>
        /// Detaches the category's tasks before soft-deleting it: each task in MaintenanceTasksList
        /// with this CategoryID gets 0. Deleted tasks are not in that list, so they keep the old
        /// CategoryID.
        /// </summary>
        public void DeleteMaintenanceTaskCategory(int id)
        {
            var maintenanceTaskCategory = MaintenanceTaskCategories.FirstOrDefault(x => x.ID == id);
            if (maintenanceTaskCategory != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.MaintenanceTaskCategoriesTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                foreach (var maintenanceTask in MaintenanceTasksList.Where(x => x.CategoryID == id))
                {
                    maintenanceTask.CategoryID = 0;
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, maintenanceTaskCategory, true, false, false);

                maintenanceTaskCategory.Delete(timestamp);

                _savingMaintenanceTaskCategories = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(MaintenanceTaskCategories));
                RaisePropertyChanged(nameof(MaintenanceTaskCategoriesList));
            }
        }

        /// <summary>
        /// Same as UpdateAllMaintenanceTasksTimestamp, for categories, deleted ones included.
        /// </summary>
        public void UpdateAllMaintenanceTaskCategoriesTimestamp()
        {
            DataTimestamps.MaintenanceTaskCategoriesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var maintenanceTaskCategory in MaintenanceTaskCategories.ToList())
            {
                maintenanceTaskCategory.Timestamp = DataTimestamps.MaintenanceTaskCategoriesTimestamp;
            }
        }

        public void ClearAllMaintenanceTaskCategories(bool pullData = false)
        {
            MaintenanceTaskCategories.Clear();
            if (pullData)
            {
                DataTimestamps.MaintenanceTaskCategoriesTimestamp = -1;
            }
            else
            {
                DataTimestamps.MaintenanceTaskCategoriesTimestamp = 0;
            }

            _savingMaintenanceTaskCategories = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Same draw as MaintenanceTasksNextID, checked against categories only, so a category may
        /// get an ID that a task already uses.
        /// </summary>
        public int MaintenanceTaskCategoriesNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (MaintenanceTaskCategories.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Deleted or unknown categories give an empty string, as in GetMaintenanceTaskName.
        /// </summary>
        public string GetMaintenanceTaskCategoryName(int id)
        {
            var maintenanceTaskCategory = MaintenanceTaskCategoriesList.FirstOrDefault(x => x.ID == id);
            if (maintenanceTaskCategory != null)
            {
                return maintenanceTaskCategory.Name;
            }
            return "";
        }

        /// <summary>
        /// Clears tasks before categories; both get the same timestamp marker for the given
        /// pullData.
        /// </summary>
        public void ClearAllMaintenance(bool pullData = false)
        {
            ClearAllMaintenanceTasks(pullData);
            ClearAllMaintenanceTaskCategories(pullData);
        }

        #endregion

        #region CO Visit Activities

        /// <summary>
        /// As with MaintenanceTasks, a new collection also notifies COVisitActivitiesList.
        /// </summary>
        public ObservableCollection<COVisitActivity> COVisitActivities
        {
            get => _cOVisitActivities;
            set
            {
                if (_cOVisitActivities != value)
                {
                    _cOVisitActivities = value;
                    RaisePropertyChanged(nameof(COVisitActivities));
                    RaisePropertyChanged(nameof(COVisitActivitiesList));
                }
            }
        }

        /// <summary>
        /// Live activities ordered by Date, earliest first, recomputed on every read.
        /// </summary>
        public List<COVisitActivity> COVisitActivitiesList => COVisitActivities.Where(x => !x.Deleted).OrderBy(x => x.Date).ToList();

        /// <summary>
        /// Same load flow as the other kinds: expired activities are logged, dropped and set the
        /// save flag, and a failure is returned as (false, text).
        /// </summary>
        public (bool success, string message) LoadCOVisitActivities(bool restoreFromBackup)
        {
            try
            {
                foreach (var cOVisitActivity in FileReader.LoadCOVisitActivities(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(cOVisitActivity.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, cOVisitActivity);
                        _savingCOVisitActivities = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    cOVisitActivity.PropertyChanged += _cOVisitActivityChangedEventHandler;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        COVisitActivities.Add(cOVisitActivity);
                    });
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCOVisitActivities Error: " + ex);
            }
        }

        /// <summary>
        /// Upserts an activity by ID; only a local edit gets a new COVisitActivitiesTimestamp and
        /// may start the send timer.
        /// </summary>
        public void AddUpdateCOVisitActivity(COVisitActivity cOVisitActivity, bool fromSharing = false)
        {
            cOVisitActivity.PropertyChanged += _cOVisitActivityChangedEventHandler;

            var index = COVisitActivities.IndexOf(COVisitActivities.FirstOrDefault(x => x.ID == cOVisitActivity.ID));
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    COVisitActivities[index] = cOVisitActivity;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    COVisitActivities.Add(cOVisitActivity);
                });
            }

            if (!fromSharing)
            {
                DataTimestamps.COVisitActivitiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                cOVisitActivity.Timestamp = DataTimestamps.COVisitActivitiesTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingCOVisitActivities = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, cOVisitActivity, cOVisitActivity.Deleted, fromSharing, false);
            RaisePropertyChanged(nameof(COVisitActivities));
            RaisePropertyChanged(nameof(COVisitActivitiesList));
        }

        private void COVisitActivityChanged(object sender, PropertyChangedEventArgs e)
        {
            var cOVisitActivity = (COVisitActivity)sender;
            DataTimestamps.COVisitActivitiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            cOVisitActivity.Timestamp = DataTimestamps.COVisitActivitiesTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingCOVisitActivities = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(COVisitActivitiesList));
        }

        /// <summary>
        /// Unlike the category deletes, nothing is detached first; the activity is logged, marked
        /// deleted and stays in COVisitActivities.
        /// </summary>
        public void DeleteCOVisitActivity(int id)
        {
            var cOVisitActivity = COVisitActivities.FirstOrDefault(x => x.ID == id);
            if (cOVisitActivity != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.COVisitActivitiesTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, cOVisitActivity, true, false, false);

                cOVisitActivity.Delete(timestamp);

                _savingCOVisitActivities = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(COVisitActivities));
                RaisePropertyChanged(nameof(COVisitActivitiesList));
            }
        }

        public void UpdateAllCOVisitActivitiesTimestamp()
        {
            DataTimestamps.COVisitActivitiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var cOVisitActivity in COVisitActivities.ToList())
            {
                cOVisitActivity.Timestamp = DataTimestamps.COVisitActivitiesTimestamp;
            }
        }

        /// <summary>
        /// pullData picks -1 over 0 for COVisitActivitiesTimestamp.
        /// </summary>
        public void ClearAllCOVisitActivities(bool pullData = false)
        {
            COVisitActivities.Clear();
            if (pullData)
            {
                DataTimestamps.COVisitActivitiesTimestamp = -1;
            }
            else
            {
                DataTimestamps.COVisitActivitiesTimestamp = 0;
            }

            _savingCOVisitActivities = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Same collision-checked draw as the other NextID methods, over all activities.
        /// </summary>
        public int COVisitActivitiesNextID()
        {
            for (var i = 0; i < 1000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (COVisitActivities.All(x => x.ID != id)) { return id; }
            }

            return Random.Next(1000000, 9999999);
        }

        #endregion

    }
}
