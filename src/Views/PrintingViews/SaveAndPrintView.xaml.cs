using System.Windows.Controls;

namespace JW_Scheduler.Views.PrintingViews
{
    /// <summary>
    /// Interaction logic for SaveAndPrintView.xaml
    /// </summary>
    public partial class SaveAndPrintView : UserControl
    {
        public SaveAndPrintView()
        {
            InitializeComponent();
        }
    }
}
