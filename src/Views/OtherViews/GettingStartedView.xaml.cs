using System.Windows.Controls;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for GettingStartedView.xaml
    /// </summary>
    public partial class GettingStartedView : UserControl
    {
        public GettingStartedView()
        {
            InitializeComponent();
        }
    }
}
