/*
 * User control built from its XAML markup: the constructor calls InitializeComponent and adds
 * nothing further in code.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationFieldServiceReportCongregationView.xaml
    /// </summary>
    public partial class CongregationFieldServiceReportCongregationView : UserControl
    {
        public CongregationFieldServiceReportCongregationView()
        {
            InitializeComponent();
        }
    }
}
