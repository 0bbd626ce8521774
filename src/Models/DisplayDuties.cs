/*
 * Plain row for one date's duties: nine duty slots, each with person name fields, an away flag and
 * a read-only Display property that stacks the names on separate lines. Duty 4 takes up to four
 * people and the others up to two. The flags and HasEvent are stored as given and are not derived
 * here.
 */
using System;

namespace JW_Scheduler.Models
{
    public class DisplayDuties
    {
        public DateTime Date { get; set; }
        public string DisplayDate { get; set; } = "";
        public string Duty1P1Name { get; set; } = "";
        public string Duty1P2Name { get; set; } = "";
        /// <summary>
        /// Starts with P1, then adds a line break and P2 only when P2 is not null, empty or
        /// whitespace. "Ann" and "Ben" give "Ann", a newline, "Ben", while "Ann" and " " give
        /// "Ann". TrimEnd then strips carriage returns and line feeds left at the end. A blank P1
        /// with a named P2 keeps its leading line break, because only the end is trimmed.
        /// </summary>
        public string Duty1Display { get { return (Duty1P1Name + (string.IsNullOrWhiteSpace(Duty1P2Name) ? "" : Environment.NewLine + Duty1P2Name)).TrimEnd('\n', '\r'); } }
        public bool Duty1Away { get; set; }
        public string Duty2P1Name { get; set; } = "";
        public string Duty2P2Name { get; set; } = "";
        public string Duty2Display { get { return (Duty2P1Name + (string.IsNullOrWhiteSpace(Duty2P2Name) ? "" : Environment.NewLine + Duty2P2Name)).TrimEnd('\n', '\r'); } }
        public bool Duty2Away { get; set; }
        public string Duty3P1Name { get; set; } = "";
        public string Duty3P2Name { get; set; } = "";
        public string Duty3Display { get { return (Duty3P1Name + (string.IsNullOrWhiteSpace(Duty3P2Name) ? "" : Environment.NewLine + Duty3P2Name)).TrimEnd('\n', '\r'); } }
        public bool Duty3Away { get; set; }
        public string Duty4P1Name { get; set; } = "";
        public string Duty4P2Name { get; set; } = "";
        public string Duty4P3Name { get; set; } = "";
        public string Duty4P4Name { get; set; } = "";
        /// <summary>
        /// Same rule extended to four names: each of P2 to P4 gets its own line only if it has
        /// visible text. So "Ann", "", "Cy", "" gives "Ann" and "Cy" on two lines with no blank
        /// line between them.
        /// </summary>
        public string Duty4Display { get { return (Duty4P1Name + (string.IsNullOrWhiteSpace(Duty4P2Name) ? "" : Environment.NewLine + Duty4P2Name) + (string.IsNullOrWhiteSpace(Duty4P3Name) ? "" : Environment.NewLine + Duty4P3Name) + (string.IsNullOrWhiteSpace(Duty4P4Name) ? "" : Environment.NewLine + Duty4P4Name)).TrimEnd('\n', '\r'); } }
        public bool Duty4Away { get; set; }
        public string Duty5P1Name { get; set; } = "";
        public string Duty5P2Name { get; set; } = "";
        public string Duty5Display { get { return (Duty5P1Name + (string.IsNullOrWhiteSpace(Duty5P2Name) ? "" : Environment.NewLine + Duty5P2Name)).TrimEnd('\n', '\r'); } }
        public bool Duty5Away { get; set; }
        public string Duty6P1Name { get; set; } = "";
        public string Duty6P2Name { get; set; } = "";
        public string Duty6Display { get { return (Duty6P1Name + (string.IsNullOrWhiteSpace(Duty6P2Name) ? "" : Environment.NewLine + Duty6P2Name)).TrimEnd('\n', '\r'); } }
        public bool Duty6Away { get; set; }
        public string Duty7P1Name { get; set; } = "";
        public string Duty7P2Name { get; set; } = "";
        public string Duty7Display { get { return (Duty7P1Name + (string.IsNullOrWhiteSpace(Duty7P2Name) ? "" : Environment.NewLine + Duty7P2Name)).TrimEnd('\n', '\r'); } }
        public bool Duty7Away { get; set; }
        public string Duty8P1Name { get; set; } = "";
        public string Duty8P2Name { get; set; } = "";
        public string Duty8Display { get { return (Duty8P1Name + (string.IsNullOrWhiteSpace(Duty8P2Name) ? "" : Environment.NewLine + Duty8P2Name)).TrimEnd('\n', '\r'); } }
        public bool Duty8Away { get; set; }
        public string Duty9P1Name { get; set; } = "";
        public string Duty9P2Name { get; set; } = "";
        public string Duty9Display { get { return (Duty9P1Name + (string.IsNullOrWhiteSpace(Duty9P2Name) ? "" : Environment.NewLine + Duty9P2Name)).TrimEnd('\n', '\r'); } }
        public bool Duty9Away { get; set; }
        public bool HasEvent { get; set; }
    }
}
