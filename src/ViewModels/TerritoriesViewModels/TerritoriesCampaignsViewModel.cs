/*
 * Tracks the selected territory campaign and works out its statistics whenever a different
 * non-null campaign is chosen. It counts that campaign's open and finished territory assignments
 * and turns them into count-and-percentage texts against the whole territory list. It then refills
 * a three-slice chart collection in place. The add command creates a new campaign and selects it
 * at once, and the delete command removes the selected one after a confirmation dialog; both need
 * Edit access to territories outside Fresh status.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using QRCoder;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    public class TerritoriesCampaignsViewModel : ObservableObject
    {
        /// <summary>
        /// Counts from the last statistics run, kept in fields so LoadChartData can reuse them
        /// without counting again.
        /// </summary>
        int _territoriesAssigned;
        int _territoriesCompleted;
        TerritoryCampaign _selectedTerritoryCampaign;
        string _selectedTerritoryCampaignTerritoriesAssignedText;
        string _selectedTerritoryCampaignTerritoriesCompletedText;
        /// <summary>
        /// The chart binds to this instance, which is cleared and refilled in place, so the view
        /// sees collection changes rather than a new property value.
        /// </summary>
        public ObservableCollection<ChartModel> _campaignChartData = new();
        public TerritoriesCampaignsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public TerritoryCampaign SelectedTerritoryCampaign
        {
            get => _selectedTerritoryCampaign;
            set
            {
                // When the value equals the current selection, nothing is raised and the
                // statistics are not recomputed.
                if (_selectedTerritoryCampaign != value)
                {
                    _selectedTerritoryCampaign = value;
                    RaisePropertyChanged(nameof(SelectedTerritoryCampaign));
                    RaisePropertyChanged(nameof(IsTerritoryCampaignSelected));

                    // Setting null still raises both notifications, but the statistics method does
                    // nothing then, so the texts and chart keep the previous campaign's values.
                    SetTerritoryCampaignStatistics();
                }
            }
        }
        /// <summary>
        /// Computed with no backing field, so the SelectedTerritoryCampaign setter raises its
        /// change notification by hand.
        /// </summary>
        public bool IsTerritoryCampaignSelected { get { return SelectedTerritoryCampaign != null; } }
        public string SelectedTerritoryCampaignTerritoriesAssignedText
        {
            get => _selectedTerritoryCampaignTerritoriesAssignedText;
            set
            {
                if (_selectedTerritoryCampaignTerritoriesAssignedText != value)
                {
                    _selectedTerritoryCampaignTerritoriesAssignedText = value;
                    RaisePropertyChanged(nameof(SelectedTerritoryCampaignTerritoriesAssignedText));
                }
            }
        }
        public string SelectedTerritoryCampaignTerritoriesCompletedText
        {
            get => _selectedTerritoryCampaignTerritoriesCompletedText;
            set
            {
                if (_selectedTerritoryCampaignTerritoriesCompletedText != value)
                {
                    _selectedTerritoryCampaignTerritoriesCompletedText = value;
                    RaisePropertyChanged(nameof(SelectedTerritoryCampaignTerritoriesCompletedText));
                }
            }
        }

        public ObservableCollection<ChartModel> CampaignChartData
        {
            get => _campaignChartData;
            set
            {
                if (_campaignChartData != value)
                {
                    _campaignChartData = value;
                    RaisePropertyChanged(nameof(CampaignChartData));
                }
            }
        }
        private void SetTerritoryCampaignStatistics()
        {
            if (SelectedTerritoryCampaign != null)
            {
                // Assigned counts open assignments for this campaign (DateAssigned set,
                // DateCompleted null); completed counts any with DateCompleted set, whether or not
                // DateAssigned is set.
                _territoriesAssigned = JWSchedulerDataObject.TerritoryAssignmentsList.Count(x => x.CampaignID == SelectedTerritoryCampaign.ID && x.DateAssigned != null && x.DateCompleted == null);
                _territoriesCompleted = JWSchedulerDataObject.TerritoryAssignmentsList.Count(x => x.CampaignID == SelectedTerritoryCampaign.ID && x.DateCompleted != null);
                // Example: 20 territories with 5 open and 3 completed gives "5 (25%)" and "3
                // (15%)"; the "0" format rounds, so 1 of 3 shows "33%".
                SelectedTerritoryCampaignTerritoriesAssignedText = _territoriesAssigned + " (" + ((double)_territoriesAssigned / (double)JWSchedulerDataObject.TerritoriesList.Count * 100).ToString("0") + "%)";
                SelectedTerritoryCampaignTerritoriesCompletedText = _territoriesCompleted + " (" + ((double)_territoriesCompleted / (double)JWSchedulerDataObject.TerritoriesList.Count * 100).ToString("0") + "%)";

                //Load chart data
                LoadChartData();
            }
        }

        private void LoadChartData()
        {
            CampaignChartData.Clear();
            CampaignChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.Completed, Value = _territoriesCompleted });
            CampaignChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.Assigned, Value = _territoriesAssigned });
            // Unassigned is the remainder of the territory list: with 20 territories, 5 assigned
            // and 3 completed it is 12. Only this slice sets its own color.
            CampaignChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.Unassigned, Value = JWSchedulerDataObject.TerritoriesList.Count - _territoriesAssigned - _territoriesCompleted, Color = Brushes.Gray });
        }

        #region Commands

        //Campaigns -----
        public ICommand AddTerritoryCampaign { get { return new RelayCommand(AddTerritoryCampaignExecute, CanAddTerritoryCampaignExecute); } }
        /// <summary>
        /// A new RelayCommand is built on every get of the command property. It can run only
        /// outside Fresh status, with UserAccess loaded and Edit access to territories.
        /// </summary>
        bool CanAddTerritoryCampaignExecute() => JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Fresh && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        void AddTerritoryCampaignExecute()
        {
            // Selecting the campaign first runs its statistics from any assignments that already
            // carry the new ID, before the campaign is stored. It starts now and ends 21 days
            // later.
            SelectedTerritoryCampaign = new TerritoryCampaign
            {
                ID = JWSchedulerDataObject.TerritoryCampaignsNextID(),
                Name = "<NAME>",
                StartDate = DateTime.Now,
                EndDate = DateTime.Now.AddDays(21),
                Active = true
            };

            JWSchedulerDataObject.AddUpdateTerritoryCampaign(SelectedTerritoryCampaign, false);
        }

        public ICommand DeleteTerritoryCampaign { get { return new RelayCommand(DeleteTerritoryCampaignExecute, CanDeleteTerritoryCampaignExecute); } }
        /// <summary>
        /// The same rules as adding, plus a campaign must be selected.
        /// </summary>
        bool CanDeleteTerritoryCampaignExecute() => SelectedTerritoryCampaign != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Fresh && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        void DeleteTerritoryCampaignExecute()
        {
            //Show --- Are You Sure Dialog; if OK, delete Record
            var result = new CustomAreYouSure
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();

            // Only an explicit true from the dialog deletes; the selection itself is not cleared
            // here.
            if (result == true)
            {
                JWSchedulerDataObject.DeleteTerritoryCampaign(SelectedTerritoryCampaign.ID);
            }
        }
        #endregion
    }
}
