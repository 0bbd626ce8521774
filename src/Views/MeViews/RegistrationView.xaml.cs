using System.Windows.Controls;

namespace JW_Scheduler.Views.MeViews
{
    /// <summary>
    /// Interaction logic for RegistrationView.xaml
    /// </summary>
    public partial class RegistrationView : UserControl
    {
        /// <summary>
        /// Only loads the XAML markup; there is no logic in this code-behind.
        /// </summary>
        public RegistrationView()
        {
            InitializeComponent();
        }
    }
}
