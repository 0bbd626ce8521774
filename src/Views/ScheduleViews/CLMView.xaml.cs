using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for CLMView.xaml
    /// </summary>
    public partial class CLMView : UserControl
    {
        public CLMView()
        {
            InitializeComponent();
        }
    }
}
