using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesConvertNotHomeToLetterWritingView.xaml
    /// Sets the new letter writing territory (number, suffix, category, area) and the address statuses to convert; the caller converts when ShowDialog() returns true.
    /// </summary>
    public partial class TerritoriesConvertNotHomeToLetterWritingView : Window
    {
        public TerritoriesConvertNotHomeToLetterWritingView()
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

        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
