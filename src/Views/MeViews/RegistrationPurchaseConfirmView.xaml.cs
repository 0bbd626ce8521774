using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for RegistrationPurchaseConfirmView.xaml
    /// Shows the licence to be bought (type, description, licensed to, total) and takes the tip, the payment method and the
    /// currency; the purchase button is open only once a currency is chosen and the policies are agreed to, and the caller
    /// opens the payment link only when ShowDialog() returns true.
    /// </summary>
    public partial class RegistrationPurchaseConfirmView : Window
    {
        public RegistrationPurchaseConfirmView()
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
