/*
 * Downloads the program update file and shows its progress. DownloadNow prepares the updates
 * folder and calls DownloadFile, which starts a one-second countdown timer and an asynchronous
 * WebClient download. The first progress event stops the countdown and shows the size received and
 * an estimate of time left, while reaching the end of the countdown cancels the download.
 * Completed then checks the file and either starts it and shuts the application down, or reports a
 * failure and enables the button again.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    class UpdateAvailableViewModel : ObservableObject
    {
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Started when a download begins and reset when it completes; its elapsed time drives the
        /// time-left estimate.
        /// </summary>
        private readonly Stopwatch sw = new Stopwatch();
        /// <summary>
        /// Created anew for each download and disposed in Completed; the timeout handler cancels
        /// through it.
        /// </summary>
        private WebClient downloadUpdateWebClient;

        /// <summary>
        /// Ticks once a second only until the first progress report; it serves as the timeout for
        /// getting the download started.
        /// </summary>
        private readonly Timer downloadTimer = new Timer();

        private string _updateProgressText = "";
        private int _updateProgressPercent;
        /// <summary>
        /// Bound to the download button: it is false while a download runs and set back to true on
        /// any failure or cancel.
        /// </summary>
        private bool _canUpdateNow = true;

        private bool _downloadFailed = false;

        public UpdateAvailableViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public string UpdateProgressText
        {
            get { return _updateProgressText; }
            set
            {
                if (_updateProgressText != value)
                {
                    _updateProgressText = value;
                    this.RaisePropertyChanged("UpdateProgressText");
                }
            }
        }

        public int UpdateProgressPercent
        {
            get { return _updateProgressPercent; }
            set
            {
                if (_updateProgressPercent != value)
                {
                    _updateProgressPercent = value;
                    this.RaisePropertyChanged("UpdateProgressPercent");
                }
            }
        }

        public bool CanUpdateNow
        {
            get { return _canUpdateNow; }
            set
            {
                if(_canUpdateNow != value)
                {
                    _canUpdateNow = value;
                    this.RaisePropertyChanged("CanUpdateNow");
                }
            }
        }

        public bool DownloadFailed
        {
            get { return _downloadFailed; }
            set
            {
                if (_downloadFailed != value)
                {
                    _downloadFailed = value;
                    this.RaisePropertyChanged("DownloadFailed");
                }
            }
        }

        /// <summary>
        /// Starts the download and the 15-second countdown; the work goes on in the WebClient
        /// events and the timer handler. Exceptions thrown while starting are caught and shown as a
        /// failed download.
        /// </summary>
        private void DownloadFile(string urlAddress, string location)
        {
            downloadUpdateWebClient = new WebClient();
            downloadUpdateWebClient.Encoding = System.Text.Encoding.UTF8;
            // Subscribes to events
            downloadUpdateWebClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
            downloadUpdateWebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);

            sw.Start();
            try
            {
                // The countdown starts at 15: each tick shows one less, from 14 down to 1, and the
                // tick that finds 1 gives up, so about 15 seconds without progress counts as a
                // failure.
                int countdown = 15; //Timeout countdown time
                UpdateProgressText = JWSchedulerDataObject.ProgramUI.GettingDownload + "..." + countdown.ToString();
                ElapsedEventHandler countdownHandler = null;
                countdownHandler = (sender, args) =>
                {
                    // On timeout the handler unsubscribes itself, so a later download does not
                    // stack a second countdown on this timer.
                    if(countdown <= 1)
                    {
                        downloadTimer.Elapsed -= countdownHandler;
                        UpdateProgressText = JWSchedulerDataObject.ProgramUI.DownloadFailedPleaseTryAgain;
                        DownloadFailed = true;
                        CanUpdateNow = true;
                        // Cancelling makes Completed run with Cancelled set, and that path only
                        // enables the button again, leaving this failure text in place.
                        downloadUpdateWebClient.CancelAsync();
                    }
                    else
                    {
                        UpdateProgressText = JWSchedulerDataObject.ProgramUI.GettingDownload + "..." + (--countdown).ToString();
                    }
                };
                downloadTimer.Elapsed += countdownHandler;
                downloadTimer.Interval = 1000;
                downloadTimer.Enabled = true;

                Uri URL = new Uri(urlAddress);
                // Returns at once; results arrive through ProgressChanged and Completed.
                downloadUpdateWebClient.DownloadFileAsync (URL, location);
            }
            catch (Exception)
            {
                // A bad URL or a failed start lands here, so the user can try again.
                UpdateProgressText = JWSchedulerDataObject.ProgramUI.DownloadFailedPleaseTryAgain;
                DownloadFailed = true;
                CanUpdateNow = true;
            }
        }

        /// <summary>
        /// The first progress event turns the timeout timer off, so a slow download that has
        /// started is not cancelled.
        /// </summary>
        void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            downloadTimer.Enabled = false;
            int progresspercentage;
            // A zero percentage is treated as 1 so the estimate below never divides by zero.
            if (e.ProgressPercentage <= 0) { progresspercentage = 1; }
            else { progresspercentage = e.ProgressPercentage; }
            // Estimates total time as elapsed seconds divided by the fraction done, then subtracts
            // the elapsed seconds. For example, 25% after 30 seconds gives 120 - 30 = 90 seconds,
            // which is 1 whole minute after integer division.
            int minutesleft = (int)((100.0 / progresspercentage * sw.Elapsed.TotalSeconds) - sw.Elapsed.TotalSeconds) / 60;
            string progresstext;
            if (minutesleft > 0) { progresstext = minutesleft.ToString() + " " + JWSchedulerDataObject.ProgramUI.MinutesLeft; }
            else { progresstext = JWSchedulerDataObject.ProgramUI.LessThan1MinuteLeft; }
            UpdateProgressPercent = e.ProgressPercentage;
            // Bytes are shown as megabytes with two decimals, using 1024 × 1024 bytes per
            // megabyte.
            UpdateProgressText = ((e.BytesReceived) / 1024.0 / 1024.0).ToString("0.00") + " MB, " + progresstext;
        }

        /// <summary>
        /// Runs for success, error and cancel alike, so it stops the stopwatch, the client and the
        /// timer before checking the result.
        /// </summary>
        void Completed(object sender, AsyncCompletedEventArgs e)
        {
            sw.Reset();
            downloadUpdateWebClient.Dispose();
            downloadTimer.Enabled = false;
            if (!e.Cancelled)
            {
                // Accepted only with no error, a file at the target path and a size above
                // 1,000,000 bytes; anything smaller is treated as a failed download.
                if (e.Error == null && File.Exists(ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME) && new FileInfo(ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME).Length > 1000000)
                {
                    Task.Delay(200);
                    try
                    {
                        // The application is shut down right after starting the file, so the
                        // update can replace program files that would otherwise be in use.
                        Process.Start(ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME); //Start the new update, then shut down, because some versions need an installation where dll's are replaced.
                        Application.Current.Shutdown();
                    }
                    catch (Exception)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CustomErrorSmallView cesv = new CustomErrorSmallView("Cannot open Update file. Please close NW Scheduler and try again.", "");
                            cesv.Owner = Application.Current.MainWindow;
                            cesv.DataContext = this;
                            cesv.ShowDialog();
                        });
                    }
                }
                else
                {
                    UpdateProgressText = JWSchedulerDataObject.ProgramUI.DownloadFailedPleaseTryAgain;
                    DownloadFailed = true;
                    CanUpdateNow = true;
                }
            }
            else
            {
                // A cancel comes from the timeout handler, which has already set the failure text
                // and flag.
                CanUpdateNow = true;
            }
        }

        public System.Windows.Input.ICommand DownloadNow { get { return new RelayCommand(DownloadNowExecute); } }
        /// <summary>
        /// Disables the button and clears any earlier failure before starting. It calls
        /// WriteAutomaticBackup, makes sure the updates folder exists, and then downloads from the
        /// beta or the regular URL.
        /// </summary>
        private void DownloadNowExecute()
        {
            CanUpdateNow = false;
            DownloadFailed = false;

            //Download Update
            FileWriter fw = new FileWriter(JWSchedulerDataObject);
            fw.WriteAutomaticBackup(true);
            if (!Directory.Exists(ProgramConstants.UPDATES_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.UPDATES_FOLDER);
            }

            // Both sources are saved to the same path, since Completed checks and starts the file
            // there.
            if (this.JWSchedulerDataObject.BetaUpdateAvailable)
            {
                DownloadFile(ProgramConstants.BETA_UPDATE_FILE_URL, ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME);
            }
            else
            {
                DownloadFile(ProgramConstants.UPDATE_FILE_URL, ProgramConstants.UPDATES_FOLDER + ProgramConstants.NEW_UPDATE_FILENAME);
            }            
        }
    }
}
