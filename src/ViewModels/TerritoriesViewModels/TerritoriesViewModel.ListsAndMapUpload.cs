/*
 * Rebuilds the territory lists and assignee pick lists that the territories view binds to, using
 * the collections held in JWSchedulerDataObject, and runs the map compression, upload and download
 * steps. SetTerritoriesListFiltered chains a category and filter-type predicate, an optional sort
 * and a text search before publishing TerritoriesListFiltered, so it has to be called again
 * whenever any of those selections change. Upload and download follow one pattern: raise
 * MapUploadingDownloading, pick a sharing connector from Settings.IsNewSharingServer, await it,
 * clear the flag, refresh through UpdateDisplay and show a modal error on failure. The
 * ConfirmLocation command allows location confirmation only when congregation details, program
 * status and edit access permit it.
 */
using CsvHelper;
using Flurl.Http;
using ImageResizer;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Newtonsoft.Json;
using Spire.Doc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using Google.Cloud.Firestore;
using ThinkGeo.Core;
using Microsoft.Graph;
using System.Windows.Interop;
using System.Security.Cryptography;
using System.CodeDom;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    internal partial class TerritoriesViewModel : ObservableObject
    {
        #region Functions

        /// <summary>
        /// Builds TerritoriesListFiltered in three stages over one lazy LINQ query: filter by
        /// category and SelectedTerritoryFilterIndex, sort by _territoriesListSortedBy, then keep
        /// matches for TerritoriesSearchText. Nothing is evaluated until the final foreach or
        /// ToObservableCollection, so DateTime.Now and the helper lookups are read at that point,
        /// once per territory or per comparison.
        /// </summary>
        public void SetTerritoriesListFiltered()
        {

            IEnumerable<Territory> tempTerritoriesList;

            // With no category selected, every territory is kept and the filter index is ignored.
            // A category ID of -1, like a SelectedTerritoryDataID of -1, matches everything, so
            // each branch below is the category test joined by AND with one extra condition. An
            // index that matches no branch applies only the category test.
            if (SelectedTerritoryCategory != null)
            {
                // The first four filters compare SelectedTerritoryDataID with the territory's
                // type, area, assigned person or assigned field service group. The person and
                // group values come from JWSchedulerDataObject lookups made for each territory.
                if (SelectedTerritoryFilterIndex == (int)Enums.TerritoryFilterTypes.Type)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && ((int)x.Type == SelectedTerritoryDataID || SelectedTerritoryDataID == -1));

                else if (SelectedTerritoryFilterIndex == (int)Enums.TerritoryFilterTypes.Area)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (x.AreaID == SelectedTerritoryDataID || SelectedTerritoryDataID == -1));

                else if (SelectedTerritoryFilterIndex == (int)Enums.TerritoryFilterTypes.AssignedTo)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (JWSchedulerDataObject.GetTerritoryAssignedPersonID(x.ID) == SelectedTerritoryDataID || SelectedTerritoryDataID == -1));

                else if (SelectedTerritoryFilterIndex == (int)Enums.TerritoryFilterTypes.Group)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (JWSchedulerDataObject.GetTerritoryAssignedFieldServiceGroupID(x.ID) == SelectedTerritoryDataID || SelectedTerritoryDataID == -1));

                else if (SelectedTerritoryFilterIndex == 5)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) != null);

                else if (SelectedTerritoryFilterIndex == 6)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && x.AllowSelfAssign == true);

                else if (SelectedTerritoryFilterIndex == 7)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) != null && DateTime.Now > ((DateTime)JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true)).AddMonths(JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod));
                
                else if (SelectedTerritoryFilterIndex == 8)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateCompleted != null && ((DateTime)y.DateCompleted).Date >= DateTime.Now.AddMonths(-6).Date) == false && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateAssigned != null && ((DateTime)y.DateAssigned).Date >= DateTime.Now.AddMonths(-6).Date) == false);
               
                else if (SelectedTerritoryFilterIndex == 9)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateCompleted != null && ((DateTime)y.DateCompleted).Date >= DateTime.Now.AddMonths(-12).Date) == false && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateAssigned != null && ((DateTime)y.DateAssigned).Date >= DateTime.Now.AddMonths(-12).Date) == false);
                
                else if (SelectedTerritoryFilterIndex == 10)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateCompleted != null && ((DateTime)y.DateCompleted).Date >= DateTime.Now.AddMonths(-6).Date) == false);
                
                else if (SelectedTerritoryFilterIndex == 11)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateCompleted != null && ((DateTime)y.DateCompleted).Date >= DateTime.Now.AddMonths(-12).Date) == false);

                else if (SelectedTerritoryFilterIndex == 12)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && JWSchedulerDataObject.TerritoryCampaignsList.Any(a => a.ID == y.CampaignID && a.Active == true)));

                else if (SelectedTerritoryFilterIndex == 13)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && JWSchedulerDataObject.TerritoryCampaignsList.Any(a => a.ID == y.CampaignID && a.Active == true)) == false);

                else if (SelectedTerritoryFilterIndex == 14)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.CampaignID > 0));

                else if (SelectedTerritoryFilterIndex == 15)
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.CampaignID > 0) == false);

                else
                    tempTerritoriesList = JWSchedulerDataObject.TerritoriesList.Where(x => x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1);
            }
            else
            {
                tempTerritoriesList = JWSchedulerDataObject.TerritoriesList;
            }

            // Sorting first on whether the area name is non-blank keeps blank names together.
            // Ascending puts territories without an area name first, because false sorts before
            // true, then names A to Z. Descending puts named areas first, Z to A, and blanks last.
            if (_territoriesListSortedBy == Enums.TerritoriesListSortBy.Area)
            {
                if (_territoriesListSortDescending)
                    tempTerritoriesList = tempTerritoriesList.OrderByDescending(x => !string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetTerritoryAreaName(x.AreaID))).ThenByDescending(x => JWSchedulerDataObject.GetTerritoryAreaName(x.AreaID));
                else
                    tempTerritoriesList = tempTerritoriesList.OrderBy(x => !string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetTerritoryAreaName(x.AreaID))).ThenBy(x => JWSchedulerDataObject.GetTerritoryAreaName(x.AreaID));
            }
            else if (_territoriesListSortedBy == Enums.TerritoriesListSortBy.AssignedTo)
            {
                // When _territoriesListSortDescending is set, territories with a non-blank
                // assignee name come first, ordered by the converter result. Otherwise they are
                // ordered descending by that result, with no separate blank grouping. A new
                // converter is created and run for every key evaluation, so the cost grows with
                // list size.
                if (_territoriesListSortDescending)
                    tempTerritoriesList = tempTerritoriesList.OrderBy(x => string.IsNullOrWhiteSpace(new TerritoryAssignmentNameConvertor().Convert(new object[] { x.ID, JWSchedulerDataObject }, typeof(int), null, null).ToString())).ThenBy(x => new TerritoryAssignmentNameConvertor().Convert(new object[] { x.ID, JWSchedulerDataObject }, typeof(int), null, null));
                else
                    tempTerritoriesList = tempTerritoriesList.OrderByDescending(x => new TerritoryAssignmentNameConvertor().Convert(new object[] { x.ID, JWSchedulerDataObject }, typeof(int), null, null));
            }
            else if (_territoriesListSortedBy == Enums.TerritoriesListSortBy.Assigned)
            {
                // When _territoriesListSortDescending is set, dates run earliest first; otherwise
                // latest first. A territory with no date has a null key, which the default
                // comparer treats as smallest, so it leads the ascending order and trails the
                // descending one.
                if (_territoriesListSortDescending)
                    tempTerritoriesList = tempTerritoriesList.OrderBy(x => JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true));
                else
                    tempTerritoriesList = tempTerritoriesList.OrderByDescending(x => JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true));
            }
            else if (_territoriesListSortedBy == Enums.TerritoriesListSortBy.Completed)
            {
                // Follows the same ordering rule as the assigned-date sort, keyed on
                // GetTerritoryDateCurrentlyCompleted.
                if (_territoriesListSortDescending)
                    tempTerritoriesList = tempTerritoriesList.OrderBy(x => JWSchedulerDataObject.GetTerritoryDateCurrentlyCompleted(x.ID));
                else
                    tempTerritoriesList = tempTerritoriesList.OrderByDescending(x => JWSchedulerDataObject.GetTerritoryDateCurrentlyCompleted(x.ID));
            }

            // The search is a case-insensitive substring test, made by lowering both sides,
            // against the code and name, the area name and the assigned person's display name. The
            // else-if chain adds each territory at most once and keeps the sort order from above.
            if (!string.IsNullOrWhiteSpace(TerritoriesSearchText))
            {
                List<Territory> newTerritoriesList = new();

                foreach (Territory territory in tempTerritoriesList)
                {
                    if (JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory).ToLower().Contains(TerritoriesSearchText.ToLower())) newTerritoriesList.Add(territory);
                    else if (JWSchedulerDataObject.GetTerritoryAreaName(territory.AreaID).ToLower().Contains(TerritoriesSearchText.ToLower())) newTerritoriesList.Add(territory);
                    else if (JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.GetTerritoryAssignedPersonID(territory.ID), Enums.NameFormats.DisplayName, "", false).ToLower().Contains(TerritoriesSearchText.ToLower())) newTerritoriesList.Add(territory);
                }

                TerritoriesListFiltered = newTerritoriesList.ToObservableCollection();
            }
            else
            {
                TerritoriesListFiltered = tempTerritoriesList.ToObservableCollection();
            }
        }

        /// <summary>
        /// Fills the move-address territory list with the same category rule as the main list: a
        /// null selection or ID -1 keeps every territory. No filter type, sort or search applies
        /// here.
        /// </summary>
        public void SetTerritoriesListMoveAddress()
        {
            List<Territory> tempTerritoriesList = JWSchedulerDataObject.TerritoriesList;

            if (SelectedTerritoryCategoryMoveAddress != null)
            {
                TerritoriesListMoveAddress = tempTerritoriesList.Where(x => x.CategoryID == SelectedTerritoryCategoryMoveAddress.ID || SelectedTerritoryCategoryMoveAddress.ID == -1).ToObservableCollection();
            }
            else
            {
                TerritoriesListMoveAddress = tempTerritoriesList.ToObservableCollection();
            }
        }

        /// <summary>
        /// Picks the address button style from the saved right column width: 500 or more gives
        /// ButtonAddressSquareBig, 400 to 499 gives ButtonAddressSquare, and anything smaller gives
        /// ButtonAddressSquareSmall; for example, 450 takes the middle branch. int.Parse needs the
        /// setting to hold a whole number, and TryFindResource yields null when the key is not
        /// found.
        /// </summary>
        public void SetAddressButtonStyle()
        {
            if (int.Parse(JWSchedulerDataObject.Settings.TerritoriesRightColumnWidth) >= 500) 
                AddressButtonsStyle = (System.Windows.Style)System.Windows.Application.Current.TryFindResource("ButtonAddressSquareBig");                
            else if (int.Parse(JWSchedulerDataObject.Settings.TerritoriesRightColumnWidth) >= 400)
                AddressButtonsStyle = (System.Windows.Style)System.Windows.Application.Current.TryFindResource("ButtonAddressSquare");
            else
                AddressButtonsStyle = (System.Windows.Style)System.Windows.Application.Current.TryFindResource("ButtonAddressSquareSmall");
        }



        /// <summary>
        /// Refreshes the candidate list for the chosen assign-to type and clears the selections of
        /// the other two types, so at most one kind of assignee stays selected. A blank search
        /// keeps every entry. Otherwise publishers match on first, last or display name, and groups
        /// and congregations match on name, all case-insensitively.
        /// </summary>
        private void CreateTerritoryAssignToList()
        {
            if (SelectedTerritoryAssignToType == Enums.TerritoryAssignToTypes.Publisher)
            {
                PublishersList = JWSchedulerDataObject.PersonListAssignTerritory.Where(x => string.IsNullOrWhiteSpace(TerritoryAssignToSearchText) || x.FirstName.ToLower().Contains(TerritoryAssignToSearchText.ToLower()) || x.LastName.ToLower().Contains(TerritoryAssignToSearchText.ToLower()) || x.DisplayName.ToLower().Contains(TerritoryAssignToSearchText.ToLower())).ToList();
                SelectedFieldServiceGroup = null;
                SelectedPublicSpeakerCongregation = null;

            }

            else if (SelectedTerritoryAssignToType == Enums.TerritoryAssignToTypes.FieldServiceGroup)
            {
                SelectedPublisher = null;
                SelectedPublicSpeakerCongregation = null;

                FieldServiceGroupsList = JWSchedulerDataObject.FieldServiceGroupsList.Where(x => string.IsNullOrWhiteSpace(TerritoryAssignToSearchText) || x.Name.ToLower().Contains(TerritoryAssignToSearchText.ToLower())).ToList();
            }
            else if (SelectedTerritoryAssignToType == Enums.TerritoryAssignToTypes.NeighborCongregation)
            {
                SelectedPublisher = null;
                SelectedFieldServiceGroup = null;

                PublicSpeakerCongregationsList = JWSchedulerDataObject.PublicSpeakerCongregationsList.Where(x => string.IsNullOrWhiteSpace(TerritoryAssignToSearchText) || x.Name.ToLower().Contains(TerritoryAssignToSearchText.ToLower())).ToList();
            }
        }

        /// <summary>
        /// Copies the selected display type onto the selected assignment, writing only when an
        /// assignment is selected and the value actually differs.
        /// </summary>
        private void UpdateTerritoryAssignmentAppDisplayType()
        {
            if (SelectedAssignedTerritoryAssignment != null && SelectedAssignedTerritoryAssignment.AppDisplayType != SelectedAppDisplayType)
            {
                SelectedAssignedTerritoryAssignment.AppDisplayType = SelectedAppDisplayType;
            }
        }

        /// <summary>
        /// Copies the selected campaign's ID onto the selected assignment when one is selected and
        /// the ID differs. SelectedTerritoryCampaign is read without a null check, so a campaign
        /// must be selected before this runs.
        /// </summary>
        private void UpdateTerritoryAssignmentTerritoryCampaign()
        {
            if (SelectedAssignedTerritoryAssignment != null && SelectedAssignedTerritoryAssignment.CampaignID != SelectedTerritoryCampaign.ID)
            {
                SelectedAssignedTerritoryAssignment.CampaignID = SelectedTerritoryCampaign.ID;
            }
        }

        /// <summary>
        /// Re-encodes the image at _mapFilename as JPEG at MapCompressionQuality in memory only to
        /// measure it. MapCompressedSize receives the byte length, and the encoded bytes are
        /// discarded when the stream is disposed.
        /// </summary>
        private void UpdateMapCompression()
        {
            var result = new MemoryStream();
            
            ResizeSettings resizeSettings = new()
            {
                Quality = MapCompressionQuality,
                Format = "jpg"
            };

            ImageBuilder.Current.Build(_mapFilename, result, resizeSettings);

            MapCompressedSize = result.Length;

            result.Dispose();
        }

        private async Task ProcessUploadMap(Territory territory)
        {
            // MapUploadingDownloading is raised before the await and cleared after it returns,
            // whether or not the upload succeeded.
            MapUploadingDownloading = true;

            (bool result, string error) process;
            // Settings.IsNewSharingServer chooses between the two sharing connectors; each returns
            // a success flag and an error text.
            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                process = await JWSchedulerDataObject.SharingConnector1.UploadMap(territory);
            else
                process = await JWSchedulerDataObject.SharingConnector.UploadMap(territory);

            MapUploadingDownloading = false;

            // UpdateDisplay runs before any error dialog, so the view shows the finished state
            // first.
            UpdateDisplay();

            if (!process.result)
            {
                // Dispatcher.Invoke builds and shows the error view on the UI thread. ShowDialog
                // blocks until the user closes it, and the main window is its owner.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    JW_Scheduler.Views.OtherViews.CustomErrorMediumView view = new("Map Upload Failed. Please check your internet connecting or try again later.", process.error);
                    view.Owner = System.Windows.Application.Current.MainWindow;
                    view.DataContext = this;
                    view.ShowDialog();
                });                
            }
        }

        /// <summary>
        /// Mirrors ProcessUploadMap step for step, but calls DownloadMap and takes the failure
        /// message from ProgramUI.MapDownloadFailedMessage instead of fixed text.
        /// </summary>
        private async Task ProcessDownloadMap(Territory territory) 
        {
            MapUploadingDownloading = true;

            (bool result, string error) process;
            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                process = await JWSchedulerDataObject.SharingConnector1.DownloadMap(territory);
            else
                process = await JWSchedulerDataObject.SharingConnector.DownloadMap(territory);

            MapUploadingDownloading = false;

            UpdateDisplay();

            if (!process.result)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    JW_Scheduler.Views.OtherViews.CustomErrorMediumView view = new(JWSchedulerDataObject.ProgramUI.MapDownloadFailedMessage, process.error);
                    view.Owner = System.Windows.Application.Current.MainWindow;
                    view.DataContext = this;
                    view.ShowDialog();
                });
            }
        }
        #endregion

        #region Commands
        public ICommand ConfirmLocation
        {
            // A new RelayCommand is created on every read of this property, each wrapping the same
            // execute and can-execute methods.
            get => new RelayCommand(ConfirmLocationExecute, CanConfirmLocationExecute);
        }

        private bool CanConfirmLocationExecute()
        {
            // Enabled only when the congregation has both a country code and a Kingdom Hall
            // address, the program status is not Inactive, and the user has edit access to
            // territories.
            return !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Congregation.CountryCode) &&
                !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Congregation.KingdomHallAddress) &&
                JWSchedulerDataObject.ProgramStatus != Enums.ProgramStatusTypes.Inactive &&
                JWSchedulerDataObject.UserAccess.TerritoriesAccess == Enums.ViewAccessTypes.Edit;
        }

        private void ConfirmLocationExecute()
        {
            // Raises a change for ShowConfirmLocation so bindings re-read it, then invokes
            // ChangeMapOverly and FindKingdomHallAddress in that order. Either call is skipped
            // when nothing has subscribed to it.
            RaisePropertyChanged("ShowConfirmLocation");
            ChangeMapOverly?.Invoke();
            FindKingdomHallAddress?.Invoke();
        }
        #endregion
    }
}
