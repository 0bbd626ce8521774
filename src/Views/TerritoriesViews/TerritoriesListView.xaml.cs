/*
 * Only builds this control from its XAML in the constructor; the markup holds all its content and
 * behaviour.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoriesListView.xaml
    /// </summary>
    public partial class TerritoriesListView : UserControl
    {
        public TerritoriesListView()
        {
            InitializeComponent();
        }
    }
}
