/*
 * User control whose constructor only loads its XAML-defined content; it adds no behaviour in
 * code.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for CircuitsAndLocationsView.xaml
    /// </summary>
    public partial class CircuitsAndLocationsView : UserControl
    {
        public CircuitsAndLocationsView()
        {
            InitializeComponent();
        }
    }
}
