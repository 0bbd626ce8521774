/*
 * Code-behind with nothing but the constructor that loads the XAML; the control's content is
 * declared entirely in markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoriesMasterMapView.xaml
    /// </summary>
    public partial class TerritoriesMasterMapView : UserControl
    {
        public TerritoriesMasterMapView()
        {
            InitializeComponent();
        }
    }
}
