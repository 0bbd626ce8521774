using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TestInternetConnectionView.xaml
    /// Runs the internet connection test (TestInternetConnection) and shows the name look-up and connection result of the four test servers (null: not tested, true: passed, false: failed).
    /// </summary>
    public partial class TestInternetConnectionView : Window
    {
        public TestInternetConnectionView()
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
    }
}
