using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesExportSelectedAddressTypesView.xaml
    /// Picks the address statuses (ConvertType*) of the selected territory to export to CSV; the caller goes on when ShowDialog() returns true.
    /// </summary>
    public partial class TerritoriesExportSelectedAddressTypesView : Window
    {
        public TerritoriesExportSelectedAddressTypesView()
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
