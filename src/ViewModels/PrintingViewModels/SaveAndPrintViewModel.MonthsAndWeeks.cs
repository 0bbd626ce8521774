/*
 * Builds the month choices for the print dialog from the selected report type, then picks default
 * month, start and end selections from that list. Each report type group gets its own window of
 * first-of-month dates around today, except CLM and weekly overview reports, which take their
 * months from schedules that have meeting data. SetWeeks then reads SelectedMonth to list the
 * Mondays of that month. So SetMonths must run before SetWeeks whenever the report type changes,
 * or the weeks reflect a stale month.
 */
using JW_Scheduler.Models;
using MicroMvvm;
using System;
using System.Linq;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    partial class SaveAndPrintViewModel : ObservableObject
    {
        /// <summary>
        /// Each branch fills MonthsList with first-of-month dates and is chosen by the first
        /// matching condition, so a type listed in two conditions uses the earlier one. A report
        /// type matching no branch leaves the list empty, and every selection below ends up null.
        /// </summary>
        private void SetMonths()
        {
            MonthsList.Clear();

            if (SelectedReportType == UI_Objects.Enums.ReportTypes.CongregationSummary || SelectedReportType == UI_Objects.Enums.ReportTypes.CongregationFieldServiceSummary ||
                SelectedReportType == UI_Objects.Enums.ReportTypes.GroupFieldServiceSummary || SelectedReportType == UI_Objects.Enums.ReportTypes.PublishersFieldServiceSummary ||
                SelectedReportType == UI_Objects.Enums.ReportTypes.JWOrgSummary || SelectedReportType == UI_Objects.Enums.ReportTypes.RegularPioneerHours ||
                SelectedReportType == UI_Objects.Enums.ReportTypes.CircuitOverseerReport)
            {
                DateTime date;
                // Starts at the first of the previous month and steps back to the record-keep
                // start date inclusive, newest first. On 15 May 2024 the first entry is April
                // 2024, so the current month is never offered here.
                for (date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1); date >= UI_Objects.ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE; date = date.AddMonths(-1))
                {
                    MonthsList.Add(new Month()
                    {
                        Date = date,
                        Number = date.Month,
                        Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo)
                    });
                }
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.GroupFieldServiceReportsCollection || SelectedReportType == UI_Objects.Enums.ReportTypes.FieldServiceSchedule ||
                     SelectedReportType == UI_Objects.Enums.ReportTypes.PublicWitnessingSchedule)
            {
                // Starts three months ahead and walks back while the date is on or after the
                // moment three months ago, time of day included. On 15 May 2024 at 10:00 this
                // gives August 2024 down to March 2024; February 1 is earlier than 15 February at
                // 10:00 and is left out.
                DateTime date = new DateTime(DateTime.Now.AddMonths(3).Year, DateTime.Now.AddMonths(3).Month, 1);

                while (date >= DateTime.Now.AddMonths(-3))
                {
                    MonthsList.Add(new Month()
                    {
                        Date = date,
                        Number = date.Month,
                        Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo)
                    });

                    date = date.AddMonths(-1);
                }
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.DutiesUsageHistory || SelectedReportType == UI_Objects.Enums.ReportTypes.Pioneers)
            {
                // Same walk-back from four months ahead. On 15 May 2024 the list runs from
                // September 2024 down to June 2023, because 1 May 2023 falls before 15 May 2023.
                DateTime date = new DateTime(DateTime.Now.AddMonths(4).Year, DateTime.Now.AddMonths(4).Month, 1);

                while (date >= DateTime.Now.AddMonths(-12))
                {
                    MonthsList.Add(new Month()
                    {
                        Date = date,
                        Number = date.Month,
                        Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo)
                    });

                    date = date.AddMonths(-1);
                }
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.AllAssignmentsAndDutiesByPerson || SelectedReportType == UI_Objects.Enums.ReportTypes.DutiesSchedule ||
                     SelectedReportType == UI_Objects.Enums.ReportTypes.CleaningSchedule || SelectedReportType == UI_Objects.Enums.ReportTypes.GardenCareSchedule || SelectedReportType == UI_Objects.Enums.ReportTypes.MaintenanceScheduleMonthly ||
                     SelectedReportType == UI_Objects.Enums.ReportTypes.MaintenanceDutiesByPerson)
            {
                // On 15 May 2024 this gives September 2024 down to February 2024, since the limit
                // is 15 January 2024.
                DateTime date = new DateTime(DateTime.Now.AddMonths(4).Year, DateTime.Now.AddMonths(4).Month, 1);

                while (date >= DateTime.Now.AddMonths(-4))
                {
                    MonthsList.Add(new Month()
                    {
                        Date = date,
                        Number = date.Month,
                        Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo)
                    });

                    date = date.AddMonths(-1);
                }
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.PublicTalkAssignments || SelectedReportType == UI_Objects.Enums.ReportTypes.PublicTalkSchedule ||
                     SelectedReportType == UI_Objects.Enums.ReportTypes.UpcomingPublicSpeakers || SelectedReportType == UI_Objects.Enums.ReportTypes.VisitingSpeakerInvitations)
            {
                // Public talk reports reach furthest ahead. On 15 May 2024 the list runs from
                // November 2025 down to December 2023, the limit being 15 November 2023.
                DateTime date = new DateTime(DateTime.Now.AddMonths(18).Year, DateTime.Now.AddMonths(18).Month, 1);

                while (date >= DateTime.Now.AddMonths(-6))
                {
                    MonthsList.Add(new Month()
                    {
                        Date = date,
                        Number = date.Month,
                        Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo)
                    });

                    date = date.AddMonths(-1);
                }
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.CongregationEvents || SelectedReportType == UI_Objects.Enums.ReportTypes.PublicSpeakersAvailability)
            {
                // The only branch that lists months in ascending order, from the current month
                // forward. On 15 May 2024 it yields May 2024 through May 2025, thirteen entries,
                // as 1 May 2025 is still before 15 May 2025.
                DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                while (date <= DateTime.Now.AddMonths(12))
                {
                    MonthsList.Add(new Month()
                    {
                        Date = date,
                        Number = date.Month,
                        Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo)
                    });

                    date = date.AddMonths(1);
                }
            }
            else if (SelectedReportCategory == UI_Objects.Enums.ReportCategories.CLM || SelectedReportType == UI_Objects.Enums.ReportTypes.WeeklyOverview)
            {
                // Months come from schedule data rather than from the calendar, newest first, and
                // schedules without meeting data are skipped. Names use the program language
                // culture, unlike the other branches, which use the congregation language.
                foreach (CLMSchedule item in JWSchedulerDataObject.CLMSchedulesList.Where(x => x.HasMeetingData).OrderByDescending(x => x.Date))
                {
                    // Several schedules share a month, so a month is added only the first time its
                    // year and month appear.
                    if (!MonthsList.Any(x => x.Date.Year == item.Date.Year && x.Date.Month == item.Date.Month))
                    {
                        MonthsList.Add(new Month()
                        {
                            Date = new DateTime(item.Date.Year, item.Date.Month, 1),
                            Number = item.Date.Month,
                            Name = item.Date.ToString("MMMM yyyy", JWSchedulerDataObject.ProgramLanguageCultureInfo)
                        });
                    }
                }
            }

            // Prefers the current month and falls back to the previous one. In the first branch
            // the current month is never listed, so the fallback is what applies there. For CLM
            // data with neither month present, SelectedMonth stays null.
            SelectedMonth = MonthsList.FirstOrDefault(x => x.Date.Year == DateTime.Now.Year && x.Date.Month == DateTime.Now.Month);
            if (SelectedMonth == null)
                SelectedMonth = MonthsList.FirstOrDefault(x => x.Date.Year == DateTime.Now.AddMonths(-1).Year && x.Date.Month == DateTime.Now.AddMonths(-1).Month);

            // Cleared so that choices tied to the previous report type do not carry over; each
            // branch below then sets the range again.
            SelectedYear = null;
            SelectedStartMonth = null;
            SelectedEndMonth = null;

            if (SelectedReportType == UI_Objects.Enums.ReportTypes.CircuitOverseerReport || SelectedReportType == UI_Objects.Enums.ReportTypes.PublishersFieldServiceSummary)
            {
                // Uses the latest submitted congregation report dated no later than now as the end
                // of the range.
                CongregationFieldServiceReport recentCongregationFieldServiceReport = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date <= DateTime.Now && x.Submitted)
                                                                                                                                           .OrderByDescending(x => x.Date).FirstOrDefault();
                if (recentCongregationFieldServiceReport != null)
                {
                    // The start is five months before the report date, giving a six-month span. A
                    // report dated 1 April 2024 gives November 2023 to April 2024. Entries are
                    // matched by exact date, so either end stays null when no entry has that date.
                    SelectedStartMonth = MonthsList.FirstOrDefault(x => x.Date.Date == recentCongregationFieldServiceReport.Date.AddMonths(-5).Date);
                    SelectedEndMonth = MonthsList.FirstOrDefault(x => x.Date.Date == recentCongregationFieldServiceReport.Date.Date);
                }
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.AllAssignmentsAndDutiesByPerson)
            {
                // Each range below is matched by exact date against the first-of-month entries. An
                // end is set only when some entry's date equals that day; otherwise it stays null.
                SelectedStartMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.Date);
                SelectedEndMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.AddMonths(4).Date);
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.RegularPioneerHours)
            {
                SelectedStartMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.Date);
                SelectedEndMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.AddMonths(12).Date);
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.SchoolUsageHistory || SelectedReportType == UI_Objects.Enums.ReportTypes.NonSchoolUsageHistory ||
                     SelectedReportType == UI_Objects.Enums.ReportTypes.DutiesUsageHistory)
            {
                SelectedStartMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.AddMonths(-12).Date);
                SelectedEndMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.Date);
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.PublicTalkSchedule)
            {
                SelectedStartMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.Date);
                SelectedEndMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.AddMonths(6).Date);
            }
            else if (SelectedReportType == UI_Objects.Enums.ReportTypes.DutiesSchedule || SelectedReportType == UI_Objects.Enums.ReportTypes.CleaningSchedule ||
                     SelectedReportType == UI_Objects.Enums.ReportTypes.GardenCareSchedule || SelectedReportType == UI_Objects.Enums.ReportTypes.MaintenanceDutiesByPerson)
            {
                SelectedStartMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.Date);
                SelectedEndMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.AddMonths(4).Date);
            }
            else
            {
                // Any type not named above defaults to the previous month as start and the current
                // month as end.
                SelectedStartMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.AddMonths(-1).Date);
                SelectedEndMonth = MonthsList.FirstOrDefault(x => x.Date.Date == DateTime.Now.Date);
            }
        }

        /// <summary>
        /// Rebuilds Weeks as one entry per Monday that falls inside SelectedMonth, all marked
        /// selected. For May 2024, which begins on a Wednesday, this gives the 6th, 13th, 20th and
        /// 27th. Days of a week that begins in the previous month are not represented here.
        /// </summary>
        private void SetWeeks()
        {
            Weeks.Clear();

            if (SelectedMonth != null)
            {
                // DaysInMonth handles month length and leap years, so February 2024 is scanned
                // through the 29th.
                for (int i = 1; i <= DateTime.DaysInMonth(SelectedMonth.Date.Year, SelectedMonth.Date.Month); i++)
                {
                    DateTime date = new DateTime(SelectedMonth.Date.Year, SelectedMonth.Date.Month, i);

                    if (date.DayOfWeek == DayOfWeek.Monday)
                    {
                        Weeks.Add(new Week()
                        {
                            Date = new DateTime(SelectedMonth.Date.Year, SelectedMonth.Date.Month, i),
                            DisplayDate = new DateTime(SelectedMonth.Date.Year, SelectedMonth.Date.Month, i).Date.ToString(JWSchedulerDataObject.Settings.DateFormat),
                            IsSelected = true
                        });
                    }
                }
            }

            // Raised even when SelectedMonth is null and Weeks was left empty, so bindings always
            // re-read the list after a rebuild.
            RaisePropertyChanged("Weeks");
        }
    }
}
