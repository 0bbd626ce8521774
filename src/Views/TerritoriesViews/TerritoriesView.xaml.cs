using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoriesView.xaml
    /// </summary>
    public partial class TerritoriesView : UserControl
    {
        public TerritoriesView()
        {
            InitializeComponent();
        }
    }
}
