/*
 * Flat row holding a date, a person's name and two type strings, each text field defaulting to
 * empty.
 */
using System;

namespace JW_Scheduler.Models
{
    public class DutyCSV
    {
        public DateTime Date { get; set; }
        public string PersonName { get; set; } = "";
        public string Type { get; set; } = "";
        public string TypeName { get; set; } = "";
    }
}
