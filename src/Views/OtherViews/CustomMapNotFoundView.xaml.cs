/*
 * Shows the title and result strings in the two message fields, and lets the user drag the window
 * with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews;

public partial class CustomMapNotFoundView
{
    public CustomMapNotFoundView(string title, string result)
    {
        InitializeComponent();

        Message1.Text = title;
        Message2.Text = result;
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        DragMove();
    }
}
