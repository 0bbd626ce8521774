namespace JW_Scheduler.Views.OtherViews;

public partial class CustomErrorLargeView
{
    /// <summary>
    /// The form the printers and view models call: the crash text alone, shown as the message under an empty heading.
    /// </summary>
    public CustomErrorLargeView(string message) : this("", message)
    {
    }
}
