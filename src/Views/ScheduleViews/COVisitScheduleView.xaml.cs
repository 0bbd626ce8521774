/*
 * Code-behind that only builds this control from its XAML; the markup declares everything it
 * shows.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for COVisitScheduleView.xaml
    /// </summary>
    public partial class COVisitScheduleView : UserControl
    {
        public COVisitScheduleView()
        {
            InitializeComponent();
        }
    }
}
