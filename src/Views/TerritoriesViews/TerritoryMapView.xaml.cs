using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoryMapView.xaml
    /// </summary>
    public partial class TerritoryMapView : UserControl
    {
        public TerritoryMapView()
        {
            InitializeComponent();
        }
    }
}
