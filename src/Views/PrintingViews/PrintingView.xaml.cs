using System.Windows.Controls;

namespace JW_Scheduler.Views.PrintingViews
{
    /// <summary>
    /// Interaction logic for PrintingView.xaml
    /// </summary>
    public partial class PrintingView : UserControl
    {
        public PrintingView()
        {
            InitializeComponent();
        }
    }
}
