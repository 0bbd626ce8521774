/*
 * Empty observable type that adds nothing beyond ObservableObject's change-notification support.
 */
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class ViewAccessToken : ObservableObject
    {
    }
}
