/*
 * Bare code-behind: InitializeComponent in the constructor builds the markup-defined content, and
 * no other code runs.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingView.xaml
    /// </summary>
    public partial class CongregationSharingView : UserControl
    {
        public CongregationSharingView()
        {
            InitializeComponent();
        }
    }
}
