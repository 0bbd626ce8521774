/*
 * Holds three lists of publisher-app data logs (sent, received, automatically imported), fetched
 * from the data object's AppConnector by the LoadLogs command. Each list is sorted newest first.
 * IsLoadingLogs disables the command while a load runs. ClearLogs empties the lists in place and
 * notifies the view.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.AppViewModels
{
    /// <summary>
    /// The logs of the data sent to, received from and automatically imported from the publisher app.
    /// The logs are read from the server on request (LoadLogs) and emptied each time the view opens (ClearLogs).
    /// </summary>
    internal class AppLogsViewModel : ObservableObject
    {
        public AppLogsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Each list starts empty and can never become null, because the setters replace a null
        /// value with a new empty list. ClearLogs relies on this.
        /// </summary>
        private List<AppDataLog> _appDataSentLogs = new List<AppDataLog>();
        private List<AppDataLog> _appDataReceivedLogs = new List<AppDataLog>();
        private List<AppDataLog> _appDataImportedLogs = new List<AppDataLog>();

        public List<AppDataLog> AppDataSentLogs
        {
            get { return _appDataSentLogs; }
            // Replacing the list raises the change event, so a view bound to this property reads
            // the new list.
            set { _appDataSentLogs = value ?? new List<AppDataLog>(); RaisePropertyChanged("AppDataSentLogs"); }
        }

        public List<AppDataLog> AppDataReceivedLogs
        {
            get { return _appDataReceivedLogs; }
            set { _appDataReceivedLogs = value ?? new List<AppDataLog>(); RaisePropertyChanged("AppDataReceivedLogs"); }
        }

        public List<AppDataLog> AppDataImportedLogs
        {
            get { return _appDataImportedLogs; }
            set { _appDataImportedLogs = value ?? new List<AppDataLog>(); RaisePropertyChanged("AppDataImportedLogs"); }
        }

        private bool _isLoadingLogs;

        /// <summary>
        /// Read by the command's canExecute, so a second load can't start while one is running.
        /// </summary>
        public bool IsLoadingLogs
        {
            get { return _isLoadingLogs; }
            set { _isLoadingLogs = value; RaisePropertyChanged("IsLoadingLogs"); }
        }

        /// <summary>
        /// Empties the three lists (the view shows nothing until the logs are loaded again).
        /// </summary>
        public void ClearLogs()
        {
            // List<T> raises no change notifications of its own. The explicit RaisePropertyChanged
            // calls that follow tell bound views to read the now-empty lists.
            AppDataSentLogs.Clear();
            AppDataReceivedLogs.Clear();
            AppDataImportedLogs.Clear();
            RaisePropertyChanged("AppDataSentLogs");
            RaisePropertyChanged("AppDataReceivedLogs");
            RaisePropertyChanged("AppDataImportedLogs");
        }

        /// <summary>
        /// The getter builds a new RelayCommand on each read. The async lambda is passed to
        /// RelayCommand, which the command runs without awaiting.
        /// </summary>
        public ICommand LoadLogs => new RelayCommand(async () => await LoadLogsExecute(), () => !IsLoadingLogs);

        private async Task LoadLogsExecute()
        {
            // Set before the first await, so the command is disabled for the whole load.
            IsLoadingLogs = true;
            try
            {
                // The three categories are fetched one after another. If a later call throws, the
                // lists already assigned keep their new contents and the rest keep their old ones.
                AppDataSentLogs = (await JWSchedulerDataObject.AppConnector.GetAppLogs(AppLogCategories.Sent)).OrderByDescending(x => x.Date).ToList();
                AppDataReceivedLogs = (await JWSchedulerDataObject.AppConnector.GetAppLogs(AppLogCategories.Received)).OrderByDescending(x => x.Date).ToList();
                AppDataImportedLogs = (await JWSchedulerDataObject.AppConnector.GetAppLogs(AppLogCategories.AutomaticallyImported)).OrderByDescending(x => x.Date).ToList();
            }
            finally
            {
                // In finally, so the command is enabled again even when a fetch throws.
                IsLoadingLogs = false;
            }
        }
    }
}
