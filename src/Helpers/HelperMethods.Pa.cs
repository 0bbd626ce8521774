using JW_Scheduler.Models;
using System;
using System.Globalization;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        #region Date ranges for reports

        /// <summary>
        /// The months a report covers, as its title shows them: "March 2024" for one month, "March 2024 - May 2024" for more.
        /// </summary>
        public static string GetMonthRangeString(Month startMonth, Month endMonth, CultureInfo cultureInfo)
        {
            string startText = startMonth.Date.ToString("MMMM yyyy", cultureInfo);

            if (endMonth == null || (endMonth.Date.Year == startMonth.Date.Year && endMonth.Date.Month == startMonth.Date.Month))
            {
                return startText;
            }

            return startText + " - " + endMonth.Date.ToString("MMMM yyyy", cultureInfo);
        }

        /// <summary>
        /// A range of days in the user's date range format (Settings.DateRangeFormat: "MMMM dd", "dd MMMM" or "dd. MMMM"):
        /// the month is written once when both days fall in one month ("January 20-27", "20-27 January"), else on both sides
        /// ("January 30 - February 05"). shortMonth writes the month abbreviated; showYear adds the year (on both sides when
        /// the years differ).
        /// </summary>
        public static string GetDateRangeString(DateTime startDate, DateTime endDate, string dateRangeFormat, CultureInfo cultureInfo, bool shortMonth = false, bool showYear = false)
        {
            if (string.IsNullOrWhiteSpace(dateRangeFormat))
            {
                dateRangeFormat = "MMMM dd";
            }

            string format = shortMonth ? dateRangeFormat.Replace("MMMM", "MMM") : dateRangeFormat;
            string dayFormat = dateRangeFormat.Replace("MMMM", "").Trim();
            bool monthFirst = dateRangeFormat.TrimStart().StartsWith("M");
            bool sameYear = startDate.Year == endDate.Year;
            bool sameMonth = sameYear && startDate.Month == endDate.Month;

            string startText;
            string endText;

            if (sameMonth)
            {
                startText = monthFirst ? startDate.ToString(format, cultureInfo) : startDate.ToString(dayFormat, cultureInfo);
                endText = monthFirst ? endDate.ToString(dayFormat, cultureInfo) : endDate.ToString(format, cultureInfo);
            }
            else
            {
                startText = startDate.ToString(format, cultureInfo);
                endText = endDate.ToString(format, cultureInfo);
            }

            if (showYear && !sameYear)
            {
                startText += " " + startDate.ToString("yyyy", cultureInfo);
            }

            string rangeText = sameMonth ? startText + "-" + endText : startText + " - " + endText;

            if (showYear)
            {
                rangeText += " " + endDate.ToString("yyyy", cultureInfo);
            }

            return rangeText;
        }

        #endregion
    }
}
