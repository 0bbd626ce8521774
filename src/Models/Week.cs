/*
 * Plain holder pairing a date with its display text and a selection flag.
 */
using System;

namespace JW_Scheduler.Models
{
    internal class Week
    {
        public DateTime Date { get; set; }

        public string DisplayDate { get; set; }

        public bool IsSelected { get; set; }
    }
}
