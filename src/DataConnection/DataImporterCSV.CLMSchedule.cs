using CsvHelper;
using CsvHelper.Configuration;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using Microsoft.WindowsAPICodePack.Dialogs;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    // contains methods to handle the importing from CSV files
    static partial class DataImporterCSV
    {
        /// <summary>
        /// Import the list of CLM Assignments from CSV file selected by user
        /// </summary>
        /// <param name="fileName"> CSV file to import from </param>
        /// <returns> Errors that occured in loading, and the imported assignments </returns>
        public static (string,List<CLMAssignmentCSV>) ImportCLMScheduleFromCSV(string fileName, string selectedDateFormat)
        {
            // The text is returned with the list and stays empty unless one of the catch blocks
            // below runs.
            string errors = "";
            List<CLMAssignmentCSV> clmSchedule = new();

            #region Try to import all of the Week and Assignment Data

            try
            {
                System.Collections.IEnumerable records = HelperMethods.GetCSVRecords(fileName,false,false);
                // Each record is dynamic, and columns are read by lowercase name. A missing column
                // leaves its default value and the row is still added.
                foreach (dynamic record in records)
                {
                    // When there is no "date" column, the default DateTime is kept.
                    DateTime date = new();
                    // If "date" Present attempt to extract date from CSV
                    if(HelperMethods.HasProperty(record, "date"))
                        date = HelperMethods.GetDateFromString(record.date, selectedDateFormat).Item1;

                    string name = "";
                    // If "person" Present attempt to extract User Name from CSV
                    if (HelperMethods.HasProperty(record, "person"))
                        name = record.person;


                    string partType = "";
                    // If "parttype" Present attempt to extract Part Type from CSV
                    if (HelperMethods.HasProperty(record, "parttype"))
                        partType = record.parttype;

                    // Falls back to 1 when the column is missing or not an integer: "2" gives 2,
                    // while "B" or an empty cell gives 1.
                    int school = 1; // default to School 1
                    // If school Present attempt to extract School #, 
                    if (HelperMethods.HasProperty(record, "school"))
                        if (int.TryParse((string)record.school, out int parsedSchool))
                            school = parsedSchool;

                    CLMAssignmentCSV newAssign = new CLMAssignmentCSV()
                    {
                        Date = date,
                        PersonName = name,
                        PartType = partType,
                        School = school
                    };
                    clmSchedule.Add(newAssign);
                }
            }
            catch (IOException)
            {
                // Rows read before the exception stay in clmSchedule and are returned together
                // with this message.
                errors += Environment.NewLine
                       + "DataImporterCSV - Import CLM Assignments from CSV - IO ERROR" + Environment.NewLine
                       + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                errors += "DataImporterCSV - ImportCLMScheduleFromCSV()" + Environment.NewLine
                       + ex.ToString();
            }
            #endregion
            return (errors,clmSchedule);
        }
    }
}
