/*
 * Dialog window, draggable by a left-button press, that reports OK as true and Cancel as false to
 * its ShowDialog caller.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for QuickStepOptionsView.xaml
    /// </summary>
    public partial class QuickStepOptionsView : Window
    {
        public QuickStepOptionsView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left button held down, which being called from this override
            // guarantees.
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and becomes its return
            // value.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
