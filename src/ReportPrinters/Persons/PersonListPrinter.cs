/*
 * Fills a Word template with one text block that lists persons, then saves it in the chosen
 * format. SaveSchedule replaces the header placeholders and sorts the persons. It then joins their
 * formatted names, optionally followed by privilege and pioneer tags from GetPersonTags, into a
 * single string that replaces <MEMBERS_LIST>. Progress is reported through the shared data object
 * as each person is added.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Linq;
using Word = Spire.Doc;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Person list printer
    /// </summary>
    class PersonListPrinter
    {
                      /// <summary>
                      /// Shared program state supplying language strings, the selected filter,
                      /// settings and the progress value.
                      /// </summary>
                      readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Person list printer constructor
        /// </summary>
        /// <param name="jwSchedulerDataObject"></param>
        public PersonListPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Save persons list to file
        /// </summary>
        /// <param name="persons"></param>
        /// <param name="filterText"></param>
        /// <param name="includePrivilegeTags"></param>
        /// <param name="nameFormat"></param>
        /// <param name="templateFilePath"></param>
        /// <param name="outputFile"></param>
        /// <param name="fileFormat"></param>
        /// <returns></returns>
        public bool SaveSchedule(System.Collections.Generic.List<Models.Person> persons, string filterText, bool includePrivilegeTags, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each listed person adds this share, so progress totals 100; an empty list gives
                // infinity in double division rather than an exception.
                var oneItemPercent = 100d / persons.Count();

                var printDoc = new Document();
                printDoc.LoadFromFile(templateFilePath);

                // The report title is the filter label found at the selected filter's index.
                printDoc.Replace("<REPORT_NAME>", JWSchedulerDataObject.PersonsViewFiltersCongregationUI[JWSchedulerDataObject.SelectedPersonFilter], true, true);
                printDoc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                printDoc.Replace("<FILTER>", filterText, true, true);
                printDoc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                string memberNamesText = "";

                // With filter index 1, persons are grouped by FamilyID with heads first (true
                // sorts after false, hence the descending order), then sorted by name, so members
                // follow their head.
                if (JWSchedulerDataObject.SelectedPersonFilter == 1)
                {
                    persons = persons.OrderBy(x => x.FamilyID).ThenByDescending(x => x.FamilyHead).ThenBy(x => x.FullNameReverse).ToList();
                }
                else
                {
                    persons = persons.OrderBy(x => x.FullNameReverse).ToList();
                }

                foreach (var person in persons)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += oneItemPercent;

                    if (JWSchedulerDataObject.SelectedPersonFilter == 1 && !person.FamilyHead)
                    {
                        // Three leading spaces indent non-head members under their head.
                        memberNamesText += "   " + JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                    }
                    else
                    {
                        memberNamesText += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                    }

                    if (includePrivilegeTags)
                    {
                        // \x000B is a vertical tab, which Word treats as a manual line break, so
                        // each person ends their own line within the one replaced paragraph.
                        memberNamesText += " " + GetPersonTags(person) + "\x000B";
                    }
                    else
                    {
                        memberNamesText += "\x000B";
                    }
                }

                printDoc.Replace("<MEMBERS_LIST>", memberNamesText, true, true);

                if (fileFormat == ReportFileFormats.Word)
                {
                    printDoc.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    printDoc.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    printDoc.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only the first page is rendered and saved as a PNG.
                    printDoc.SaveToImages(0, ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                printDoc.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Errors go to the shared handler and the caller gets false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// Builds the tag text from two independent checks: at most one privilege tag, then at most
        /// one pioneer tag with a leading space. For example, an elder who is a regular pioneer
        /// gives "(" + elder abbreviation + ") (" + regular abbreviation + ")". With neither, it
        /// returns an empty string, and a pioneer without a matched privilege gets text that starts
        /// with a space.
        /// </summary>
        private string GetPersonTags(Person person)
        {
            string tags = "";

            if (person.Privilege == JW_Scheduler.UI_Objects.Enums.Privilege.E)
            {
                tags += "(" + JWSchedulerDataObject.CongregationLanguageUI.ElderAbbreviation + ")";
            }
            else if (person.Privilege == JW_Scheduler.UI_Objects.Enums.Privilege.MS)
            {
                tags += "(" + JWSchedulerDataObject.CongregationLanguageUI.MinisterialServantAbbreviation + ")";
            }
            else if (person.Privilege == JW_Scheduler.UI_Objects.Enums.Privilege.PUB)
            {
                tags += "(" + JWSchedulerDataObject.CongregationLanguageUI.PublisherAbbreviation + ")";
            }
            else if (person.Privilege == JW_Scheduler.UI_Objects.Enums.Privilege.UBP)
            {
                tags += "(" + JWSchedulerDataObject.CongregationLanguageUI.UnbaptisedPublisherAbbreviation + ")";
            }

            if (person.PioneerStatus == JW_Scheduler.UI_Objects.Enums.PioneerStatusTypes.SpecialPioneer)
            {
                tags += " (" + JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneerAbbreviation + ")";
            }
            else if (person.PioneerStatus == JW_Scheduler.UI_Objects.Enums.PioneerStatusTypes.RegularPioneer)
            {
                tags += " (" + JWSchedulerDataObject.CongregationLanguageUI.RegularPioneerAbbreviation + ")";
            }
            else if (person.PioneerStatus == JW_Scheduler.UI_Objects.Enums.PioneerStatusTypes.AuxiliaryPioneer)
            {
                tags += " (" + JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneerAbbreviation + ")";
            }

            return tags;
        }
    }
}
