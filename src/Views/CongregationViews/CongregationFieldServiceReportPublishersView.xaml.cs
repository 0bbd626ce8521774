/*
 * The constructor builds this user control from its XAML through InitializeComponent, and the
 * class adds no other members here.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationFieldServiceReportPublishersView.xaml
    /// </summary>
    public partial class CongregationFieldServiceReportPublishersView : UserControl
    {
        public CongregationFieldServiceReportPublishersView()
        {
            InitializeComponent();
        }
    }
}
