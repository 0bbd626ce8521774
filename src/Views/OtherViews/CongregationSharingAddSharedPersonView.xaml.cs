using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingAddSharedPersonView.xaml
    /// Picks the person to share the congregation's data with (SelectedFilterPerson) and the role; the caller adds the person when ShowDialog() returns true.
    /// </summary>
    public partial class CongregationSharingAddSharedPersonView : Window
    {
        public CongregationSharingAddSharedPersonView()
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
