using System;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// An event shown on the congregation calendar.
    /// </summary>
    public interface ICalendarEvent
    {
        DateTime? DateFrom { get; set; }
        DateTime? DateTo { get; set; }
        string Label { get; set; }
    }
}
