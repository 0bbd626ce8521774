/*
 * Only builds the control's content from its XAML; the markup declares everything it displays and
 * how it behaves.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoryAssignmentsView.xaml
    /// </summary>
    public partial class TerritoryAssignmentsView : UserControl
    {
        public TerritoryAssignmentsView()
        {
            InitializeComponent();
        }
    }
}
