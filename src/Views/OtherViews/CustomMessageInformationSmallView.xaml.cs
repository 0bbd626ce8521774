/*
 * Shows one information message in a window that moves with the mouse while the left button is
 * held down on it.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaktionslogik für CustomMessageInformationSmallView.xaml
    /// </summary>
    public partial class CustomMessageInformationSmallView : Window
    {
        public CustomMessageInformationSmallView(string message)
        { 
            InitializeComponent();

            Message.Text = message;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Runs after the base handler, so normal left-press processing still happens first.
            DragMove();
        }
    }
}
