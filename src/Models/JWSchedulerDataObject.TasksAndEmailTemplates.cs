/*
 * Keeps the in-memory, observable collections of territory labels, user tasks, automatic tasks,
 * email templates and devices, and ties each edit to saving, congregation sharing and bound views.
 * Most groups load from FileReader, replace an item with the same ID or append it on the UI
 * dispatcher, and either soft-delete with a timestamp or remove outright. Edits stamp a
 * per-category value in DataTimestamps, set that category's _saving flag and call
 * StartResetSaveTimer, and shared categories also call StartSendSharedDataTimer. The derived lists
 * are rebuilt on every read, so each change raises notifications for them by name. Item
 * PropertyChanged handlers feed edits back into the same stamping and saving path.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Territory Labels

        /// <summary>
        /// Soft-deletes a label: it stays in TerritoryLabels and is only marked through
        /// Delete(timestamp). An unknown ID does nothing, with no save and no notification.
        /// </summary>
        public void DeleteTerritoryLabel(int id)
        {
            var territoryLabel = TerritoryLabels.FirstOrDefault(x => x.ID == id);
            if (territoryLabel != null)
            {
                // Packs the UTC time into a 14-digit number, year first down to seconds, so a
                // larger value is always later, with whole-second resolution. The same value goes
                // to both the category timestamp and the item's Delete call.
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.TerritoryLabelsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled) { StartSendSharedDataTimer(); }

                // A label change can also affect the mobile app. The label's territory is queued
                // for the app only when it has an assigned date; if the territory is not found,
                // nothing is queued.
                if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
                {
                    var territory = TerritoriesList.FirstOrDefault(x => x.ID == territoryLabel.TerritoryID);
                    if (territory != null)
                    {
                        var dateAssigned = GetTerritoryDateAssigned(territory?.ID ?? 0, true);
                        if (dateAssigned.HasValue) { territory.SendToApp = true; }
                    }
                }

                // Logged with the deleted flag set, before Delete runs on the item.
                LogWriter.WriteAddUpdateDeleteDataLog(this, territoryLabel, true);

                territoryLabel.Delete(timestamp);

                // The flag names which category the save timer must write. Setting the flag
                // without starting the timer, or starting the timer without the flag, would leave
                // this change unsaved.
                _savingTerritoryLabels = true;
                StartResetSaveTimer();
                RaisePropertyChanged("TerritoryLabels");
                RaisePropertyChanged("TerritoryLabelsList");
            }
        }

        /// <summary>
        /// Gives every label, deleted ones included, the same fresh category timestamp. It neither
        /// flags a save nor starts sharing; the caller decides that.
        /// </summary>
        public void UpdateAllTerritoryLabelsTimestamp()
        {
            DataTimestamps.TerritoryLabelsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var territoryLabel in TerritoryLabels.ToList())
            {
                territoryLabel.Timestamp = DataTimestamps.TerritoryLabelsTimestamp;
            }
        }

        /// <summary>
        /// With pullData the category timestamp becomes -1 rather than 0, so code that reads it can
        /// tell the two kinds of clearing apart. Either way the now-empty collection is flagged for
        /// saving.
        /// </summary>
        public void ClearAllTerritoryLabels(bool pullData = false)
        {
            TerritoryLabels.Clear();
            if (pullData)
            {
                DataTimestamps.TerritoryLabelsTimestamp = -1;
            }
            else
            {
                DataTimestamps.TerritoryLabelsTimestamp = 0;
            }
            _savingTerritoryLabels = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Draws random seven-digit IDs and returns the first one no existing label uses, including
        /// soft-deleted labels. If 1000 draws all collide, the last draw is returned without that
        /// check.
        /// </summary>
        public int TerritoryLabelsNextID()
        {
            for (int i = 0; i < 1000; i++)
            {
                var randomInt = Random.Next(1000000, 9999999); // Generate a random integer

                if (!TerritoryLabels.Any(x => x.ID == randomInt)) { return randomInt; } // Check if the number already exists before returning it
            }

            return Random.Next(1000000, 9999999);
        }
        #endregion

        #region Tasks User

        /// <summary>
        /// Replacing the collection does not attach change handlers to the items it contains. Only
        /// the Load and AddUpdate paths attach them.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TaskUser> TasksUser
        {
            get { return _tasksUser; }
            set
            {
                if (_tasksUser != value)
                {
                    _tasksUser = value;

                    RaisePropertyChanged("TasksUser");
                    RaisePropertyChanged("TasksUserList");
                    RaisePropertyChanged("MyTasks");
                }
            }
        }

        /// <summary>
        /// Leaves out deleted tasks, then sorts by Completed and then DueDate, so for a boolean
        /// flag open tasks (false) come before finished ones. The list is rebuilt on every read.
        /// </summary>
        public List<TaskUser> TasksUserList => TasksUser.Where(x => x.Deleted == false).OrderBy(x => x.Completed).ThenBy(x => x.DueDate).ToList();

        /// <summary>
        /// A task with an empty PersonIDs list counts as everyone's. Such a task appears here for
        /// any SharedPersonID, alongside tasks assigned to or by that person.
        /// </summary>
        public List<TaskUser> TasksAssignedOrCreatedByMe => TasksUserList.Where(x => x.PersonIDs.Contains(Settings.SharedPersonID) || x.AssignedByPersonID == Settings.SharedPersonID || x.PersonIDs.Count == 0).ToList();

        public List<TaskUser> TasksAssignedToMe => TasksUserList.Where(x => x.PersonIDs.Contains(Settings.SharedPersonID)).ToList();

        /// <summary>
        /// Expired tasks are skipped and only logged. The save flag makes the next save write the
        /// file without them. Kept tasks get the change handler, and each Add runs synchronously on
        /// the UI dispatcher.
        /// </summary>
        public (bool success, string exceptionResults) LoadTasksUser(bool restoreFromBackup)
        {
            try
            {
                foreach (var taskUser in FileReader.LoadTasksUser(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(taskUser.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, taskUser);
                        _savingTasksUser = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        taskUser.PropertyChanged += _taskUserChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(() => { TasksUser.Add(taskUser); });
                    }
                }

                RaisePropertyChanged("TasksUser");
                RaisePropertyChanged("TasksUserList");
                RaisePropertyChanged("TasksAssignedOrCreatedByMe");
                RaisePropertyChanged("TasksAssignedToMe");

                return (true, "");
            }
            catch (Exception e)
            {
                // Failures are returned with the full exception text instead of being thrown.
                // Tasks added before the failure stay in the collection.
                return (false, "LoadTasksUser Error: " + e);
            }
        }

        /// <summary>
        /// Reuses the list position of an existing task with the same ID, or appends the task. With
        /// fromSharing set, the incoming Timestamp is kept and nothing is queued for sending, so
        /// received data is not sent straight back.
        /// </summary>
        public void AddUpdateTaskUser(TaskUser taskUser, bool fromSharing)
        {
            taskUser.PropertyChanged += _taskUserChangedEventHandler;

            var oldTaskUser = TasksUser.FirstOrDefault(x => x.ID == taskUser.ID);
            var index = TasksUser.IndexOf(oldTaskUser);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() => { TasksUser[index] = taskUser; });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => { TasksUser.Add(taskUser); });
            }

            if (!fromSharing)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.TasksUserTimestamp = timestamp;
                taskUser.Timestamp = DataTimestamps.TasksUserTimestamp;

                // Only tasks that IsMyLocalTask rejects for this person trigger sharing. Private
                // tasks are saved but never queued for sending.
                if (Congregation.CongregationSharingEnabled && !taskUser.IsMyLocalTask(Settings.SharedPersonID)) { StartSendSharedDataTimer(); }
            }

            _savingTasksUser = true;
            StartResetSaveTimer();
            // Logging runs on every path, shared or local, and records whether the incoming task
            // is already marked deleted.
            LogWriter.WriteAddUpdateDeleteDataLog(this, taskUser, taskUser.Deleted, fromSharing);

            RaisePropertyChanged("TasksUser");
            RaisePropertyChanged("TasksUserList");
            RaisePropertyChanged("TasksAssignedOrCreatedByMe");
            RaisePropertyChanged("TasksAssignedToMe");
        }

        /// <summary>
        /// Any property change on a task restamps it and its category with the current time. It
        /// then follows the same sharing rule as AddUpdateTaskUser and queues a save.
        /// </summary>
        private void TaskUserChanged(object sender, PropertyChangedEventArgs e)
        {
            var taskUser = (TaskUser)sender;
            var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            DataTimestamps.TasksUserTimestamp = timestamp;
            taskUser.Timestamp = DataTimestamps.TasksUserTimestamp;

            if (Congregation.CongregationSharingEnabled && !taskUser.IsMyLocalTask(Settings.SharedPersonID)) { StartSendSharedDataTimer(); }

            _savingTasksUser = true;
            StartResetSaveTimer();

            RaisePropertyChanged("TasksUser");
            RaisePropertyChanged("TasksUserList");
            RaisePropertyChanged("TasksAssignedOrCreatedByMe");
            RaisePropertyChanged("TasksAssignedToMe");
        }

        /// <summary>
        /// Soft delete: the task stays in TasksUser with Deleted set. It is dropped from
        /// TasksUserList and from both of the per-person views.
        /// </summary>
        public void DeleteTaskUser(int id)
        {
            var taskUser = TasksUser.FirstOrDefault(x => x.ID == id);
            if (taskUser != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.TasksUserTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled && !taskUser.IsMyLocalTask(Settings.SharedPersonID)) { StartSendSharedDataTimer(); }

                LogWriter.WriteAddUpdateDeleteDataLog(this, taskUser, true);
                taskUser.Delete(timestamp);

                _savingTasksUser = true;
                StartResetSaveTimer();

                RaisePropertyChanged("TasksUser");
                RaisePropertyChanged("TasksUserList");
                RaisePropertyChanged("TasksAssignedOrCreatedByMe");
                RaisePropertyChanged("TasksAssignedToMe");
            }
        }

        /// <summary>
        /// Only UserCreated tasks are restamped, unlike labels, where every item gets the new
        /// value.
        /// </summary>
        public void UpdateAllTasksUserTimestamp()
        {
            DataTimestamps.TasksUserTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var taskUser in TasksUser.Where(x => x.UserCreated))
            {
                taskUser.Timestamp = DataTimestamps.TasksUserTimestamp;
            }
        }

        /// <summary>
        /// Uses the same -1 or 0 timestamp convention as the label clearing method.
        /// </summary>
        public void ClearAllTasksUser(bool pullData = false)
        {
            TasksUser.Clear();
            if (pullData)
            {
                DataTimestamps.TasksUserTimestamp = -1;
            }
            else
            {
                DataTimestamps.TasksUserTimestamp = 0;
            }
            _savingTasksUser = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Same retry scheme as the label IDs, but with six-digit values drawn from 500000 upward.
        /// </summary>
        public int TasksUserNextID()
        {
            for (int i = 0; i < 1000; i++)
            {
                var randomInt = Random.Next(500000, 999999); // Generate a random integer

                if (!TasksUser.Any(x => x.ID == randomInt)) { return randomInt; } // Check if the number already exists before returning it
            }

            return Random.Next(500000, 999999);
        }

        /// <summary>
        /// Searches TasksUserList, so a deleted or unknown ID returns an empty string.
        /// </summary>
        public string GetTaskUserName(int id)
        {
            var taskUser = TasksUserList.FirstOrDefault(x => x.ID == id);
            if (taskUser == null) { return ""; }
            return taskUser.Name;
        }
        #endregion

        #region Tasks Automatic
        /// <summary>
        /// Automatic tasks have no timestamps, sharing or logging. Every change here only flags a
        /// save.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TaskAutomatic> TasksAutomatic
        {
            get { return _tasksAutomatic; }
            set
            {
                if (_tasksAutomatic != value)
                {
                    _tasksAutomatic = value;
                    RaisePropertyChanged("TasksAutomatic");
                }
            }
        }

        /// <summary>
        /// OrderByDescending on Enabled puts enabled tasks first, then sorts by StartMonth. Deleted
        /// items are not filtered, since deletion removes them outright.
        /// </summary>
        public List<TaskAutomatic> TasksAutomaticList => TasksAutomatic.OrderByDescending(x => x.Enabled).ThenBy(x => x.StartMonth).ToList();

        /// <summary>
        /// Saved tasks load first, then any system task whose ID is missing is added. If the file
        /// already holds a task with a system task's ID, the saved copy is kept and the freshly
        /// created one is discarded.
        /// </summary>
        public (bool success, string exceptionResults) LoadTasksAutomatic(bool restoreFromBackup)
        {
            try
            {
                foreach (var taskAutomatic in FileReader.LoadTasksAutomatic(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    taskAutomatic.PropertyChanged += _taskAutomaticChangedEventHandler;
                    Application.Current.Dispatcher.Invoke(() => { TasksAutomatic.Add(taskAutomatic); });
                }

                foreach (var systemAutomaticTask in TaskCreator.CreateSystemAutomaticTasks(this))
                {
                    if (TasksAutomatic.FirstOrDefault(x => x.ID == systemAutomaticTask.ID) == null)
                    {
                        systemAutomaticTask.PropertyChanged += _taskAutomaticChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(() => { TasksAutomatic.Add(systemAutomaticTask); });
                    }
                }

                RaisePropertyChanged("TasksAutomatic");

                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadTasksAutomatic Error: " + e);
            }
        }

        /// <summary>
        /// Replaces an item with the same ID in place or appends it. It stamps nothing and only
        /// queues a save.
        /// </summary>
        public void AddUpdateTaskAutomatic(TaskAutomatic taskAutomatic)
        {
            taskAutomatic.PropertyChanged += _taskAutomaticChangedEventHandler;

            var oldTaskAutomatic = TasksAutomatic.FirstOrDefault(x => x.ID == taskAutomatic.ID);
            var index = TasksAutomatic.IndexOf(oldTaskAutomatic);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() => { TasksAutomatic[index] = taskAutomatic; });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => { TasksAutomatic.Add(taskAutomatic); });
            }

            _savingTasksAutomatic = true;
            StartResetSaveTimer();

            RaisePropertyChanged("TasksAutomatic");
        }

        /// <summary>
        /// Any property change on an automatic task only queues a save and refreshes the list.
        /// </summary>
        private void TaskAutomaticChanged(object sender, PropertyChangedEventArgs e)
        {
            _savingTasksAutomatic = true;
            StartResetSaveTimer();
            RaisePropertyChanged("TasksAutomatic");
        }

        /// <summary>
        /// Removes the task outright. A removed system task is recreated on the next
        /// LoadTasksAutomatic, because that method adds every system ID missing from the
        /// collection.
        /// </summary>
        public void DeleteTaskAutomatic(int id)
        {
            var taskAutomatic = TasksAutomatic.FirstOrDefault(x => x.ID == id);
            if (taskAutomatic != null)
            {
                Application.Current.Dispatcher.Invoke(() => { TasksAutomatic.Remove(taskAutomatic); });

                _savingTasksAutomatic = true;
                StartResetSaveTimer();

                RaisePropertyChanged("TasksAutomatic");
            }
        }

        /// <summary>
        /// Same retry scheme, drawing from 200000 upward.
        /// </summary>
        public int TasksAutomaticNextID()
        {
            for (int i = 0; i < 1000; i++)
            {
                var randomInt = Random.Next(200000, 499999); // Generate a random integer

                if (!TasksAutomatic.Any(x => x.ID == randomInt)) { return randomInt; } // Check if the number already exists before returning it
            }

            return Random.Next(200000, 499999);
        }
        #endregion

        #region Email Templates

        /// <summary>
        /// The setter raises DefaultEmailTemplates and CustomEmailTemplates by name. Both are
        /// rebuilt on read from EmailTemplatesList.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EmailTemplate> EmailTemplates
        {
            get { return _emailTemplates; }
            set
            {
                if (_emailTemplates != value)
                {
                    _emailTemplates = value;
                    RaisePropertyChanged("EmailTemplates");
                    RaisePropertyChanged("DefaultEmailTemplates");
                    RaisePropertyChanged("CustomEmailTemplates");
                }
            }
        }

        /// <summary>
        /// Excludes deleted templates and sorts by ID. The default and custom views split this
        /// filtered list on the Custom flag.
        /// </summary>
        public List<EmailTemplate> EmailTemplatesList => EmailTemplates.Where(x => x.Deleted == false).OrderBy(x => x.ID).ToList();
        public List<EmailTemplate> DefaultEmailTemplates => EmailTemplatesList.Where(x => x.Custom == false).ToList();
        public List<EmailTemplate> CustomEmailTemplates => EmailTemplatesList.Where(x => x.Custom == true).ToList();

        /// <summary>
        /// Custom templates come from the data folder, with the expiry check and a change handler.
        /// Default templates are loaded for Congregation.LanguageCode and get no handler and no
        /// expiry check, so property edits on them do not reach EmailTemplateChanged.
        /// </summary>
        public (bool success, string exceptionResults) LoadEmailTemplates(bool restoreFromBackup)
        {
            try
            {
                foreach (var emailTemplate in FileReader.LoadCustomEmailTemplates(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(emailTemplate.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, emailTemplate);
                        _savingEmailTemplates = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        emailTemplate.PropertyChanged += _emailTemplateChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(() => { EmailTemplates.Add(emailTemplate); });
                    }
                }

                foreach (var emailTemplate in FileReader.LoadDefaultEmailTemplates(Congregation.LanguageCode))
                {
                    Application.Current.Dispatcher.Invoke(() => { EmailTemplates.Add(emailTemplate); });
                }

                RaisePropertyChanged("EmailTemplates");
                RaisePropertyChanged("EmailTemplatesList");
                RaisePropertyChanged("DefaultEmailTemplates");
                RaisePropertyChanged("CustomEmailTemplates");

                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadEmailTemplates Error: " + e);
            }
        }

        /// <summary>
        /// Same replace-or-append and fromSharing rules as AddUpdateTaskUser. Only custom templates
        /// start the sharing timer.
        /// </summary>
        public void AddUpdateEmailTemplate(EmailTemplate emailTemplate, bool fromSharing)
        {
            emailTemplate.PropertyChanged += _emailTemplateChangedEventHandler;

            var oldEmailTemplate = EmailTemplates.FirstOrDefault(x => x.ID == emailTemplate.ID);
            var index = EmailTemplates.IndexOf(oldEmailTemplate);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() => { EmailTemplates[index] = emailTemplate; });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => { EmailTemplates.Add(emailTemplate); });
            }

            if (!fromSharing)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.EmailTemplatesTimestamp = timestamp;
                emailTemplate.Timestamp = DataTimestamps.EmailTemplatesTimestamp;

                if (Congregation.CongregationSharingEnabled && emailTemplate.Custom) { StartSendSharedDataTimer(); }
            }

            _savingEmailTemplates = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, emailTemplate, emailTemplate.Deleted, fromSharing);

            RaisePropertyChanged("EmailTemplates");
            RaisePropertyChanged("EmailTemplatesList");
            RaisePropertyChanged("DefaultEmailTemplates");
            RaisePropertyChanged("CustomEmailTemplates");
        }

        /// <summary>
        /// Restamps and queues a save, but raises no list notifications, unlike TaskUserChanged.
        /// </summary>
        private void EmailTemplateChanged(object sender, PropertyChangedEventArgs e)
        {
            var emailTemplate = (EmailTemplate)sender;
            var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            DataTimestamps.EmailTemplatesTimestamp = timestamp;
            emailTemplate.Timestamp = DataTimestamps.EmailTemplatesTimestamp;

            if (Congregation.CongregationSharingEnabled && emailTemplate.Custom) { StartSendSharedDataTimer(); }

            _savingEmailTemplates = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Soft delete, with a sharing send only for custom templates. A deleted default template
        /// also leaves both views, because EmailTemplatesList filters on Deleted.
        /// </summary>
        public void DeleteEmailTemplate(int id)
        {
            var emailTemplate = EmailTemplates.FirstOrDefault(x => x.ID == id);
            if (emailTemplate != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.EmailTemplatesTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled && emailTemplate.Custom) { StartSendSharedDataTimer(); }

                LogWriter.WriteAddUpdateDeleteDataLog(this, emailTemplate, true);
                emailTemplate.Delete(timestamp);
                _savingEmailTemplates = true;
                StartResetSaveTimer();

                RaisePropertyChanged("EmailTemplates");
                RaisePropertyChanged("EmailTemplatesList");
                RaisePropertyChanged("DefaultEmailTemplates");
                RaisePropertyChanged("CustomEmailTemplates");
            }
        }

        /// <summary>
        /// Restamps only templates in CustomEmailTemplates, which already excludes deleted and
        /// default ones.
        /// </summary>
        public void UpdateAllEmailTemplatesTimestamp()
        {
            DataTimestamps.EmailTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var emailTemplate in CustomEmailTemplates.ToList())
            {
                emailTemplate.Timestamp = DataTimestamps.EmailTemplatesTimestamp;
            }
        }

        public void ClearAllEmailTemplates(bool pullData = false)
        {
            EmailTemplates.Clear();
            if (pullData)
            {
                DataTimestamps.EmailTemplatesTimestamp = -1;
            }
            else
            {
                DataTimestamps.EmailTemplatesTimestamp = 0;
            }
            _savingEmailTemplates = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Allows up to 10000 draws from 100100 upward; the final draw is returned without an ID
        /// check.
        /// </summary>
        public int EmailTemplatesNextID()
        {
            for (int i = 0; i < 10000; i++)
            {
                var randomInt = Random.Next(100100, 999999); // Generate a random integer

                if (!EmailTemplates.Any(x => x.ID == randomInt)) { return randomInt; } // Check if the number already exists before returning it
            }

            return Random.Next(100100, 999999);
        }

        /// <summary>
        /// Compares the ID's decimal text with the argument. For example, "100100" matches ID
        /// 100100, but "0100100" or " 100100" does not. Deleted or unmatched templates give "NO
        /// NAME".
        /// </summary>
        public string GetEmailTemplateName(string id)
        {
            var emailTemplate = EmailTemplatesList.FirstOrDefault(x => x.ID.ToString() == id);
            if (emailTemplate != null) { return emailTemplate.Name; }
            return "NO NAME";
        }

        #endregion

        #region Devices

        /// <summary>
        /// Devices have no per-item change handlers. Changes take effect only through the methods
        /// below.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Device> Devices
        {
            get { return _devices; }
            set
            {
                if (_devices != value)
                {
                    _devices = value;
                    RaisePropertyChanged("Devices");
                    RaisePropertyChanged("DevicesList");
                }
            }
        }

        /// <summary>
        /// Sorted by the string GetFullNameReverse returns for each device's PersonID.
        /// </summary>
        public List<Device> DevicesList => Devices.OrderBy(x => GetFullNameReverse(x.PersonID)).ToList();

        public (bool success, string exceptionResults) LoadDevices(bool restoreFromBackup)
        {
            try
            {
                // Records are read newest expiry first, so for duplicate IDs the copy with the
                // latest ExpiryDate is kept. For example, two records with ID 7 expiring on days
                // 10 and 20: the day 20 record is added, and the day 10 record hits the duplicate
                // branch.
                foreach (var device in FileReader.LoadDevices(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup).OrderByDescending(x => x.ExpiryDate))
                {
                    if (Devices.Any(x => x.ID == device.ID))
                    {
                        _savingDevices = true;
                        StartResetSaveTimer();
                    }
                    else if (device.ExpiryDate < DateTime.Now)
                    {
                        _savingDevices = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() => { Devices.Add(device); });
                    }
                }

                RaisePropertyChanged("Devices");
                RaisePropertyChanged("DevicesList");

                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadDevices Error: " + e);
            }
        }

        /// <summary>
        /// A null or blank Version becomes an empty string before storing. The device timestamp is
        /// not touched here; UpdateDevicesTimestamp does that.
        /// </summary>
        public void AddUpdateDevice(Device device)
        {
            if (string.IsNullOrWhiteSpace(device.Version)) { device.Version = ""; }

            var oldDevice = Devices.FirstOrDefault(x => x.ID == device.ID);
            var index = Devices.IndexOf(oldDevice);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() => { Devices[index] = device; });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => { Devices.Add(device); });
            }

            _savingDevices = true;
            StartResetSaveTimer();

            RaisePropertyChanged("Devices");
            RaisePropertyChanged("DevicesList");
        }

        /// <summary>
        /// Matches on Token rather than ID and removes only the first match. An unknown token does
        /// nothing.
        /// </summary>
        public void RemoveDevice(string token)
        {
            Device device = Devices.FirstOrDefault(x => x.Token == token);
            if (device != null)
            {
                Application.Current.Dispatcher.Invoke(() => { Devices.Remove(device); });

                _savingDevices = true;
                StartResetSaveTimer();

                RaisePropertyChanged("Devices");
                RaisePropertyChanged("DevicesList");
            }
        }

        public void RemoveAllDevices()
        {
            Application.Current.Dispatcher.Invoke(() => { Devices.Clear(); });

            _savingDevices = true;
            StartResetSaveTimer();

            RaisePropertyChanged("Devices");
            RaisePropertyChanged("DevicesList");
        }

        /// <summary>
        /// Unlike the other categories, this stamp is Unix time in milliseconds, which does not
        /// depend on the local offset. It does not flag a save.
        /// </summary>
        public void UpdateDevicesTimestamp()
        {
            DataTimestamps.DevicesTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Looks up by Token across all devices and returns "NO NAME" when none match.
        /// </summary>
        public string GetDeviceName(string token)
        {
            var device = Devices.FirstOrDefault(x => x.Token == token);
            if (device != null) { return device.Name; }
            return "NO NAME";
        }
        #endregion
    }
}
