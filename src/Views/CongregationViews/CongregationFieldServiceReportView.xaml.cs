/*
 * User control with no code-behind logic: its constructor just loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationFieldServiceReportView.xaml
    /// </summary>
    public partial class CongregationFieldServiceReportView : UserControl
    {
        public CongregationFieldServiceReportView()
        {
            InitializeComponent();
        }
    }
}
