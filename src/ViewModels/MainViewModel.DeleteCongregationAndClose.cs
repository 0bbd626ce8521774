/*
 * Tears down the main view model in two ways: deleting the current congregation after a
 * confirmation dialog, and shutting the program down when the main window closes. Deletion stops
 * and disconnects sharing through whichever connector the settings select, can remove the
 * congregation from the sharing server and disable the app, then clears local data and credentials
 * and returns to the getting-started view. Closing may be cancelled from the pending-app-data
 * dialog. Otherwise it shows a closing window, syncs pending shared data when connected, saves,
 * sends diagnostics, writes an automatic backup and shuts down.
 */
using FontAwesome6;
using Google.Api.Gax.Grpc;
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.AppViews;
using JW_Scheduler.Views.CongregationViews;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Microsoft.Identity.Client;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using QRCoder;
using RandomNameGeneratorLibrary;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ThinkGeo.UI.Wpf;

namespace JW_Scheduler.ViewModels
{
    partial class MainViewModel : ObservableObject
    {
        /// <summary>
        /// The confirmation dialog shares this view model as its DataContext, and
        /// AlsoDeleteFromSharing and AlsoDisableApp are read only after it returns true.
        /// </summary>
        async void DeleteCongregation()
        {
            CongregationDeleteView CongregationDeleteView = new()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (CongregationDeleteView.ShowDialog() == true)
            {
                IsProcessingOpenCongregation = true;

                // Sharing is torn down only when it is enabled and ExportedForCO is exactly false;
                // a null ExportedForCO also skips this block, because null == false evaluates to
                // false.
                if (JWSchedulerDataObject?.Congregation?.CongregationSharingEnabled == true && JWSchedulerDataObject.Congregation?.ExportedForCO == false)
                {
                    // IsNewSharingServer picks SharingConnector1 over SharingConnector. Both
                    // branches run the same sequence: mark Connecting, stop sharing, optionally
                    // remove server data, disconnect, then mark NotConnected.
                    if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                    {
                        JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.Connecting;

                        CongregationSharingViewModel.StopSharing();

                        // Server removal sits between StopSharing and DisconnectCongregation and
                        // uses Congregation.ID, which is still populated because local data is
                        // cleared only later.
                        if (AlsoDeleteFromSharing)
                        {
                            //Delete the congregation from the shared server
                            await JWSchedulerDataObject.SharingConnector1.RemoveCongregationAndSharedData(JWSchedulerDataObject.Congregation.ID);
                        }

                        CongregationSharingViewModel.DisconnectCongregation();

                        JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.NotConnected;
                    }
                    else
                    {
                        JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.Connecting;

                        CongregationSharingViewModel.StopSharing();

                        if (AlsoDeleteFromSharing)
                        {
                            //Delete the congregation from the shared server
                            await JWSchedulerDataObject.SharingConnector.RemoveCongregationAndSharedData(JWSchedulerDataObject.Congregation.ID);
                        }

                        CongregationSharingViewModel.DisconnectCongregation();

                        JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.NotConnected;
                    }
                }

                if (JWSchedulerDataObject?.CongregationApp.AppEnabled == true && JWSchedulerDataObject.Congregation?.ExportedForCO == false)
                {
                    //Must call this before clearing all data or if you delete the congregation it will not work
                    JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.All);

                    //Disable the app
                    if (AlsoDisableApp)
                    {
                        await AppViewModel.DisableApp();
                    }
                }

                // Local data is cleared only after the sharing and app steps, since both still
                // read the congregation's ID and data.
                await JWSchedulerDataObject.ClearCurrentDataAsync(true);

                // Stored identity and credentials are reset so the next congregation opened does
                // not inherit the previous one's access.
                JWSchedulerDataObject.Settings.SharedPersonID = 0;
                JWSchedulerDataObject.Settings.JWSchedulerAccountPassword = "";
                JWSchedulerDataObject.Settings.CongregationPIN = "";
                // The chained assignment sets both TransferKey and AuthenticationKey to the empty
                // string.
                JWSchedulerDataObject.Settings.TransferKey = JWSchedulerDataObject.Settings.AuthenticationKey = "";

                JWSchedulerDataObject.UpdateUserAccess(new UserAccess());
                JWSchedulerDataObject.DataTimestamps.ResetAll();

                // SetMe runs after user access and timestamps are reset, so it works from the
                // cleared state.
                MeViewModel.SetMe();

                // A fixed five-second pause keeps IsProcessingOpenCongregation true before the
                // view switches to getting started.
                await Task.Delay(5000);

                IsProcessingOpenCongregation = false;

                SelectedViewModel = GettingStartedViewModel;
            }
        }
        /// <summary>
        /// When _autoClose is set, the pending-app-data prompt is skipped. The handler returns to
        /// the closing event at its first await, so e.Cancel only takes effect because it is set
        /// before any await.
        /// </summary>
        private async void OnClose(object sender, CancelEventArgs e)
        {
            if (!_autoClose)
            {
                // The prompt appears only when the app is enabled, app data is still queued and
                // ExportedForCO is exactly false.
                if (JWSchedulerDataObject?.CongregationApp.AppEnabled == true && JWSchedulerDataObject.HasAppDataToSend && JWSchedulerDataObject.Congregation?.ExportedForCO == false)
                {
                    AppDataPendingView AppDataPendingView = new()
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    //True if pressed cancel (from the AppDataPending window)
                    if (AppDataPendingView.ShowDialog() == true)
                    {
                        //Cancel closing the program
                        e.Cancel = true;

                        return;
                    }
                }
            }

            ClosingView ClosingView = new()
            {
                DataContext = this
            };

            // ClosingView stays on screen and shows each ClosingViewMessage step until Shutdown
            // ends the program.
            ClosingView.Show();

            //Wait for the ClosingView to show
            await Task.Delay(100);

            if (JWSchedulerDataObject?.Congregation?.CongregationSharingEnabled == true)
            {
                // Shared data is synced only for a valid congregation ID that has pending shared
                // data, and only through a connector whose status is Connected.
                if (HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID) && JWSchedulerDataObject.HasSharedDataToSend)
                {
                    // The new server syncs with SyncAllSharedData and the old connector with
                    // SyncSharedData; each is followed by a short pause.
                    if (JWSchedulerDataObject.Settings.IsNewSharingServer && JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                    {
                        //Sync any data that needs to be synced
                        ClosingViewMessage = JWSchedulerDataObject.ProgramUI.ClosingViewMessageSyncingSharedData;
                        await JWSchedulerDataObject.SharingConnector1.SyncAllSharedData(JWSchedulerDataObject.Congregation.ID);
                        await Task.Delay(500);

                    }
                    else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                    {
                        //Sync any data that needs to be synced
                        ClosingViewMessage = JWSchedulerDataObject.ProgramUI.ClosingViewMessageSyncingSharedData;
                        await JWSchedulerDataObject.SharingConnector.SyncSharedData(JWSchedulerDataObject.Congregation.ID);
                        await Task.Delay(500);

                    }
                }
            }

            //Save data
            ClosingViewMessage = JWSchedulerDataObject.ProgramUI.ClosingViewMessageSavingAllData;
            // Saving runs whether or not any sync happened, and always before diagnostics and the
            // backup.
            await JWSchedulerDataObject.SaveNow();

            await JWSchedulerDataObject.SendDiagnostics();

            //Creating an automatic backup after sending diagnostics
            if (HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                ClosingViewMessage = JWSchedulerDataObject.ProgramUI.ClosingViewMessageCreatingAutomaticBackup;
                // The backup is written on a thread-pool thread, so the UI thread stays free to
                // keep the closing window responsive.
                await Task.Run(() =>
                {
                    JWSchedulerDataObject.FileWriter.WriteAutomaticBackup(false);
                });
            }

            //Just wait so we don't see text flicker
            await Task.Delay(300);

            // Shutdown ends the application explicitly once all awaited steps have finished.
            Application.Current.Shutdown();
        }
    }
}
