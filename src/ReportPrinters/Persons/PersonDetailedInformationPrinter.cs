/*
 * Prints a detail sheet for each person, in the given list order, one template section each, as
 * Word, PDF, XPS or PNG. SaveSchedule fills the template tags and asks GetInformation for label
 * and value pairs, which it writes one per table row. GetInformation always builds the contact
 * items and adds the spiritual and approval items behind two flags. It relies on
 * GetPrivilegeString, GetPioneerString and GetApprovedAssignments to turn stored codes and flags
 * into congregation-language text.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// All that is known of each person, one template section per person: its table (Tables[1], row 1 as the model row)
    /// gets a row per item, the label in the first cell and the value in the second. Contact information always; the
    /// spiritual information (privilege, status, pioneer, baptism, ...) with includeSpiritual, and the assignments and duties
    /// the person is approved for with includeAssign (the caller clears both for users without that access).
    /// </summary>
    internal class PersonDetailedInformationPrinter
    {
        /// <summary>
        /// Shared program data: the lists, congregation-language texts, settings and progress value
        /// read or set while printing.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public PersonDetailedInformationPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool SaveSchedule(List<Person> persons, bool includeSpiritual, bool includeAssign, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                double progressStep = 100.0 / persons.Count();

                // An empty list never enters the loop, so this blank Document, without any
                // template, is what gets saved.
                Document document = new Document();
                int sectionNumber = 0;

                foreach (Person person in persons)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressStep;

                    // The person equal to the list's first entry loads the template into section
                    // 0. Every other person appends a template copy and moves to the next section
                    // index, which assumes a one-section template.
                    if (person == persons.First())
                    {
                        document = new Document();
                        document.LoadFromFile(templateFilePath);
                    }
                    else
                    {
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        sectionNumber++;
                    }

                    // Replace covers the whole document, but earlier sections are already filled,
                    // so only the new copy's tags change.
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PersonDetailedInformation, true, true);
                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    // The same call with the same arguments produces the Name item in
                    // GetInformation, so the header and the table show the same name.
                    document.Replace("<PERSON_NAME>", JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false), true, true);
                    document.Replace("<INFORMATION>", JWSchedulerDataObject.CongregationLanguageUI.Information, true, true);
                    document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedBy + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ProgramName + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    Table table = document.Sections[sectionNumber].Tables[1] as Table;

                    int row = 1;
                    // Row 1 of the template is the model row and takes the first item. Each later
                    // item adds a row with copied formatting and new paragraphs.
                    foreach (var item in GetInformation(person, includeSpiritual, includeAssign, nameFormat))
                    {
                        if (row == 1)
                        {
                            table.Rows[row].Cells[0].Paragraphs[0].Text = item.label;
                            table.Rows[row].Cells[1].Paragraphs[0].Text = item.value;
                        }
                        else
                        {
                            table.AddRow(true);
                            table.Rows[row].Cells[0].AddParagraph().AppendText(item.label);
                            table.Rows[row].Cells[1].AddParagraph().AppendText(item.value);
                        }

                        // Values such as phones, emergency contacts and assignments can span
                        // several lines, so both cells align to the top and the label stays beside
                        // the first line.
                        table.Rows[row].Cells[0].CellFormat.VerticalAlignment = VerticalAlignment.Top;
                        table.Rows[row].Cells[1].CellFormat.VerticalAlignment = VerticalAlignment.Top;
                        row++;
                    }
                }

                // Only one combined file is written. A format outside these four writes nothing
                // before the document is closed.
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
                    HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                }

                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure while loading, filling or saving goes to the shared printing
                // handler, and the result is reported as not saved.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// The labelled items printed for the person, in the congregation language; items without a value are left out,
        /// except the yes/no ones of the spiritual information.
        /// </summary>
        internal List<(string label, string value)> GetInformation(Person person, bool includeSpiritual, bool includeAssign, NameFormats nameFormat)
        {
            ProgramUI ui = JWSchedulerDataObject.CongregationLanguageUI;
            string dateFormat = JWSchedulerDataObject.Settings.DateFormat;
            // Items keep the order in which they are added: contact information, then spiritual
            // information, then assignments.
            List<(string label, string value)> items = new List<(string label, string value)>();

            // Blank or null values are dropped, and line breaks at either end are cut. A value
            // built with a closing NewLine, such as "Home: 123" plus a line break, prints as
            // "Home: 123".
            void Add(string label, string value)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    items.Add((label, value.Trim('\r', '\n')));
                }
            }

            #region Contact information

            Add(ui.Name, JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false));

            // The family row appears only when the family is found and has a name, and the head
            // gets the family-head label in brackets.
            if (person.FamilyID > 0)
            {
                Family family = JWSchedulerDataObject.FamiliesList.FirstOrDefault(x => x.ID == person.FamilyID);
                if (family != null && !string.IsNullOrWhiteSpace(family.Name))
                {
                    Add(ui.Family, family.Name + (person.FamilyHead ? " (" + ui.FamilyHead + ")" : ""));
                }
            }

            string address = person.Address;
            // A member linked to the family address shows the family head's address. A head, an
            // unlinked person, or a person whose head is not found keeps his own address.
            if (person.LinkAddressToFamily && !person.FamilyHead)
            {
                Person familyHead = JWSchedulerDataObject.GetFamilyHead(person);
                if (familyHead != null)
                {
                    address = familyHead.Address;
                }
            }
            Add(ui.Address, address);

            // Each number that is present becomes "label: number" on its own line. With only a
            // mobile number the text is "Mobile: 555" plus a line break, which Add trims.
            string phone = "";
            if (!string.IsNullOrWhiteSpace(person.PhoneHome))
            {
                phone += ui.Home + ": " + person.PhoneHome + Environment.NewLine;
            }
            if (!string.IsNullOrWhiteSpace(person.PhoneMobile))
            {
                phone += ui.Mobile + ": " + person.PhoneMobile + Environment.NewLine;
            }
            if (!string.IsNullOrWhiteSpace(person.PhoneWork))
            {
                phone += ui.Work + ": " + person.PhoneWork;
            }
            Add(ui.Phone, phone);

            // A second address is appended after " & ", so both show in one value.
            string email = person.Email;
            if (!string.IsNullOrWhiteSpace(person.Email2))
            {
                email += " & " + person.Email2;
            }
            Add(ui.Email, email);

            // A missing birth date gives null, so no row is added.
            Add(ui.DateOfBirth, person.DOB?.ToString(dateFormat));
            // Any gender value other than Female prints the male text.
            Add(ui.Gender, person.Gender == Gender.Female ? ui.Female : ui.Male);

            // The group row needs a group matching FieldServiceGroupID; the overseer and assistant
            // responsibilities add their label in brackets.
            FieldServiceGroup group = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == person.FieldServiceGroupID);
            if (group != null)
            {
                string groupText = group.Name;
                if (person.GroupResponsibility == GroupResponsibilities.Overseer)
                {
                    groupText += " (" + ui.GroupOverseer + ")";
                }
                else if (person.GroupResponsibility == GroupResponsibilities.Assistant)
                {
                    groupText += " (" + ui.GroupAssistant + ")";
                }
                Add(ui.FieldServiceGroup, groupText);
            }

            string emergencyContacts = "";
            // Contacts are listed by their Order value, one line each as "name (relationship):
            // contact", leaving out the parts that are blank.
            foreach (EmergencyContact emergencyContact in JWSchedulerDataObject.EmergencyContactsList.Where(x => x.PersonID == person.PersonID).OrderBy(x => x.Order))
            {
                string name = emergencyContact.Name;
                string contact = emergencyContact.Mobile;
                // A contact linked to a congregation person takes that person's reversed name and
                // mobile, falling back to the home phone; if the person is not found, the stored
                // name and mobile stay. An unlinked contact without a mobile uses the stored
                // phone.
                if (emergencyContact.CongregationPersonID != 0)
                {
                    Person contactPerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == emergencyContact.CongregationPersonID);
                    if (contactPerson != null)
                    {
                        name = contactPerson.FullNameReverseComma;
                        contact = !string.IsNullOrWhiteSpace(contactPerson.PhoneMobile) ? contactPerson.PhoneMobile : contactPerson.PhoneHome;
                    }
                }
                else if (string.IsNullOrWhiteSpace(contact))
                {
                    contact = emergencyContact.Phone;
                }

                emergencyContacts += name;
                if (!string.IsNullOrWhiteSpace(emergencyContact.Relationship))
                {
                    emergencyContacts += " (" + emergencyContact.Relationship + ")";
                }
                if (!string.IsNullOrWhiteSpace(contact))
                {
                    emergencyContacts += ": " + contact;
                }
                emergencyContacts += Environment.NewLine;
            }
            Add(ui.EmergencyContacts, emergencyContacts);

            #endregion

            #region Spiritual

            if (includeSpiritual)
            {
                Add(ui.Privilege, GetPrivilegeString(person));

                // Status is shown only for privileges other than No, checked in order: inactive
                // first, then irregular, otherwise active.
                if (person.Privilege != Privilege.No)
                {
                    Add(ui.Status, !person.Active ? ui.Inactive : !person.Regular ? ui.Irregular : ui.Active);
                }

                Add(ui.Pioneer, GetPioneerString(person));

                if (person.DateOfBaptism.HasValue)
                {
                    Add(ui.Baptised, person.DateOfBaptism.Value.ToString(dateFormat));
                }

                Add(ui.Anointed, person.Anointed ? ui.Yes : ui.No);

                // Always yes or no. For a student, AllowedHall 0, 1 or 2 adds all schools, main
                // only or auxiliary only, and any other value adds nothing.
                string clmStudent = ui.No;
                if (person.CLMStudent)
                {
                    clmStudent = ui.Yes;
                    if (person.AllowedHall == 0)
                    {
                        clmStudent += " (" + ui.AllSchools + ")";
                    }
                    else if (person.AllowedHall == 1)
                    {
                        clmStudent += " (" + ui.MainOnly + ")";
                    }
                    else if (person.AllowedHall == 2)
                    {
                        clmStudent += " (" + ui.AuxOnly + ")";
                    }
                }
                Add(ui.CLMStudent, clmStudent);

                Add(ui.Other, person.NotesSpiritual);
            }

            #endregion

            #region Assignments

            if (includeAssign)
            {
                // Approved items are joined one per line into a single value; with none the text
                // is empty and Add drops the row.
                Add(ui.AssignmentsAndDuties, string.Join(Environment.NewLine, GetApprovedAssignments(person)));
            }

            #endregion

            return items;
        }

        /// <summary>The assignments and duties the person may be used for (the columns of the approved assignments report).</summary>
        internal List<string> GetApprovedAssignments(Person person)
        {
            ProgramUI ui = JWSchedulerDataObject.CongregationLanguageUI;
            CongregationSchedule schedule = JWSchedulerDataObject.CongregationSchedule;

            // Pairs each approval flag with its display name: fixed UI texts for built-in items,
            // and names set in the congregation schedule for the custom items and the nine duties.
            var approvals = new List<(bool approved, string name)>
            {
                (person.UseForPublicTalksLocal, ui.LocalPublicSpeaker),
                (person.UseForPublicTalksAway, ui.AwayPublicSpeaker),
                (person.UseForWeekendChairman, ui.Chairman),
                (person.UseForWatchtowerReader, ui.WatchtowerReader),
                (person.UseForPrayers, ui.Prayers),
                (person.UseForCustomPublicTalksLocal1, schedule.CustomPublicTalksLocal1),
                (person.UseForCustomPublicTalksLocal2, schedule.CustomPublicTalksLocal2),
                (person.UseForHospitality, ui.Hospitality),
                (person.UseForDuty1, schedule.Duty1Name),
                (person.UseForDuty2, schedule.Duty2Name),
                (person.UseForDuty3, schedule.Duty3Name),
                (person.UseForDuty4, schedule.Duty4Name),
                (person.UseForDuty5, schedule.Duty5Name),
                (person.UseForDuty6, schedule.Duty6Name),
                (person.UseForDuty7, schedule.Duty7Name),
                (person.UseForDuty8, schedule.Duty8Name),
                (person.UseForDuty9, schedule.Duty9Name),
                (person.UseForMaintenance, ui.Maintenance),
                (person.UseForPublicWitnessing, ui.PublicWitnessing),
                (person.UseForPublicWitnessingKeyPerson, ui.KeyPerson),
                (person.UseForConductFSGroups, ui.ConductFieldServiceMeetings),
                (person.UseForFSPrayers, ui.FieldServicePrayers),
                (person.UseForCustomFS, schedule.CustomFSAssignmentName)
            };

            // An approval whose name is blank, such as an unnamed duty slot, is left out even when
            // its flag is set; the rest keep the order above.
            return approvals.Where(x => x.approved && !string.IsNullOrWhiteSpace(x.name)).Select(x => x.name).ToList();
        }

        /// <summary>
        /// Maps four privilege values to their texts. Any other value, No included, gives an empty
        /// string and so no Privilege row.
        /// </summary>
        private string GetPrivilegeString(Person person)
        {
            ProgramUI ui = JWSchedulerDataObject.CongregationLanguageUI;

            if (person.Privilege == Privilege.E)
            {
                return ui.Elder;
            }
            else if (person.Privilege == Privilege.MS)
            {
                return ui.MinisterialServant;
            }
            else if (person.Privilege == Privilege.PUB)
            {
                return ui.Publisher;
            }
            else if (person.Privilege == Privilege.UBP)
            {
                return ui.UnbaptisedPublisher;
            }

            return "";
        }

        /// <summary>
        /// Names the pioneer type and, when DateOfRP is set, adds that date in brackets for any of
        /// the four types. Any other status returns an empty string before the date is read, so no
        /// row is printed.
        /// </summary>
        private string GetPioneerString(Person person)
        {
            ProgramUI ui = JWSchedulerDataObject.CongregationLanguageUI;
            string text;

            if (person.PioneerStatus == PioneerStatusTypes.FieldMissionary)
            {
                text = ui.FieldMissionary;
            }
            else if (person.PioneerStatus == PioneerStatusTypes.SpecialPioneer)
            {
                text = ui.SpecialPioneer;
            }
            else if (person.PioneerStatus == PioneerStatusTypes.RegularPioneer)
            {
                text = ui.RegularPioneer;
            }
            else if (person.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer)
            {
                text = ui.AuxiliaryPioneer;
            }
            else
            {
                return "";
            }

            if (person.DateOfRP.HasValue)
            {
                text += " (" + person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.DateFormat) + ")";
            }

            return text;
        }
    }
}
