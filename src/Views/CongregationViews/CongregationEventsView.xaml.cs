/*
 * The constructor only calls InitializeComponent to build the control from its XAML; nothing else
 * runs here.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationEventsView.xaml
    /// </summary>
    public partial class CongregationEventsView : UserControl
    {
        public CongregationEventsView()
        {
            InitializeComponent();
        }
    }
}
