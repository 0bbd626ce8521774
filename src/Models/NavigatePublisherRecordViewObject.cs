using System;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Command parameter to open the publisher record of a person at the month of a missing report.
    /// </summary>
    public class NavigatePublisherRecordViewObject
    {
        public int ReportMissingPerson { get; set; }
        public DateTime ReportMissingDate { get; set; }
    }
}
