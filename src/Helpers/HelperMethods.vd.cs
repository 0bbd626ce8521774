using System;
using System.Globalization;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// A date range in the user's date range format (Settings.DateRangeFormat): "MMMM dd" gives "January 20-27",
        /// the other ("dd MMMM") gives "20-27 January"; the month is repeated when the range crosses months.
        /// </summary>
        /// <param name="shortMonth">Abbreviated month names (MMM)</param>
        /// <param name="includeYear">Add the year (to both ends when the range crosses years)</param>
        public static string GetDateRangeString(DateTime startDate, DateTime endDate, string dateRangeFormat, CultureInfo cultureInfo, bool shortMonth = false, bool includeYear = false)
        {
            string month = shortMonth ? "MMM" : "MMMM";
            bool dayFirst = dateRangeFormat != "MMMM dd";
            bool sameYear = startDate.Year == endDate.Year;
            bool sameMonth = sameYear && startDate.Month == endDate.Month;

            string startFormat;
            string endFormat;

            if (dayFirst)
            {
                startFormat = sameMonth ? "dd" : "dd " + month;
                endFormat = "dd " + month;

                if (includeYear)
                {
                    startFormat += sameYear ? "" : " yyyy";
                    endFormat += " yyyy";
                }
            }
            else
            {
                startFormat = month + " dd";
                endFormat = sameMonth ? "dd" : month + " dd";

                if (includeYear)
                {
                    startFormat += sameYear ? "" : ", yyyy";
                    endFormat += ", yyyy";
                }
            }

            if (startDate.Date == endDate.Date)
            {
                return endDate.ToString(dayFirst ? endFormat : (includeYear ? month + " dd, yyyy" : month + " dd"), cultureInfo);
            }

            return startDate.ToString(startFormat, cultureInfo) + "-" + endDate.ToString(endFormat, cultureInfo);
        }
    }
}
