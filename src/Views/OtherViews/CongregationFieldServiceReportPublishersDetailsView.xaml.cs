using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CongregationFieldServiceReportPublishersDetailsView.xaml
    /// Lists the persons of one line of the congregation report (ListName) with their hours and Bible studies and the totals.
    /// </summary>
    public partial class CongregationFieldServiceReportPublishersDetailsView : Window
    {
        public CongregationFieldServiceReportPublishersDetailsView()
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
