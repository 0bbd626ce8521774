using System.Windows.Controls;

namespace JW_Scheduler.Views.PrintingViews
{
    /// <summary>
    /// Interaction logic for EmailView.xaml
    /// </summary>
    public partial class EmailView : UserControl
    {
        public EmailView()
        {
            InitializeComponent();
        }
    }
}
