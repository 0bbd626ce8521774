/*
 * Fills a report template with congregation header text and four lists of active persons, one for
 * each field service assignment flag, then saves it as Word, PDF, XPS or a PNG image. The
 * constructor stores the shared data object, and SaveSchedule reads everything from it: it loads
 * the template, swaps each placeholder token for text, then writes the output. Any exception along
 * the way is handed to a helper together with the program UI, and the method then returns false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.FieldService
{
    internal class FieldServiceAssignmentsPersonListPrinter
    {
        /// <summary>
        /// Source of every value in the report: congregation name, localized labels, the custom
        /// assignment name, the date format setting, the active persons and name formatting.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public FieldServiceAssignmentsPersonListPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jWSchedulerDataObject;
        }

        public bool SaveSchedule(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                var doc = new Document();
                doc.LoadFromFile(templateFilePath);

                // With Spire.Doc's Replace, the two trailing true arguments make the match
                // case-sensitive and whole-word, so the template tokens must be spelled exactly as
                // written here.
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.FieldServiceAssignmentsPersonList, true, true);
                doc.Replace("<PUBLIC_WITNESSING>", JWSchedulerDataObject.CongregationLanguageUI.PublicWitnessing, true, true);
                doc.Replace("<CONDUCT_FIELD_SERVICE_MEETINGS>", JWSchedulerDataObject.CongregationLanguageUI.ConductFieldServiceMeetings, true, true);
                doc.Replace("<CUSTOM_FIELD_SERVICE>", JWSchedulerDataObject.CongregationSchedule.CustomFSAssignmentName, true, true);
                doc.Replace("<FIELD_SERVICE_PRAYERS>", JWSchedulerDataObject.CongregationLanguageUI.FieldServicePrayers, true, true);
                // The printed stamp is the localized label, a space, then the current local time
                // formatted with the user's DateFormat setting.
                doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                var nameList = "";
                // ToList takes one snapshot in PersonsListActive order, so the loop, Last() and
                // Count() below all see the same people.
                var personList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForPublicWitnessing).ToList();
                foreach (var person in personList)
                {
                    nameList += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                    // A newline goes only between names: for persons A, B and C the text becomes
                    // A, newline, B, newline, C, with no trailing break. With nobody flagged, the
                    // list stays empty.
                    if (person != personList.Last())
                    {
                        nameList += Environment.NewLine;
                    }
                }
                doc.Replace("<PUBLIC_WITNESSING_LIST>", nameList, true, true);
                // The count is the size of the filtered list, so a template with no flagged
                // persons shows "0" next to an empty list.
                doc.Replace("<PUBLIC_WITNESSING_COUNT>", personList.Count().ToString(), true, true);

                // Resetting nameList is required here, otherwise the previous section's names
                // would be carried into this one.
                nameList = "";
                personList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForConductFSGroups).ToList();
                foreach (var person in personList)
                {
                    nameList += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                    if (person != personList.Last())
                    {
                        nameList += Environment.NewLine;
                    }
                }

                doc.Replace("<CONDUCT_FIELD_SERVICE_MEETINGS_LIST>", nameList, true, true);
                doc.Replace("<CONDUCT_FIELD_SERVICE_MEETINGS_COUNT>", personList.Count().ToString(), true, true);

                nameList = "";
                personList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForCustomFS).ToList();
                foreach (var person in personList)
                {
                    nameList += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                    if (person != personList.Last())
                    {
                        nameList += Environment.NewLine;
                    }
                }

                doc.Replace("<CUSTOM_FIELD_SERVICE_LIST>", nameList, true, true);
                doc.Replace("<CUSTOM_FIELD_SERVICE_COUNT>", personList.Count().ToString(), true, true);

                nameList = "";
                personList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForFSPrayers).ToList();
                foreach (var person in personList)
                {
                    nameList += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                    if (person != personList.Last())
                    {
                        nameList += Environment.NewLine;
                    }
                }

                doc.Replace("<FIELD_SERVICE_PRAYERS_LIST>", nameList, true, true);
                doc.Replace("<FIELD_SERVICE_PRAYERS_COUNT>", personList.Count().ToString(), true, true);


                // Only these four formats lead to a save call.
                if (fileFormat == ReportFileFormats.Word)
                {
                    doc.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    doc.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    doc.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only page index 0 is rendered, and that image is written in PNG format.
                    doc.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                // Close is reached only on success; when a step throws, control jumps straight to
                // the catch block.
                doc.Close();

                return true;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                return false;
            }
        }

    }
}
