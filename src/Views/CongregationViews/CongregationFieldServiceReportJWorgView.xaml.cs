/*
 * The constructor only loads the control's XAML-defined content through InitializeComponent; no
 * further code runs in this class.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationFieldServiceReportJWorgView.xaml
    /// </summary>
    public partial class CongregationFieldServiceReportJWorgView : UserControl
    {
        public CongregationFieldServiceReportJWorgView()
        {
            InitializeComponent();
        }
    }
}
