/*
 * Code-behind that does nothing but load the XAML in its constructor; all content and behaviour
 * come from the markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoryInformationView.xaml
    /// </summary>
    public partial class TerritoryInformationView : UserControl
    {
        public TerritoryInformationView()
        {
            InitializeComponent();
        }
    }
}
