/*
 * Reads monthly field service rows from a CSV file and turns each usable row into a
 * PublisherRecordCSV. Each row is checked in turn: a parsable, recent-enough date is required,
 * then either a positive person ID or both first and last names. Rows that fail are skipped, and a
 * line explaining why is added to a running message. Other columns are optional and are copied
 * only when present. Exceptions are caught rather than thrown, so the caller always gets both the
 * message text and whatever records were collected before any failure.
 */
using CsvHelper;
using CsvHelper.Configuration;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Transactions;
using System.Windows;
using static Google.Protobuf.WellKnownTypes.Field.Types;

namespace JW_Scheduler.DataConnection
{
    static partial class DataImporterCSV
    {
        
        /// <summary>
        /// Returns the accumulated message text and the parsed records. An empty message means
        /// every row was imported.
        /// </summary>
        public static (string, List<PublisherRecordCSV>) ImportFieldServiceFromCSV(string fileName)
        {
            string msg = "";
            var results = new List<PublisherRecordCSV>();
            try
            {
                // Rows come back as dynamic objects, so every column is checked with HasProperty
                // before it is read; reading an absent column directly would throw.
                foreach (dynamic record in HelperMethods.GetCSVRecords(fileName, false, false))
                {
                    DateTime date = DateTime.MinValue;
                    if (record.HasProperty(typeof(HelperMethods), "date"))
                    {
                        // The date must be a four-digit year, a dash and a two-digit month, and it
                        // parses to the first day of that month. If parsing fails, date stays at
                        // DateTime.MinValue, which the next check treats as a bad format.
                        DateTime.TryParseExact(record.date, "yyyy-MM", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                    }                
                    else
                    {
                        msg += " - Cannot Import record. Missing Date." + Environment.NewLine;
                        continue;
                    }
                    if (date == DateTime.MinValue)
                    {
                        msg += " - Cannot Import record. Cannot read Date, format incorrect. Please use 'yyyy-MM'. Date: " + record.date + Environment.NewLine;
                        continue;
                    }                   
                    // Rows dated before the retention start constant are rejected rather than
                    // stored.
                    if (date < ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE)
                    {
                        msg += " - Cannot Import record. Date is too old. Date: " + record.date + Environment.NewLine;
                        continue;
                    }
                        
                    string firstName = "";
                    string lastName = "";
                    if (record.HasProperty(typeof(HelperMethods), "firstname"))
                    {
                        firstName = record.firstname;
                    }
                    if (record.HasProperty(typeof(HelperMethods), "lastname"))
                    {
                        lastName = record.lastname;
                    }

                    // personId stays 0 when the column is missing or not an integer, and 0 or a
                    // negative value does not count as an identifier.
                    int personId = 0;
                    if (record.HasProperty(typeof(HelperMethods), "personid"))
                    {
                        Int32.TryParse(record.personid, out personId);
                    }

                    // A positive ID alone is enough to keep a row, even when both names are blank;
                    // without an ID, both names must be non-blank.
                    if (personId > 0 || (!string.IsNullOrWhiteSpace(firstName) && !string.IsNullOrWhiteSpace(lastName)))
                    {
                        PublisherRecordCSV wrkRcd = new PublisherRecordCSV()
                        {
                            FirstName = firstName,
                            LastName = lastName,
                            PersonID = personId
                        };
                        if (date != DateTime.MinValue)
                        {
                            wrkRcd.Date = date;
                        }
                        if (record.HasProperty(typeof(HelperMethods), "sharedinministry"))
                        {
                            // Only the first letter of the uppercased text is checked, so "true"
                            // or "T" gives true, while "yes" or an empty cell gives false.
                            wrkRcd.SharedInMinistry = ((string)record.sharedinministry).ToUpper().FirstOrDefault() == 'T';
                        }
                        if (record.HasProperty(typeof(HelperMethods), "hours"))
                        {
                            float hours;
                            // Blank or non-numeric hours become null rather than 0, which keeps
                            // "not reported" apart from "zero hours". The value is parsed using
                            // the current culture.
                            wrkRcd.Hours = float.TryParse(record.hours, out hours) ? (float?)hours : null;
                        }
                        if (record.HasProperty(typeof(HelperMethods), "biblestudies"))
                        {
                            int bibleStudies;
                            wrkRcd.BibleStudies = Int32.TryParse(record.biblestudies, out bibleStudies) ? (int?)bibleStudies : null;
                        }
                        if (record.HasProperty(typeof(HelperMethods), "credit"))
                        {
                            int credit;
                            // Credit follows the same rule as hours and bible studies: unparsable
                            // text gives null.
                            wrkRcd.Credit = Int32.TryParse(record.credit, out credit) ? (int?)credit : null;
                        }
                        if (record.HasProperty(typeof(HelperMethods), "ap"))
                        {
                            string ap = record.ap;
                            // AP uses the same first-letter test as SharedInMinistry.
                            wrkRcd.AP = ap.ToUpper().FirstOrDefault() == 'T';
                        }
                        if (record.HasProperty(typeof(HelperMethods), "remarks"))
                        {
                            wrkRcd.Remarks = record.remarks;
                        }

                        results.Add(wrkRcd);
                    }
                    else
                    {
                        // This branch is reached only when there is no usable ID and a name is
                        // blank. If both names are blank, only the first-name message is written.
                        if (string.IsNullOrWhiteSpace(firstName))
                        {
                            msg += " - Cannot Import record. First Name is missing or blank." + Environment.NewLine;
                        }
                        else if (string.IsNullOrWhiteSpace(lastName))
                        {
                            msg += " - Cannot Import record. Last Name is missing or blank." + Environment.NewLine;
                        }
                    }
                }
            }
            catch (IOException)
            {
                msg += Environment.NewLine +
                    "DataImporterCSV - Import FieldService from CSV - IOERROR" + Environment.NewLine +
                    "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                msg += "DataImporterCSV - ImportFieldServiceFromCSV()" + Environment.NewLine +
                    ex.ToString();
            }
            return (msg, results);
        }
    }
}
