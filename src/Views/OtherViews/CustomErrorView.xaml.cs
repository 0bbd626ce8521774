/*
 * Shows a caller-supplied error message in a window that the user can move by dragging with the
 * left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CustomErrorView.xaml
    /// </summary>
    public partial class CustomErrorView : Window
    {
        public CustomErrorView(string message)
        {
            InitializeComponent();
            Message.Text = message;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove keeps moving the window while the left button stays pressed.
            this.DragMove();
        }
    }
}
