/*
 * Builds a Word-template report that lists, for each person who holds any, his congregation
 * responsibilities, and saves it as Word, PDF, XPS or a PNG image. SaveSchedule loads the
 * template, fills its placeholders, then walks the persons in name order and asks
 * GetResponsibilities for each one's list. Persons with an empty list are skipped, and each of the
 * others fills one row of the template table. GetResponsibilities reads the assignment IDs held on
 * the shared Congregation object. Progress is reported through the shared data object's
 * WaitingProgressPercent while the rows are built.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    /// <summary>
    /// The congregation responsibilities (those of CongregationResponsibilitiesPrinter, assistants marked) of each person,
    /// and on request his field service group responsibility: one row per person who has any, in the template's table
    /// (Tables[1], row 1 as the model row), the name in the first cell and the responsibilities one a line in the second.
    /// </summary>
    internal class CongregationResponsibilitiesByPersonPrinter
    {
        /// <summary>
        /// Shared program data that this printer reads from and writes progress to: the
        /// congregation and its assignments, the language strings, the settings, person names and
        /// the field service groups.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public CongregationResponsibilitiesByPersonPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true when the report was built and saved, and false after any exception, which
        /// is passed to HandlePrintingException. A fileFormat matching none of the four branches
        /// saves nothing but still returns true.
        /// </summary>
        public bool SaveSchedule(List<Person> persons, string filterText, bool includeGroupResponsibilities, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                // Progress starts at 0 and grows by 100 / persons.Count per person, so it reaches
                // 100 after the last person. With 4 persons, each step adds 25.
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                double progressStep = 100.0 / persons.Count();

                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                // The final two arguments of Spire's Replace are case sensitivity and whole-word
                // matching, so each placeholder is replaced only where it matches exactly.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CongregationResponsibilitiesByPerson, true, true);
                document.Replace("<FILTER>", filterText, true, true);
                document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Tables[1] is the second table of the first section. Its row 1 is the model row
                // that the loop fills in place and then copies for further rows.
                Table table = document.Sections[0].Tables[1] as Table;

                int row = 1;
                // Rows follow FullNameReverse order, whatever order the list was passed in.
                foreach (Person person in persons.OrderBy(x => x.FullNameReverse))
                {
                    // Progress advances before the skip below, so persons without responsibilities
                    // still count toward the 100 percent.
                    JWSchedulerDataObject.WaitingProgressPercent += progressStep;

                    List<string> responsibilities = GetResponsibilities(person, includeGroupResponsibilities);
                    // Persons with no responsibilities get no row. If nobody has any, the model
                    // row keeps its template text.
                    if (responsibilities.Count == 0)
                    {
                        continue;
                    }

                    string name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);
                    // Each responsibility goes on its own line inside the second cell.
                    string responsibilitiesText = string.Join(Environment.NewLine, responsibilities);

                    // The first person overwrites the existing model row's text. Each later person
                    // gets a row added with AddRow(true), which copies the formatting, and that
                    // row is then written at index row. This works because rows are only ever
                    // appended at the end.
                    if (row == 1)
                    {
                        table.Rows[row].Cells[0].Paragraphs[0].Text = name;
                        table.Rows[row].Cells[1].Paragraphs[0].Text = responsibilitiesText;
                    }
                    else
                    {
                        table.AddRow(true);
                        table.Rows[row].Cells[0].AddParagraph().AppendText(name);
                        table.Rows[row].Cells[1].AddParagraph().AppendText(responsibilitiesText);
                    }

                    // Rows can differ in height because the second cell may hold several lines,
                    // and top alignment keeps the name level with the first responsibility.
                    table.Rows[row].Cells[0].CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    table.Rows[row].Cells[1].CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    row++;
                }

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
                    // Only page 0 is rendered, as a metafile image, and it is then written as PNG.
                    document.SaveToImages(0, ImageType.Metafile).Save(outputFile, ImageFormat.Png);
                }

                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// The person's responsibilities in the congregation language, in the order of the congregation responsibilities
        /// report; as an assistant the title is followed by "(Assistant)".
        /// </summary>
        internal List<string> GetResponsibilities(Person person, bool includeGroupResponsibilities)
        {
            // Each check below compares the person's ID with the congregation's stored IDs for one
            // title. The order of the calls sets the order of the lines in the report.
            Models.Congregation congregation = JWSchedulerDataObject.Congregation;
            var ui = JWSchedulerDataObject.CongregationLanguageUI;
            List<string> responsibilities = new List<string>();

            // Adds the plain title when the person holds the post itself, or the title followed by
            // a space and the bracketed assistant label when he is one of its two assistants.
            // Because of the else-if, a person stored both as holder and as assistant gets only
            // the plain title, once.
            void Add(string title, int personID, int assistant1PersonID, int assistant2PersonID)
            {
                // With a PersonID of 0, nothing is added here, so empty slots holding 0 can never
                // match that person. The committee check below repeats the same guard.
                if (person.PersonID == 0)
                {
                    return;
                }

                if (personID == person.PersonID)
                {
                    responsibilities.Add(title);
                }
                else if (assistant1PersonID == person.PersonID || assistant2PersonID == person.PersonID)
                {
                    responsibilities.Add(title + ui.SPACECHAR + ui.AssistantWithBrackets);
                }
            }

            // Body of elders
            Add(ui.CoordinatorOfTheBodyOfElders, congregation.COBEPersonID, congregation.COBEAssistant1PersonID, congregation.COBEAssistant2PersonID);
            Add(ui.AttendantsServant, congregation.AttendantsServantPersonID, congregation.AttendantsServantAssistant1PersonID, congregation.AttendantsServantAssistant2PersonID);
            Add(ui.AudioVideoSupportCoordinator, congregation.AudioVideoSupportCoordinatorPersonID, congregation.AudioVideoSupportCoordinatorAssistant1PersonID, congregation.AudioVideoSupportCoordinatorAssistant2PersonID);
            Add(ui.PublicTalkCoordinator, congregation.PublicTalkCoordinatorPersonID, congregation.PublicTalkCoordinatorAssistant1PersonID, congregation.PublicTalkCoordinatorAssistant2PersonID);
            Add(ui.Secretary, congregation.SecretaryPersonID, congregation.SecretaryAssistant1PersonID, congregation.SecretaryAssistant2PersonID);
            Add(ui.ReportsServant, congregation.ReportsServantPersonID, congregation.ReportsServantAssistant1PersonID, congregation.ReportsServantAssistant2PersonID);
            Add(ui.AccountsServant, congregation.AccountsServantPersonID, congregation.AccountsServantAssistant1PersonID, congregation.AccountsServantAssistant2PersonID);
            Add(ui.ServiceOverseer, congregation.ServiceOverseerPersonID, congregation.ServiceOverseerAssistant1PersonID, congregation.ServiceOverseerAssistant2PersonID);
            Add(ui.LiteratureServant, congregation.LiteratureServantPersonID, congregation.LiteratureServantAssistant1PersonID, congregation.LiteratureServantAssistant2PersonID);
            Add(ui.TerritoryServant, congregation.TerritoryServantPersonID, congregation.TerritoryServantAssistant1PersonID, congregation.TerritoryServantAssistant2PersonID);
            Add(ui.LifeAndMinistryMeetingOverseer, congregation.LMMOPersonID, congregation.LMMOAssistant1PersonID, congregation.LMMOAssistant2PersonID);
            Add(ui.AuxiliaryCounselor, congregation.AuxiliaryCounselorPersonID, congregation.AuxiliaryCounselorAssistant1PersonID, congregation.AuxiliaryCounselorAssistant2PersonID);
            Add(ui.WatchtowerStudyConductor, congregation.WatchtowerStudyConductorPersonID, congregation.WatchtowerStudyConductorAssistant1PersonID, congregation.WatchtowerStudyConductorAssistant2PersonID);

            // Branch exigency servants
            Add(ui.MaintenanceCoordinator, congregation.MaintenanceCoordinatorPersonID, congregation.MaintenanceCoordinatorAssistant1PersonID, congregation.MaintenanceCoordinatorAssistant2PersonID);
            Add(ui.CleaningCoordinator, congregation.CleaningCoordinatorPersonID, congregation.CleaningCoordinatorAssistant1PersonID, congregation.CleaningCoordinatorAssistant2PersonID);

            // Kingdom Hall operating committee: three members, no assistants
            if (person.PersonID != 0 && (congregation.KingdomHallOperatingCommittee1PersonID == person.PersonID || congregation.KingdomHallOperatingCommittee2PersonID == person.PersonID || congregation.KingdomHallOperatingCommittee3PersonID == person.PersonID))
            {
                // The three committee slots give one line between them, even if the same person
                // fills more than one slot.
                responsibilities.Add(ui.KHOperatingCommittee);
            }

            // Custom responsibilities
            if (!string.IsNullOrWhiteSpace(congregation.CustomResponsibility1Title))
            {
                // Custom responsibilities whose title is null, empty or whitespace are left out
                // even if persons are assigned to them. Each of the three slots is checked the
                // same way.
                Add(congregation.CustomResponsibility1Title, congregation.CustomResponsibility1PersonID, congregation.CustomResponsibility1Assistant1PersonID, congregation.CustomResponsibility1Assistant2PersonID);
            }
            if (!string.IsNullOrWhiteSpace(congregation.CustomResponsibility2Title))
            {
                Add(congregation.CustomResponsibility2Title, congregation.CustomResponsibility2PersonID, congregation.CustomResponsibility2Assistant1PersonID, congregation.CustomResponsibility2Assistant2PersonID);
            }
            if (!string.IsNullOrWhiteSpace(congregation.CustomResponsibility3Title))
            {
                Add(congregation.CustomResponsibility3Title, congregation.CustomResponsibility3PersonID, congregation.CustomResponsibility3Assistant1PersonID, congregation.CustomResponsibility3Assistant2PersonID);
            }

            // Field service group
            if (includeGroupResponsibilities && person.GroupResponsibility != GroupResponsibilities.None)
            {
                // Any GroupResponsibility other than None or Overseer is printed as group
                // assistant.
                string title = person.GroupResponsibility == GroupResponsibilities.Overseer ? ui.GroupOverseer : ui.GroupAssistant;
                // The group's name is added in brackets when a group with the person's
                // FieldServiceGroupID exists. Otherwise the bare title is kept, for example "Group
                // Overseer" without a group name.
                FieldServiceGroup group = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == person.FieldServiceGroupID);
                if (group != null)
                {
                    title += " (" + group.Name + ")";
                }
                responsibilities.Add(title);
            }

            // The list may be empty, and SaveSchedule treats an empty list as "no row for this
            // person".
            return responsibilities;
        }
    }
}
