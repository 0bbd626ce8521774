using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CongregationFieldServiceReportConfirmSubmitView.xaml
    /// Shows the publishers whose status the submitted report changes; the caller submits only when ShowDialog() returns true.
    /// </summary>
    public partial class CongregationFieldServiceReportConfirmSubmitView : Window
    {
        public CongregationFieldServiceReportConfirmSubmitView()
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
