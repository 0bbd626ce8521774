/*
 * Shows one warning message in a window the user can drag with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaktionslogik für CustomWarningInformationView.xaml
    /// </summary>
    public partial class CustomWarningInformationView : Window
    {

        public CustomWarningInformationView(string message)
        { 
            InitializeComponent();

            Message.Text = message;

        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // DragMove runs while the button is held and returns when it is released.
            DragMove();
        }
    }
}
