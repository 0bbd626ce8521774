/*
 * Only builds the control's XAML-defined content in the constructor; all of its content and
 * behaviour are in the markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for PublicTalksAwayView.xaml
    /// </summary>
    public partial class PublicTalksAwayView : UserControl
    {
        public PublicTalksAwayView()
        {
            InitializeComponent();
        }
    }
}
