/*
 * Dialog window that can be dragged with the left mouse button and tells its ShowDialog caller
 * true for OK and false for Cancel.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for BetaVersionTestingSendView.xaml
    /// </summary>
    public partial class BetaVersionTestingSendView : Window
    {
        public BetaVersionTestingSendView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult closes the dialog and becomes ShowDialog's result; on a
            // window opened with Show this assignment throws instead.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
