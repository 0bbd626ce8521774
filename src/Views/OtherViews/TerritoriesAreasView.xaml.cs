using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesAreasView.xaml
    /// Lists, adds, edits and deletes the territory areas (SelectedEditTerritoryArea).
    /// </summary>
    public partial class TerritoriesAreasView : Window
    {
        public TerritoriesAreasView()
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
