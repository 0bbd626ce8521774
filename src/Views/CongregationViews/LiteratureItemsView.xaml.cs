/*
 * Construction builds the markup-declared content of the control; the code-behind holds no other
 * logic.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for LiteratureItemsView.xaml
    /// </summary>
    public partial class LiteratureItemsView : UserControl
    {
        public LiteratureItemsView()
        {
            InitializeComponent();
        }
    }
}
