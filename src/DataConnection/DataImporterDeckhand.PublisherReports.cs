/*
 * Imports publisher reports from a CSV file into the in-memory data object and returns a text log
 * instead of throwing. Each row is matched to an existing person by first and last name, and its
 * date is parsed with the caller's chosen format. A PublisherReport is then built from whichever
 * optional columns the row has and passed to AddUpdatePublisherReport. Rows with no matching
 * person or no usable date are skipped and logged with an "x" line, while imported rows get a "-"
 * line.
 */
using System;
using System.IO;
using System.Linq;
using CsvHelper;

namespace JW_Scheduler.DataConnection
{
    partial class DataImporterDeckhand
    {
        private static string ImportDeckhandPublisherReports(Models.JWSchedulerDataObject JWSchedulerDataObject, string fileName, string selectedDateFormat)
        {
            // Log built up row by row; a run over no rows returns an empty string.
            string message = "";

            try
            {
                var records = JW_Scheduler.Helpers.HelperMethods.GetCSVRecords(fileName, false, false);
                foreach (var record in records)
                {
                    string firstName = "";
                    string lastName = "";

                    // Rows are dynamic objects, so each column is checked with HasProperty before
                    // access; a missing name column leaves the empty string.
                    if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "first_name")) firstName = record.first_name;
                    if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "last_name")) lastName = record.last_name;

                    // Matching ignores case and surrounding whitespace, and persons with a blank
                    // first or last name never match, so a row missing either name column always
                    // ends as "Person not found". If several persons share the name, the first in
                    // PersonsList wins.
                    var person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.FirstName) && x.FirstName.Trim().ToLower() == firstName.Trim().ToLower() && !string.IsNullOrWhiteSpace(x.LastName) && x.LastName.Trim().ToLower() == lastName.Trim().ToLower());
                    if (person != null)
                    {
                        // The default DateTime serves as a "no date" marker, tested below; it
                        // stays default when neither date column exists.
                        DateTime reportDateTime = new DateTime();
                        string reportDateStr = "";

                        // "date" wins over "report_date"; the latter is read only when the row has
                        // no "date" column.
                        if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "date"))
                        {
                            reportDateStr = record.date;
                            reportDateTime = JW_Scheduler.Helpers.HelperMethods.GetDateFromString(reportDateStr, selectedDateFormat).Item1;
                        }
                        else if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "report_date"))
                        {
                            reportDateStr = record.report_date;
                            reportDateTime = JW_Scheduler.Helpers.HelperMethods.GetDateFromString(reportDateStr, selectedDateFormat).Item1;
                        }

                        if (reportDateTime != new DateTime())
                        {
                            var publisherReport = new Models.PublisherReport { PersonID = person.PersonID, Date = reportDateTime };

                            // Optional fields
                            if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "shared_in_ministry"))
                            {
                                // Only the first character of the upper-cased value counts, so
                                // "Yes", "y" and "Y" all set the flag, while an empty value gives
                                // '\0' and leaves it unset.
                                char sharedFlag = ((string)record.shared_in_ministry.ToUpper()).FirstOrDefault();
                                if (sharedFlag == 'Y')
                                {
                                    publisherReport.SharedInMinistry = true;
                                }
                            }
                            if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "hours"))
                            {
                                float hours = 0;
                                // A failed parse leaves zero, and zero or negative values are not
                                // stored, so "abc" or "0" keep the report's default Hours; parsing
                                // follows the current culture's number format.
                                float.TryParse(record.hours, out hours);
                                if (hours > 0) publisherReport.Hours = hours;
                            }
                            if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "bible_studies"))
                            {
                                int bibleStudies = 0;
                                // Same rule as hours: unparsable, zero or negative counts are
                                // ignored.
                                int.TryParse(record.bible_studies, out bibleStudies);
                                if (bibleStudies > 0) publisherReport.BibleStudies = bibleStudies;
                            }
                            if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "hour_credits"))
                            {
                                int hourCredits = 0;
                                // Same rule as hours; only a positive whole number sets Credit, so
                                // "1.5" fails to parse and is dropped.
                                int.TryParse(record.hour_credits, out hourCredits);
                                if (hourCredits > 0) publisherReport.Credit = hourCredits;
                            }
                            if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "remarks"))
                            {
                                publisherReport.Remarks = record.remarks;
                            }
                            if (JW_Scheduler.Helpers.HelperMethods.HasProperty(record, "publisher_type"))
                            {
                                string publisherType = record.publisher_type;
                                // Exact, case-sensitive comparison: "ap" does not set AP.
                                if (publisherType == "AP" || publisherType == "CA")
                                {
                                    publisherReport.AP = true;
                                }
                            }

                            //Add to database
                            JWSchedulerDataObject.AddUpdatePublisherReport(publisherReport, false);
                            // The logged date uses the settings' short format, not the CSV's
                            // original text.
                            message += " - Adding Publisher Report for: " + person.DisplayName + ", Date: " + publisherReport.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                        }
                        else
                        {
                            message += " x Cannot import Publisher Report - Invalid Date. dateString: " + reportDateStr + Environment.NewLine;
                        }
                    }
                    else
                    {
                        message += " x Cannot import Publisher Report - Person not found. First Name: " + firstName + ", Last Name: " + lastName + Environment.NewLine;
                    }
                }
            }
            catch (IOException)
            {
                // Any exception ends the whole import; rows handled before it have already been
                // passed to AddUpdatePublisherReport and are not rolled back.
                message += Environment.NewLine + "ImportDeckhandPersons() - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing." + Environment.NewLine;
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes into the returned log.
                message += Environment.NewLine + "ImportDeckhandPersons() - ERROR" + Environment.NewLine + ex.ToString() + Environment.NewLine;
            }

            return message;
        }
    }
}
