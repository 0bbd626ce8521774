/*
 * Builds the assignments-and-duties-by-person report by filling a Word template with Spire.Doc,
 * then saves it as Word, PDF, XPS or a PNG image. SaveSchedule loads the template once. When
 * output is split by field service group, it appends another copy of the template for each group
 * that has persons. After each load or append it replaces the placeholder tokens with labels from
 * the shared data object and writes one table row per person, with a marker in each column that
 * person is flagged for. Progress is pushed into the shared data object as persons are written.
 * Any exception is shown in a modal window on the UI thread and the method returns false.
 */
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JW_Scheduler.Models;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Keeps no state of its own beyond the shared data object, so each SaveSchedule call builds
    /// and saves a fresh document from the template.
    /// </summary>
    class AssignmentsByPersonPrinter
    {
        /// <summary>
        /// Shared application data: it supplies the congregation name, localized labels, duty
        /// names, the date format and the group list, and it receives the progress value written
        /// during SaveSchedule.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public AssignmentsByPersonPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document has been built and the save step has run, and false after
        /// any exception has been reported to the user. The template must contain a second table
        /// (index 1) in each section, with at least three rows and twenty cells per row, because
        /// rows and cells are addressed by fixed index.
        /// </summary>
        public bool SaveSchedule(List<Person> persons, string filterText, bool separateByGroup,
            string templateFilePath, string outputFile, JW_Scheduler.UI_Objects.Enums.ReportFileFormats fileFormat)
        {
            try
            {
                // Progress starts at zero and grows by one equal share per person written. For
                // example, 4 persons give an increment of 25, so progress reads 25, 50, 75 and
                // 100. Persons that are never written (for example, those outside every listed
                // group) never add their share.
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                double increment = 100.00 / persons.Count();

                // This blank document is only a placeholder; the first group that has persons
                // replaces it with the loaded template. If no group has any persons, this empty
                // document is what gets saved.
                Document document = new Spire.Doc.Document();


                // create style
                ParagraphStyle tickStyle = new ParagraphStyle(document)
                {
                    Name = "tickStyle"
                };
                // The style is registered with the document right after the template loads,
                // because ApplyStyle below finds it by name. Cells given this style draw the
                // marker character in this font, centred.
                tickStyle.CharacterFormat.FontName = "Wingdings";
                tickStyle.CharacterFormat.FontSize = 12;
                tickStyle.ParagraphFormat.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;


                // Without group separation there is a single pseudo-group. Its ID is never
                // compared with anything, and only its Name reaches the <FILTER> placeholder, so
                // the caller's filter text becomes the report subtitle.
                List<FieldServiceGroup> groups = new List<FieldServiceGroup>() 
                { 
                    new FieldServiceGroup()
                    { 
                        ID = -100, 
                        Name = filterText 
                    } 
                };

                if (separateByGroup)
                {
                    // With separation, the listed groups drive the loop. A person appears only if
                    // their FieldServiceGroupID equals the ID of one of these groups.
                    groups = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }

                // firstDocument decides between loading the template and appending another copy of
                // it. sectionNumber tracks the section that the current group's table lives in.
                bool firstDocument = true;
                int sectionNumber = 0;

                foreach (FieldServiceGroup group in groups)
                {
                    List<Person> personsInGroup = new List<Person>();
                    if (separateByGroup)
                    {
                        // Each group's persons are sorted by FullNameReverse. Without separation,
                        // the caller's list is used as given, in its own order.
                        personsInGroup = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        personsInGroup = persons;
                    }

                    // Groups with no persons get no template copy at all, so they add no section
                    // and do not advance sectionNumber.
                    if (personsInGroup.Count > 0)
                    {
                        if (firstDocument)
                        {
                            // The first non-empty group loads the template as the document itself.
                            // Its content is section 0, matching the initial sectionNumber.
                            document = new Document();
                            document.LoadFromFile(templateFilePath);
                            firstDocument = false;
                            document.Styles.Add(tickStyle);
                        }
                        else
                        {
                            // Every later group appends another template copy. sectionNumber is
                            // then advanced so the table lookup below targets the newly added
                            // section rather than an earlier group's section.
                            document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                            sectionNumber++;
                        }

                        
                        //FIND AND REPLACE STRINGS
                        document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        // Placeholders in earlier copies were already replaced, so every Replace
                        // call here only affects the copy just loaded or appended. The two true
                        // arguments request case-sensitive, whole-word matching in Spire.Doc.
                        document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.AssignmentsAndDutiesByPerson, true, true);
                        // Because earlier copies no longer hold the token, each group's section
                        // receives its own group name here.
                        document.Replace("<FILTER>", group.Name, true, true);
                        document.Replace("<WEEKEND_DUTIES>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeeting, true, true);
                        document.Replace("<DUTIES>", JWSchedulerDataObject.CongregationLanguageUI.Duties, true, true);
                        document.Replace("<FIELD_SERVICE>", JWSchedulerDataObject.CongregationLanguageUI.FieldService, true, true);
                        document.Replace("<OTHER>", JWSchedulerDataObject.CongregationLanguageUI.Other, true, true);

                        document.Replace("<CHAIRMAN>", JWSchedulerDataObject.CongregationLanguageUI.Chairman, true, true);
                        document.Replace("<WATCHTOWER_READER>", JWSchedulerDataObject.CongregationLanguageUI.WatchtowerReader, true, true);
                        document.Replace("<PRAYERS>", JWSchedulerDataObject.CongregationLanguageUI.Prayers, true, true);
                        document.Replace("<LOCAL_PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.LocalPublicSpeaker, true, true);
                        document.Replace("<AWAY_PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.AwayPublicSpeaker, true, true);
                        document.Replace("<HOSPITALITY>", JWSchedulerDataObject.CongregationLanguageUI.Hospitality, true, true);
                        // Duty column headings come from the congregation's own configured duty
                        // names, not from the UI language labels, so they follow whatever names
                        // the congregation has set.
                        document.Replace("<DUTY1>", JWSchedulerDataObject.CongregationSchedule.Duty1Name, true, true);
                        document.Replace("<DUTY2>", JWSchedulerDataObject.CongregationSchedule.Duty2Name, true, true);
                        document.Replace("<DUTY3>", JWSchedulerDataObject.CongregationSchedule.Duty3Name, true, true);
                        document.Replace("<DUTY4>", JWSchedulerDataObject.CongregationSchedule.Duty4Name, true, true);
                        document.Replace("<DUTY5>", JWSchedulerDataObject.CongregationSchedule.Duty5Name, true, true);
                        document.Replace("<DUTY6>", JWSchedulerDataObject.CongregationSchedule.Duty6Name, true, true);
                        document.Replace("<DUTY7>", JWSchedulerDataObject.CongregationSchedule.Duty7Name, true, true);
                        document.Replace("<DUTY8>", JWSchedulerDataObject.CongregationSchedule.Duty8Name, true, true);
                        document.Replace("<PUBLIC_WITNESSING>", JWSchedulerDataObject.CongregationLanguageUI.PublicWitnessing, true, true);
                        document.Replace("<CONDUCT_FIELD_SERVICE_GROUP>", JWSchedulerDataObject.CongregationLanguageUI.ConductFieldServiceMeetings, true, true);
                        document.Replace("<CUSTOM_FIELD_SERVICE>", JWSchedulerDataObject.CongregationSchedule.CustomFSAssignmentName, true, true);
                        document.Replace("<FIELD_SERVICE_PRAYERS>", JWSchedulerDataObject.CongregationLanguageUI.FieldServicePrayers, true, true);
                        document.Replace("<APP_ACCESS>", JWSchedulerDataObject.CongregationLanguageUI.DisableAppAccess, true, true);

                        // The printed stamp combines the localized word with the current local
                        // time, formatted with the user's date-format setting.
                        document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);


                        // Row 2 is the first row filled with person data; rows 0 and 1 are left as
                        // the template has them. The counter is declared inside the group block,
                        // so it restarts at 2 for each group's table.
                        int rowCount = 2;
                        foreach (Person person in personsInGroup)
                        {
                            // Progress is advanced before the row is written, so a failure on a
                            // row still counts that person.
                            JWSchedulerDataObject.WaitingProgressPercent += increment;

                            // The table is fetched again for every person. It is always the second
                            // table of the current group's section.
                            Table table = document.Sections[sectionNumber].Tables[1] as Table;
                            // The first person fills the row that already exists in the template.
                            // Every later person needs a new row, which is why the two branches
                            // write cells differently.
                            if (rowCount == 2)
                            {
                                // Assigning Text replaces the content of the cell's existing first
                                // paragraph, so the template row's text is overwritten rather than
                                // appended to.
                                table.Rows[rowCount].Cells[0].Paragraphs[0].Text = person.DisplayName;

                                // Column layout: cell 0 holds the name, and cells 1 to 19 hold one
                                // flag each. They run in the same order as the heading
                                // placeholders above: chairman, reader, prayers, local speaker,
                                // away speaker, hospitality, duties 1 to 8, public witnessing,
                                // conducting groups, custom field service, field service prayers
                                // and app access.
                                if (person.UseForWeekendChairman)
                                {
                                    // The style is applied before the marker is appended so that
                                    // the character renders in the marker font and is centred. A
                                    // cell whose flag is false stays as the template left it.
                                    table.Rows[rowCount].Cells[1].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[1].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForWatchtowerReader)
                                {
                                    table.Rows[rowCount].Cells[2].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[2].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForPrayers)
                                {
                                    table.Rows[rowCount].Cells[3].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[3].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForPublicTalksLocal)
                                {
                                    table.Rows[rowCount].Cells[4].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[4].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForPublicTalksAway)
                                {
                                    table.Rows[rowCount].Cells[5].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[5].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForHospitality)
                                {
                                    table.Rows[rowCount].Cells[6].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[6].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty1)
                                {
                                    table.Rows[rowCount].Cells[7].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[7].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty2)
                                {
                                    table.Rows[rowCount].Cells[8].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[8].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty3)
                                {
                                    table.Rows[rowCount].Cells[9].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[9].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty4)
                                {
                                    table.Rows[rowCount].Cells[10].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[10].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty5)
                                {
                                    table.Rows[rowCount].Cells[11].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[11].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty6)
                                {
                                    table.Rows[rowCount].Cells[12].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[12].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty7)
                                {
                                    table.Rows[rowCount].Cells[13].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[13].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty8)
                                {
                                    table.Rows[rowCount].Cells[14].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[14].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForPublicWitnessing)
                                {
                                    table.Rows[rowCount].Cells[15].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[15].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForConductFSGroups)
                                {
                                    table.Rows[rowCount].Cells[16].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[16].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForCustomFS)
                                {
                                    table.Rows[rowCount].Cells[17].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[17].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                if (person.UseForFSPrayers)
                                {
                                    table.Rows[rowCount].Cells[18].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[18].Paragraphs[0].AppendText('ü'.ToString());
                                }

                                // Column 19 is filled when app access is disabled. It uses the
                                // same marker as the assignment columns.
                                if (person.DisableAppAccess)
                                {
                                    table.Rows[rowCount].Cells[19].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                    table.Rows[rowCount].Cells[19].Paragraphs[0].AppendText('ü'.ToString());
                                }
                            }
                            else
                            {
                                // AddRow(true) appends a row that copies the formatting of the
                                // existing row. rowCount already equals the new row's index,
                                // because rows 0 to rowCount-1 exist. For example, the second
                                // person in a group gets row 3.
                                table.AddRow(true);
                                // In added rows the name and markers go into newly added
                                // paragraphs rather than into Paragraphs[0].
                                table.Rows[rowCount].Cells[0].AddParagraph().Text = person.DisplayName;

                                if (person.UseForWeekendChairman)
                                {
                                    // Same column mapping as the first-row branch. Each true flag
                                    // gets its own styled paragraph holding the marker.
                                    Paragraph p = table.Rows[rowCount].Cells[1].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForWatchtowerReader)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[2].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForPrayers)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[3].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForPublicTalksLocal)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[4].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForPublicTalksAway)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[5].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForHospitality)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[6].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty1)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[7].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty2)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[8].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty3)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[9].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty4)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[10].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty5)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[11].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty6)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[12].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty7)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[13].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForDuty8)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[14].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForPublicWitnessing)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[15].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForConductFSGroups)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[16].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForCustomFS)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[17].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.UseForFSPrayers)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[18].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }

                                if (person.DisableAppAccess)
                                {
                                    Paragraph p = table.Rows[rowCount].Cells[19].AddParagraph();
                                    p.ApplyStyle(tickStyle.Name);
                                    p.AppendText('ü'.ToString());
                                }
                            }
                            // Incremented for every person, so the next person's index points one
                            // past the last existing row, which the next AddRow creates.
                            rowCount++;
                        }
                    }
                }

                // SAVE TO FILE
                if (fileFormat == JW_Scheduler.UI_Objects.Enums.ReportFileFormats.Word)
                {
                    // The chosen format picks the Spire.Doc save target. The output file path is
                    // used exactly as given, with no extension check.
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == JW_Scheduler.UI_Objects.Enums.ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == JW_Scheduler.UI_Objects.Enums.ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == JW_Scheduler.UI_Objects.Enums.ReportFileFormats.Image)
                {
                    // The document is rendered to one bitmap per page, those images are passed to
                    // CombinePageImages, and the single returned image is written as PNG.
                    JW_Scheduler.Helpers.HelperMethods.CombinePageImages(document.SaveToImages(Spire.Doc.Documents.ImageType.Bitmap)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }
                // Close is reached only after a save attempt that threw nothing.
                document.Close();

                return true;
            }
            catch (System.IO.IOException)
            {
                // An IOException, such as the output file being held open elsewhere, gets a short
                // message. The dialog is created through the dispatcher so the window is built on
                // the UI thread even when this method runs on a worker thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The message text comes from the localized program strings. The dialog is
                    // owned by the main window and blocks until dismissed.
                    var errorWindow = new Views.OtherViews.CustomErrorView(JWSchedulerDataObject.ProgramUI.FileAlreadyExistsPleaseClose)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    errorWindow.ShowDialog();
                }));
                // Returning false tells the caller that no completed report can be assumed.
                return false;
            }
            catch (Exception ex)
            {
                // The last frame of the exception's stack trace is this method's own frame, so the
                // reported line lies inside SaveSchedule even when the throw happened inside a
                // library call. The line number is only available when debug symbols are present;
                // otherwise it is 0.
                var st = new System.Diagnostics.StackTrace(ex, true);
                var frame = st.GetFrame(st.FrameCount - 1);
                var line = frame.GetFileLineNumber();

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The large error view shows the method name with that line number as its
                    // title, and the full exception text, including the inner stack, as its body.
                    var errorWindow = new Views.OtherViews.CustomErrorLargeView("SaveSchedule() - Line: " + line, ex.ToString())
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    errorWindow.ShowDialog();
                }));
                // Any other failure also yields false, after the user has dismissed the error
                // window, because Dispatcher.Invoke waits for the dialog to close.
                return false;
            }
        }
    }
}
