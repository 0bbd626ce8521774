/*
 * General-purpose static helpers used across the application. One group works on plain data: it
 * resolves region codes to country names, finds the next unused integer ID, splits lists into
 * chunks, strips digits and hyphens from text, and rebuilds dynamic CSV rows under fixed member
 * names. The ExpandoObject probes check for members that such rebuilt rows may lack. A second
 * group talks to WPF and the operating system: it reads hardware details through WMI and shows
 * dialogs for faulted tasks and saved import logs, so it needs a running Application with a main
 * window as the owner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using JW_Scheduler.Models;
using JW_Scheduler.Views.OtherViews;
using Microsoft.Win32;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        public static Dictionary<string, string> GetCountryList(List<Region> regions)
        {
            Dictionary<string, string> countryNames = new Dictionary<string, string>();

            // An unknown code makes RegionInfo throw, and a second region resolving to an existing
            // Name makes Add throw. The empty catch skips both cases, so the first entry for each
            // name is kept.
            foreach (Region region in regions)
            {
                try
                {
                    RegionInfo regionInfo = new RegionInfo(region.CountryCode);
                    countryNames.Add(regionInfo.Name, regionInfo.DisplayName);
                }
                catch { }
            }

            return countryNames;
        }

        public static (string manufacturer, string model) GetMachineManufacturerModel()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            using (ManagementObjectCollection info = searcher.Get())
            {
                // Only the first Win32_ComputerSystem instance is read, and both values are
                // lower-cased. An empty result falls through to a pair of empty strings.
                foreach (ManagementBaseObject obj in info)
                    return (obj["Manufacturer"].ToString().ToLower(), obj["Model"].ToString().ToLower());
                return ("", "");
            }
        }

        public static int GetNextID(this IEnumerable<int> ints)
        {
            // The scan starts from the first element, not the smallest, and the sequence is
            // enumerated again on every check. For {5, 6, 8}, 6 is taken and 7 is returned. An
            // empty sequence starts at -1 and returns 0.
            var ID = ints.Count() > 0 ? ints.First() : -1;
            // When the search reaches int.MaxValue without finding a gap, the method returns -1.
            while (ID < int.MaxValue)
            {
                if (!ints.Contains(++ID))
                    return ID;
            }
            return -1;
        }

        public static IEnumerable<List<T>> SplitList<T>(List<T> list, int listSize)
        {
            // Chunks are produced lazily. A list of 7 with listSize 3 yields ranges (0,3), (3,3)
            // and (6,1), so the last chunk holds whatever remains.
            for (int i = 0; i < list.Count; i += listSize)
                yield return list.GetRange(i, Math.Min(listSize, list.Count - i));
        }

        public static void LogExceptions(Task task)
        {
            // Because of OnlyOnFaulted, t.Exception is non-null here. Flatten unwraps nested
            // AggregateExceptions so every real exception gets its own dialog.
            task.ContinueWith(t =>
            {
                var aggException = t.Exception.Flatten();
                foreach (var exception in aggException.InnerExceptions)
                {
                    // Invoke blocks until each modal dialog closes, so the dialogs appear one
                    // after another on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        string error = exception.ToString();
                        CustomErrorCrashView CustomErrorCrashView = new CustomErrorCrashView(error) { Owner = Application.Current.MainWindow };
                        CustomErrorCrashView.ShowDialog();
                    });
                }
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public static bool HasProperty(ExpandoObject obj, string propertyName)
        {
            // A null object counts as having no properties.
            if (obj is null)
                return false;

            return ((IDictionary<string, object>)obj).ContainsKey(propertyName);
        }

        public static bool HasTrueProperty(ExpandoObject obj, string propertyName)
        {
            var objDictionary = (IDictionary<string, object>)obj;
            // The && short-circuits, so a missing key returns false without indexing. A present
            // value must be a boxed bool, or the cast throws InvalidCastException.
            return objDictionary.ContainsKey(propertyName) && (bool)objDictionary[propertyName];
        }

        public static string RemoveIntegers(this string input)
        {
            // Every digit and hyphen is removed, so "Room-12A" becomes "RoomA".
            Regex regex = new Regex("[\\d-]");
            return regex.Replace(input, string.Empty);
        }

        public static void SaveOpenImportLog(JWSchedulerDataObject JWSchedulerDataObject, string log, string logFileName)
        {
            // The information dialog must be dismissed before the save dialog opens.
            Application.Current.Dispatcher.Invoke(() =>
            {
                CustomMessageInformationMedium customMessageInformationMedium = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.ImportCompleted, JWSchedulerDataObject.ProgramUI.PleaseSaveImportLog, "") { Owner = Application.Current.MainWindow };
                customMessageInformationMedium.ShowDialog();
            });

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // The suggested name is the current date in yyyy-MM-dd form, followed by " Import Log
            // (" plus the given name and ")".
            saveFileDialog.FileName = DateTime.Now.ToString("yyyy-MM-dd") + " Import Log (" + logFileName + ")";
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.Filter = "TXT (.txt)|*.txt";
            // ShowDialog returns a nullable bool, so a cancelled or null result skips both writing
            // the file and the follow-up question.
            if (saveFileDialog.ShowDialog() == true)
            {
                File.WriteAllText(saveFileDialog.FileName, log);

                var question = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.LogFileSavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow, "") { Owner = Application.Current.MainWindow };

                if (question.ShowDialog() == true)
                {
                    var p = new Process();
                    // Shell execution with an empty verb opens the saved text file in the system's
                    // default handler for that file type.
                    p.StartInfo.UseShellExecute = true;
                    p.StartInfo.FileName = saveFileDialog.FileName;
                    p.StartInfo.Verb = "";
                    try
                    {
                        p.Start();
                    }
                    catch (Exception)
                    {
                        // If no handler exists or the launch fails, the user sees a message
                        // instead of an exception.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CustomMessageInformationMedium customMessageInformationMedium = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile, "", "") { Owner = Application.Current.MainWindow };
                            customMessageInformationMedium.ShowDialog();
                        });
                    }
                }
            }
        }

        public static List<dynamic> Clean_KHS_CONGREGATION_CSV_Records(List<dynamic> records)
        {
            List<dynamic> cleanedRecords = new List<dynamic>();
            dynamic expandoToDynamic;

            foreach (dynamic record in records)
            {
                // A fresh ExpandoObject is built for each row, so columns that match no prefix are
                // dropped. A row that lacks a column also lacks the member, which HasProperty can
                // detect.
                expandoToDynamic = new ExpandoObject();
                foreach (var item in record)
                {
                    // Keys are matched by upper-cased prefix, so header case and any trailing
                    // suffix do not matter. If two columns map to the same member, the later one
                    // overwrites the earlier.
                    if (item.Key.ToUpper().StartsWith("NAMES_ID"))
                    {
                        expandoToDynamic.names_id = item.Value;
                    }
                    else if (item.Key.ToUpper().StartsWith("YEARMONTH"))
                    {
                        expandoToDynamic.yearmonth = item.Value;
                    }
                    else if (item.Key.ToUpper().StartsWith("HOURS"))
                    {
                        expandoToDynamic.hours = item.Value;
                    }
                    else if (item.Key.ToUpper().StartsWith("RVS"))
                    {
                        expandoToDynamic.rvs = item.Value;
                    }
                    else if (item.Key.ToUpper().StartsWith("STUDIES"))
                    {
                        expandoToDynamic.studies = item.Value;
                    }
                    else if (item.Key.ToUpper().StartsWith("REMARKS"))
                    {
                        expandoToDynamic.remarks = item.Value;
                    }
                    else if (item.Key.ToUpper().StartsWith("PAR"))
                    {
                        expandoToDynamic.par = item.Value;
                    }
                    else if (item.Key.ToUpper().StartsWith("PLACEMENTS"))
                    {
                        expandoToDynamic.placements = item.Value;
                    }
                    else if (item.Key.ToUpper().StartsWith("VIDEOS"))
                    {
                        expandoToDynamic.videos = item.Value;
                    }
                }

                cleanedRecords.Add(expandoToDynamic);
            }

            return cleanedRecords;
        }
    }
}
