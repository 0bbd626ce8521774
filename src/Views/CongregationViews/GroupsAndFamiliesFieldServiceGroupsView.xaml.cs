/*
 * Only the constructor is here, and it only calls InitializeComponent to build the content
 * declared in markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for GroupsAndFamiliesFieldServiceGroupsView.xaml
    /// </summary>
    public partial class GroupsAndFamiliesFieldServiceGroupsView : UserControl
    {
        public GroupsAndFamiliesFieldServiceGroupsView()
        {
            InitializeComponent();
        }
    }
}
