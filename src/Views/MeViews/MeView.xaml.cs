using System.Windows.Controls;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for MeView.xaml
    /// </summary>
    public partial class MeView : UserControl
    {
        public MeView()
        {
            InitializeComponent();
        }
    }
}
