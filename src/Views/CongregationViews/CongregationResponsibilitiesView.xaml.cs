/*
 * Code-behind that adds no behaviour: the constructor only builds the control's content from its
 * markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationResponsibilitiesView.xaml
    /// </summary>
    public partial class CongregationResponsibilitiesView : UserControl
    {
        public CongregationResponsibilitiesView()
        {
            InitializeComponent();
        }
    }
}
