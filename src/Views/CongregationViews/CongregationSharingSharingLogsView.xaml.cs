/*
 * Code-behind with no handlers or state: construction just builds the control's content from its
 * markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingSharingLogsView.xaml
    /// </summary>
    public partial class CongregationSharingSharingLogsView : UserControl
    {
        public CongregationSharingSharingLogsView()
        {
            InitializeComponent();
        }
    }
}
