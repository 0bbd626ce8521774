using System.Windows.Controls;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppView.xaml
    /// </summary>
    public partial class AppView : UserControl
    {
        public AppView()
        {
            InitializeComponent();
        }
    }
}
