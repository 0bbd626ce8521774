/*
 * Row for one date that stores up to two names for each of two types and joins each pair into a
 * display string.
 */
using System;

namespace JW_Scheduler.Models
{
    class DisplayGardenCareSchedule
    {
        public DateTime Date { get; set; }
        /// <summary>
        /// The empty defaults mean the joined getters return empty text, not null, when no names
        /// are assigned.
        /// </summary>
        public string DisplayDate { get; set; } = "";
        public string Type1U1Name { get; set; } = "";
        public string Type1U2Name { get; set; } = "";
        public string Type2U1Name { get; set; } = "";
        public string Type2U2Name { get; set; } = "";
        public string Type1Names
        {
            get
            {
                // A blank or whitespace second name drops the separator: "A" with "" gives "A",
                // while "A" with "B" gives "A & B".
                if (string.IsNullOrWhiteSpace(Type1U2Name))
                {
                    return Type1U1Name;
                }
                return Type1U1Name + " & " + Type1U2Name;
            }
        }
        public string Type2Names
        {
            get
            {
                // Same rule for the second pair; a blank first name with a filled second gives " &
                // B".
                if (string.IsNullOrWhiteSpace(Type2U2Name))
                {
                    return Type2U1Name;
                }
                return Type2U1Name + " & " + Type2U2Name;
            }
        }
    }
}
