/*
 * Code-behind that only loads the XAML content of this control; everything it displays is declared
 * in the markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for PublicTalksCombinedView.xaml
    /// </summary>
    public partial class PublicTalksCombinedView : UserControl
    {
        public PublicTalksCombinedView()
        {
            InitializeComponent();
        }
    }
}
