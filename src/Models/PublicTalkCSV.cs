/*
 * A flat record of one dated public talk: congregation, speaker, outline, song, confirmation and
 * hospitality flags, and the names given weekend assignments. Every string property starts as "",
 * so readers never meet null on a fresh instance, while the numbers default to 0 and the flags to
 * false.
 */
using System;

namespace JW_Scheduler.Models
{
    public class PublicTalkCSV
    {
        public DateTime Date { get; set; }
        public string Congregation { get; set; } = "";
        public string PublicSpeaker { get; set; } = "";
        public int OutlineNumber { get; set; }
        public string OutlineName { get; set; } = "";
        public int Song { get; set; }
        public bool Confirmed { get; set; }
        public bool AvailableForHospitality { get; set; }
        public string Notes { get; set; } = "";
        public string Chairman { get; set; } = "";
        public string WatchtowerReader { get; set; } = "";
        public string CustomWeekendAssignment1 { get; set; } = "";
        public string CustomWeekendAssignment2 { get; set; } = "";
        public string Hospitality { get; set; } = "";
    }
}
