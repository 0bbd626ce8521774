using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesSelectPersonGroupFamilyView.xaml
    /// Picks the publisher, field service group or neighbour congregation the selected territory is assigned to; the caller assigns when ShowDialog() returns true.
    /// </summary>
    public partial class TerritoriesSelectPersonGroupFamilyView : Window
    {
        public TerritoriesSelectPersonGroupFamilyView()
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
