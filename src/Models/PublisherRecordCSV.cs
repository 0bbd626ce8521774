/*
 * Plain data holder for one publisher record row. The nullable report fields start as null, so an
 * absent Hours, BibleStudies, Credit or AP can be told apart from zero or false; PersonID is
 * nullable but starts at 0.
 */
using System;
using JW_Scheduler.Models;

namespace JW_Scheduler.Models
{
    internal class PublisherRecordCSV
    {
        public int? PersonID { get; set; } = 0;
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public DateTime Date { get; set; } = DateTime.MinValue;
        public string Name { get; set; } = "";
        public bool SharedInMinistry { get; set; } = false;
        public float? Hours { get; set; } = null;
        public int? BibleStudies { get; set; } = null;
        public string Remarks { get; set; } = "";
        public int? Credit { get; set; } = null;
        public bool? AP { get; set; } = null;
    }
}
