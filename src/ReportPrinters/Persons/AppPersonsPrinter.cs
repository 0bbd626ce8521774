using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Builds the mobile app persons report from a Word template: one template copy per field
    /// service group, or a single copy when groups are not separated.
    /// </summary>
    internal class AppPersonsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Class constructor to initialize the JWSchedulerDataObject property.
        /// </summary>
        /// <param name="jWSchedulerDataObject"></param>
        public AppPersonsPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// This adds objects for the Mobile app persons report using the provided data and saves the report with the configured name format
        /// </summary>
        /// <param name="persons">List of forms belonging to persons to generate report for</param>
        /// <param name="filterText">Text indicating what type/filter of forms are being used for this report</param>
        /// <param name="separateByGroup">Flag to indicate whether to separate the forms by group</param>
        /// <param name="sendIndividually">Flag to indicate whether to send to each person individually</param>
        /// <param name="nameFormat">Value representing the format for person's names</param>
        /// <param name="templateFilePath">Path to the template file to use to generate the report</param>
        /// <param name="outputFile">Path to the output file for this report</param>
        /// <param name="fileFormat">Value representing the file format for this report</param>
        /// <returns>Tuple with: (1) Boolean with True if successful in generating report else false & (2) List of group overseers if send individually is set to true, then this will be the people that need the report the group overseers should be giving out via fieldserivce share</returns>
        public (bool success, List<string> groupOverseerPersonIDs) SaveSchedule(List<Person> persons, string filterText, bool separateByGroup, bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            var extraOverseerPersonIDs = new List<string>();

            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Progress share per listed person, e.g. 40 persons gives 2.5 each. This is double
                // division, so an empty list gives infinity rather than throwing, and no rows are
                // then written.
                double incrementValue = 100d / persons.Count;

                //prepare new document that will contain all groups
                Document document = new Document();

                // Get the total number of iterations (Field service group count or value 1 when not grouping)
                var fieldServiceGroups = new System.Collections.Generic.List<FieldServiceGroup>()
                {
                    new FieldServiceGroup()
                    {
                        ID = -100,
                        Name = filterText
                    }
                };

                // When separating, this list includes the unassigned group, so persons without a
                // group still get a table.
                if (separateByGroup)
                    fieldServiceGroups = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;

                // checks if do not have template loaded then perform setup
                bool firstTime = true;
                int sectionCount = 0;

                // go through each Field Service Group that has persons in it
                foreach (var group in fieldServiceGroups)
                {
                    var personsGroup = new List<Person>();
                    // Stays null unless separating by group. The individual save below needs an
                    // overseer, so a group without one gets no file.
                    Person groupOverseer = null;

                    if (separateByGroup)
                    {
                        // Get the field service group overseer, if send individually is set to true store for a group message
                        groupOverseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                        // The overseer is recorded before the empty-group check below, so
                        // overseers of groups with no listed persons are still returned. Entries
                        // take the form "congregationID-personID".
                        if (groupOverseer != null)
                            extraOverseerPersonIDs.Add($"{JWSchedulerDataObject.Congregation.ID}-{groupOverseer.PersonID}");

                        // Only the grouped path sorts by reversed full name.
                        personsGroup = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        // Without grouping, the caller's list is used as is, in the caller's
                        // order.
                        personsGroup = persons;
                    }

                    // if there are no people in this group do nothing
                    if (personsGroup.Count == 0)
                        continue;

                    // If first iteration or only 1 publisher will print individually for the overseers then setup new document
                    if (firstTime || sendIndividually)
                    {
                        // Sending individually starts a fresh document per group. The template
                        // content is then in section 0, so the section index is reset.
                        document = new Document();
                        document.LoadFromFile(templateFilePath);
                        sectionCount = 0;

                        // Ensure no firsttime printing anymore
                        firstTime = false;
                    }

                    // If not first time and not printing each group separately then add to the current document
                    else
                    {
                        // Appends another template copy as the next section. The index assumes the
                        // template holds exactly one section.
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        sectionCount++;
                    }

                    // Replace runs over the whole document, but tags in earlier sections were
                    // already replaced, so only the newly added copy changes.
                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.AppPersons, true, true);
                    document.Replace("<CONGREGATION_ID_LABEL>", JWSchedulerDataObject.CongregationLanguageUI.Congregation + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ID, true, true);
                    document.Replace("<CONGREGATION_ID>", JWSchedulerDataObject.Congregation.ID, true, true);
                    document.Replace("<CONGREGATION_PIN_LABEL>", JWSchedulerDataObject.CongregationLanguageUI.CongregationPIN, true, true);
                    document.Replace("<CONGREGATION_PIN>", JWSchedulerDataObject.Settings.CongregationPIN, true, true);
                    document.Replace("<GROUP_NAME>", group.Name, true, true);
                    document.Replace("<LAST_NAME>", JWSchedulerDataObject.CongregationLanguageUI.LastName, true, true);
                    document.Replace("<FIRST_NAME>", JWSchedulerDataObject.CongregationLanguageUI.FirstName, true, true);
                    document.Replace("<PIN>", JWSchedulerDataObject.CongregationLanguageUI.PIN, true, true);
                    document.Replace("<DELEGATE>", JWSchedulerDataObject.CongregationLanguageUI.Delegate, true, true);
                    document.Replace("<DEVICES>", JWSchedulerDataObject.CongregationLanguageUI.Devices, true, true);
                    document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    // The person table is the third table of the current section. Row 0 is the
                    // header and row 1 is an empty row from the template.
                    var firstTable = document.Sections[sectionCount].Tables[2] as Table;

                    int rowCount = 1;

                    foreach (var personWithAssignment in personsGroup)
                    {
                        JWSchedulerDataObject.WaitingProgressPercent += incrementValue;

                        string delegateName = "";
                        string connectedDevices = JWSchedulerDataObject.CongregationLanguageUI.NotConnected;
                        var connectedDevicesCount = 0;
                        var hasLatestAppVersion = true;

                        // A person with a delegate skips the device count, so their devices column
                        // shows the not-connected text.
                        if (personWithAssignment.DelegateID > 0)
                        {
                            // The congregation test checks the listed person, not the candidate
                            // delegate. No match leaves the delegate cell empty.
                            var delegatePerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == personWithAssignment.DelegateID && personWithAssignment.CongregationID == JWSchedulerDataObject.Congregation.ID);
                            if (delegatePerson != null)
                                delegateName = delegatePerson.DisplayName;
                        }
                        else
                        {
                            var deviceComputers = JWSchedulerDataObject.Devices.Where(x => x.PersonID == personWithAssignment.PersonID);
                            foreach (var device in deviceComputers)
                            {
                                connectedDevicesCount++;
                                // Versions are compared by their first three characters only, e.g.
                                // "2.4.1" matches "2.4.7" but "2.3.9" does not. LatestAppVersion
                                // must have at least three characters, or Substring throws and the
                                // method returns false.
                                if (string.IsNullOrWhiteSpace(device.Version) || device.Version.Length < 3 || device.Version.Substring(0, 3) != JWSchedulerDataObject.Settings.LatestAppVersion.Substring(0, 3))
                                    hasLatestAppVersion = false;
                            }
                        }

                        // With zero devices the not-connected text stays.
                        if (connectedDevicesCount > 0)
                        {
                            if (hasLatestAppVersion)
                                connectedDevices = connectedDevicesCount + " (" + JWSchedulerDataObject.Settings.LatestAppVersion + ")";
                            else
                                connectedDevices = connectedDevicesCount + " (" + JWSchedulerDataObject.CongregationLanguageUI.OldAppVersion + ")";
                        }

                        // The template's empty row 1 is filled in place. Later rows are appended
                        // and get a new left-aligned paragraph in each cell.
                        if (rowCount == 1)
                        {
                            firstTable.Rows[rowCount].Cells[0].Paragraphs[0].Text = personWithAssignment.LastName;
                            firstTable.Rows[rowCount].Cells[1].Paragraphs[0].Text = personWithAssignment.FirstName;

                            var pin = personWithAssignment.AppPIN.ToString();
                            // Splits longer PINs after four characters, e.g. "12345678" becomes
                            // "1234-5678". PINs of four characters or fewer are left unchanged.
                            if (pin.Length > 4)
                                pin = pin.Insert(4, "-");
                            // A person missing from the app list shows NA instead of a PIN.
                            if (!JWSchedulerDataObject.PersonsListApp.Any(x => x.PersonID == personWithAssignment.PersonID))
                                pin = JWSchedulerDataObject.CongregationLanguageUI.NA;

                            firstTable.Rows[rowCount].Cells[2].Paragraphs[0].Text = pin;
                            firstTable.Rows[rowCount].Cells[3].Paragraphs[0].Text = delegateName;
                            firstTable.Rows[rowCount].Cells[4].Paragraphs[0].Text = connectedDevices;
                        }
                        else
                        {
                            firstTable.AddRow(true);

                            var lastNameParagraph = firstTable.Rows[rowCount].Cells[0].AddParagraph();
                            lastNameParagraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
                            lastNameParagraph.Text = personWithAssignment.LastName;

                            var firstNameParagraph = firstTable.Rows[rowCount].Cells[1].AddParagraph();
                            firstNameParagraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
                            firstNameParagraph.Text = personWithAssignment.FirstName;

                            var pin = personWithAssignment.AppPIN.ToString();
                            if (pin.Length > 4)
                                pin = pin.Insert(4, "-");
                            if (!JWSchedulerDataObject.PersonsListApp.Any(x => x.PersonID == personWithAssignment.PersonID))
                                pin = JWSchedulerDataObject.CongregationLanguageUI.NA;

                            var pinParagraph = firstTable.Rows[rowCount].Cells[2].AddParagraph();
                            pinParagraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
                            pinParagraph.Text = pin;

                            var delegateParagraph = firstTable.Rows[rowCount].Cells[3].AddParagraph();
                            delegateParagraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
                            delegateParagraph.Text = delegateName;

                            var devicesParagraph = firstTable.Rows[rowCount].Cells[4].AddParagraph();
                            devicesParagraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
                            devicesParagraph.Text = connectedDevices;
                        }

                        rowCount++;
                    }

                    // In individual mode every group's document is saved here and closed. The
                    // caller's output path is not used for these files.
                    if (sendIndividually)
                    {
                        if (groupOverseer != null)
                        {
                            var groupName = HelperMethods.CleanFileName($"{groupOverseer.ID}_{group.Name}");
                            // The file name comes from the overseer ID and group name, cleaned for
                            // the file system, and goes into the attachments folder.
                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + groupName + " " + JWSchedulerDataObject.CongregationLanguageUI.AppPersons + HelperMethods.GetAttachmentExtension(fileFormat);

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
                                // Only page 0 is rendered here. The combined path below joins all
                                // pages into one PNG.
                                document.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, ImageFormat.Png);
                            }
                        }
                        document.Close();
                    }
                }

                // Save to outputfile provided in format provided if not printing for individual groups
                if (sendIndividually == false)
                {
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
                        HelperMethods.CombinePageImages(document.SaveToImages(Spire.Doc.Documents.ImageType.Metafile)).Save(outputFile, ImageFormat.Png);
                    }
                    document.Close();
                }

                // Overseer IDs are returned even when not sending individually.
                return (true, extraOverseerPersonIDs);
            }
            catch (Exception ex)
            {
                // Any failure is reported, and the IDs gathered so far are returned with false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, extraOverseerPersonIDs);
            }
        }
    }
}
