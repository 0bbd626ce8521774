/*
 * Shows a caller-supplied heading and message, and lets the user drag the window with the left
 * mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews;

public partial class CustomErrorLargeView
{
    public CustomErrorLargeView(string heading, string message)
    {
        // Named text elements exist only after this call.
        InitializeComponent();

        Heading.Text = heading;
        Message.Text = message;
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        DragMove();
    }

}
