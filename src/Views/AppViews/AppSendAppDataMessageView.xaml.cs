/*
 * Dialog window that moves with a left mouse drag anywhere on it and closes with a true result
 * from its button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.AppViews
{
    /// <summary>
    /// Interaction logic for AppSendAppDataMessageView.xaml
    /// </summary>
    public partial class AppSendAppDataMessageView : Window
    {
        public AppSendAppDataMessageView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left button held down, as it is here.
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
