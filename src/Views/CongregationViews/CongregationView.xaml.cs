using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationView.xaml
    /// </summary>
    public partial class CongregationView : UserControl
    {
        public CongregationView()
        {
            InitializeComponent();
        }
    }
}
