using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingRemovePersonView.xaml
    /// Asks whether to stop sharing with the selected person, and whether to delete the data on that person's computer (RemotelyDeleteData).
    /// </summary>
    public partial class CongregationSharingRemovePersonView : Window
    {
        public CongregationSharingRemovePersonView()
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
