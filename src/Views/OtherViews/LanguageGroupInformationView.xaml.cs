using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for LanguageGroupInformationView.xaml
    /// Shows and edits the meetings and online meeting details of the selected language group.
    /// </summary>
    public partial class LanguageGroupInformationView : Window
    {
        public LanguageGroupInformationView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
