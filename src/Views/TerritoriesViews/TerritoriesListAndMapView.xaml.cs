/*
 * The constructor only loads the XAML-defined content; everything this control displays and does
 * lives in the markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoriesListAndMapView.xaml
    /// </summary>
    public partial class TerritoriesListAndMapView : UserControl
    {
        public TerritoriesListAndMapView()
        {
            InitializeComponent();
        }
    }
}
