using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingResetUserAccessView.xaml
    /// Asks for the reset code (ResetUserAccessCode); the caller checks it when ShowDialog() returns true.
    /// </summary>
    public partial class CongregationSharingResetUserAccessView : Window
    {
        public CongregationSharingResetUserAccessView()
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
