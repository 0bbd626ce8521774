using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for GardenCareView.xaml
    /// </summary>
    public partial class GardenCareView : UserControl
    {
        public GardenCareView()
        {
            InitializeComponent();
        }
    }
}
