/*
 * Dialog window that can be dragged by a left mouse press anywhere on it; its one button closes it
 * with a true result.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppCongregationPINReminderView.xaml
    /// </summary>
    public partial class AppCongregationPINReminderView : Window
    {
        public AppCongregationPINReminderView()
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
            // This closes a window opened by ShowDialog, which then returns true.
            DialogResult = true;
        }
    }
}
