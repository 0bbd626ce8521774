using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for LiteratureView.xaml
    /// </summary>
    public partial class LiteratureView : UserControl
    {
        public LiteratureView()
        {
            InitializeComponent();
        }
    }
}
