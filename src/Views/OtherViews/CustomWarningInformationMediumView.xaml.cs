/*
 * Shows a warning with a required first line and up to two optional lines. Each optional line is
 * shown when it has non-blank text and collapsed otherwise, and the window drags with the left
 * mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaktionslogik für CustomWarningInformationMediumView.xaml
    /// </summary>
    public partial class CustomWarningInformationMediumView : Window
    {
        public CustomWarningInformationMediumView(string message1, string message2 = "", string message3 = "")
        { 
            InitializeComponent();

            Message1.Text = message1;

            if (!string.IsNullOrWhiteSpace(message2))
            {
                Message2.Text = message2;
                Message2.Visibility = Visibility.Visible;
            }
            else
            {
                // Collapsed takes no layout space, so a blank line leaves no gap; for example,
                // ("a", " ", "c") collapses Message2 and shows Message3.
                Message2.Visibility = Visibility.Collapsed;
            }

            if (!string.IsNullOrWhiteSpace(message3))
            {
                Message3.Text = message3;
                Message3.Visibility = Visibility.Visible;
            }
            else
            {
                Message3.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            DragMove();
        }
    }
}
