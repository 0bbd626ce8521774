/*
 * Code-behind that only builds the control's content from its XAML; whatever it shows is declared
 * in the markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoriesCampaignsView.xaml
    /// </summary>
    public partial class TerritoriesCampaignsView : UserControl
    {
        public TerritoriesCampaignsView()
        {
            InitializeComponent();
        }
    }
}
