/*
 * Code-behind that only builds the control from its XAML; the markup declares all that it displays
 * and does.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoriesSettingsView.xaml
    /// </summary>
    public partial class TerritoriesSettingsView : UserControl
    {
        public TerritoriesSettingsView()
        {
            InitializeComponent();
        }
    }
}
