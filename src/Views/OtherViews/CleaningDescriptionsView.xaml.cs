using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CleaningDescriptionsView.xaml: a cleaning type's name box sets its name through SetDutyName (the duty type is the box's Tag).
    /// </summary>
    public partial class CleaningDescriptionsView : Window
    {
        public CleaningDescriptionsView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void DutyName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DataContext is CleaningScheduleViewModel cleaningScheduleViewModel && sender is TextBox textBox)
            {
                cleaningScheduleViewModel.JWSchedulerDataObject.SetDutyName((DutyTypes)textBox.Tag, textBox.Text);
            }
        }
    }
}
