/*
 * Code-behind with a constructor that just builds the markup-declared content; no other behaviour
 * is defined.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for MeetingAttendanceView.xaml
    /// </summary>
    public partial class MeetingAttendanceView : UserControl
    {
        public MeetingAttendanceView()
        {
            InitializeComponent();
        }
    }
}
