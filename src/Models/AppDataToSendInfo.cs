/*
 * Empty bindable class that adds no members to ObservableObject.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class AppDataToSendInfo : ObservableObject
    {
    }
}
