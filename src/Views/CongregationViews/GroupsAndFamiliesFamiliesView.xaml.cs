/*
 * Constructing the control builds its markup-declared content; this code-behind holds no fields,
 * handlers or other logic.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for GroupsAndFamiliesFamiliesView.xaml
    /// </summary>
    public partial class GroupsAndFamiliesFamiliesView : UserControl
    {
        public GroupsAndFamiliesFamiliesView()
        {
            InitializeComponent();
        }
    }
}
