/*
 * Shows a warning message in a window, with an optional question line, and reports the user's
 * choice through DialogResult, which the two click handlers set to true or false.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CustomWarningView.xaml
    /// </summary>
    public partial class CustomWarningView : Window
    {
        public CustomWarningView(string message, string question = "")
        {
            InitializeComponent();
            Message.Text = message;
            // The question line is shown only when question has visible text, so by default only
            // the message is shown.
            if (!String.IsNullOrWhiteSpace(question))
            {
                Question.Text = question;
                Question.Visibility = Visibility.Visible;
            }
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it, and ShowDialog
            // then returns this value.
            DialogResult = true;
        }

        private void Button_ClickNo(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
