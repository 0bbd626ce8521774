using System.Windows.Controls;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for TasksAutomaticView.xaml
    /// </summary>
    public partial class TasksAutomaticView : UserControl
    {
        /// <summary>
        /// Only loads the XAML markup; there is no logic in this code-behind.
        /// </summary>
        public TasksAutomaticView()
        {
            InitializeComponent();
        }
    }
}
