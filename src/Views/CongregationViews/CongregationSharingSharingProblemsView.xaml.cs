/*
 * The constructor builds the content declared in markup and does nothing more; this control has no
 * handlers here.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingSharingProblemsView.xaml
    /// </summary>
    public partial class CongregationSharingSharingProblemsView : UserControl
    {
        public CongregationSharingSharingProblemsView()
        {
            InitializeComponent();
        }
    }
}
