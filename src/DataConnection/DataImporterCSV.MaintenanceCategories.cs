/*
 * Reads maintenance task categories from a CSV file into a new list, giving each named row an ID
 * from the passed-in scheduler data object. Returns that list together with an error text that
 * stays empty when nothing failed.
 */
using Google.Cloud.Firestore;
using CsvHelper;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace JW_Scheduler.DataConnection
{
    internal static partial class DataImporterCSV
    {
        #region Maintenance Tasks - Category

        /// <summary>
        /// Callers should check the message: after an exception, the list holds only the categories
        /// built before the failure.
        /// </summary>
        public static (string, List<MaintenanceTaskCategory>) ImportMaintenanceCategoriesFromCSV(string fileName, JWSchedulerDataObject JWSchedulerDataObject)
        {
            string errorMSG = "";

            List<MaintenanceTaskCategory> updatedMaintenanceTaskCategoryList = new List<MaintenanceTaskCategory>();

            try
            {
                var records = HelperMethods.GetCSVRecords(fileName, false, false);

                foreach (dynamic record in records)
                {
                    string CategoryName = "";

                    // A row without a name column leaves CategoryName empty, so the row is skipped
                    // instead of throwing.
                    if (HelperMethods.HasProperty(record, "name")) CategoryName = record.name;

                    if (!string.IsNullOrWhiteSpace(CategoryName))
                    {
                        // IDs are requested only for kept rows, so blank rows take no ID.
                        MaintenanceTaskCategory currentCetegory = new MaintenanceTaskCategory()
                        {
                            ID = JWSchedulerDataObject.MaintenanceTaskCategoriesNextID(),
                            Name = CategoryName
                        };

                        updatedMaintenanceTaskCategoryList.Add(currentCetegory);
                    }
                }
            }
            catch (IOException)
            {
                // An IOException is reported as the file being open elsewhere, whatever its actual
                // cause.
                errorMSG += Environment.NewLine + "DataImporterCSV - Import Maintenance Categories from CSV - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                errorMSG += "DataImporterCSV - ImportMaintenanceCategoriesFromCSV()" + Environment.NewLine + ex.ToString();
            }

            return (errorMSG, updatedMaintenanceTaskCategoryList);
        }

        #endregion
    }
}
