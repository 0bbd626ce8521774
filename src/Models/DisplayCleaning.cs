/*
 * Plain row for one cleaning date, holding up to two assigned names for each of four cleaning
 * types. Each type has a read-only Display property that joins its two names for showing.
 */
using System;

namespace JW_Scheduler.Models
{
    public class DisplayCleaning
    {
        public DateTime Date { get; set; }
        public string DisplayDate { get; set; } = "";
        public string CleaningType1U1 { get; set; } = "";
        public string CleaningType1U2 { get; set; } = "";
        /// <summary>
        /// U2 counts as absent only when it is exactly "". U1 "Ann" with U2 "Ben" gives "Ann &amp;
        /// Ben", with U2 "" gives "Ann", and a space-only U2 still gives "Ann &amp;  ".
        /// </summary>
        public string CleaningType1Display { get { return CleaningType1U2 == "" ? CleaningType1U1 : CleaningType1U1 + " & " + CleaningType1U2; } }
        public string CleaningType2U1 { get; set; } = "";
        public string CleaningType2U2 { get; set; } = "";
        public string CleaningType2Display { get { return CleaningType2U2 == "" ? CleaningType2U1 : CleaningType2U1 + " & " + CleaningType2U2; } }
        public string CleaningType3U1 { get; set; } = "";
        public string CleaningType3U2 { get; set; } = "";
        public string CleaningType3Display { get { return CleaningType3U2 == "" ? CleaningType3U1 : CleaningType3U1 + " & " + CleaningType3U2; } }
        public string CleaningType4U1 { get; set; } = "";
        public string CleaningType4U2 { get; set; } = "";
        public string CleaningType4Display { get { return CleaningType4U2 == "" ? CleaningType4U1 : CleaningType4U1 + " & " + CleaningType4U2; } }
        public bool HasEvent { get; set; }
    }
}
