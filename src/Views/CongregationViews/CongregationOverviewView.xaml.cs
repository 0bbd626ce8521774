/*
 * The constructor loads the control's XAML content through InitializeComponent; no further logic
 * lives in this class.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationOverviewView.xaml
    /// </summary>
    public partial class CongregationOverviewView : UserControl
    {
        public CongregationOverviewView()
        {
            InitializeComponent();
        }
    }
}
