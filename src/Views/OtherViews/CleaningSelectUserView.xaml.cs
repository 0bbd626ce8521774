/*
 * Dialog window, dragged by a left-button press anywhere the press is not handled by a child,
 * whose one button closes it with DialogResult true.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CleaningSelectUserView.xaml
    /// </summary>
    public partial class CleaningSelectUserView : Window
    {
        public CleaningSelectUserView()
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
            // Closing the window any other way leaves ShowDialog returning false.
            DialogResult = true;
        }
    }
}
