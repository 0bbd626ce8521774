using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for DutiesScheduleView.xaml: a duty name box sets its duty's name through SetDutyName (the duty type is the box's Tag).
    /// </summary>
    public partial class DutiesScheduleView : UserControl
    {
        public DutiesScheduleView()
        {
            InitializeComponent();
        }

        private void DutyName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DataContext is DutiesScheduleViewModel dutiesScheduleViewModel && sender is TextBox textBox)
            {
                dutiesScheduleViewModel.JWSchedulerDataObject.SetDutyName((DutyTypes)textBox.Tag, textBox.Text);
            }
        }
    }
}
