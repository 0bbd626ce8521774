using System;
using System.Linq;
using JW_Scheduler.Helpers;
using Xunit;

namespace JW_Scheduler.Tests
{
    public class HelperMethodsDateTests
    {
        [Fact]
        public void GetNextWeekdayGivesTheFirstMatchingDayOnOrAfterTheStart()
        {
            var wednesday = new DateTime(2025, 9, 17, 14, 30, 0);

            // the same day when it already matches, keeping the time of day
            Assert.Equal(wednesday, wednesday.GetNextWeekday(DayOfWeek.Wednesday));
            // later in the same week
            Assert.Equal(new DateTime(2025, 9, 20, 14, 30, 0), wednesday.GetNextWeekday(DayOfWeek.Saturday));
            Assert.Equal(new DateTime(2025, 9, 21, 14, 30, 0), wednesday.GetNextWeekday(DayOfWeek.Sunday));
            // the following week when the day has passed
            Assert.Equal(new DateTime(2025, 9, 22, 14, 30, 0), wednesday.GetNextWeekday(DayOfWeek.Monday));
            Assert.Equal(new DateTime(2025, 9, 23, 14, 30, 0), wednesday.GetNextWeekday(DayOfWeek.Tuesday));
            // the static form the program also uses, across a month and a year end
            Assert.Equal(new DateTime(2025, 12, 29), HelperMethods.GetNextWeekday(new DateTime(2025, 12, 27), DayOfWeek.Monday));
            Assert.Equal(new DateTime(2026, 1, 3), HelperMethods.GetNextWeekday(new DateTime(2025, 12, 28), DayOfWeek.Saturday));
            // the program's idiom for the Monday of the week of a date
            foreach (var day in Enumerable.Range(0, 7).Select(i => new DateTime(2025, 9, 15).AddDays(i)))
                Assert.Equal(new DateTime(2025, 9, 15), HelperMethods.GetNextWeekday(day.AddDays(-6), DayOfWeek.Monday));
        }

        [Fact]
        public void MondayAndSaturdayOfTheWeekBelongToTheMondayToSundayWeek()
        {
            var monday = new DateTime(2025, 9, 15);
            var saturday = new DateTime(2025, 9, 20);

            for (int i = 0; i < 7; i++)
            {
                var day = monday.AddDays(i).AddHours(19);
                Assert.Equal(monday, HelperMethods.GetMondayOfWeek(day));
                Assert.Equal(saturday, HelperMethods.GetSaturdayOfWeek(day));
            }

            // Sunday belongs to the Saturday before it, the next Monday starts a new week
            Assert.Equal(saturday, HelperMethods.GetSaturdayOfWeek(new DateTime(2025, 9, 21)));
            Assert.Equal(new DateTime(2025, 9, 27), HelperMethods.GetSaturdayOfWeek(new DateTime(2025, 9, 22)));
            // weeks across a year end
            Assert.Equal(new DateTime(2025, 12, 29), HelperMethods.GetMondayOfWeek(new DateTime(2026, 1, 4)));
            Assert.Equal(new DateTime(2026, 1, 3), HelperMethods.GetSaturdayOfWeek(new DateTime(2025, 12, 31)));

            Assert.True(new DateTime(2025, 9, 20).IsWeekendDate());
            Assert.True(HelperMethods.IsWeekendDate(new DateTime(2025, 9, 21)));
            Assert.False(new DateTime(2025, 9, 19).IsWeekendDate());
            Assert.False(new DateTime(2025, 9, 22).IsWeekendDate());
        }

        [Fact]
        public void MeetingDateAndTimeComeFromTheCongregationsMeetingDayAndTime()
        {
            var monday = new DateTime(2025, 9, 15);
            var saturday = new DateTime(2025, 9, 20);
            var evening = new DateTime(1, 1, 1, 19, 30, 0);
            var morning = new DateTime(2000, 6, 1, 9, 45, 0);

            // midweek: the meeting day of the week of the Monday, at the meeting time
            Assert.Equal(new DateTime(2025, 9, 17, 19, 30, 0), HelperMethods.MondayDateToMidweekMeetingDateTime(monday, DayOfWeek.Wednesday, evening));
            Assert.Equal(new DateTime(2025, 9, 15, 19, 30, 0), HelperMethods.MondayDateToMidweekMeetingDateTime(monday, DayOfWeek.Monday, evening));
            Assert.Equal(new DateTime(2025, 9, 19, 19, 30, 0), HelperMethods.MondayDateToMidweekMeetingDateTime(monday, DayOfWeek.Friday, evening));
            // a date later in the week is taken to its Monday first
            Assert.Equal(new DateTime(2025, 9, 16, 19, 30, 0), HelperMethods.MondayDateToMidweekMeetingDateTime(new DateTime(2025, 9, 18, 8, 0, 0), DayOfWeek.Tuesday, evening));

            // weekend: Saturday or the Sunday after the Saturday
            Assert.Equal(new DateTime(2025, 9, 20, 9, 45, 0), HelperMethods.SaturdayDateToWeekendMeetingDateTime(saturday, DayOfWeek.Saturday, morning));
            Assert.Equal(new DateTime(2025, 9, 21, 9, 45, 0), HelperMethods.SaturdayDateToWeekendMeetingDateTime(saturday, DayOfWeek.Sunday, morning));
            // a Sunday date stays in the week of the Saturday before it
            Assert.Equal(new DateTime(2025, 9, 21, 9, 45, 0), HelperMethods.SaturdayDateToWeekendMeetingDateTime(new DateTime(2025, 9, 21), DayOfWeek.Sunday, morning));

            // the meeting day and time for next year apply from 1 January of that year
            var thisYear = HelperMethods.GetMeetingDayAndTime(new DateTime(2025, 12, 31), DayOfWeek.Sunday, morning, 2026, DayOfWeek.Saturday, evening);
            Assert.Equal(DayOfWeek.Sunday, thisYear.day);
            Assert.Equal(morning, thisYear.time);
            var nextYear = HelperMethods.GetMeetingDayAndTime(new DateTime(2026, 1, 1), DayOfWeek.Sunday, morning, 2026, DayOfWeek.Saturday, evening);
            Assert.Equal(DayOfWeek.Saturday, nextYear.day);
            Assert.Equal(evening, nextYear.time);
            var noNextYear = HelperMethods.GetMeetingDayAndTime(new DateTime(2030, 1, 1), DayOfWeek.Sunday, morning, 0, DayOfWeek.Saturday, evening);
            Assert.Equal(DayOfWeek.Sunday, noNextYear.day);
        }

        [Fact]
        public void ChangeTimeKeepsTheDateAndSetsTheTime()
        {
            var date = new DateTime(2025, 9, 17, 7, 5, 3, 9);

            Assert.Equal(new DateTime(2025, 9, 17, 19, 30, 0, 0), date.ChangeTime(19, 30, 0, 0));
            Assert.Equal(new DateTime(2025, 9, 17, 0, 0, 0, 0), HelperMethods.ChangeTime(date, 0, 0, 0, 0));
        }

        [Fact]
        public void ServiceYearRunsFromSeptemberToAugustAndIsNamedByItsEnd()
        {
            Assert.Equal(2026, HelperMethods.DateToServiceYear(new DateTime(2025, 9, 1)));
            Assert.Equal(2026, HelperMethods.DateToServiceYear(new DateTime(2025, 12, 31)));
            Assert.Equal(2026, HelperMethods.DateToServiceYear(new DateTime(2026, 8, 31)));
            Assert.Equal(2025, HelperMethods.DateToServiceYear(new DateTime(2025, 8, 31)));
        }

        [Fact]
        public void DayNamesAndNumbersTurnIntoDaysOfTheWeek()
        {
            Assert.Equal(DayOfWeek.Wednesday, HelperMethods.StringToDayOfWeek("Wednesday"));
            Assert.Equal(DayOfWeek.Thursday, HelperMethods.StringToDayOfWeek("thu"));
            Assert.Equal(DayOfWeek.Saturday, HelperMethods.StringToDayOfWeek(" SAT "));
            Assert.Equal(DayOfWeek.Tuesday, HelperMethods.StringToDayOfWeek("2"));
            Assert.Equal(DayOfWeek.Sunday, HelperMethods.StringToDayOfWeek("7"));
            Assert.Equal(DayOfWeek.Sunday, HelperMethods.StringToDayOfWeek(""));
        }

        [Fact]
        public void DataHasExpiredOnlyWhenAnExpiryDateIsSetAndPassed()
        {
            Assert.False(HelperMethods.HasDataExpired(null));
            Assert.False(HelperMethods.HasDataExpired(DateTime.MinValue));
            Assert.False(HelperMethods.HasDataExpired(DateTime.UtcNow.AddDays(1)));
            Assert.True(HelperMethods.HasDataExpired(DateTime.UtcNow.AddDays(-1)));
        }
    }
}
