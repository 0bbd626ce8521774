using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for GardenCareView.xaml: a garden care type's name box sets its name through SetDutyName (the duty type is the box's Tag).
    /// </summary>
    public partial class GardenCareView : UserControl
    {
        public GardenCareView()
        {
            InitializeComponent();
        }

        private void DutyName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DataContext is GardenCareViewModel gardenCareViewModel && sender is TextBox textBox)
            {
                gardenCareViewModel.JWSchedulerDataObject.SetDutyName((DutyTypes)textBox.Tag, textBox.Text);
            }
        }
    }
}
