/*
 * Downloads and launches a program update. The DownloadNow command may first ask for confirmation,
 * then clears CanUpdateNow, starts a background backup and calls DownloadFile with the beta or
 * regular URL. DownloadFile starts an asynchronous WebClient download alongside a one-second
 * countdown timer, which gives up if no progress arrives within about fifteen ticks; the first
 * progress event stops that timer. Completed then re-enables updating on a cancellation, runs the
 * downloaded file and shuts the application down when the file exists and exceeds 1,000,000 bytes,
 * or otherwise reports failure.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Timer = System.Threading.Timer;

namespace JW_Scheduler.ViewModels.OtherViewModels
{
    internal class UpdatesViewModel : ObservableObject
    {
        private readonly Stopwatch sw = new Stopwatch();
        /// <summary>
        /// Shared by DownloadFile, ProgressChanged and Completed. Its Elapsed handler runs on a
        /// thread-pool thread because no synchronizing object is set.
        /// </summary>
        private readonly System.Timers.Timer downloadTimer = new System.Timers.Timer();
        /// <summary>
        /// Replaced on every download and disposed in Completed; the timeout lambda cancels
        /// whichever client this field holds at that moment.
        /// </summary>
        private WebClient downloadUpdateWebClient;
        private int _updateProgressPercent;
        private string _updateProgressText = "";
        /// <summary>
        /// Set to false while a download runs and back to true on timeout, cancellation or failure.
        /// </summary>
        private bool _canUpdateNow = true;
        private bool _downloadFailed;

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public string UpdateProgressText
        {
            get => _updateProgressText;
            set
            {
                if (_updateProgressText != value)
                {
                    _updateProgressText = value;
                    RaisePropertyChanged("UpdateProgressText");
                }
            }
        }

        public int UpdateProgressPercent
        {
            get => _updateProgressPercent;
            set
            {
                if (_updateProgressPercent != value)
                {
                    _updateProgressPercent = value;
                    RaisePropertyChanged("UpdateProgressPercent");
                }
            }
        }

        public bool CanUpdateNow
        {
            get => _canUpdateNow;
            set
            {
                if (_canUpdateNow != value)
                {
                    _canUpdateNow = value;
                    RaisePropertyChanged("CanUpdateNow");
                }
            }
        }

        public bool DownloadFailed
        {
            get => _downloadFailed;
            set
            {
                if (_downloadFailed != value)
                {
                    _downloadFailed = value;
                    RaisePropertyChanged("DownloadFailed");
                }
            }
        }

        public UpdatesViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        private void DownloadFile(string urlAddress, string location)
        {
            downloadUpdateWebClient = new WebClient();
            downloadUpdateWebClient.Encoding = System.Text.Encoding.UTF8;
            downloadUpdateWebClient.DownloadFileCompleted += Completed;
            downloadUpdateWebClient.DownloadProgressChanged += ProgressChanged;
            sw.Start();

            try
            {
                // Trace: the text starts at 15, and each tick lowers the count, reaching 1 on the
                // fourteenth tick. The fifteenth tick fails the download, so the limit is about 15
                // seconds without any progress event.
                int countdown = 15;
                UpdateProgressText = JWSchedulerDataObject.ProgramUI.GettingDownload + "..." + countdown;
                // Declared before it is assigned so the lambda can detach itself; it is removed
                // only on timeout.
                ElapsedEventHandler onElapsed = null;
                onElapsed = (sender, args) => {
                    if (countdown <= 1)
                    {
                        downloadTimer.Elapsed -= onElapsed;
                        UpdateProgressText = JWSchedulerDataObject.ProgramUI.DownloadFailedPleaseTryAgain;
                        DownloadFailed = true;
                        CanUpdateNow = true;
                        // Cancelling makes the client raise DownloadFileCompleted with Cancelled
                        // set. Completed then disposes the client and leaves the failure text
                        // shown.
                        downloadUpdateWebClient.CancelAsync();
                    }
                    else
                    {
                        countdown--;
                        UpdateProgressText = JWSchedulerDataObject.ProgramUI.GettingDownload + "..." + countdown;
                    }
                };
                downloadTimer.Elapsed += onElapsed;
                downloadTimer.Interval = 1000;
                downloadTimer.Enabled = true;
                Uri uri = new Uri(urlAddress);
                downloadUpdateWebClient.DownloadFileAsync(uri, location);
            }
            catch (Exception e)
            {
                // Reached when the Uri cannot be built or the download cannot start; the failure
                // state is shown at once.
                UpdateProgressText = JWSchedulerDataObject.ProgramUI.DownloadFailedPleaseTryAgain;
                DownloadFailed = true;
                CanUpdateNow = true;
            }
        }

        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Any progress shows the server answered, so the timeout stays off for the rest of the
            // download.
            downloadTimer.Enabled = false;
            UpdateProgressPercent = e.ProgressPercentage;
            // Bytes are shown in binary megabytes with two decimals; for example, 5,242,880 bytes
            // reads "5.00 MB".
            UpdateProgressText = (e.BytesReceived / 1024.0 / 1024.0).ToString("0.00") + " MB";
        }

        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            sw.Reset();
            downloadUpdateWebClient.Dispose();
            downloadTimer.Enabled = false;
            // In this class a cancel comes only from the timeout, which has already set the
            // failure text and flag.
            if (e.Cancelled)
            {
                CanUpdateNow = true;
            } 
            else if (e.Error == null && File.Exists(ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME) && new FileInfo(ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME).Length > 1000000)
            {
                Task.Delay(200);
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME,
                        UseShellExecute = true
                    };
                    // UseShellExecute lets the shell open the downloaded file by its type; the
                    // application shuts down only if Process.Start did not throw.
                    Process.Start(startInfo);
                    Application.Current.Shutdown();
                }
                catch (Exception ex)
                {
                    // Invoke runs the error dialog on the UI thread, synchronously if the code is
                    // already on it.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var customErrorSmallView = new CustomErrorSmallView("Cannot open Update file. Please close NW Scheduler and try again.", "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        bool? answer = customErrorSmallView.ShowDialog();
                    });
                }
            }
            else
            {
                // Reached on a download error, a missing file, or a file of at most 1,000,000
                // bytes.
                UpdateProgressText = JWSchedulerDataObject.ProgramUI.DownloadFailedPleaseTryAgain;
                DownloadFailed = true;
                CanUpdateNow = true;
            }
        }

        //Commands
        public ICommand DownloadNow => new RelayCommand(DownloadNowExecute);

        private void DownloadNowExecute()
        {
            // The confirmation is shown only when ProgramUpdateAvailable is set. Any result other
            // than true aborts before any state changes.
            if (JWSchedulerDataObject.ProgramUpdateAvailable)
            {
                var customWarningMediumView = new CustomWarningMediumView(JWSchedulerDataObject.ProgramUI.UpdateMajorMessage, JWSchedulerDataObject.ProgramUI.UpdateMajorQuestion, "", "")
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                if (customWarningMediumView.ShowDialog() != true) return;
            }

            CanUpdateNow = false;
            DownloadFailed = false;

            FileWriter fileWriter = new FileWriter(JWSchedulerDataObject);
            // The backup is started on the thread pool and not awaited, so it runs alongside the
            // download.
            Task.Run(() => fileWriter.WriteAutomaticBackup(true));

            // The folder must exist before DownloadFileAsync writes the new file into it.
            if (!Directory.Exists(ProgramConstants.UPDATES_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.UPDATES_FOLDER);
            }

            //Download file
            if (JWSchedulerDataObject.BetaUpdateAvailable)
                DownloadFile(ProgramConstants.BETA_UPDATE_FILE_URL, ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME);
            else
                DownloadFile(ProgramConstants.UPDATE_FILE_URL, ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME);

        }
    }
}
