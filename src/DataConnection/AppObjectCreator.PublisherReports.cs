/*
 * Turns publisher report records into ExpandoObject payloads with short keys: one object per
 * monthly report, and one per person summarising a September-to-August service year. Numeric
 * fields are added only when greater than zero, so consumers must treat a missing key as zero.
 * Both builders log any exception and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using JW_Scheduler.Models;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// Hours, BibleStudies and Credit are nullable, and a null compares as not greater than
        /// zero, so null and zero values are both left out of the object.
        /// </summary>
        private static ExpandoObject CreatePublisherReportObject(PublisherReport publisherReport)
        {
            try
            {
                dynamic obj = new ExpandoObject();
                obj.pID = publisherReport.PersonID.ToString();
                obj.d = publisherReport.Date.ToString("yyyy-MM-dd");
                obj.sIM = publisherReport.SharedInMinistry;
                obj.ap = publisherReport.AP;
                if (publisherReport.Hours > 0)
                { obj.h = publisherReport.Hours; }
                if (publisherReport.BibleStudies > 0)
                { obj.bS = publisherReport.BibleStudies; }
                if (publisherReport.Credit > 0)
                { obj.c = publisherReport.Credit; }
                obj.r = publisherReport.Remarks;

                return obj;
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog("Error AppConnector() - CreatePublisherReportObject: " + ex.ToString());
                return null;
            }
        }

        private static ExpandoObject CreatePublisherReportYearSummaryObject(JWSchedulerDataObject JWSchedulerDataObject
            , Person person)
        {
            try
            {
                dynamic obj = new ExpandoObject();

                // From January to September the window is the service year that began two
                // Septembers ago, for example a run in March 2024 starts at 2022-09-01.
                DateTime startDate = new DateTime(DateTime.Now.Year - 2, 9, 1);

                // From October to December it starts last September, for example November 2024
                // starts at 2023-09-01.
                if (DateTime.Now.Month > 9)
                {
                    startDate = new DateTime(DateTime.Now.Year - 1, 9, 1);
                }

                double hours = 0;
                int bibleStudies = 0;
                int credits = 0;

                // The window is half-open, from startDate up to but excluding the same day a year
                // later. The query is lazy, so each Count() below enumerates the list again.
                IEnumerable<PublisherReport> publisherReports = JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID
                    && x.Date >= startDate && x.Date < startDate.AddYears(1));

                foreach (PublisherReport publisherReport in publisherReports)
                {
                    if (publisherReport.Hours != null)
                    {
                        hours = hours + (double)publisherReport.Hours;
                    }

                    if (publisherReport.BibleStudies != null)
                    {
                        bibleStudies = bibleStudies + (int)publisherReport.BibleStudies;
                    }

                    if (publisherReport.Credit != null)
                    {
                        credits = credits + (int)publisherReport.Credit;
                    }
                }

                // The total rounds half away from zero, so 10.5 hours becomes 11.
                hours = Math.Round(hours, 0, MidpointRounding.AwayFromZero);

                int hoursAverage = 0;
                int bibleStudiesAverage = 0;
                int creditsAverage = 0;

                // Reports with null fields still count toward the divisor. The averages use the
                // default banker's rounding, so 10 hours over 4 reports gives 2.5, which becomes
                // 2.
                if (publisherReports.Count() > 0)
                {
                    hoursAverage = (int)Math.Round(hours / publisherReports.Count(), 0);
                    // Casting to double avoids integer division, which would truncate 5 / 2 to 2
                    // before rounding.
                    bibleStudiesAverage = (int)Math.Round(bibleStudies / (double)publisherReports.Count(), 0);
                    creditsAverage = (int)Math.Round(credits / (double)publisherReports.Count(), 0);
                }

                obj.pID = person.PersonID.ToString();
                // The year is labelled by the year in which the window ends, so 2022-09-01 gives
                // 2023.
                obj.y = startDate.Year + 1;
                if (hours > 0)
                {
                    obj.h = hours;
                }
                if (bibleStudies > 0)
                {
                    obj.bS = bibleStudies;
                }
                if (credits > 0)
                {
                    obj.c = credits;
                }
                if (hoursAverage > 0)
                {
                    obj.hA = hoursAverage;
                }
                if (bibleStudiesAverage > 0)
                {
                    obj.bSA = bibleStudiesAverage;
                }
                if (creditsAverage > 0)
                {
                    obj.cA = creditsAverage;
                }

                return obj;
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog("Error AppConnector() - CreatePublisherReportYearSummaryObject: " + ex.ToString());
                return null;
            }
        }
    }
}
