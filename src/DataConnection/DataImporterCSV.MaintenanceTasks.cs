/*
 * Reads a CSV file into maintenance tasks, with each row arriving as a dynamic record from
 * HelperMethods.GetCSVRecords whose optional columns are read only when present. Rows lacking a
 * name or category are skipped. The category is looked up in the data object's category list, and
 * a missing one is added there at once, so later rows reuse it. Built tasks take IDs from the data
 * object but are only returned to the caller, not stored here. Notes and failures collect in one
 * string returned with the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;

namespace JW_Scheduler.DataConnection
{
    static partial class DataImporterCSV
    {
        /// <summary>
        /// Error text is empty on a clean import; if an exception stops the loop, tasks from
        /// earlier rows are still returned.
        /// </summary>
        public static (string, List<MaintenanceTask>) ImportMaintenanceTasksFromCSV(string fileName, JWSchedulerDataObject JWSchedulerDataObject)
        {
            string error = "";

            List<MaintenanceTask> TaskList = new List<MaintenanceTask>();

            try
            {
                var records = HelperMethods.GetCSVRecords(fileName, false, false);
                foreach (var m in records)
                {
                    string name = "";
                    if (HelperMethods.HasProperty(m, "name")) { name = m.name; }

                    string category = "";
                    if (HelperMethods.HasProperty(m, "category")) { category = m.category; }

                    string link = "";
                    if (HelperMethods.HasProperty(m, "link")) { link = m.link; }

                    string description = "";
                    if (HelperMethods.HasProperty(m, "description")) { description = m.description; }

                    List<DateTime> dates = new List<DateTime>();
                    if (HelperMethods.HasProperty(m, "datescompletedstring"))
                    {
                        // Completed dates are pipe-separated year-month values, so "202301|202306"
                        // yields 1 Jan 2023 and 1 Jun 2023.
                        var datestring = m.datescompletedstring.Split('|');
                        foreach (var date in datestring)
                        {
                            DateTime newDate;
                            // A failed parse leaves newDate at default(DateTime), which the next
                            // check uses to drop bad or empty pieces without reporting them.
                            DateTime.TryParseExact(date, "yyyyMM", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out newDate);
                            if (newDate != default(DateTime)) { dates.Add(newDate); }
                        }
                    }


                    if (!String.IsNullOrWhiteSpace(category) && !String.IsNullOrWhiteSpace(name))
                    {
                        int categoryID = 0;
                        // Both sides are trimmed and lowercased, so a CSV value " Garden " matches
                        // a stored "garden".
                        var localcategory = JWSchedulerDataObject.MaintenanceTaskCategoriesList.FirstOrDefault(x => x.Name.Trim().ToLower() == category.Trim().ToLower());
                        if (localcategory != null)
                        {
                            categoryID = localcategory.ID;
                        }
                        else
                        {
                            // A new category is reported in the error text even though the import
                            // carries on, so the caller can show it.
                            error += Environment.NewLine + " - Maintenance Category not found. Adding new Category: " + category;
                            MaintenanceTaskCategory newcategory = new MaintenanceTaskCategory
                            {
                                ID = JWSchedulerDataObject.MaintenanceTaskCategoriesNextID(),
                                Name = category,
                            };
                            JWSchedulerDataObject.AddUpdateMaintenanceTaskCategory(newcategory, false);
                            categoryID = newcategory.ID;
                        }

                        MaintenanceTask newTask = new MaintenanceTask
                        {
                            ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                            Name = name,
                            CategoryID = categoryID,
                            Description = description,
                            Link = link,
                            DatesCompleted = dates,
                        };
                        TaskList.Add(newTask);
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // The IO case is reported as the file being open elsewhere.
                error += Environment.NewLine + "DataImporterCSV - Import Maintenance Tasks from CSV - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                error += "DataImporterCSV - ImportMaintenanceTasksFromCSV()" + Environment.NewLine + ex.ToString();
            }

            return (error, TaskList);

        }

    }
}
