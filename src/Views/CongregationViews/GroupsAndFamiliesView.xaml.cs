/*
 * The constructor builds the content from markup; no state, handlers or other behaviour are added
 * here.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for GroupsAndFamiliesView.xaml
    /// </summary>
    public partial class GroupsAndFamiliesView : UserControl
    {
        public GroupsAndFamiliesView()
        {
            InitializeComponent();
        }
    }
}
