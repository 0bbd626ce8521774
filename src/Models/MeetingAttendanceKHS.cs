/*
 * Stores attendance as two lists of monthly rows, midweek and weekend, both created empty. Each
 * row is a string date with five int week counts that default to 0.
 */
using System.Collections.Generic;

namespace JW_Scheduler.Models
{
    public class MeetingAttendanceKHS
    {
        public List<MeetingAttendanceMonthKHS> midweek { get; set; } = new List<MeetingAttendanceMonthKHS>();
        public List<MeetingAttendanceMonthKHS> weekend { get; set; } = new List<MeetingAttendanceMonthKHS>();
    }
    public class MeetingAttendanceMonthKHS
    {
        public string date { get; set; }
        public int week1 { get; set; }
        public int week2 { get; set; }
        public int week3 { get; set; }
        public int week4 { get; set; }
        /// <summary>
        /// A fifth week column exists for months that need it. In any row where it is never set, it
        /// stays 0.
        /// </summary>
        public int week5 { get; set; }
    }
}
