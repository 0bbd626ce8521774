using System;
using System.Globalization;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// A date range in the user's date range format (Settings.DateRangeFormat: "MMMM dd", "dd MMMM" or "dd. MMMM"):
        /// "January 20-27", "20-27 January", "20.-27. January"; across two months both months are shown
        /// ("January 30-February 05"). shortMonth uses the abbreviated month name; showYear adds the year
        /// (to both dates when the years differ).
        /// </summary>
        public static string GetDateRangeString(DateTime startDate, DateTime endDate, string dateRangeFormat, CultureInfo cultureInfo, bool shortMonth = false, bool showYear = false)
        {
            if (string.IsNullOrWhiteSpace(dateRangeFormat))
                dateRangeFormat = "MMMM dd";
            if (cultureInfo == null)
                cultureInfo = CultureInfo.CurrentCulture;

            // The short-month variant applies only to text that shows the month. dayFormat is
            // built from the original format below, because "MMMM" would not match once it had
            // become "MMM".
            string format = shortMonth ? dateRangeFormat.Replace("MMMM", "MMM") : dateRangeFormat;
            // Removing the month pattern leaves the day part: "dd. MMMM" becomes "dd.", which
            // gives "20.-27. January".
            string dayFormat = dateRangeFormat.Replace("MMMM", "").Trim();
            // In the same-month case, this decides which end carries the month name: the start for
            // "MMMM dd", the end for "dd MMMM".
            bool monthFirst = dateRangeFormat.TrimStart().StartsWith("M");
            bool sameYear = startDate.Year == endDate.Year;
            // This requires the same year too, so January 2023 to January 2024 shows both months
            // in full.
            bool sameMonth = sameYear && startDate.Month == endDate.Month;

            string start;
            string end;
            if (sameMonth)
            {
                start = monthFirst ? startDate.ToString(format, cultureInfo) : startDate.ToString(dayFormat, cultureInfo);
                end = monthFirst ? endDate.ToString(dayFormat, cultureInfo) : endDate.ToString(format, cultureInfo);
            }
            else
            {
                start = startDate.ToString(format, cultureInfo);
                end = endDate.ToString(format, cultureInfo);
            }

            if (showYear)
            {
                // The year is added to the start only when the years differ; the end always
                // receives it.
                if (!sameYear)
                    start += " " + startDate.ToString("yyyy", cultureInfo);
                end += " " + endDate.ToString("yyyy", cultureInfo);
            }

            return start + "-" + end;
        }
    }
}
