using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for RegistrationLimitedFinancialMeansView.xaml
    /// Limited financial means pricing: the user confirms the country and that the congregation qualifies;
    /// the enable button is open only once both are confirmed (CanEnableLimitedFinancialMeans), and the caller keeps
    /// limited financial means enabled only when ShowDialog() returns true.
    /// </summary>
    public partial class RegistrationLimitedFinancialMeansView : Window
    {
        public RegistrationLimitedFinancialMeansView()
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
