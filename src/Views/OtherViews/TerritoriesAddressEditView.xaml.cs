/*
 * Draggable dialog whose single button closes it with DialogResult true; the code-behind itself
 * changes no data.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesAddressEditView.xaml
    /// Edits SelectedTerritoryAddress and its apartments in place.
    /// </summary>
    public partial class TerritoriesAddressEditView : Window
    {
        public TerritoriesAddressEditView()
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
            // The only path in this code to a true result; closing the window any other way makes
            // ShowDialog return false.
            DialogResult = true;
        }
    }
}
