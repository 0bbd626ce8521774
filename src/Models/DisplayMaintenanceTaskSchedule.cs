/*
 * Display row for one date, with a preformatted date string, four name slots that default to
 * empty, and a completion flag.
 */
using System;

namespace JW_Scheduler.Models
{
    public class DisplayMaintenanceTaskSchedule
    {
        public DateTime Date { get; set; }
        public string DisplayDate { get; set; } = "";
        public string User1Name { get; set; } = "";
        public string User2Name { get; set; } = "";
        public string User3Name { get; set; } = "";
        public string User4Name { get; set; } = "";
        public bool Completed { get; set; }
    }
}
