/*
 * Two-button dialog that can be dragged by a left mouse press anywhere on it: OK closes it with a
 * true result and Cancel with false.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationDeleteView.xaml
    /// </summary>
    public partial class CongregationDeleteView : Window
    {
        public CongregationDeleteView()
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
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult also closes the window, so the caller's ShowDialog returns
            // false.
            DialogResult = false;
        }
    }
}
