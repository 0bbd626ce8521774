/*
 * Creates the user control from its XAML markup through InitializeComponent and adds no other
 * members here.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CongregationInformationView.xaml
    /// </summary>
    public partial class CongregationInformationView : UserControl
    {
        public CongregationInformationView()
        {
            InitializeComponent();
        }
    }
}
