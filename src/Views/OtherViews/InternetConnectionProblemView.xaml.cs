using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for InternetConnectionProblemView.xaml
    /// Shown when the licence server could not be reached: the error (RefreshErrorMessage), a reconnect and the internet connection test.
    /// </summary>
    public partial class InternetConnectionProblemView : Window
    {
        public InternetConnectionProblemView()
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
