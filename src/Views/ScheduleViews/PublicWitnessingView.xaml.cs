/*
 * Code-behind with no logic beyond loading the XAML; the markup declares the control's content and
 * behaviour.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for PublicWitnessingView.xaml
    /// </summary>
    public partial class PublicWitnessingView : UserControl
    {
        public PublicWitnessingView()
        {
            InitializeComponent();
        }
    }
}
