/*
 * The constructor only loads the XAML content; everything this control shows and does lives in the
 * markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for CleaningScheduleView.xaml
    /// </summary>
    public partial class CleaningScheduleView : UserControl
    {
        public CleaningScheduleView()
        {
            InitializeComponent();
        }
    }
}
