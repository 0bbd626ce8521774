/*
 * Three dialog windows each show a main message, optional extra messages and an optional question,
 * then close with a true result. Each constructor loads its markup first and always sets the first
 * message. Each optional text block is made visible only when its argument holds non-whitespace
 * text. A left mouse press anywhere on a window lets the user drag it, and the click handler ends
 * the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    public partial class CustomQuestionLargeView : Window
    {
        public CustomQuestionLargeView(string message1, string message2 = "", string message3 = "", string message4 = "", string message5 = "", string question = "")
        {
            // InitializeComponent must run first, since the named text blocks exist only after the
            // markup loads.
            InitializeComponent();
            Message1.Text = message1;
            // Null, empty and whitespace-only arguments are skipped, so passing "  " as message2
            // leaves that block's text and visibility untouched.
            if (!string.IsNullOrWhiteSpace(message2))
            {
                Message2.Text = message2;
                Message2.Visibility = Visibility.Visible;
            }

            if (!string.IsNullOrWhiteSpace(message3))
            {
                Message3.Text = message3;
                Message3.Visibility = Visibility.Visible;
            }

            if (!string.IsNullOrWhiteSpace(message4))
            {
                Message4.Text = message4;
                Message4.Visibility = Visibility.Visible;
            }

            if (!string.IsNullOrWhiteSpace(message5))
            {
                Message5.Text = message5;
                Message5.Visibility = Visibility.Visible;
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
            // DragMove needs the left button to be held down, which holds here because it runs
            // from the left-button-down override.
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true; on a window opened with Show it throws instead.
            this.DialogResult = true;
        }
    }

    public partial class CustomQuestionSmallView : Window
    {
        public CustomQuestionSmallView(string message, string question = "")
        {
            InitializeComponent();
            // The message is assigned even when blank; only the question is optional.
            Message.Text = message;
            if (!string.IsNullOrWhiteSpace(question))
            {
                Question.Text = question;
                Question.Visibility = Visibility.Visible;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Same drag behaviour as the large dialog.
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }

    public partial class CustomWarningMediumView : Window
    {
        public CustomWarningMediumView(string message1, string message2 = "", string message3 = "", string question = "")
        {
            InitializeComponent();
            // The two extra messages and the question follow the same non-blank rule as the large
            // dialog.
            Message1.Text = message1;
            if (!string.IsNullOrWhiteSpace(message2))
            {
                Message2.Text = message2;
                Message2.Visibility = Visibility.Visible;
            }

            if (!string.IsNullOrWhiteSpace(message3))
            {
                Message3.Text = message3;
                Message3.Visibility = Visibility.Visible;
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
            // Ends the dialog with a true result, as in the large dialog.
            this.DialogResult = true;
        }
    }
}
