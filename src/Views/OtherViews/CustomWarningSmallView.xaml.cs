/*
 * Asks a warning question with an optional question line, reports the chosen answer button through
 * DialogResult, and lets the window be dragged with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaktionslogik für CustomWarningSmallView.xaml
    /// </summary>
    public partial class CustomWarningSmallView : Window
    {
        public CustomWarningSmallView(string message, string question = "")
        { 
            InitializeComponent();

            Message.Text = message;

            // Blank question text keeps the visibility the XAML gives it.
            if (!string.IsNullOrWhiteSpace(question))
            {
                Question.Text = question;
                Question.Visibility = Visibility.Visible;
            }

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
        private void Button_ClickNo(object sender, RoutedEventArgs e)
        {
            // False also closes the dialog under ShowDialog, so either button ends it with a
            // definite result.
            DialogResult = false;
        }
    }
}
