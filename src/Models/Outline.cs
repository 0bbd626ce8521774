/*
 * Holds one numbered outline with a title, notes and last-given details. It derives a display
 * label and parses Updated, a text field, into a date.
 */
using MicroMvvm;
using System;

namespace JW_Scheduler.Models
{
    public class Outline : ObservableObject
    {
        public int Number { get; set; }


        public string Title { get; set; } = "";


        public string Updated { get; set; } = "";

        public string Notes { get; set; } = "";

        public DateTime? LastGiven { get; set; }

        public string LastGivenName { get; set; } = "";

        public string DisplayName { get {
                // For example, number 12 with title "Hope" gives "12 - Hope".
                return Number.ToString() + " - " + Title;
            }
        }

        public DateTime? LastUpdated
        {
            get
            {
                DateTime MyDate;
                string format = "M/yy";
                // "M/yy" with the invariant culture accepts "3/21" or "03/21" as the first of the
                // month. Any other shape, including "", returns null instead of throwing.
                if (!DateTime.TryParseExact(Updated, format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out MyDate))
                    return null;

                return MyDate;

            }
        }
    }
}
