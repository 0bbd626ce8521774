/*
 * Reads a CSV file of public talk rows and turns each row into a PublicTalkCSV, returning the rows
 * together with an error text. Each record from HelperMethods.GetCSVRecords is a dynamic object
 * whose lowercase column names are tested with HasProperty before being read. Absent columns fall
 * back to empty strings, zero or false. Dates are parsed with the caller's chosen format and then
 * passed to GetNextWeekday with Saturday. Failures are not thrown: they are caught and described
 * in the returned message, next to the rows already read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Dynamic;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;

namespace JW_Scheduler.DataConnection
{
    static partial class DataImporterCSV
    {
        /// <summary>
        /// The caller gets a tuple of an error text and the talks read. An empty error text means
        /// the loop ran to the end without an exception.
        /// </summary>
        public static (string, List<PublicTalkCSV>) ImportPublicTalksFromCSV(string fileName, string selectedDateFormat)
        {
            string errorMessage = "";

            // The list is created before the try block, so rows added before a failure are still
            // returned along with the error message.
            List<PublicTalkCSV> importedTalks = new List<PublicTalkCSV>();
            try
            {
                foreach (dynamic record in HelperMethods.GetCSVRecords(fileName, false, false))
                {
                    // The default DateTime stands for a missing or unparsed date. Only the first
                    // item of GetDateFromString's result is used.
                    DateTime date = new DateTime();
                    if (HelperMethods.HasProperty(record, "date"))
                    {
                        date = HelperMethods.GetDateFromString((string)record.date, selectedDateFormat).Item1;
                    }
                    // The weekday shift is skipped for the default value. This keeps a row without
                    // a usable date at the default rather than moving it.
                    if (date != new DateTime())
                    {
                        // The date is moved back five days before GetNextWeekday looks for a
                        // Saturday, so the stored date depends on that helper's rule from the
                        // earlier day.
                        date = HelperMethods.GetNextWeekday(date.AddDays(-5), DayOfWeek.Saturday);
                    }
                    string congregation = "";
                    if (HelperMethods.HasProperty(record, "congregation"))
                    {
                        congregation = (string)record.congregation;
                    }
                    string publicSpeaker = "";
                    if (HelperMethods.HasProperty(record, "publicspeaker"))
                    {
                        publicSpeaker = (string)record.publicspeaker;
                    }
                    int outlineNumber = 0;
                    // The "outlinenumber" column wins over "outline" when both exist. A value that
                    // does not parse leaves outlineNumber at 0, because TryParse sets its out
                    // argument to 0 on failure.
                    if (HelperMethods.HasProperty(record, "outlinenumber"))
                    {
                        int.TryParse(record.outlinenumber, out outlineNumber);
                    }
                    else if (HelperMethods.HasProperty(record, "outline"))
                    {
                        int.TryParse(record.outline, out outlineNumber);
                    }
                    string outlineName = "";
                    if (HelperMethods.HasProperty(record, "outlinename"))
                    {
                        outlineName = (string)record.outlinename;
                    }
                    int song = 0;
                    if (HelperMethods.HasProperty(record, "song"))
                    {
                        // A non-numeric or blank song cell gives 0.
                        int.TryParse(record.song, out song);
                    }
                    bool confirmed = false;
                    if (HelperMethods.HasProperty(record, "confirmed"))
                    {
                        // Only the first character counts after uppercasing. "true", "T" and
                        // "tRUE" give true, while "yes", "1" and an empty cell give false; for an
                        // empty cell FirstOrDefault returns '\0'. The "confirmed" column takes
                        // precedence over "speakerconfirmed".
                        confirmed = ((string)record.confirmed).ToUpper().FirstOrDefault() == 'T';
                    }
                    else if (HelperMethods.HasProperty(record, "speakerconfirmed"))
                    {
                        confirmed = ((string)record.speakerconfirmed).ToUpper().FirstOrDefault() == 'T';
                    }
                    bool availableForHospitality = false;
                    if (HelperMethods.HasProperty(record, "availableforhospitality"))
                    {
                        // Uses the same first-letter 'T' test as the confirmed flag.
                        availableForHospitality = ((string)record.availableforhospitality).ToUpper().FirstOrDefault() == 'T';
                    }
                    string notes = "";
                    if (HelperMethods.HasProperty(record, "notes"))
                    {
                        notes = (string)record.notes;
                    }
                    string chairman = "";
                    if (HelperMethods.HasProperty(record, "chairman"))
                    {
                        chairman = (string)record.chairman;
                    }
                    string watchtowerReader = "";
                    if (HelperMethods.HasProperty(record, "watchtowerreader"))
                    {
                        watchtowerReader = (string)record.watchtowerreader;
                    }
                    string customWeekendAssignment1 = "";
                    if (HelperMethods.HasProperty(record, "customweekendassignment1"))
                    {
                        customWeekendAssignment1 = (string)record.customweekendassignment1;
                    }
                    string customWeekendAssignment2 = "";
                    if (HelperMethods.HasProperty(record, "customweekendassignment2"))
                    {
                        customWeekendAssignment2 = (string)record.customweekendassignment2;
                    }
                    string hospitality = "";
                    if (HelperMethods.HasProperty(record, "hospitality"))
                    {
                        hospitality = (string)record.hospitality;
                    }

                    PublicTalkCSV newSchedule = new PublicTalkCSV()
                    {
                        Date = date,
                        Congregation = congregation,
                        PublicSpeaker = publicSpeaker,
                        OutlineNumber = outlineNumber,
                        OutlineName = outlineName,
                        Song = song,
                        Confirmed = confirmed,
                        AvailableForHospitality = availableForHospitality,
                        Notes = notes,
                        Chairman = chairman,
                        WatchtowerReader = watchtowerReader,
                        CustomWeekendAssignment1 = customWeekendAssignment1,
                        CustomWeekendAssignment2 = customWeekendAssignment2,
                        Hospitality = hospitality,
                    };

                    // Every record is added, including rows whose date stayed at the default
                    // value.
                    importedTalks.Add(newSchedule);
                }
            }
            catch (IOException)
            {
                // Any IOException is reported as the file being open elsewhere. Because
                // errorMessage is still empty here, the text starts with a line break.
                errorMessage = $"{errorMessage}{Environment.NewLine}DataImporterCSV - Import Public Talks from CSV - IO ERROR" +
                               $"{Environment.NewLine}CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // All other exceptions, including failed dynamic member access or casts, add the
                // full exception text to the message instead of being rethrown.
                errorMessage = $"{errorMessage}DataImporterCSV - ImportPublicTalksFromCSV()" +
                               $"{Environment.NewLine}{ex.ToString()}";
            }


            return (errorMessage, importedTalks);
        }
    }
}
