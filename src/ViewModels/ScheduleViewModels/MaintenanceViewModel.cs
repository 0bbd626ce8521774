/*
 * Shows the maintenance tasks of one category, chosen by index from the shared data object. The
 * category and its task list are computed on every read from SelectedMaintenanceTaskCategoryIndex.
 */
using JW_Scheduler.Models;
using MicroMvvm;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// The Kingdom Hall maintenance schedule: the tasks of the selected maintenance task category.
    /// </summary>
    internal class MaintenanceViewModel : ObservableObject
    {
        public MaintenanceViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        private int _selectedMaintenanceTaskCategoryIndex;

        public int SelectedMaintenanceTaskCategoryIndex
        {
            get { return _selectedMaintenanceTaskCategoryIndex; }
            set
            {
                if (_selectedMaintenanceTaskCategoryIndex != value)
                {
                    _selectedMaintenanceTaskCategoryIndex = value;
                    RaisePropertyChanged("SelectedMaintenanceTaskCategoryIndex");
                    // Both computed properties derive from the index, so bindings to them must be
                    // told as well.
                    RaisePropertyChanged("SelectedMaintenanceTaskCategory");
                    RaisePropertyChanged("MaintenanceTasks");
                }
            }
        }

        /// <summary>
        /// ElementAtOrDefault yields null for an index out of range, such as -1, instead of
        /// throwing.
        /// </summary>
        public MaintenanceTaskCategory SelectedMaintenanceTaskCategory =>
            JWSchedulerDataObject.MaintenanceTaskCategoriesList.ElementAtOrDefault(SelectedMaintenanceTaskCategoryIndex);

        /// <summary>
        /// Returns a new list on each read: the tasks whose CategoryID equals the category's ID,
        /// sorted by name, or an empty list when no category is selected.
        /// </summary>
        public List<MaintenanceTask> MaintenanceTasks =>
            SelectedMaintenanceTaskCategory == null
                ? new List<MaintenanceTask>()
                : JWSchedulerDataObject.MaintenanceTasksList.Where(x => x.CategoryID == SelectedMaintenanceTaskCategory.ID).OrderBy(x => x.Name).ToList();
    }
}
