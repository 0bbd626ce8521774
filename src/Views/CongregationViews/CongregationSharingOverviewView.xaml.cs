/*
 * Only builds the control's markup-declared content in the constructor; no other logic sits in
 * this code-behind.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingOverviewView.xaml
    /// </summary>
    public partial class CongregationSharingOverviewView : UserControl
    {
        public CongregationSharingOverviewView()
        {
            InitializeComponent();
        }
    }
}
