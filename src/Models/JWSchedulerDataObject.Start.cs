using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject
    {
        /// <summary>
        /// The maintenance tasks that are not deleted (as DutiesList / AssignmentsList).
        /// </summary>
        public List<MaintenanceTask> MaintenanceTasksList => _maintenanceTasks.Where(x => !x.Deleted).ToList();
    }
}
