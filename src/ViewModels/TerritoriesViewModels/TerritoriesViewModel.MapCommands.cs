/*
 * Supplies the territory page's commands for maps and assignments: locking the publisher, deleting
 * an assignment, adding, capturing, removing, uploading, downloading and opening a territory's
 * map, and rebuilding the dashboard. Each command property pairs an Execute method with a
 * Can…Execute guard. The guards read shared state: SelectedTerritory, the program status, the
 * user's territory access and the two sharing connectors. The paths that add a map write a file
 * into MAPS_FOLDER_NEW and stamp MapID and MapFileName on the selected territory. They then call
 * ProcessUploadMap when congregation sharing is on and either connector is connected, and
 * otherwise call UpdateDisplay.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using MicroMvvm;
using LiveCharts.Defaults;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Models;
using JW_Scheduler.Views.OtherViews;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    internal partial class TerritoriesViewModel : ObservableObject
    {
        /// <summary>
        /// Enabled only while a territory and its assigned date are set and PublisherLocked is
        /// true. A null PublisherLocked, if the property allows it, enables neither this nor
        /// CanLockPublisherExecute.
        /// </summary>
        private bool CanUnlockPublisherExecute()
        {
            return SelectedTerritory != null && SelectedTerritoryDateAssigned != null && PublisherLocked == true;
        }

        private void UnlockPublisherExecute()
        {
            PublisherLocked = false;
        }

        /// <summary>
        /// Every read of the getter builds a new RelayCommand, so the command holds no state of its
        /// own; everything it checks lives on this view model.
        /// </summary>
        public ICommand LockPublisher
        {
            get
            {
                return new RelayCommand(LockPublisherExecute, CanLockPublisherExecute);
            }
        }

        private bool CanLockPublisherExecute()
        {
            return SelectedTerritory != null && SelectedTerritoryDateAssigned != null && PublisherLocked == false;
        }

        private void LockPublisherExecute()
        {
            PublisherLocked = true;
        }

        public ICommand DeleteTerritoryAssignment
        {
            get
            {
                return new RelayCommand(DeleteTerritoryAssignmentExecute, CanDeleteTerritoryAssignmentExecute);
            }
        }

        /// <summary>
        /// Deleting needs a selected assignment, a program that is not loading, and Edit access to
        /// territories.
        /// </summary>
        private bool CanDeleteTerritoryAssignmentExecute()
        {
            return SelectedTerritory != null && SelectedTerritoryAssignment != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Only a true dialog result deletes; false or null from closing the dialog leaves the data
        /// unchanged.
        /// </summary>
        private void DeleteTerritoryAssignmentExecute()
        {
            CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure) { Owner = Application.Current.MainWindow, DataContext = this };
            if (customWarningSmallView.ShowDialog() == true)
            {
                JWSchedulerDataObject.DeleteTerritoryAssignment(SelectedTerritoryAssignment.ID);

                // The selection is cleared right after the delete so it no longer points at the
                // removed assignment's record.
                SelectedTerritoryAssignment = null;

                // Raised by name so bindings re-read the history list after the delete.
                RaisePropertyChanged("TerritoryAssignmentsHistory");

                // Runs after the history notification and before RefreshTerritories, so the
                // assigned-assignment selection is recomputed from the updated data.
                SetSelectedAssignedTerritoryAssignment();

                RefreshTerritories();
            }
        }

        public ICommand CaptureFromMap
        {
            get
            {
                return new RelayCommand(CaptureFromMapExecute, CanCaptureFromMapExecute);
            }
        }

        /// <summary>
        /// Capture is offered only when the territory has no map file but does have a polygon
        /// string to capture from.
        /// </summary>
        private bool CanCaptureFromMapExecute()
        {
            return SelectedTerritory != null && string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && !string.IsNullOrWhiteSpace(SelectedTerritory.MapPolygon);
        }

        /// <summary>
        /// As an async void handler, any exception after an await is not returned to the command;
        /// it surfaces on the UI dispatcher.
        /// </summary>
        private async void CaptureFromMapExecute()
        {
            TerritoryMapCaptureView territoryMapMastersView = new TerritoryMapCaptureView() { Owner = Application.Current.MainWindow, DataContext = this };

            if (territoryMapMastersView.ShowDialog() == true)
            {
                // Shows the loading state before the one-second delay and the upload or display
                // refresh that follow.
                StartMapLoading(3);

                await Task.Delay(1000);

                // Uploads only when sharing is on and at least one of the two connectors reports
                // Connected; in every other case the display is refreshed locally.
                if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                {
                    if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                    {
                        await ProcessUploadMap(SelectedTerritory);
                    }
                    else
                    {
                        UpdateDisplay();
                    }
                }
                else
                {
                    UpdateDisplay();
                }
            }
        }

        public ICommand AddMapFromFile
        {
            get
            {
                return new RelayCommand(AddMapFromFileExecute, CanAddMapFromFileExecute);
            }
        }

        private bool CanAddMapFromFileExecute()
        {
            // Adding from a file needs a territory without a map, a program that is not loading,
            // and Edit access.
            return SelectedTerritory != null && string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        private async void AddMapFromFileExecute()
        {

            // When congregation sharing is off, the method shows an information dialog and returns
            // before any file dialog opens, so no map is written.
            if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled == false)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    var customMessageInformationSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.CongregationSharingNotEnabled) { Owner = Application.Current.MainWindow, DataContext = this };
                    customMessageInformationSmallView.ShowDialog();
                });
                return;
            }

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

            //Set a filter for the selectable file types
            openFileDialog.Filter = "Map Types (.jpg, .png, .pdf)|*.jpg;*.png;*.pdf";

            // Cancelling the file dialog returns without changes.
            if (openFileDialog.ShowDialog() == true)
            {
                StartMapLoading(3);

                FileInfo SelectedFile = new FileInfo(openFileDialog.FileName);

                // Over MAX_MAP_IMAGE_SIZE, PDFs are refused with size-reduction advice, while JPG
                // and PNG files go through the compression dialog and are re-encoded. At or under
                // the limit, the file is copied as is.
                if (SelectedFile.Length > ProgramConstants.MAX_MAP_IMAGE_SIZE)
                {
                    if (SelectedFile.Extension.ToUpper() == ".PDF")
                    {
                        var customWarningInformationMediumView = new CustomWarningInformationMediumView(JWSchedulerDataObject.ProgramUI.MapFileTooBig + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.ReducePDFSizeMessage1 + Environment.NewLine
                                + JWSchedulerDataObject.ProgramUI.ReducePDFSizeMessage2 + Environment.NewLine + JWSchedulerDataObject.ProgramUI.ReducePDFSizeMessage3 + Environment.NewLine + JWSchedulerDataObject.ProgramUI.ReducePDFSizeMessage4, "", "") { Owner = Application.Current.MainWindow, DataContext = this };
                        customWarningInformationMediumView.ShowDialog();
                    }
                    else
                    {
                        // Set before UpdateMapCompression runs and before the compress dialog
                        // opens with this view model as its DataContext.
                        MapOriginalSize = SelectedFile.Length;

                        _mapFilename = openFileDialog.FileName;

                        UpdateMapCompression();

                        TerritoriesMapFileCompressView territoriesMapFileCompressView = new TerritoriesMapFileCompressView() { Owner = Application.Current.MainWindow, DataContext = this };

                        // Declining the compression dialog leaves the territory without a map.
                        if (territoriesMapFileCompressView.ShowDialog() == true)
                        {
                            // Create the Maps folder if it is not already created
                            if (!Directory.Exists(ProgramConstants.MAPS_FOLDER_NEW))
                                Directory.CreateDirectory(ProgramConstants.MAPS_FOLDER_NEW);

                            // Random.Next excludes its upper bound, so MapID falls in 100..998.
                            // For territory ID 42 and MapID 517 the name becomes "42-517.JPG".
                            SelectedTerritory.MapID = JWSchedulerDataObject.Random.Next(100, 999);
                            SelectedTerritory.MapFileName = SelectedTerritory.ID.ToString() + "-" + SelectedTerritory.MapID.ToString() + ".JPG";

                            // ImageResizer re-encodes the source as JPEG at MapCompressionQuality,
                            // so a large PNG is also stored with a .JPG name.
                            ImageResizer.ImageBuilder.Current.Build(openFileDialog.FileName, ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName, new ImageResizer.ResizeSettings() { Quality = MapCompressionQuality, Format = "jpg" });

                            await Task.Delay(1000);

                            if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                            {
                                if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                                {
                                    await ProcessUploadMap(SelectedTerritory);
                                }
                                else
                                {
                                    UpdateDisplay();
                                }
                            }
                            else
                            {
                                UpdateDisplay();
                            }
                        }
                    }
                }
                else
                {
                    // Create the Maps folder if it is not already created
                    if (!Directory.Exists(ProgramConstants.MAPS_FOLDER_NEW))
                        Directory.CreateDirectory(ProgramConstants.MAPS_FOLDER_NEW);

                    SelectedTerritory.MapID = JWSchedulerDataObject.Random.Next(100, 999);
                    // Keeps the source extension in upper case. For example, "plan.png" for
                    // territory 42 with MapID 517 becomes "42-517.PNG".
                    SelectedTerritory.MapFileName = SelectedTerritory.ID.ToString() + "-" + SelectedTerritory.MapID.ToString() + SelectedFile.Extension.ToUpper();

                    // The overwrite flag replaces any existing file of the same name in the maps
                    // folder.
                    File.Copy(openFileDialog.FileName, ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName, true);

                    await Task.Delay(1000);

                    if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                    {
                        if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                        {
                            await ProcessUploadMap(SelectedTerritory);
                        }
                        else
                        {
                            UpdateDisplay();
                        }
                    }
                    else
                    {
                        UpdateDisplay();
                    }
                }
            }
        }

        public ICommand RemoveMap
        {
            get
            {
                return new RelayCommand(RemoveMapExecute, CanRemoveMapExecute);
            }
        }

        private bool CanRemoveMapExecute()
        {
            // Removing needs a territory that has a map file name, a program that is not loading,
            // and Edit access.
            return SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// After confirmation, the local file is deleted when present. With sharing on, the name is
        /// queued through AddMapsToDelete. Then MapID, MapFileName and MapDownloadURL are cleared
        /// and the display is refreshed. When the file is missing, only the queueing and clearing
        /// run.
        /// </summary>
        private void RemoveMapExecute()
        {
            CustomAreYouSure customAreYouSureView = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };

            if (customAreYouSureView.ShowDialog() == true)
            {

                if (File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName))
                {
                    try
                    {
                        // The delete runs before the territory fields are cleared. If it throws,
                        // the territory keeps its map reference and one of the catch blocks shows
                        // an error.
                        File.Delete(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName);

                        // Mark this file (and its reference to its Territory) to be deleted
                        if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled == true)
                            JWSchedulerDataObject.AddMapsToDelete(SelectedTerritory.MapFileName);

                        SelectedTerritory.MapID = 0;
                        SelectedTerritory.MapFileName = "";
                        SelectedTerritory.MapDownloadURL = "";

                        UpdateDisplay();
                    }
                    catch (IOException)
                    {
                        // An IOException here is reported as the file being open elsewhere, asking
                        // the user to close it.
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            var customErrorSmallView = new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose, "") { Owner = Application.Current.MainWindow, DataContext = this };
                            customErrorSmallView.ShowDialog();
                        });
                    }
                    catch (Exception ex)
                    {
                        StackTrace stackTrace = new StackTrace(ex, true);
                        // The last frame of the exception's trace is the outermost method in it.
                        // GetFileLineNumber gives 0 when no debug symbols are available.
                        int line = stackTrace.GetFrame(stackTrace.FrameCount - 1).GetFileLineNumber();

                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            CustomErrorCrashView customErrorCrashView = new CustomErrorCrashView("RemoveMap() - Line: " + line + Environment.NewLine + ex.ToString()) { Owner = Application.Current.MainWindow, DataContext = this };
                            customErrorCrashView.ShowDialog();
                        });
                    }
                }
                else
                {
                    // Mark this file (and its reference to its Territory) to be deleted
                    if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled == true)
                        JWSchedulerDataObject.AddMapsToDelete(SelectedTerritory.MapFileName);

                    SelectedTerritory.MapID = 0;
                    SelectedTerritory.MapFileName = "";
                    SelectedTerritory.MapDownloadURL = "";

                    UpdateDisplay();
                }
            }
        }

        public ICommand UploadMap
        {
            get
            {
                return new RelayCommand(UploadMapExecuteAsync, CanUploadMapExecute);
            }
        }

        private bool CanUploadMapExecute()
        {
            // Uploading needs Edit access, a program that is not loading, sharing on and at least
            // one connected connector.
            return SelectedTerritory != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.Congregation.CongregationSharingEnabled == true && (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected);
        }

        private async void UploadMapExecuteAsync()
        {
            await ProcessUploadMap(SelectedTerritory);
        }

        public ICommand DownloadMap
        {
            get
            {
                return new RelayCommand(DownloadMapExecuteAsync, CanDownloadMapExecute);
            }
        }

        private bool CanDownloadMapExecute()
        {
            // Downloading checks only the selection, sharing and a connected connector, with no
            // access level or loading check.
            return SelectedTerritory != null && JWSchedulerDataObject.Congregation.CongregationSharingEnabled == true && (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected);
        }

        private async void DownloadMapExecuteAsync()
        {
            await ProcessDownloadMap(SelectedTerritory);
        }

        public ICommand OpenMapImage
        {
            get
            {
                return new RelayCommand(OpenMapImageExecute, CanOpenMapImageExecute);
            }
        }

        private bool CanOpenMapImageExecute()
        {
            return SelectedTerritory != null;
        }

        private void OpenMapImageExecute()
        {
            // With an empty MapFileName the path is just the folder. File.Exists returns false for
            // a directory, so nothing opens.
            if (File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName))
            {
                // Open using Windows Default Viewer
                Process CreatePublisherTagProcess = new Process();

                CreatePublisherTagProcess.StartInfo.FileName = ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName;
                // Shell execute hands the path to Windows, which opens it with the program
                // associated with its extension. The empty Verb selects the default action.
                CreatePublisherTagProcess.StartInfo.UseShellExecute = true;
                CreatePublisherTagProcess.StartInfo.Verb = "";

                try
                {
                    CreatePublisherTagProcess.Start();
                }
                catch (Exception)
                {
                    // Any failure to start shows the same fixed English message.
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        var customErrorMediumView = new CustomErrorMediumView("Sorry, Windows 10 Default Image Viewer not found.", "Please set your Windows 10 Default Image Viewer") { Owner = Application.Current.MainWindow, DataContext = this };
                        customErrorMediumView.ShowDialog();
                    });
                }
            }
        }

        public ICommand CreateTerritoryDashboard
        {
            get
            {
                return new RelayCommand(CreateTerritoryDashboardExecute);
            }
        }

        private void CreateTerritoryDashboardExecute()
        {
            // The dashboard rebuild runs on a thread-pool thread and is not awaited, so the
            // command returns at once and any exception from it is not observed here.
            Task.Run(() =>
            {
                ProcessCreateTerritoryDashboard();
            });
        }

        public ICommand ClearSearch
        {
            get
            {
                return new RelayCommand(ClearSearchExecute);
            }
        }

        private void ClearSearchExecute()
        {
            // Runs the same background dashboard rebuild as CreateTerritoryDashboard.
            Task.Run(() =>
            {
                ProcessCreateTerritoryDashboard();
            });
        }

        /// <summary>
        /// Returns true only when the flag matching the status is true. For example, NotHome with
        /// ConvertTypeNotHome true gives true, while NotHome with only ConvertTypeAtHome true gives
        /// false. A null flag counts as unset, and any status not listed gives false.
        /// </summary>
        private bool ShouldConvertAddress(TerritoryAddressStatusTypes territoryAddressStatusType)
        {
            if (ConvertTypeAtHome == true && territoryAddressStatusType == TerritoryAddressStatusTypes.Home)
                return true;

            if (ConvertTypeNotHome == true && territoryAddressStatusType == TerritoryAddressStatusTypes.NotHome)
                return true;

            if (ConvertTypeDoNotCall == true && territoryAddressStatusType == TerritoryAddressStatusTypes.DoNotCall)
                return true;

            if (ConvertTypeCustom1 == true && territoryAddressStatusType == TerritoryAddressStatusTypes.Custom1)
                return true;

            if (ConvertTypeCustom2 == true && territoryAddressStatusType == TerritoryAddressStatusTypes.Custom2)
                return true;

            if (ConvertTypeCustom3 == true && territoryAddressStatusType == TerritoryAddressStatusTypes.Custom3)
                return true;

            return false;
        }
    }
}
