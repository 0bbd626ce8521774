/*
 * Backs the territories screen's label, map preview and display refresh work. Map clicks create or
 * delete territory labels through a dialog and the data object, then redraw labels through the
 * AddLabelsToMap callback. UpdateDisplay is the shared refresh point: it renotifies dozens of
 * bound properties, starts a background data-size calculation, updates map functions and reloads
 * the preview image. The assignment helpers pick the open assignment for the selected territory
 * and switch the form between check-in and check-out modes, and the sort helpers keep a sort key
 * and direction that the filtered list reads.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Cache;
using System.Runtime;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using ThinkGeo.Core;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    partial class TerritoriesViewModel : ObservableObject
    {
        private void CopyLocateAddressDataExecute()
        {
            try
            {
                // Both locate-address values go to the clipboard as one block, separated by a
                // blank line. The confirmation dialog only appears if the copy succeeds, because
                // any exception skips straight to the catch.
                Clipboard.SetText($"Request: {_locateAddressResult}" + Environment.NewLine + Environment.NewLine + $"Result: {_locateAddressRequest}");
                CustomMessageInformationSmallView customMessageInformationSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.CopiedClipboard)
                {
                    Owner = App.Current.MainWindow,
                    DataContext = this,
                };
                customMessageInformationSmallView.ShowDialog();
            }
            catch { }
        }

        public void CreateTerritoryLabel(double x, double y)
        {
            // The label gets a fresh ID and belongs to the selected territory, so
            // SelectedTerritory must not be null here. The x and y map coordinates, in meters, are
            // stored before the dialog opens so that the dialog, bound to this view model, can
            // show and edit the label.
            SelectedTerritoryLabel = new TerritoryLabel
            {
                ID = JWSchedulerDataObject.TerritoryLabelsNextID(),
                TerritoryID = SelectedTerritory.ID,
                LatitudeMeters = x,
                LongitudeMeters = y,
            };
            //Set Lat Long
            PointShape loc = HelperMethods.ReprojectPointShapeMetersToDecimalDegrees(new PointShape(SelectedTerritoryLabel.LatitudeMeters, SelectedTerritoryLabel.LongitudeMeters));
            // After reprojection the point's Y is stored as degrees latitude and X as degrees
            // longitude, matching how x and y went into the PointShape.
            SelectedTerritoryLabel.LatitudeDegrees = loc.Y;
            SelectedTerritoryLabel.LongitudeDegrees = loc.X;
            //Continue To Create Map Label
            TerritoryLabelView territoryLabelView = new TerritoryLabelView()
            {
                Owner = App.Current.MainWindow,
                DataContext = this,
            };

            // A null dialog result counts as false through GetValueOrDefault. The label is saved
            // only when the user confirms and has entered non-blank text. Otherwise
            // SelectedTerritoryLabel is cleared, so nothing is left half-created.
            if (territoryLabelView.ShowDialog().GetValueOrDefault() && !string.IsNullOrWhiteSpace(SelectedTerritoryLabel.Text))
            {
                JWSchedulerDataObject.AddUpdateTerritoryLabel(SelectedTerritoryLabel, false);
                AddLabelsToMap?.Invoke();
                UpdateDisplay();
            }
            else
            {
                SelectedTerritoryLabel = null;
            }
        }
        public void DeleteTerritoryLabel(string ID)
        {
            // The ID arrives as a string, so each stored ID is compared through ToString. An
            // unknown ID matches nothing and the method does nothing.
            var territoryLabel = JWSchedulerDataObject.TerritoryLabelsList.FirstOrDefault(x => x.ID.ToString() == ID);
            if (territoryLabel != null)
            {
                JWSchedulerDataObject.DeleteTerritoryLabel(territoryLabel.ID);
                AddLabelsToMap?.Invoke();
                UpdateDisplay();
            }
        }
        private void LoadImage()
        {
            //Clear Out
            MapLoadError = "";
            // A new empty BitmapImage replaces the old one before any checks. If the file is
            // missing, is a PDF or fails to load, the preview therefore ends up blank instead of
            // showing the previous territory's map.
            SelectedTerritoryMap = new BitmapImage();

            //Set Territory Image
            if (SelectedTerritory != null && !string.IsNullOrEmpty(SelectedTerritory.MapFileName) && File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName) && Path.GetExtension(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName).ToUpper() != ".PDF")
            {
                try
                {
                    //Load image from map file
                    if (new FileInfo(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName).Length < 100)
                    {
                        // Files under 100 bytes are treated as unusable and are never handed to
                        // the decoder.
                        MapLoadError = "Unable to load Map Preview.";
                    }
                    else
                    {
                        SelectedTerritoryMap.BeginInit();
                        // OnLoad reads the whole file during EndInit, so the file is not held open
                        // afterwards. Together with IgnoreImageCache and BypassCache, this makes
                        // the preview reread the file from disk when it is replaced under the same
                        // name.
                        SelectedTerritoryMap.CacheOption = BitmapCacheOption.OnLoad;
                        SelectedTerritoryMap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                        SelectedTerritoryMap.UriCachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
                        // The image is decoded at a width of 1000 pixels, and WPF scales the
                        // height in proportion, which keeps large scans from being decoded at full
                        // size.
                        SelectedTerritoryMap.DecodePixelWidth = 1000;
                        SelectedTerritoryMap.UriSource = new Uri(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName);
                        SelectedTerritoryMap.EndInit();
                    }
                }
                catch
                {
                    SelectedTerritoryMap = new BitmapImage();
                    MapLoadError = "Unable to load Map Preview.";
                }
            }
            // The binding is notified on every path, including when only the blank image was set.
            RaisePropertyChanged("SelectedTerritoryMap");
        }
        public void RefreshTerritories()
        {
            UpdateDisplay();
            SetTerritoriesListFiltered();
        }
        public void RefreshTerritoryAddresses()
        {
            UpdateDisplay();
            AddAddressesToMap?.Invoke();
        }
        private void SetSelectedAssignedTerritoryAssignment()
        {
            if (SelectedTerritory != null)
            {
                // The assignment shown is the one with a DateAssigned and no DateCompleted; if
                // several qualify, the earliest assigned wins. When no territory is selected the
                // previous value is kept, but the display is still updated.
                SelectedAssignedTerritoryAssignment = JWSchedulerDataObject.TerritoryAssignmentsList
                        .Where(x => x.TerritoryID == SelectedTerritory.ID && x.DateAssigned != null && x.DateCompleted == null).OrderBy(x => x.DateAssigned).FirstOrDefault();
            }
            UpdateTerritoryAssignmentDisplay();
        }
        private void UpdateTerritoryAssignmentDisplay()
        {
            if (SelectedAssignedTerritoryAssignment != null)
            {
                // An open assignment puts the form in check-in mode: the check-in date defaults to
                // now and the publisher is locked. The campaign is looked up only among active
                // campaigns, so an inactive one leaves it null.
                CheckInDate = DateTime.Now;
                CheckOutDate = null;
                PublisherLocked = true;
                SelectedAppDisplayType = SelectedAssignedTerritoryAssignment.AppDisplayType;
                SelectedTerritoryCampaign = JWSchedulerDataObject.TerritoryCampaignsListActive.FirstOrDefault(x => x.ID == SelectedAssignedTerritoryAssignment.CampaignID);
            }
            else
            {
                // With no open assignment the form is in check-out mode, and every assignee
                // selection is cleared so nothing carries over from a previous territory.
                CheckOutDate = DateTime.Now;
                CheckInDate = null;
                PublisherLocked = false;
                SelectedPublisher = null;
                SelectedFieldServiceGroup = null;
                SelectedPublicSpeakerCongregation = null;
                SelectedTerritoryCampaign = null;
            }
        }
        public void UpdateDisplay()
        {
            RaisePropertyChanged("SelectedTerritoryNumber");
            RaisePropertyChanged("WarnNoTerritoryNumber");
            RaisePropertyChanged("SelectedTerritoryDisplayName");
            RaisePropertyChanged("IsLetterWritingMap");
            RaisePropertyChanged("IsPhoneWitnessingMap");
            RaisePropertyChanged("TerritoryAddressesFiltered");
            RaisePropertyChanged("SelectedTerritoryTerritoryCategory");
            RaisePropertyChanged("SelectedTerritoryTypeIndex");
            RaisePropertyChanged("SelectedTerritoryAreaIndex");
            RaisePropertyChanged("CanCheckOut");
            RaisePropertyChanged("CanCheckIn");
            RaisePropertyChanged("IsTerritorySelected");
            RaisePropertyChanged("TerritoryAssignmentsHistory");
            RaisePropertyChanged("SelectedMapUploaded");
            RaisePropertyChanged("SelectedTerritoryHasMap");
            RaisePropertyChanged("IsSelectedTerritoryMapPDF");
            RaisePropertyChanged("SelectedTerritoryMapMissing");
            RaisePropertyChanged("SelectedTerritoryMapMissingCanDownload");
            RaisePropertyChanged("SelectedTerritoryAddressesCount");
            RaisePropertyChanged("SelectedTerritoryCompletedPercentage");
            RaisePropertyChanged("ShowPublisherUnlock");
            RaisePropertyChanged("ShowPublisherLock");
            RaisePropertyChanged("IsOverdue");
            RaisePropertyChanged("SelectedTerritoryAssignToPersonGroupCongregation");
            RaisePropertyChanged("IsAssignToPublisherSelected");
            RaisePropertyChanged("IsAssignToFieldServiceGroupSelected");
            RaisePropertyChanged("IsAssignToNeighborCongregationSelected");
            RaisePropertyChanged("IsAssignToPublisherOrFieldServiceGroupSelected");
            RaisePropertyChanged("ShowRemoveSelfAssign");
            RaisePropertyChanged("ShowAllowSelfAssign");
            RaisePropertyChanged("SelectedTerritoryNotSelfAssigned");
            // The size calculation is not awaited, so UpdateDisplay returns before
            // SelectedTerritoryDataSize is set. The size appears once the background work
            // finishes.
            SetSelectedTerritoryDataSizeAsync();
            UpdateMapFunctions();
            LoadImage();
        }
        private async Task SetSelectedTerritoryDataSizeAsync()
        {
            if (SelectedTerritory != null)
            {
                // GetTerritoryObjectSize runs on the thread pool, and the assignment resumes on
                // the captured context after the await.
                SelectedTerritoryDataSize = await Task.Run(() => AppObjectCreator.GetTerritoryObjectSize(JWSchedulerDataObject, SelectedTerritory));
            }
            else
            {
                SelectedTerritoryDataSize = 0;
            }
        }
        public void SortTerritoriesListFiltered(TerritoriesListSortBy territoriesListSortBy)
        {
            SetTerritoriesListSortBy(territoriesListSortBy);
            SetTerritoriesListFiltered();
        }
        private void SetTerritoriesListSortBy(TerritoriesListSortBy territoriesListSortBy)
        {
            // Choosing the current key again flips the direction, while a new key starts
            // ascending. For example, sorting by the same key twice gives ascending and then
            // descending, and switching to another key resets it to ascending.
            if (_territoriesListSortedBy == territoriesListSortBy)
            {
                _territoriesListSortDescending = !_territoriesListSortDescending;
            }
            else
            {
                _territoriesListSortDescending = false;
                _territoriesListSortedBy = territoriesListSortBy;
            }
        }
    }
}
