/*
 * Asks the user a question with a required first line, an optional second line and optional
 * question text. A button handler reports a positive answer through DialogResult, and the window
 * can be dragged with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaktionslogik für CustomQuestionMediumView.xaml
    /// </summary>
    public partial class CustomQuestionMediumView : Window
    {

        public CustomQuestionMediumView(string message1, string message2 = "", string question = "")
        {
            InitializeComponent(); 
            Message1.Text = message1;

            // Blank parts keep the visibility the XAML gives them.
            if (!string.IsNullOrWhiteSpace(message2))
            {
                Message2.Text = message2;
                Message2.Visibility = Visibility.Visible;
            }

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
            // Under ShowDialog, this closes the window and makes ShowDialog return true.
            DialogResult = true;
        }

    }
}
