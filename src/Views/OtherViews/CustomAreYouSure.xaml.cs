using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CustomAreYouSure.xaml
    /// Asks for confirmation; the callers set Owner and DataContext (their view model)
    /// and go on only when ShowDialog() returns true.
    /// </summary>
    public partial class CustomAreYouSure : Window
    {
        public CustomAreYouSure()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Button_ClickNo(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
