using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// Reads a CSV file with a header line into one ExpandoObject per data line (the importers test the columns with
        /// HasProperty and read them as record.column). Every value is a string. The column names are taken from the header:
        /// trimmed, lower-cased (unless keepHeaderCase) and with their spaces removed (unless keepHeaderSpaces), so that
        /// "First Name" is read as record.firstname. The delimiter (comma, semicolon, tab, ...) is detected from the file.
        /// A column whose name repeats an earlier one is skipped.
        /// </summary>
        public static List<dynamic> GetCSVRecords(string fileName, bool keepHeaderCase = false, bool keepHeaderSpaces = false)
        {
            var records = new List<dynamic>();

            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                DetectDelimiter = true,
                MissingFieldFound = null,
                BadDataFound = null,
                HeaderValidated = null,
                IgnoreBlankLines = true,
                TrimOptions = TrimOptions.Trim
            };

            using (var reader = new StreamReader(fileName, true))
            using (var csv = new CsvReader(reader, configuration))
            {
                if (!csv.Read())
                {
                    return records;
                }
                csv.ReadHeader();

                var columnNames = new List<string>();
                foreach (var header in csv.HeaderRecord ?? Array.Empty<string>())
                {
                    var name = (header ?? "").Trim().Trim('\uFEFF');
                    if (!keepHeaderCase)
                    {
                        name = name.ToLowerInvariant();
                    }
                    if (!keepHeaderSpaces)
                    {
                        name = name.Replace(" ", "");
                    }
                    columnNames.Add(name);
                }

                while (csv.Read())
                {
                    IDictionary<string, object> record = new ExpandoObject();
                    for (int i = 0; i < columnNames.Count; i++)
                    {
                        if (string.IsNullOrEmpty(columnNames[i]) || record.ContainsKey(columnNames[i]))
                        {
                            continue;
                        }
                        record[columnNames[i]] = csv.TryGetField(i, out string value) ? (value ?? "") : "";
                    }
                    records.Add(record);
                }
            }

            return records;
        }

        /// <summary>
        /// Reads a date at the start of a text, in the date format chosen for the import (e.g. "MM/dd/yyyy"; the day and
        /// month may also be written with one digit). Returns the date and the rest of the text after it (e.g. the name in
        /// "2023-01-05 John Smith"); when no date is found, the date is new DateTime() and the rest is the whole text.
        /// Without a format, or when the text does not fit it, the text is read as the current culture writes dates.
        /// </summary>
        public static (DateTime, string) GetDateFromString(string dateString, string dateFormat = "")
        {
            if (string.IsNullOrWhiteSpace(dateString))
            {
                return (new DateTime(), "");
            }

            var text = dateString.Trim();
            int firstSpace = text.IndexOf(' ');
            string datePart = firstSpace > 0 ? text.Substring(0, firstSpace) : text;
            string rest = firstSpace > 0 ? text.Substring(firstSpace + 1).Trim() : "";

            if (!string.IsNullOrWhiteSpace(dateFormat))
            {
                var formats = new[] { dateFormat, dateFormat.Replace("dd", "d").Replace("MM", "M") }.Distinct().ToArray();

                if (DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime wholeDate))
                {
                    return (wholeDate, "");
                }
                if (DateTime.TryParseExact(datePart, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                {
                    return (date, rest);
                }
            }

            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime parsedWhole))
            {
                return (parsedWhole, "");
            }
            if (DateTime.TryParse(datePart, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime parsedDate))
            {
                return (parsedDate, rest);
            }

            return (new DateTime(), text);
        }
    }
}
