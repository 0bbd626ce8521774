using System.Windows.Controls;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for TasksUserView.xaml
    /// </summary>
    public partial class TasksUserView : UserControl
    {
        /// <summary>
        /// Only loads the XAML markup; there is no logic in this code-behind.
        /// </summary>
        public TasksUserView()
        {
            InitializeComponent();
        }
    }
}
