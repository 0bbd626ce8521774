using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for RegistrationFeaturesView.xaml
    /// Shows the features of the registration types (Individual, Congregation Bronze, Silver and Gold).
    /// </summary>
    public partial class RegistrationFeaturesView : Window
    {
        public RegistrationFeaturesView()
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
