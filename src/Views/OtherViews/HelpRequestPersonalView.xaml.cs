/*
 * User control with no logic of its own; InitializeComponent loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for HelpRequestPersonalView.xaml
    /// </summary>
    public partial class HelpRequestPersonalView : UserControl
    {
        public HelpRequestPersonalView()
        {
            InitializeComponent();
        }
    }
}
