/*
 * Shows an information message with an optional second line and lets the user drag the window by
 * pressing the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaktionslogik für CustomMessageInformationBig.xaml
    /// </summary>
    public partial class CustomMessageInformationBig : Window
    {
        public CustomMessageInformationBig(string message1, string message2 = "")
        { 
            InitializeComponent();

            Message1.Text = message1;

            // Null, empty or whitespace text leaves Message2 as the XAML sets it; other text fills
            // it and shows it.
            if (!string.IsNullOrWhiteSpace(message2))
            {
                Message2.Text = message2;
                Message2.Visibility = Visibility.Visible;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            DragMove();
        }
    }
}
