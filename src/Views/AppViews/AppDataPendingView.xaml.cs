/*
 * Confirmation dialog that can be dragged by a left mouse press anywhere on it; OK closes it with
 * true and Cancel with false.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppDataPendingView.xaml
    /// </summary>
    public partial class AppDataPendingView : Window
    {
        public AppDataPendingView()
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
            // Setting DialogResult closes a window opened by ShowDialog, which returns this value.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
