/*
 * The constructor loads the user control's content from its XAML markup, and there is no other
 * code-behind logic.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationCalendarView.xaml
    /// </summary>
    public partial class CongregationCalendarView : UserControl
    {
        public CongregationCalendarView()
        {
            InitializeComponent();
        }
    }
}
