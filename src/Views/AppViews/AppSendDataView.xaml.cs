using System.Windows.Controls;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppSendDataView.xaml
    /// </summary>
    public partial class AppSendDataView : UserControl
    {
        public AppSendDataView()
        {
            InitializeComponent();
        }
    }
}
