using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CongregationFieldServiceReportPublishersListView.xaml
    /// Lists the persons of one group of the congregation report (ListName) and their count.
    /// </summary>
    public partial class CongregationFieldServiceReportPublishersListView : Window
    {
        public CongregationFieldServiceReportPublishersListView()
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
