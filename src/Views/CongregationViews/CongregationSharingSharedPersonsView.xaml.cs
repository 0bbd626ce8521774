/*
 * Creating the control runs InitializeComponent, which builds its content from markup; nothing
 * else happens in this code-behind.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingSharedPersonsView.xaml
    /// </summary>
    public partial class CongregationSharingSharedPersonsView : UserControl
    {
        public CongregationSharingSharedPersonsView()
        {
            InitializeComponent();
        }
    }
}
