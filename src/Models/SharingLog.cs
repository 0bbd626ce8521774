/*
 * Plain sharing log entry: data type, header, text and date, with no change notification.
 */
using System;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public class SharingLog
    {
        public SharedDataTypes SharedDataType { get; set; }
        public string SharingLogHeader { get; set; }
        public string SharingLogText { get; set; }
        public DateTime Date { get; set; }
    }
}
