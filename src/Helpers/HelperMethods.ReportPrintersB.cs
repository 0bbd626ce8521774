using JW_Scheduler.Models;
using System.Globalization;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// The months a report covers, as printed under its title: "MMMM yyyy" for one month, otherwise
        /// "MMMM yyyy - MMMM yyyy", with month names in the given culture.
        /// </summary>
        public static string GetMonthRangeString(Month startMonth, Month endMonth, CultureInfo cultureInfo)
        {
            string start = startMonth.Date.ToString("MMMM yyyy", cultureInfo);
            string end = endMonth.Date.ToString("MMMM yyyy", cultureInfo);

            if (start == end)
            {
                return start;
            }

            return start + " - " + end;
        }
    }
}
