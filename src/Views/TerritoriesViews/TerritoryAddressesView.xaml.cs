/*
 * The constructor only loads this control's XAML-defined content; what it shows and does comes
 * from the markup alone.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.TerritoriesViews
{
    /// <summary>
    /// Interaction logic for TerritoryAddressesView.xaml
    /// </summary>
    public partial class TerritoryAddressesView : UserControl
    {
        public TerritoryAddressesView()
        {
            InitializeComponent();
        }
    }
}
