/*
 * Reads a CSV file of congregations into a list of PublicSpeakerCongregation objects and returns
 * that list with any error text. Each dynamic record from HelperMethods.GetCSVRecords is checked
 * column by column with HasProperty, so a missing column leaves its field empty instead of failing
 * the import. The meeting day goes through HelperMethods.StringToDayOfWeek, and the meeting time
 * is parsed with a fixed fallback. Exceptions become the output string, and the records built
 * before the failure are still returned.
 */
using CsvHelper;
using CsvHelper.Configuration;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    internal static partial class DataImporterCSV
    {

        /// <summary>
        /// An empty output string means no exception was caught. If one was thrown partway through,
        /// the list still holds the records added before it, so callers can get a partial list
        /// together with an error message.
        /// </summary>
        public static (string output, List<PublicSpeakerCongregation> listOfCongregations) ImportPublicSpeakerCongregationsFromCSV(string fileName)
        {
            string output = string.Empty;
            List<PublicSpeakerCongregation> listOfCongregations = new List<PublicSpeakerCongregation>();

            try
            {
                // Each record is dynamic, so its members are resolved at run time. Every read
                // below is guarded by a HasProperty check so that a column absent from the file
                // does not cause an error.
                foreach (dynamic csvRecord in HelperMethods.GetCSVRecords(fileName, false, false))
                {
                    // Name
                    string name = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "name"))
                    {
                        name = csvRecord.name;
                    }

                    // Circuit Name
                    string circuitName = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "circuit"))
                    {
                        circuitName = csvRecord.circuit;
                    }

                    // Kingdom Hall Address
                    string kingdomHallAddress = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "kingdomhalladdress"))
                    {
                        kingdomHallAddress = csvRecord.kingdomhalladdress;
                    }

                    // WeekendMeetingDay
                    string weekendMeetingDayStr = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "weekendmeetingday"))
                    {
                        weekendMeetingDayStr = csvRecord.weekendmeetingday;
                    }
                    // When the column is missing, an empty string is passed here, and the
                    // resulting day is whatever StringToDayOfWeek returns for it.
                    DayOfWeek weekendMeetingDay = HelperMethods.StringToDayOfWeek(weekendMeetingDayStr);

                    // Weekend Meeting Time
                    DateTime weekendMeetingTime = new DateTime();
                    if (HelperMethods.HasProperty(csvRecord, "weekendmeetingtime"))
                    {
                        // Dots are turned into colons so that both "19.30" and "19:30" parse
                        // against "H:mm" to a time of 19:30. Minutes must have two digits, so
                        // "9.3" fails. A failed parse leaves weekendMeetingTime at
                        // default(DateTime), so the discarded bool is not needed; that default is
                        // detected when the object is built.
                        _ = DateTime.TryParseExact(csvRecord.weekendmeetingtime.Replace('.', ':'), "H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out weekendMeetingTime);
                    }

                    // COBE - First Name
                    string cobeFirstName = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "cobefirstname"))
                    {
                        cobeFirstName = csvRecord.cobefirstname;
                    }

                    // COBE - Last Name
                    string cobeLastName = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "cobelastname"))
                    {
                        cobeLastName = csvRecord.cobelastname;
                    }

                    // COBE - Phone
                    string cobePhone = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "cobephone"))
                    {
                        cobePhone = csvRecord.cobephone;
                    }

                    // COBE - Email
                    string cobeEmail = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "cobeemail"))
                    {
                        cobeEmail = csvRecord.cobeemail;
                    }

                    // PTC - First Name
                    string ptcFirstName = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "ptcfirstname"))
                    {
                        ptcFirstName = csvRecord.ptcfirstname;
                    }

                    // PTC - Last Name
                    string ptcLastName = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "ptclastname"))
                    {
                        ptcLastName = csvRecord.ptclastname;
                    }

                    // PTC - Phone
                    string ptcPhone = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "ptcphone"))
                    {
                        ptcPhone = csvRecord.ptcphone;
                    }

                    // PTC - Email
                    string ptcEmail = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "ptcemail"))
                    {
                        ptcEmail = csvRecord.ptcemail;
                    }

                    // Notes
                    string notes = string.Empty;
                    if (HelperMethods.HasProperty(csvRecord, "notes"))
                    {
                        notes = csvRecord.notes;
                    }

                    // Missing text columns arrive here as empty strings. A time that was missing
                    // or failed to parse still equals default, so it is replaced by a fixed 09:30
                    // value.
                    PublicSpeakerCongregation publicSpeakerCongregation = new PublicSpeakerCongregation
                    {
                        Name = name,
                        CircuitName = circuitName,
                        KingdomHallAddress = kingdomHallAddress,
                        WeekendMeetingDay = weekendMeetingDay,
                        WeekendMeetingTime = (weekendMeetingTime != default) ? weekendMeetingTime : new DateTime(2000, 01, 01, 09, 30, 00),
                        COBEFirstName = cobeFirstName,
                        COBELastName = cobeLastName,
                        COBEEmail = cobeEmail,
                        COBEPhone = cobePhone,
                        PTCFirstName = ptcFirstName,
                        PTCLastName = ptcLastName,
                        PTCEmail = ptcEmail,
                        PTCPhone = ptcPhone,
                        Notes = notes
                    };

                    // Records are added in file order, with no check for duplicate names.
                    listOfCongregations.Add(publicSpeakerCongregation);
                }
            }
            catch (IOException)
            {
                // This handler sits before the general Exception handler, so IOException is
                // matched first; otherwise the general handler would catch it. The message tells
                // the user the file is still open elsewhere.
                output += Environment.NewLine + "DataImporterCSV - Import Public Speaker Congregations from CSV - IO ERROR" +
                    Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // Any other failure appends the full exception text, including the stack trace,
                // after a label naming this method.
                output += "DataImporterCSV - ImportPublicSpeakerCongregationsFromCSV()" +
                    Environment.NewLine + ex.ToString();
            }

            // Both values are always returned together, whether or not an exception was caught.
            return (output, listOfCongregations);
        }
    }
}
