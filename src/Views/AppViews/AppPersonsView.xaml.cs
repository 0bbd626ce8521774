using System.Windows.Controls;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppPersonsView.xaml
    /// </summary>
    public partial class AppPersonsView : UserControl
    {
        public AppPersonsView()
        {
            InitializeComponent();
        }
    }
}
