/*
 * Builds a user-access report from a Word template and saves it as Word, PDF, XPS or a PNG image.
 * SaveSchedule sorts the shared persons by reversed full name and splits them into pages of ten.
 * For each page it loads or appends one copy of the template, fills the text placeholders, and
 * then fills five tables, one per access area. In each table, column 0 holds the row titles from
 * the Get*Title helpers. Columns 1 to 10 hold each person's Edit, View or None level from the
 * matching Get*UserAccessType helper. Any exception is handed to a shared handler, and the method
 * then reports failure by returning false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Holds only the shared data object, so a single instance can print the report more than once,
    /// each time from the current data.
    /// </summary>
    internal class UserAccessPrinter
    {
        /// <summary>
        /// Supplies everything the report reads: the shared persons and their access settings, the
        /// person list for names, localized labels, the date format and the UI object used for
        /// error handling.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        public UserAccessPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// Returns true after the document is built and saved, or false when any step throws. The
        /// template must contain at least six tables per copy, with enough rows and cells for ten
        /// person columns plus a title column. Otherwise the indexers throw and the method returns
        /// false.
        /// </summary>
        public bool SaveSchedule(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Document();
                // The four styles are built before the loop and added to the document once at i ==
                // 0. Later ApplyStyle calls only pass the style name, so each name must already be
                // registered in the document.
                ParagraphStyle editStyle = new ParagraphStyle(document);
                editStyle.Name = "editStyle";
                editStyle.CharacterFormat.FontSize = 9;
                editStyle.CharacterFormat.Bold = true;
                editStyle.CharacterFormat.TextColor = Color.DarkGreen;
                editStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;

                ParagraphStyle editListStyle = new ParagraphStyle(document);
                editListStyle.Name = "editListStyle";
                editListStyle.CharacterFormat.FontSize = 9;
                editListStyle.CharacterFormat.TextColor = Color.DarkGreen;
                editListStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;

                ParagraphStyle viewStyle = new ParagraphStyle(document);
                viewStyle.Name = "viewStyle";
                viewStyle.CharacterFormat.FontSize = 9;
                viewStyle.CharacterFormat.TextColor = Color.DarkOrange;
                viewStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;

                ParagraphStyle standardStyle = new ParagraphStyle(document);
                standardStyle.Name = "standardStyle";
                standardStyle.CharacterFormat.FontSize = 9;
                standardStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;

                // Runs once per group of ten persons, using integer division that truncates toward
                // zero. With 11 persons, (11 - 1) / 10 = 1, so i runs 0 and 1, and the second page
                // holds one person. With 10 persons, 9 / 10 = 0 gives one page. With 0 persons, -1
                // / 10 = 0, so one page is still produced, with titles but no person columns.
                for (int i = 0; i <= (JWSchedulerDataObject.SharedPersons.Count - 1) / 10; i++)
                {
                    // The list is re-sorted on every pass, so the page order is stable only as
                    // long as SharedPersons is not changed during printing. For example, i = 2
                    // skips 20 and takes persons 21 to 30.
                    List<SharedPerson> columns = JWSchedulerDataObject.SharedPersons.OrderBy(x => x.FullNameReverse).Skip(10 * i).Take(10).ToList();

                    // The first page starts a fresh document from the template and registers the
                    // styles. Each later page appends another copy of the template's contents. The
                    // table lookups below use Sections[i], so each appended copy must land in its
                    // own section.
                    if (i == 0)
                    {
                        document = new Document();
                        document.LoadFromFile(templateFilePath);
                        document.Styles.Add(editStyle);
                        document.Styles.Add(editListStyle);
                        document.Styles.Add(viewStyle);
                        document.Styles.Add(standardStyle);


                    }
                    else
                    {
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                    }

                    // Replace scans the whole document, but placeholders on earlier pages were
                    // already replaced. So only the copy just appended still matches. Both flags
                    // request case-sensitive, whole-word matching.
                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.UserAccess, true, true);
                    document.Replace("<CONGREGATION>", JWSchedulerDataObject.CongregationLanguageUI.Congregation, true, true);
                    document.Replace("<PERSONS>", JWSchedulerDataObject.CongregationLanguageUI.Persons, true, true);
                    document.Replace("<SCHEDULE>", JWSchedulerDataObject.CongregationLanguageUI.Schedule, true, true);
                    document.Replace("<TERRITORY>", JWSchedulerDataObject.CongregationLanguageUI.Territory, true, true);                    
                    document.Replace("<ME>", JWSchedulerDataObject.CongregationLanguageUI.Me, true, true);
                    // The printed date is formatted with the user's DateFormat setting and is
                    // taken again for each page.
                    document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    // Congregation
                    Spire.Doc.Table table = document.Sections[i].Tables[1] as Spire.Doc.Table;
                    // Works on table 1 of this page's section; table 0 is not written here. Column
                    // c starts at 1 because cell 0 of each row holds the row title.
                    int c = 1;

                    // Row 0 of the congregation table is the name header, with one column per
                    // person on this page, in sorted order.
                    foreach (SharedPerson sharedPerson in columns)
                    {
                        // If a shared person has no matching entry in PersonsList, the header cell
                        // keeps the template's text. c is still advanced, so the access cells
                        // below stay aligned with the right person.
                        Person person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == sharedPerson.ID);
                        if(person != null)
                        {
                            // The name is formatted by the caller's chosen NameFormats value.
                            table.Rows[0].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                            table.Rows[0].Cells[c].Paragraphs[0].ApplyStyle(standardStyle.Name);
                        }                        
                        c++;
                    }

                    // Rows 1 to 7 are access rows because row 0 holds names. The title and access
                    // helpers for this table are therefore keyed from 1, not 0.
                    for (int x = 1; x < 8; x++)
                    {
                        table.Rows[x].Cells[0].Paragraphs[0].Text = GetCongregationTitle(x);
                        c = 1;
                        foreach (SharedPerson sharedPerson in columns)
                        {
                            // Each cell gets one of three texts and styles: Edit in bold dark
                            // green, View in dark orange, and anything else, including None, as
                            // the None label in the standard style.
                            ViewAccessTypes access = GetCongregationUserAccessType(x, sharedPerson);

                            if (access == ViewAccessTypes.Edit)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.Edit;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(editStyle.Name);
                            }
                            else if (access == ViewAccessTypes.View)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.View;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(viewStyle.Name);
                            }
                            else
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.None;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(standardStyle.Name);
                            }

                            c++;
                        }
                    }


                    // Persons
                    table = document.Sections[i].Tables[2] as Spire.Doc.Table;
                    // The persons table has no name header row, so its four access rows start at
                    // row 0 and match helper indexes 0 to 3.
                    for (int x = 0; x < 4; x++)
                    {
                        table.Rows[x].Cells[0].Paragraphs[0].Text = GetPersonTitle(x);
                        c = 1;
                        foreach (SharedPerson sharedPerson in columns)
                        {
                            ViewAccessTypes access = GetPersonUserAccessType(x, sharedPerson);

                            if (access == ViewAccessTypes.Edit)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.Edit;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(editStyle.Name);
                            }
                            else if (access == ViewAccessTypes.View)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.View;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(viewStyle.Name);
                            }
                            else
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.None;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(standardStyle.Name);
                            }

                            c++;
                        }
                    }

                    // Schedule
                    table = document.Sections[i].Tables[3] as Spire.Doc.Table;
                    // Seven schedule rows, indexes 0 to 6, each mapped to one schedule access
                    // flag.
                    for (int x = 0; x < 7; x++)
                    {
                        table.Rows[x].Cells[0].Paragraphs[0].Text = GetScheduleTitle(x);
                        c = 1;
                        foreach (SharedPerson sharedPerson in columns)
                        {
                            ViewAccessTypes access = GetScheduleUserAccessType(x, sharedPerson);

                            if (access == ViewAccessTypes.Edit)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.Edit;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(editStyle.Name);
                            }
                            else if (access == ViewAccessTypes.View)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.View;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(viewStyle.Name);
                            }
                            else
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.None;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(standardStyle.Name);
                            }

                            c++;
                        }
                    }


                    // Territories
                    table = document.Sections[i].Tables[4] as Spire.Doc.Table;
                    // The territories table has one row, so the loop runs only for x = 0.
                    for (int x = 0; x < 1; x++)
                    {
                        table.Rows[x].Cells[0].Paragraphs[0].Text = GetTerritoryTitle(x);
                        c = 1;
                        foreach (SharedPerson sharedPerson in columns)
                        {
                            ViewAccessTypes access = GetTerritoryUserAccessType(x, sharedPerson);

                            if (access == ViewAccessTypes.Edit)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.Edit;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(editStyle.Name);
                            }
                            else if (access == ViewAccessTypes.View)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.View;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(viewStyle.Name);
                            }
                            else
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.None;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(standardStyle.Name);
                            }

                            c++;
                        }
                    }


                    // Tasks
                    table = document.Sections[i].Tables[5] as Spire.Doc.Table;
                    // The single tasks row uses the GetMe helpers, which map index 0 to the tasks
                    // title and TasksAccess.
                    for (int x = 0; x < 1; x++)
                    {
                        table.Rows[x].Cells[0].Paragraphs[0].Text = GetMeTitle(x);
                        c = 1;
                        foreach (SharedPerson sharedPerson in columns)
                        {
                            ViewAccessTypes access = GetMeUserAccessType(x, sharedPerson);

                            if (access == ViewAccessTypes.Edit)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.Edit;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(editStyle.Name);
                            }
                            else if (access == ViewAccessTypes.View)
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.View;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(viewStyle.Name);
                            }
                            else
                            {
                                table.Rows[x].Cells[c].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.None;
                                table.Rows[x].Cells[c].Paragraphs[0].ApplyStyle(standardStyle.Name);
                            }

                            c++;
                        }
                    }
                }

                // Only these four formats write a file. Any other value writes nothing, yet the
                // method still closes the document and returns true.
                if (fileFormat == ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Each page is rendered as a metafile image. HelperMethods.CombinePageImages
                    // receives the page images, and the image it returns is saved to the output
                    // path as PNG.
                    HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Metafile)).Save(outputFile, ImageFormat.Png);
                }

                document.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Template errors, missing tables or rows, and file write errors all end here. The
                // handler receives the exception together with the program UI, and the caller sees
                // false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }


        /// <summary>
        /// Maps congregation table rows 1 to 7 to localized titles, matching the order used by
        /// GetCongregationUserAccessType. Any other index gives an empty title.
        /// </summary>
        private string GetCongregationTitle(int index)
        {
            if (index == 1)
                return JWSchedulerDataObject.CongregationLanguageUI.CongregationAdministration;

            else if (index == 2)
                return JWSchedulerDataObject.CongregationLanguageUI.InformationBoard;

            else if (index == 3)
                return JWSchedulerDataObject.CongregationLanguageUI.CongregationEvents;

            else if (index == 4)
                return JWSchedulerDataObject.CongregationLanguageUI.CongregationFieldServiceReportS1;

            else if (index == 5)
                return JWSchedulerDataObject.CongregationLanguageUI.OtherGroups;

            else if (index == 6)
                return JWSchedulerDataObject.CongregationLanguageUI.MeetingAttendance;

            else if (index == 7)
                return JWSchedulerDataObject.CongregationLanguageUI.Literature;

            return "";
        }

        /// <summary>
        /// Maps persons table rows 0 to 3 to localized titles, in the same order as
        /// GetPersonUserAccessType. Any other index gives an empty string.
        /// </summary>
        private string GetPersonTitle(int index)
        {
            if (index == 0)
                return JWSchedulerDataObject.CongregationLanguageUI.PersonInformation;

            else if (index == 1)
                return JWSchedulerDataObject.CongregationLanguageUI.PersonSpiritual;

            else if (index == 2)
                return JWSchedulerDataObject.CongregationLanguageUI.PersonAssign;

            else if (index == 3)
                return JWSchedulerDataObject.CongregationLanguageUI.PublisherRecords;

            return "";
        }

        /// <summary>
        /// Maps schedule rows 0 to 6 to localized titles. The order must match
        /// GetScheduleUserAccessType, or the labels will sit beside the wrong access values.
        /// </summary>
        private string GetScheduleTitle(int index)
        {
            if (index == 0)
                return JWSchedulerDataObject.CongregationLanguageUI.LifeAndMinistryMeeting;

            else if (index == 1)
                return JWSchedulerDataObject.CongregationLanguageUI.LocalNeeds;

            else if (index == 2)
                return JWSchedulerDataObject.CongregationLanguageUI.PublicTalks;

            else if (index == 3)
                return JWSchedulerDataObject.CongregationLanguageUI.FieldService;

            else if (index == 4)
                return JWSchedulerDataObject.CongregationLanguageUI.Duties;

            else if (index == 5)
                return JWSchedulerDataObject.CongregationLanguageUI.Maintenance;

            else if (index == 6)
                return JWSchedulerDataObject.CongregationLanguageUI.CleaningAndGardenCare;

            return "";
        }

        private string GetAppTitle(int index)
        {
            if (index == 0)
                return JWSchedulerDataObject.CongregationLanguageUI.AppAdministration;

            return "";
        }

        /// <summary>
        /// Index 0 is the only territory row. Any other index returns an empty title.
        /// </summary>
        private string GetTerritoryTitle(int index)
        {
            if (index == 0)
                return JWSchedulerDataObject.CongregationLanguageUI.Territories;

            return "";
        }

        /// <summary>
        /// Title for the single tasks row, paired with GetMeUserAccessType. Any index other than 0
        /// gives an empty string.
        /// </summary>
        private string GetMeTitle(int index)
        {
            if (index == 0)
                return JWSchedulerDataObject.CongregationLanguageUI.Tasks;

            return "";
        }

        /// <summary>
        /// Reads the person's access level for congregation row 1 to 7. Row 1 reads
        /// CongregationSharingAccess and row 7 reads LiteratureAccess. An out-of-range index
        /// returns None, which prints as the None label.
        /// </summary>
        private ViewAccessTypes GetCongregationUserAccessType(int index, SharedPerson sharedPerson)
        {
            if (index == 1)
                return sharedPerson.UserAccess.CongregationSharingAccess;

            else if (index == 2)
                return sharedPerson.UserAccess.InformationBoardAccess;

            else if (index == 3)
                return sharedPerson.UserAccess.CongregationEventsAccess;

            else if (index == 4)
                return sharedPerson.UserAccess.CongregationFieldServiceReportAccess;

            else if (index == 5)
                return sharedPerson.UserAccess.CongregationOtherGroupsAccess;

            else if (index == 6)
                return sharedPerson.UserAccess.CongregationMeetingAttendanceAccess;

            else if (index == 7)
                return sharedPerson.UserAccess.LiteratureAccess;

            return ViewAccessTypes.None;
        }

        /// <summary>
        /// Person-data access for rows 0 to 3, from general information to publisher records. Any
        /// other index falls back to None.
        /// </summary>
        private ViewAccessTypes GetPersonUserAccessType(int index, SharedPerson sharedPerson)
        {
            if (index == 0)
                return sharedPerson.UserAccess.PersonInformationAccess;

            else if (index == 1)
                return sharedPerson.UserAccess.PersonSpiritualAccess;

            else if (index == 2)
                return sharedPerson.UserAccess.PersonAssignAccess;

            else if (index == 3)
                return sharedPerson.UserAccess.PersonPublisherRecordsAccess;

            return ViewAccessTypes.None;
        }

        /// <summary>
        /// Schedule access for rows 0 to 6. Row 6 reads ScheduleCleaningAccess, which lines up with
        /// the cleaning and garden care title. Any other index returns None.
        /// </summary>
        private ViewAccessTypes GetScheduleUserAccessType(int index, SharedPerson sharedPerson)
        {
            if (index == 0)
                return sharedPerson.UserAccess.ScheduleLifeAndMinistryMeetingAccess;

            else if (index == 1)
                return sharedPerson.UserAccess.ScheduleLocalNeedsAccess;

            else if (index == 2)
                return sharedPerson.UserAccess.SchedulePublicTalksAccess;

            else if (index == 3)
                return sharedPerson.UserAccess.ScheduleFieldServiceAccess;

            else if (index == 4)
                return sharedPerson.UserAccess.ScheduleDutiesAccess;

            else if (index == 5)
                return sharedPerson.UserAccess.ScheduleMaintenanceAccess;

            else if (index == 6)
                return sharedPerson.UserAccess.ScheduleCleaningAccess;

            return ViewAccessTypes.None;
        }

        /// <summary>
        /// Returns TerritoriesAccess for index 0 and None for any other index.
        /// </summary>
        private ViewAccessTypes GetTerritoryUserAccessType(int index, SharedPerson sharedPerson)
        {
            if (index == 0)
                return sharedPerson.UserAccess.TerritoriesAccess;

            return ViewAccessTypes.None;
        }

        /// <summary>
        /// Returns TasksAccess for index 0 and None otherwise. Its only row sits in the last table
        /// filled for each page.
        /// </summary>
        private ViewAccessTypes GetMeUserAccessType(int index, SharedPerson sharedPerson)
        {
            if (index == 0)
                return sharedPerson.UserAccess.TasksAccess;

            return ViewAccessTypes.None;
        }
    }
}
