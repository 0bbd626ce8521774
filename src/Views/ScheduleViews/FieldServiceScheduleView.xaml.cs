/*
 * Code-behind with nothing but the constructor that builds the control's XAML-defined content; the
 * markup holds the rest.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for FieldServiceScheduleView.xaml
    /// </summary>
    public partial class FieldServiceScheduleView : UserControl
    {
        public FieldServiceScheduleView()
        {
            InitializeComponent();
        }
    }
}
