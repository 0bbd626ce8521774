using System.Windows.Controls;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for MeViewAlertsView.xaml
    /// </summary>
    public partial class MeViewAlertsView : UserControl
    {
        public MeViewAlertsView()
        {
            InitializeComponent();
        }
    }
}
