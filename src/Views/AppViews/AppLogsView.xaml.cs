using System.Windows.Controls;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppLogsView.xaml
    /// </summary>
    public partial class AppLogsView : UserControl
    {
        public AppLogsView()
        {
            InitializeComponent();
        }
    }
}
