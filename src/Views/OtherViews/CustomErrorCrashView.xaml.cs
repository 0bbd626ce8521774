/*
 * Displays one crash message text in a window that the user can move by dragging with the left
 * mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaktionslogik für CustomErrorCrashView.xaml
    /// </summary>
    public partial class CustomErrorCrashView : Window
    {

        public CustomErrorCrashView(string message)
        { 
            InitializeComponent();

            Message.Text = message;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Called from the left-press handler, where the button is down as DragMove requires.
            DragMove();
        }

    }
}
