/*
 * Code-behind that builds the control's markup-declared content on construction and adds no logic
 * of its own.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for GroupsAndFamiliesOtherGroupsView.xaml
    /// </summary>
    public partial class GroupsAndFamiliesOtherGroupsView : UserControl
    {
        public GroupsAndFamiliesOtherGroupsView()
        {
            InitializeComponent();
        }
    }
}
