using System.Windows.Controls;
using JW_Scheduler.Models;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for MaintenanceView.xaml: the maintenance task details quick step's button is handed the task chosen in the
    /// list and the date picked beside it (its (ID, date) parameter can't be written in XAML).
    /// </summary>
    public partial class MaintenanceView : UserControl
    {
        public MaintenanceView()
        {
            InitializeComponent();
        }

        private void MaintenanceTaskOrDate_Changed(object sender, SelectionChangedEventArgs e)
        {
            SendMaintenanceTaskDetailsButton.CommandParameter = MaintenanceTasksDataGrid.SelectedItem is MaintenanceTask maintenanceTask && MaintenanceTaskDatePicker.SelectedDate.HasValue
                ? (maintenanceTask.ID, MaintenanceTaskDatePicker.SelectedDate.Value) : null;
        }
    }
}
