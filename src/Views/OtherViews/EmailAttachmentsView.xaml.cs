/*
 * Dialog window that can be dragged with the left mouse button; its OK button closes it and makes
 * ShowDialog return true.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for EmailAttachmentsView.xaml
    /// </summary>
    public partial class EmailAttachmentsView : Window
    {
        public EmailAttachmentsView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Runs after the base handling while the button is still down, which DragMove
            // requires.
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
