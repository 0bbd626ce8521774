/*
 * Code-behind that only loads the control's XAML layout through InitializeComponent; it adds no
 * behaviour.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for HelpTestimonialsView.xaml
    /// </summary>
    public partial class HelpTestimonialsView : UserControl
    {
        public HelpTestimonialsView()
        {
            InitializeComponent();
        }
    }
}
