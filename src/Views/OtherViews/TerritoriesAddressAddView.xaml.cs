using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesAddressAddView.xaml
    /// Fills in the new SelectedTerritoryAddress and the apartments to add with it; the caller saves them when ShowDialog() returns true.
    /// </summary>
    public partial class TerritoriesAddressAddView : Window
    {
        public TerritoriesAddressAddView()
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
