using System.Windows.Controls;

namespace JW_Scheduler.Views.PersonsViews
{
    /// <summary>
    /// Interaction logic for PersonsView.xaml
    /// </summary>
    public partial class PersonsView : UserControl
    {
        public PersonsView()
        {
            InitializeComponent();
        }
    }
}
