using System.Windows.Controls;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppReceiveDataView.xaml
    /// </summary>
    public partial class AppReceiveDataView : UserControl
    {
        public AppReceiveDataView()
        {
            InitializeComponent();
        }
    }
}
