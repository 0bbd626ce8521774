/*
 * Runs the startup steps that follow the main window's first load, but only when the earlier load
 * succeeded. It queues clean-up of three folders, sets the current user and the initial view, and
 * may connect sharing, the app and public speaker sharing. It then awaits data maintenance, may
 * show beta, backup and update steps, and ends with either one warning dialog or a feedback or
 * tips prompt. Each guarded step logs its failure and sets anyErrors instead of stopping the later
 * steps. Timestamps are appended to _startupLog throughout, and the log is written in one piece at
 * the end.
 */
using FontAwesome6;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.ViewModels.TerritoriesViewModels;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using ThinkGeo.Core;

namespace JW_Scheduler.ViewModels
{
    internal partial class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Declared async void because it is an event handler; each await resumes on the UI thread,
        /// so _startupLog, the settings and the dialogs are only touched from that thread.
        /// </summary>
        private async void MainWindow_LoadedAsync(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the body run only once, since WPF can raise Loaded again
            // when the window re-enters a visual tree.
            Application.Current.MainWindow.Loaded -= MainWindow_LoadedAsync;

            // When the earlier load did not succeed, none of the steps, timers or mouse hook below
            // are set up, and no startup log is written.
            if (LoadedSuccesfully)
            {
                // Set by every catch below; later steps still run after a failure, and the flag
                // only chooses which closing dialog appears.
                var anyErrors = false;

                //Clear Updates, Attachments, Temp Folders on Startup -----
                _ = Task.Run(() =>
                {
                    // The three clean-ups are discarded tasks, not awaited, so they run on pool
                    // threads alongside the remaining steps, and an exception in them never
                    // reaches anyErrors.
                    JWSchedulerDataObject.FileWriter.ClearUpdatesFolder(false);
                });

                _ = Task.Run(() =>
                {
                    JWSchedulerDataObject.FileWriter.ClearAttachmentsFolder(false);
                });

                _ = Task.Run(() =>
                {
                    JWSchedulerDataObject.FileWriter.ClearTempFolder(true);
                });

                // Appended as soon as the tasks are queued, so this time does not include the
                // clean-up work itself.
                _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Cleared Updates, Attachments, Temp Folders" + Environment.NewLine;

                try
                {
                    MeViewModel.SetMe();
                    _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": MeViewModel 'Me' Set" + Environment.NewLine;
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog("=> MainViewModel MainWindow_LoadedAsync - MeViewModel.SetMe() - Error: " + ex.ToString());
                    anyErrors = true;
                }

                try
                {
                    SelectInitialViewModel();
                    _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Initial ViewModel Selected" + Environment.NewLine;
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog("=> MainViewModel MainWindow_LoadedAsync - SelectInitialViewModel() - Error: " + ex.ToString());
                    anyErrors = true;
                }

                try
                {
                    // The comparison is on a nullable bool: if the data object or Congregation is
                    // null, the result is null rather than false, and the whole sharing block is
                    // skipped.
                    if (JWSchedulerDataObject?.Congregation?.ExportedForCO == false)
                    {
                        if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual)
                        {
                            //Turn Sharing Off (individual users only) -----
                            JWSchedulerDataObject.Settings.AuthenticationKey = "";
                            JWSchedulerDataObject.Settings.TransferKey = "";
                            JWSchedulerDataObject.Settings.VerificationToken = "";
                            // Because sharing is switched off here, the connect check just below
                            // is false for Individual status, so those users never reach
                            // ProcessConnect.
                            JWSchedulerDataObject.Congregation.CongregationSharingEnabled = false;
                            JWSchedulerDataObject.SharingConnector.UpdateSharingStatus();
                            JWSchedulerDataObject.SharingConnector1.UpdateSharingStatus();
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Individual License - Sharing DISABLED" + Environment.NewLine;
                        }

                        //Start Sharing Service -----
                        if (JWSchedulerDataObject?.Congregation?.CongregationSharingEnabled == true && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID) && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.Email))
                        {
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Congregation Sharing - CONNECTING" + Environment.NewLine;
                            // Connecting runs on a pool thread and is awaited, so the flag below
                            // is set only after ProcessConnect returns. An exception jumps to the
                            // one shared catch and also skips the app and public-talk steps.
                            await Task.Run(() => CongregationSharingViewModel.ProcessConnect(JWSchedulerDataObject?.Congregation?.ID, false));
                            JWSchedulerDataObject.InitialSharingConnectCompleted = true;
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Congregation Sharing - CONNECTED" + Environment.NewLine;
                        }

                        //Connect to PELDENOR Publisher app -----
                        if (JWSchedulerDataObject?.CongregationApp.AppEnabled == true)
                        {
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": PELDENOR Publisher app - CONNECTING" + Environment.NewLine;
                            // Tried whenever the app is enabled, whether or not congregation
                            // sharing connected above; it uses the congregation PIN from settings.
                            await Task.Run(() => AppViewModel.ProcessConnect(JWSchedulerDataObject?.Settings.CongregationPIN));
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": PELDENOR Publisher app - CONNECTED" + Environment.NewLine;
                        }

                        //Incoming Public Talk Schedule -----
                        if (JWSchedulerDataObject?.CongregationSchedule.PublicSpeakerSharingEnabled == true && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit)
                        {
                            // Needs both speaker sharing turned on and Edit access to public
                            // talks; the incoming schedule is set on the UI thread before any
                            // connection starts.
                            PublicTalksLocalViewModel.SetPublicTalkIncomingSchedule(false);

                            //Public Speaker Sharing -----
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": PublicSpeakerSharing - CONNECTING" + Environment.NewLine;
                            // With at least one circuit in MyCircuitsList the full initial sync
                            // runs; with none, only a read-only connection is made.
                            if (PublicSpeakerSharingViewModel.MyCircuitsList.Count > 0)
                            {
                                await Task.Run(() => PublicSpeakerSharingViewModel.InitialSyncMyCircuits());
                            }
                            else
                            {
                                await Task.Run(() => PublicSpeakerSharingViewModel.ConnectReadOnly());
                            }
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": PublicSpeakerSharing - CONNECTED" + Environment.NewLine;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog("=> MainViewModel MainWindow_LoadedAsync - Start Sharing and Connect to App - Error: " + ex.ToString());
                    anyErrors = true;
                }

                //Database Maintenance - needs to happen after anything else accesses databases for this startup -----
                _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Data Maintenance - RUNNING" + Environment.NewLine;
                // Awaited, so the backup, update and dialog steps below start only after
                // maintenance finishes. It runs whatever anyErrors holds, and no try surrounds it
                // here.
                await Task.Run(() =>
                {
                    DataMaintenance.PerformDataMaintenance(JWSchedulerDataObject);
                });
                _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Data Maintenance - COMPLETED" + Environment.NewLine;

                // Stays false unless the reminder is actually shown; the feedback and tips
                // conditions below test it, so neither prompt follows a reminder.
                var backupReminderShown = false;
                // Skipped when no view is selected, when the Welcome or Getting Started view is
                // selected, or when ExportedForCO is anything but false, null included.
                if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && JWSchedulerDataObject?.Congregation?.ExportedForCO == false)
                {
                    // LastBetaReportSent is not set in this method, so on a beta build this dialog
                    // repeats on every load until the running PROGRAM_VERSION is recorded there
                    // elsewhere.
                    if (ProgramConstants.IS_BETA && JWSchedulerDataObject.Settings.LastBetaReportSent != ProgramConstants.PROGRAM_VERSION)
                    {
                        //Show Beta - Version Testing message when Beta release is on -----
                        new BetaVersionTestingOnLoadView()
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        }.ShowDialog();
                    }

                    if (JWSchedulerDataObject.PasswordValid)
                    {
                        //Check for Backup Reminder to Show on Load -----
                        try
                        {
                            backupReminderShown = SettingsViewModel.CheckBackupReminder();
                            if (backupReminderShown == true)
                            {
                                var result = new BackupReminderView()
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                }.ShowDialog();

                                // ShowDialog returns a nullable bool; only an explicit true starts
                                // the backup, which runs on the UI thread before the update check.
                                if (result == true)
                                {
                                    BackupRestoreViewModel.BackupAllDataExecute();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogWriter.WriteErrorLog("=> MainViewModel MainWindow_LoadedAsync - CheckBackupReminder - Error: " + ex.ToString());
                            anyErrors = true;
                        }

                        //Check for program Updates -----
                        try
                        {
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Program Updates - CHECKING" + Environment.NewLine;
                            // A null UpdateConnector skips the check, but the CHECKING and
                            // COMPLETED entries are still logged.
                            if (UpdateConnector != null)
                            {
                                await Task.Run(() =>
                                {
                                    UpdateConnector.CheckForUpdatesExecute();
                                });
                            }
                            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Program Updates - COMPLETED" + Environment.NewLine;
                        }
                        catch (Exception ex)
                        {
                            LogWriter.WriteErrorLog("=> MainViewModel MainWindow_LoadedAsync - UpdateConnector.CheckForUpdates() - Error: " + ex.ToString());
                            anyErrors = true;
                        }
                    }
                    else
                    {
                        //Log invalid password at loading (Program should be unavailable at this point)
                        LogWriter.WriteErrorLog("MainWindow_LoadedAsync() PASSWORD INVALID");
                    }
                }

                // Either the single warning dialog or at most one of the feedback and tips prompts
                // is shown, never both.
                if (anyErrors) //Show anyErrors Dialog
                {
                    // The handler is already on the UI thread here, so Invoke runs the action at
                    // once and blocks until the dialog closes.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new CustomErrorSmallView("Warning: There were non-critical errors while loading PELDENOR Scheduler." + Environment.NewLine + Environment.NewLine
                            + "If you often see this message, please check your Error Logs and Contact Us for assistance." + Environment.NewLine + Environment.NewLine
                            + "Error Logs are located in: " + ProgramConstants.ERROR_LOGS_FOLDER, ""
                        )
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        }.ShowDialog();
                    }));
                }
                else //Show Tips or Feedback messages
                {
                    // Example: with ExpiryDate 100 days ahead, Days is 100, which lies inside the
                    // exclusive 30 to 210 window, so feedback can show. TimeSpan.Days truncates,
                    // so 30.9 days gives 30 and fails the > 30 test.
                    if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Fresh && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial && (JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days < 210 && (JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days > 30 //<210 days for a year license, > 30 days left before expired (not using an old Registration Key)
                        && !JWSchedulerDataObject.Settings.FeedbackProvided && !(SelectedViewModel == null || SelectedViewModel == WelcomeViewModel || SelectedViewModel == GettingStartedViewModel || SelectedViewModel == UpdatesViewModel) && !JWSchedulerDataObject.ProgramUpdateAvailable && !JWSchedulerDataObject.BetaUpdateAvailable && !ProgramConstants.IS_BETA && !backupReminderShown)
                    {
                        //Show Feedback message only if Backup Reminder has not already been shown, Feedback has not been provided, program update is not available
                        JWSchedulerDataObject.FeedbackSelectedCountryCode = JWSchedulerDataObject.Congregation.CountryCode;
                        // Set before the dialog opens, so this condition is false on later checks
                        // however the dialog is closed.
                        JWSchedulerDataObject.Settings.FeedbackProvided = true;
                        new FeedbackView()
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        }.ShowDialog();
                    }
                    else if (JWSchedulerDataObject.Settings.ShowTipsOnStartup && JWSchedulerDataObject.Tips.Count > 0 && !(SelectedViewModel == null || SelectedViewModel == WelcomeViewModel || SelectedViewModel == GettingStartedViewModel || SelectedViewModel == UpdatesViewModel) && !JWSchedulerDataObject.ProgramUpdateAvailable && !JWSchedulerDataObject.BetaUpdateAvailable && !ProgramConstants.IS_BETA && !backupReminderShown)
                    {
                        //Show Tips message only if Backup Reminder has not already been shown, Show Tips on Load is on, Program Update is not available
                        JWSchedulerDataObject.SelectedTip = JWSchedulerDataObject.Tips.ElementAtOrDefault(JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.Tips.Count));
                        // The tip shown was picked just above; Tips.Count > 0 is checked first, so
                        // Random.Next(Count) gives an index from 0 to Count-1, for example 0 to 4
                        // for five tips.
                        new TipsView()
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        }.ShowDialog();
                    }
                }

                //Setup and start the program timer -----
                _inactivityTimer = new DispatcherTimer { Interval = new System.TimeSpan(0, 1, 0) };
                // Ticks once a minute and is started right away.
                _inactivityTimer.Tick += InactivityTimerTick;
                _inactivityTimer.Start();
                _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Created Program Inactivity Timer" + Environment.NewLine;

                // Only created and wired here; it is not started in this method.
                _closeTimer = new DispatcherTimer { Interval = new System.TimeSpan(0, 0, 1) }; //Tick every second
                _closeTimer.Tick += CloseTimerTick;

                // Hooked after both timers exist, so MainWindow_PreviewMouseDown never runs before
                // they are created.
                Application.Current.MainWindow.PreviewMouseDown += MainWindow_PreviewMouseDown;

                _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Stopping Startup Logging" + Environment.NewLine + Environment.NewLine;

                _startupLog += "=== PELDENOR Scheduler Loading complete ===" + Environment.NewLine;
                _startupLog += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The stopwatch stops before the log is written, so the final timestamp and the
                // elapsed times all come from the same run.
                MainWindow.StartupStopwatch.Stop();

                LogWriter.WriteStartupLog(_startupLog);
            }
            else
            {
                LogWriter.WriteErrorLog("MainWindow_LoadedAsync() NOT LOADED SUCCESFULLY");
            }
        }
    }
}
