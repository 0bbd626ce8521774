using System.Windows;
using System.Windows.Controls;
using JW_Scheduler.Models;
using JW_Scheduler.ViewModels;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for MaintenanceView.xaml: the maintenance task details quick step is handed the task chosen in the list
    /// and the date picked beside its button (its (ID, date) parameter can't be written in XAML).
    /// </summary>
    public partial class MaintenanceView : UserControl
    {
        public MaintenanceView()
        {
            InitializeComponent();
        }

        private void SendMaintenanceTaskDetails_Click(object sender, RoutedEventArgs e)
        {
            if (MaintenanceTasksDataGrid.SelectedItem is MaintenanceTask maintenanceTask && MaintenanceTaskDatePicker.SelectedDate.HasValue
                && Window.GetWindow(this)?.DataContext is MainViewModel mainViewModel)
            {
                mainViewModel.QuickStepSendMaintenanceTaskDetails.Execute((maintenanceTask.ID, MaintenanceTaskDatePicker.SelectedDate.Value));
            }
        }
    }
}
