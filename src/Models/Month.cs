/*
 * Plain holder for a month's date, number, name and selection flag.
 */
using System;

namespace JW_Scheduler.Models
{
    public class Month
    {
        public DateTime Date { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
