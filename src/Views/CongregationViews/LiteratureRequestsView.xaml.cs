/*
 * Only InitializeComponent runs, in the constructor, building the control's content as its markup
 * declares it.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for LiteratureRequestsView.xaml
    /// </summary>
    public partial class LiteratureRequestsView : UserControl
    {
        public LiteratureRequestsView()
        {
            InitializeComponent();
        }
    }
}
