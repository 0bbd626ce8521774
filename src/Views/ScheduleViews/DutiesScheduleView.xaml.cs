using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for DutiesScheduleView.xaml
    /// </summary>
    public partial class DutiesScheduleView : UserControl
    {
        public DutiesScheduleView()
        {
            InitializeComponent();
        }
    }
}
