/*
 * The constructor only builds the control from its XAML, so what it shows comes entirely from the
 * markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for PublicTalksLocalView.xaml
    /// </summary>
    public partial class PublicTalksLocalView : UserControl
    {
        public PublicTalksLocalView()
        {
            InitializeComponent();
        }
    }
}
