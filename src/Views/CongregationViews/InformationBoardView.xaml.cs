/*
 * Code-behind whose constructor only builds the control's markup-declared content; it adds nothing
 * else.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for InformationBoardView.xaml
    /// </summary>
    public partial class InformationBoardView : UserControl
    {
        public InformationBoardView()
        {
            InitializeComponent();
        }
    }
}
