using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoryAddressesMoveView.xaml
    /// Picks the territory (SelectedTerritoryMoveAddressTerritory) the selected addresses move to; the caller moves them when ShowDialog() returns true.
    /// </summary>
    public partial class TerritoryAddressesMoveView : Window
    {
        public TerritoryAddressesMoveView()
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
