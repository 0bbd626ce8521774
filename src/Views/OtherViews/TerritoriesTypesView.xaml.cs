using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesTypesView.xaml
    /// Lists, adds, edits and deletes the territory categories (SelectedEditTerritoryCategory).
    /// </summary>
    public partial class TerritoriesTypesView : Window
    {
        public TerritoriesTypesView()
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
    }
}
