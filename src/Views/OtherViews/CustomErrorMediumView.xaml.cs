/*
 * Shows two caller-supplied lines of text, and lets the user drag the window by pressing the left
 * mouse button anywhere on it.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews;

public partial class CustomErrorMediumView
{
    public CustomErrorMediumView(string message1, string message2)
    {
        InitializeComponent();

        Message1.Text = message1;
        Message2.Text = message2;
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        DragMove();
    }

}
