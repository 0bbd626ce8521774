using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesResetAddressesView.xaml
    /// Picks the address statuses (ConvertType*) to reset in the selected territory; the caller resets them when ShowDialog() returns true.
    /// </summary>
    public partial class TerritoriesResetAddressesView : Window
    {
        public TerritoriesResetAddressesView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
