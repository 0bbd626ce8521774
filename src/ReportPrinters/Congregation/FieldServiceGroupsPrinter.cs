/*
 * Builds a field service groups report by filling a Word template with one column per group, then
 * saves it as Word, PDF, XPS or a single PNG image. SaveSchedule first picks the persons to list
 * from the option flags. It then walks the groups in order and writes each group's name, ordered
 * member list, optional totals and optional meetings for the current week into table cells.
 * Whenever the current pages are full, it appends a fresh copy of the template as a new section.
 * After all groups are written it removes unused columns, drops the totals and meetings rows when
 * those options are off, and deletes an unused second table in portrait layouts; GetPersonString,
 * GetFamilyString and HasActiveParent supply the per-person text and the child filter.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Spire.Doc;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using Spire.Doc.Formatting;
using Spire.Doc.Interface;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    /// <summary>
    /// Keeps no state of its own beyond the shared data object, so one instance can produce several
    /// reports in turn.
    /// </summary>
    class FieldServiceGroupsPrinter
    {
        /// <summary>
        /// Supplies the person, group, meeting and location lists, the localized labels and the
        /// format settings; of its members, this class writes only WaitingProgressPercent.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        public FieldServiceGroupsPrinter(JWSchedulerDataObject jwSchedulerDataObject) => JWSchedulerDataObject = jwSchedulerDataObject;

        /// <summary>
        /// Returns true once the output file is saved, and false when there are too few groups or
        /// any step throws. templateFilePath sets the layout, and the template must hold the group
        /// tables at index 1 (and also index 2 in portrait) of each section, each with four rows:
        /// name, members, totals and meetings.
        /// </summary>
        public bool SaveSchedule(bool groupByFamily, bool includeTotals, bool includeFieldServiceMeetings, bool includeAddresses, bool includePrivilegeTags, bool showUnassigned,
            bool showFamilyHeadsOnly, bool includeInactive, bool includeChildren, bool includeCLMStudents, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                // This list also carries the ID 0 entry used for unassigned persons, so fewer than
                // two entries means there is nothing to lay out; the method then stops before any
                // document is loaded.
                if (JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned.Count < 2)
                {
                    // Dispatcher.Invoke runs the modal dialog on the UI thread and waits for it to
                    // close, so this method can be called from a worker thread.
                    Application.Current.Dispatcher.Invoke(() => new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.NoGroupsMessage) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog());
                    return false;
                }

                // Family-heads mode prints one line per family head, so family grouping and the
                // child and student inclusions are switched off. As a result, the totals also omit
                // the child and student lines.
                if (showFamilyHeadsOnly) { groupByFamily = false; includeChildren = false; includeCLMStudents = false; }

                // includedPersons is a deferred LINQ query, so it is re-run against
                // PersonsListHere each time a group filters or counts it below.
                IEnumerable<Person> includedPersons;
                // Family-heads mode takes family heads whose privilege is not No and who are
                // active, or any such head when includeInactive is set. Otherwise a person
                // qualifies with a privilege other than No if active or includeInactive is set. A
                // person with privilege No qualifies as a child with an active family member (or
                // includeInactive) when includeChildren is set, or as a CLM student when
                // includeCLMStudents is set.
                if (showFamilyHeadsOnly)
                    includedPersons = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege != Privilege.No && x.FamilyHead && (x.Active || includeInactive));
                else
                    includedPersons = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege != Privilege.No && (x.Active || includeInactive) || x.Privilege == Privilege.No &&
                    ((includeChildren && x.Child && (HasActiveParent(x) || includeInactive)) || (includeCLMStudents && x.CLMStudent)));

                Document doc = new Document();
                doc.LoadFromFile(templateFilePath);
                // Spire's Replace here is case-sensitive and whole-word, and acts on the whole
                // document; it fills the header tags of the first template copy.
                doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.FieldServiceGroups, true, true);
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Any template path containing "Landscape" gives six columns in one table per
                // section; otherwise portrait gives four columns in each of two tables, so eight
                // groups per section.
                bool verticalSchedule = true;
                if (templateFilePath.Contains("Landscape")) { verticalSchedule = false; }

                // sectionCounter is the section being filled, columnCounter is the cell within the
                // current table, and rowCounter counts the tables of the current section already
                // full.
                int sectionCounter = 0;
                int columnCounter = 0;
                int rowCounter = 0;
                // Group tables start at index 1 of each section; index 0 is never written here.
                Table table1 = doc.Sections[sectionCounter].Tables[1] as Table;
                // Keeps only groups with at least one included person and sorts the ID 0 entry
                // last (false sorts before true), with the rest ordered by name. The ID 0 entry
                // stays in the list when showUnassigned is set.
                List<FieldServiceGroup> groupsWithoutUnassigned = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned.Where(x => includedPersons.Any(y => y.FieldServiceGroupID == x.ID)).OrderBy(x => x.ID == 0).ThenBy(x => x.Name).ToList();
                if (!showUnassigned)
                    groupsWithoutUnassigned.RemoveAll(x => x.ID == 0);

                // Progress rises by an equal share per group, e.g. 5 groups give 20 each and reach
                // 100 when the last group starts.
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                double percentBump = 100.0 / groupsWithoutUnassigned.Count();

                foreach (FieldServiceGroup group in groupsWithoutUnassigned)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += percentBump;

                    // Members of this group from the included set; this sequence drives the member
                    // list, the inactive tail and every total.
                    IEnumerable<Person> groupPersons = includedPersons.Where(x => x.FieldServiceGroupID == group.ID);

                    // A full section triggers a new one: landscape after one table of six,
                    // portrait after two tables of four. For example, with 10 portrait groups,
                    // groups 1–4 fill section 0 table 1, groups 5–8 fill its table 2, and group 9
                    // appends section 1.
                    if (columnCounter == 0 && ((!verticalSchedule && rowCounter == 1) || (verticalSchedule && rowCounter == 2)))
                    {
                        // Appends the template's content as a new section. The tags are replaced
                        // again because only this fresh copy still contains them, and table1 moves
                        // to the new section's first group table.
                        doc.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        rowCounter = 0;
                        sectionCounter++;
                        doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.FieldServiceGroups, true, true);
                        doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                        table1 = doc.Sections[sectionCounter].Tables[1] as Table;
                    }
                    // In portrait, once the first table of the section is full, the next four
                    // groups go into the second table.
                    if (columnCounter == 0 && rowCounter == 1 && verticalSchedule)
                    {
                        table1 = doc.Sections[sectionCounter].Tables[2] as Table;
                    }

                    // Row 0 of the column holds the group name.
                    table1.Rows[0].Cells[columnCounter].Paragraphs[0].Text = group.Name;
                    string text = "";
                    // servedPeople records who is already listed, so each person appears once even
                    // when reached both as a family member and in their own right.
                    List<Person> servedPeople = new List<Person>();

                    // Only the first overseer found is placed at the top; servedPeople is still
                    // empty here, so the duplicate check always passes for it.
                    Person overseer = groupPersons.FirstOrDefault(x => x.GroupResponsibility == GroupResponsibilities.Overseer);
                    if (overseer != null && !servedPeople.Any(x => x.PersonID == overseer.PersonID))
                    {
                        servedPeople.Add(overseer);
                        if (groupByFamily)
                        {
                            // Family members need the same positive FamilyID (0 or less means no
                            // family) and follow in ascending DOB order, so the earliest birth
                            // date comes first.
                            foreach (Person familyPerson in groupPersons.Where(x => x.FamilyID > 0 && x.FamilyID == overseer.FamilyID).OrderBy(x => x.DOB))
                            {
                                if (!servedPeople.Any(x => x.PersonID == familyPerson.PersonID))
                                {
                                    servedPeople.Add(familyPerson);
                                }
                            }
                        }
                    }
                    // Assistants follow the overseer in groupPersons order, each trailed by their
                    // family when grouping by family.
                    foreach (Person assistant in groupPersons.Where(x => x.GroupResponsibility == GroupResponsibilities.Assistant))
                    {
                        if (!servedPeople.Any(x => x.PersonID == assistant.PersonID))
                        {
                            servedPeople.Add(assistant);
                            if (groupByFamily)
                            {
                                foreach (Person familyPerson in groupPersons.Where(x => x.FamilyID > 0 && x.FamilyID == assistant.FamilyID).OrderBy(x => x.DOB))
                                {
                                    if (!servedPeople.Any(x => x.PersonID == familyPerson.PersonID))
                                    {
                                        servedPeople.Add(familyPerson);
                                    }
                                }
                            }
                        }
                    }

                    // The remaining members, excluding inactive persons with a privilege, because
                    // those are appended at the end of the list instead. They are sorted by
                    // FullNameReverse.
                    IOrderedEnumerable<Person> otherPersons = groupPersons.Where(x => x.GroupResponsibility != GroupResponsibilities.Overseer && x.GroupResponsibility != GroupResponsibilities.Assistant && (x.Active || x.Privilege == Privilege.No))
                                                            .OrderBy(x => x.FullNameReverse);
                    if (groupByFamily)
                    {
                        // OrderByDescending starts a new primary sort, so family heads and persons
                        // with no family come first and all other family members after them. Each
                        // part is sorted by FullNameReverse, which lets each head be reached
                        // before the members it pulls in below.
                        otherPersons = otherPersons.OrderByDescending(x => x.FamilyHead || !(x.FamilyID > 0)).ThenBy(x => x.FullNameReverse);
                    }

                    // For example, head A with children C1 and C2 prints as A, C1, C2 (by DOB). A
                    // family member whose head is not in this sequence is listed alone in the
                    // later, name-sorted part.
                    foreach (Person person in otherPersons)
                    {
                        if (!servedPeople.Any(x => x.PersonID == person.PersonID))
                        {
                            if (groupByFamily)
                            {
                                if (person.FamilyHead)
                                {
                                    servedPeople.Add(person);
                                    foreach (Person familyPerson in otherPersons.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID).OrderBy(x => x.DOB))
                                    {
                                        if (!servedPeople.Any(x => x.PersonID == familyPerson.PersonID))
                                        {
                                            servedPeople.Add(familyPerson);
                                        }
                                    }
                                }
                                else
                                {
                                    servedPeople.Add(person);
                                }
                            }
                            else
                            {
                                servedPeople.Add(person);
                            }
                        }
                    }

                    // Family-heads mode prints family names; otherwise each person gets the
                    // formatted name with optional tags.
                    foreach (Person person in servedPeople)
                    {
                        if (showFamilyHeadsOnly)
                        {
                            text += GetFamilyString(person) + Environment.NewLine;
                        }
                        else
                        {
                            text += GetPersonString(person, nameFormat, includePrivilegeTags) + Environment.NewLine;
                        }
                    }

                    // Inactive persons with a privilege are listed after everyone else; inactive
                    // overseers or assistants were already listed and are skipped by the check.
                    // Such persons only reach groupPersons when includeInactive is set.
                    foreach (Person person in groupPersons.Where(x => !x.Active && x.FieldServiceGroupID == group.ID && x.Privilege != Privilege.No))
                    {
                        if (!servedPeople.Any(x => x.PersonID == person.PersonID))
                        {
                            text += GetPersonString(person, nameFormat, includePrivilegeTags) + Environment.NewLine;
                        }
                    }
                    // TrimEnd strips the trailing carriage-return and line-feed characters, so the
                    // cell does not end with an empty line.
                    table1.Rows[1].Cells[columnCounter].Paragraphs[0].Text = text.TrimEnd(Environment.NewLine.ToCharArray());

                    // Totals count everyone included in this group, inactive persons too when they
                    // were included. For example, 2 with E, 1 with MS, 1 with UBP and 2 children
                    // with No give Total 6, Publishers 3, Unbaptised 1 and Elders 2.
                    if (includeTotals)
                    {
                        text = "";
                        text = JWSchedulerDataObject.CongregationLanguageUI.Total + ": " + groupPersons.Count().ToString() + Environment.NewLine;
                        text += JWSchedulerDataObject.CongregationLanguageUI.Publishers + ": " + groupPersons.Count(x => x.Privilege != Privilege.UBP && x.Privilege != Privilege.No).ToString() + Environment.NewLine;
                        text += JWSchedulerDataObject.CongregationLanguageUI.Unbaptised + ": " + groupPersons.Count(x => x.Privilege == Privilege.UBP).ToString() + Environment.NewLine;
                        // Counts the same inactive persons that were appended to the member list.
                        if (includeInactive)
                        {
                            text += JWSchedulerDataObject.CongregationLanguageUI.Inactive + ": " + groupPersons.Count(x => !x.Active && x.FieldServiceGroupID == group.ID && x.Privilege != Privilege.No).ToString() + Environment.NewLine;
                        }
                        if (includeChildren)
                        {
                            // Repeats the child condition of the inclusion filter; the group ID
                            // test always holds inside groupPersons.
                            text += JWSchedulerDataObject.CongregationLanguageUI.Child + ": " + groupPersons.Count(x => x.Child && (HasActiveParent(x) || (includeInactive && x.FieldServiceGroupID == group.ID))).ToString() + Environment.NewLine;
                        }
                        if (includeCLMStudents)
                        {
                            text += JWSchedulerDataObject.CongregationLanguageUI.CLMStudent + ": " + groupPersons.Count(x => x.Privilege == Privilege.No && x.CLMStudent && x.FieldServiceGroupID == group.ID).ToString() + Environment.NewLine;
                        }
                        text += JWSchedulerDataObject.CongregationLanguageUI.Elders + ": " + groupPersons.Count(x => x.Privilege == Privilege.E).ToString() + Environment.NewLine;
                        text += JWSchedulerDataObject.CongregationLanguageUI.MinisterialServants + ": " + groupPersons.Count(x => x.Privilege == Privilege.MS).ToString() + Environment.NewLine;
                        text += JWSchedulerDataObject.CongregationLanguageUI.FieldMissionaries + ": " + groupPersons.Count(x => x.PioneerStatus == PioneerStatusTypes.FieldMissionary).ToString() + Environment.NewLine;
                        text += JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneers + ": " + groupPersons.Count(x => x.PioneerStatus == PioneerStatusTypes.SpecialPioneer).ToString() + Environment.NewLine;
                        text += JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers + ": " + groupPersons.Count(x => x.PioneerStatus == PioneerStatusTypes.RegularPioneer).ToString() + Environment.NewLine;
                        // The last line adds no newline, so the final TrimEnd has nothing to strip
                        // here.
                        text += JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneers + ": " + groupPersons.Count(x => x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer).ToString();

                        table1.Rows[2].Cells[columnCounter].Paragraphs[0].Text = text.TrimEnd(Environment.NewLine.ToCharArray());
                    }

                    // Meetings are written only for real groups (ID above 0); the unassigned
                    // column's row 3 keeps its template text.
                    if (includeFieldServiceMeetings && group.ID > 0)
                    {
                        // The first paragraph of the cell becomes the heading, and the meeting
                        // text goes into a new paragraph added below it.
                        table1.Rows[3].Cells[columnCounter].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.FieldServiceMeetings;
                        text = "";
                        // The window starts at the Monday that HelperMethods.GetNextWeekday
                        // returns for the date six days ago, and covers seven days. Only the date
                        // parts are compared.
                        DateTime thisMonday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday);
                        bool firstOne = true;
                        bool printed = false;
                        foreach (FieldServiceMeeting fieldServiceMeeting in JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date >= thisMonday.Date && x.Date.Date < thisMonday.AddDays(7).Date))
                        {
                            // The null-conditional operator skips meetings whose group list is
                            // null, and keeps only meetings linked to this group.
                            if (fieldServiceMeeting.FieldServiceGroups?.FirstOrDefault(x => x.ID == group.ID) != null)
                            {
                                // A blank line separates consecutive meetings.
                                if (!firstOne) { text += Environment.NewLine + Environment.NewLine; }
                                firstOne = false;
                                // The weekday name comes from the congregation's culture, and the
                                // time uses the configured time format.
                                text += JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(fieldServiceMeeting.Date.DayOfWeek) + " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                                FieldServiceLocation location = JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == fieldServiceMeeting.LocationID);
                                // Location lines are added only when includeAddresses is set and
                                // the location ID resolves. An empty address leaves just the
                                // location name.
                                if (location != null && includeAddresses)
                                {
                                    if (location.Address != "")
                                    {
                                        text += Environment.NewLine + location.Name + Environment.NewLine + location.Address;
                                    }
                                    else
                                    {
                                        text += Environment.NewLine + location.Name;
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(fieldServiceMeeting.Notes))
                                {
                                    text += Environment.NewLine + fieldServiceMeeting.Notes;
                                }
                                printed = true;
                            }
                        }
                        // Without any matching meeting this week, the cell shows the localized
                        // None label.
                        if (!printed)
                        {
                            text = JWSchedulerDataObject.CongregationLanguageUI.None;
                        }

                        // The new paragraph is set explicitly to left alignment.
                        Paragraph para = table1.Rows[3].Cells[columnCounter].AddParagraph();
                        para.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
                        para.Text = text.TrimEnd(Environment.NewLine.ToCharArray());
                    }

                    // Moves to the next cell and wraps to the next table after 6 columns
                    // (landscape) or 4 (portrait).
                    columnCounter += 1;
                    if (columnCounter >= 6 || (verticalSchedule && columnCounter >= 4))
                    {
                        rowCounter += 1;
                        columnCounter = 0;
                    }
                }

                // Removes unused cells from the last partly filled table, chosen by the group
                // count and not by the loop counters. It loops i from the column count down to one
                // past the used count, removing index i-1 in every row. For example, 6 portrait
                // groups leave 2 used cells in section 0 table 2, so indexes 3 and then 2 are
                // removed.
                if (verticalSchedule)
                {

                    // With exactly 4, 8, 12 and so on groups, the loop does not run, because the
                    // table is full.
                    if (groupsWithoutUnassigned.Count() <= 4)
                    {
                        table1 = doc.Sections[0].Tables[1] as Table;
                        for (int i = 4; i > groupsWithoutUnassigned.Count(); i--)
                        {
                            for (int o = 0; o < table1.Rows.Count; o++)
                            {
                                table1.Rows[o].Cells.RemoveAt(i - 1);
                            }
                        }
                    }
                    else if (groupsWithoutUnassigned.Count() <= 8)
                    {
                        table1 = doc.Sections[0].Tables[2] as Table;
                        for (int i = 4; i > groupsWithoutUnassigned.Count() - 4; i--)
                        {
                            for (int o = 0; o < table1.Rows.Count; o++)
                            {
                                table1.Rows[o].Cells.RemoveAt(i - 1);
                            }
                        }
                    }
                    else if (groupsWithoutUnassigned.Count() <= 12)
                    {
                        table1 = doc.Sections[1].Tables[1] as Table;
                        for (int i = 4; i > groupsWithoutUnassigned.Count() - 8; i--)
                        {
                            for (int o = 0; o < table1.Rows.Count; o++)
                            {
                                table1.Rows[o].Cells.RemoveAt(i - 1);
                            }
                        }
                    }
                    else if (groupsWithoutUnassigned.Count() <= 16)
                    {
                        table1 = doc.Sections[1].Tables[2] as Table;
                        for (int i = 4; i > groupsWithoutUnassigned.Count() - 12; i--)
                        {
                            for (int o = 0; o < table1.Rows.Count; o++)
                            {
                                table1.Rows[o].Cells.RemoveAt(i - 1);
                            }
                        }
                    }
                    else if (groupsWithoutUnassigned.Count() <= 20)
                    {
                        table1 = doc.Sections[2].Tables[1] as Table;
                        for (int i = 4; i > groupsWithoutUnassigned.Count() - 16; i--)
                        {
                            for (int o = 0; o < table1.Rows.Count; o++)
                            {
                                table1.Rows[o].Cells.RemoveAt(i - 1);
                            }
                        }
                    }
                }
                else
                {
                    // The landscape layout follows the same scheme with six columns per table and
                    // one table per section, up to 18 groups.
                    if (groupsWithoutUnassigned.Count() <= 6)
                    {
                        table1 = doc.Sections[0].Tables[1] as Table;
                        for (int i = 6; i > groupsWithoutUnassigned.Count(); i--)
                        {
                            for (int o = 0; o < table1.Rows.Count; o++)
                            {
                                table1.Rows[o].Cells.RemoveAt(i - 1);
                            }
                        }
                    }
                    else if (groupsWithoutUnassigned.Count() <= 12)
                    {
                        table1 = doc.Sections[1].Tables[1] as Table;
                        for (int i = 6; i > groupsWithoutUnassigned.Count() - 6; i--)
                        {
                            for (int o = 0; o < table1.Rows.Count; o++)
                            {
                                table1.Rows[o].Cells.RemoveAt(i - 1);
                            }
                        }
                    }
                    else if (groupsWithoutUnassigned.Count() <= 18)
                    {
                        table1 = doc.Sections[2].Tables[1] as Table;
                        for (int i = 6; i > groupsWithoutUnassigned.Count() - 12; i--)
                        {
                            for (int o = 0; o < table1.Rows.Count; o++)
                            {
                                table1.Rows[o].Cells.RemoveAt(i - 1);
                            }
                        }
                    }
                }

                // Row 3 (meetings) is removed before row 2 (totals). Removing row 2 first would
                // shift the meetings row down, and index 3 would then no longer exist in a
                // four-row table.
                for (int i = 0; i < doc.Sections.Count; i++)
                {
                    table1 = doc.Sections[i].Tables[1] as Table;
                    if (!includeFieldServiceMeetings)
                    {
                        table1.Rows.RemoveAt(3);
                    }
                    if (!includeTotals)
                    {
                        table1.Rows.RemoveAt(2);
                    }
                    // Portrait sections carry a second table that needs the same row removal.
                    if (verticalSchedule)
                    {
                        table1 = doc.Sections[i].Tables[2] as Table;
                        if (!includeFieldServiceMeetings)
                        {
                            table1.Rows.RemoveAt(3);
                        }
                        if (!includeTotals)
                        {
                            table1.Rows.RemoveAt(2);
                        }
                    }
                }

                // Deletes the second table of the last section when only its first table holds
                // groups (counts 1–4, 9–12, 17–20). This comes after the row loop, which reads
                // Tables[2] of every portrait section.
                if (verticalSchedule)
                {
                    if (groupsWithoutUnassigned.Count() <= 4)
                    {
                        doc.Sections[0].Tables.RemoveAt(2);
                    }
                    else if (groupsWithoutUnassigned.Count() > 8 && groupsWithoutUnassigned.Count() <= 12)
                    {
                        doc.Sections[1].Tables.RemoveAt(2);
                    }
                    else if (groupsWithoutUnassigned.Count() > 16 && groupsWithoutUnassigned.Count() <= 20)
                    {
                        doc.Sections[2].Tables.RemoveAt(2);
                    }
                }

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
                    // Each page is rendered as a metafile image, and
                    // HelperMethods.CombinePageImages joins the pages into one picture that is
                    // saved as PNG.
                    HelperMethods.CombinePageImages(doc.SaveToImages(ImageType.Metafile)).Save(outputFile, ImageFormat.Png);
                }

                // Closes the document once the output is written.
                doc.Close();

                return true;
            }
            catch (Exception exception)
            {
                // Any exception from loading, editing or saving goes to the shared printing
                // handler with the UI strings, and the caller gets false.
                HelperMethods.HandlePrintingException(exception, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// Builds one member line: an optional role prefix, the name in the chosen format, then
        /// tags for privilege, inactivity and pioneer status. For example, an elder who oversees
        /// the group and regular pioneers gives the overseer abbreviation and a colon, the name,
        /// then "(elder abbreviation)(regular pioneer abbreviation)" with no space between the
        /// tags.
        /// </summary>
        private string GetPersonString(Person person, NameFormats nameFormat, bool includePrivilegeTags)
        {
            string name = "";

            if (includePrivilegeTags)
            {
                // An overseer gets the GroupOverseerAbbreviation prefix when an elder, and the
                // GroupServantAbbreviation prefix otherwise.
                if (person.GroupResponsibility == GroupResponsibilities.Overseer)
                {
                    if (person.Privilege == Privilege.E)
                    { name += JWSchedulerDataObject.CongregationLanguageUI.GroupOverseerAbbreviation + ": "; }
                    else
                    { name += JWSchedulerDataObject.CongregationLanguageUI.GroupServantAbbreviation + ": "; }
                }
                else if (person.GroupResponsibility == GroupResponsibilities.Assistant)
                    name += JWSchedulerDataObject.CongregationLanguageUI.GroupAssistantAbbreviation + ": ";
            }

            // The trailing space separates the name from the tags; with tags off, the line ends in
            // that space.
            name += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + " ";

            if (includePrivilegeTags)
            {
                // Only the first matching privilege tag is added, so order matters. A CLM student
                // with privilege No gets the CLM tag even if a child, and a child with UBP gets
                // the unbaptised tag.
                if (person.Privilege == Privilege.E)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.ElderAbbreviation + ")";
                }
                else if (person.Privilege == Privilege.MS)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.MinisterialServantAbbreviation + ")";
                }
                else if (person.Privilege == Privilege.UBP)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.UnbaptisedPublisherAbbreviation + ")";
                }
                else if (person.Privilege == Privilege.No && person.CLMStudent)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.ChristianLifeMinistryAbbreviation + ")";
                }
                else if (person.Child)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.Child + ")";
                }
                else if (person.Privilege == Privilege.No && !person.CLMStudent)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.StudentAbbreviation + ")";
                }

                // The inactive tag applies only to persons with a privilege, matching the inactive
                // tail of the member list.
                if (!person.Active && person.Privilege != Privilege.No)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.Inactive + ")";
                }

                // At most one pioneer tag is added, appended after the privilege and inactive
                // tags.
                if (person.PioneerStatus == PioneerStatusTypes.FieldMissionary)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.FieldMissionaryAbbreviation + ")";
                }
                else if (person.PioneerStatus == PioneerStatusTypes.SpecialPioneer)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneerAbbreviation + ")";
                }
                else if (person.PioneerStatus == PioneerStatusTypes.RegularPioneer)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.RegularPioneerAbbreviation + ")";
                }
                else if (person.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer)
                {
                    name += "(" + JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneerAbbreviation + ")";
                }
            }

            return name;
        }

        /// <summary>
        /// Family-heads mode line: the family name, two spaces, and the overseer, servant or
        /// assistant abbreviation when the head holds that role. It has no name format or privilege
        /// tags.
        /// </summary>
        private string GetFamilyString(Person person)
        {
            string name = person.FamilyName;
            if (person.GroupResponsibility == GroupResponsibilities.Overseer)
            {
                if (person.Privilege == Privilege.E)
                    name += "  " + JWSchedulerDataObject.CongregationLanguageUI.GroupOverseerAbbreviation;
                else
                    name += "  " + JWSchedulerDataObject.CongregationLanguageUI.GroupServantAbbreviation;
            }
            else if (person.GroupResponsibility == GroupResponsibilities.Assistant)
                name += "  " + JWSchedulerDataObject.CongregationLanguageUI.GroupAssistantAbbreviation;

            return name;
        }

        /// <summary>
        /// Searches the unfiltered PersonsList for any active person with the same positive
        /// FamilyID; an active person in that list also matches themself. FamilyID 0 or less always
        /// gives false.
        /// </summary>
        private bool HasActiveParent(Person person) => JWSchedulerDataObject.PersonsList.Any(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID && x.Active);
    }
}
