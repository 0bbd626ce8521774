using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for LocalNeedsView.xaml
    /// </summary>
    public partial class LocalNeedsView : UserControl
    {
        public LocalNeedsView()
        {
            InitializeComponent();
        }
    }
}
