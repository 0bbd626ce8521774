using System.Windows.Controls;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for HelpVideosView.xaml
    /// </summary>
    public partial class HelpVideosView : UserControl
    {
        public HelpVideosView()
        {
            InitializeComponent();
        }
    }
}
