using System.Windows.Controls;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// Only loads the XAML markup; there is no logic in this code-behind.
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
