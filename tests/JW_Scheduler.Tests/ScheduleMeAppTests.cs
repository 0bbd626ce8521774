using System;
using System.Globalization;
using JW_Scheduler.Helpers;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The rule the Schedule and Me view models rest on for their week and period headings (FieldService, Cleaning,
    /// GardenCare, COVisit schedules and the Me view's "not scheduled" lists): HelperMethods.GetDateRangeString.
    /// (The data object members written for these view models, GetPersonName(int) and ShouldChangeCongregationSharingPassword,
    /// read PersonsList, Congregation and Settings, which load WPF types, so they are not tested here.)
    /// </summary>
    public class ScheduleMeAppTests
    {
        private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-US");

        [Theory]
        // a week in one month, in each of the three date range formats of the settings
        // (the first two as Settings.DateRangeFormatExample shows them: "(January 20-27)", "(20-27 January)")
        [InlineData("2018-01-20", "2018-01-27", "MMMM dd", false, false, "January 20-27")]
        [InlineData("2018-01-20", "2018-01-27", "dd MMMM", false, false, "20-27 January")]
        [InlineData("2018-01-20", "2018-01-27", "dd. MMMM", false, false, "20.-27. January")]
        // a week across two months shows both months
        [InlineData("2018-01-29", "2018-02-04", "MMMM dd", false, false, "January 29-February 04")]
        [InlineData("2018-01-29", "2018-02-04", "dd MMMM", false, false, "29 January-04 February")]
        // short month names
        [InlineData("2018-01-29", "2018-02-04", "MMMM dd", true, false, "Jan 29-Feb 04")]
        // with the year: once in one year, on both dates across the new year
        [InlineData("2018-03-02", "2018-03-04", "dd MMMM", false, true, "02-04 March 2018")]
        [InlineData("2018-12-29", "2019-01-04", "MMMM dd", false, true, "December 29 2018-January 04 2019")]
        // the same month of two different years is not one month
        [InlineData("2018-01-29", "2019-01-30", "MMMM dd", false, false, "January 29-January 30")]
        public void DateRangeString_FollowsTheDateRangeFormat(string start, string end, string format, bool shortMonth, bool showYear, string expected)
        {
            var text = HelperMethods.GetDateRangeString(DateTime.Parse(start, CultureInfo.InvariantCulture), DateTime.Parse(end, CultureInfo.InvariantCulture), format, English, shortMonth, showYear);

            Assert.Equal(expected, text);
        }
    }
}
