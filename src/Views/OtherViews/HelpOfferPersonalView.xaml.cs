using System.Windows.Controls;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for HelpOfferPersonalView.xaml
    /// </summary>
    public partial class HelpOfferPersonalView : UserControl
    {
        public HelpOfferPersonalView()
        {
            InitializeComponent();
        }
    }
}
