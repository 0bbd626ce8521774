using System.Windows.Controls;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppDevicesView.xaml
    /// </summary>
    public partial class AppDevicesView : UserControl
    {
        public AppDevicesView()
        {
            InitializeComponent();
        }
    }
}
