/*
 * Modal window showing a message with an optional question line; the user can drag it by its body,
 * and a button handler sets a true DialogResult, which callers read from ShowDialog.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CustomQuestionBigView.xaml
    /// </summary>
    public partial class CustomQuestionBigView : Window
    {
        public CustomQuestionBigView(string message, string question = "")
        {
            InitializeComponent();
            Message.Text = message;

            // A blank or whitespace question leaves the Question element at the visibility set in
            // its XAML.
            if (!string.IsNullOrWhiteSpace(question))
            {
                Question.Text = question;
                Question.Visibility = Visibility.Visible;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left button held down, so it is called from this handler to let
            // the window follow the mouse.
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }
    }
}
