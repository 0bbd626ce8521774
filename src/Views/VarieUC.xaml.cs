using System.Windows.Controls;

namespace JW_Scheduler.Views {
    /// <summary>
    /// Interaction logic for VarieUC.xaml
    /// </summary>
    public partial class VarieUC : UserControl {
        public VarieUC() {
            InitializeComponent();
            // All instances bind to the same shared data object.
            DataContext = JWSharedResources.DataObj;
        }
    }
}
