/*
 * Fills a Word template with each listed person's details and localized labels, producing a form
 * for that person to check. SaveSchedule drives the work: for every person it loads or appends the
 * template, replaces label and value placeholders, then strips whatever placeholders remain. It
 * then saves either one file per person or, after the loop, one combined file. Three private
 * helpers build the multi-line texts for family members and emergency contacts. The shared data
 * object supplies the progress percentage, language strings, date formats and the person, family
 * and contact lists.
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
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Builds person information check reports from a template; one instance can be reused across
    /// calls because it keeps no per-call state of its own.
    /// </summary>
    internal class PersonInformationCheckPrinter
    {
        /// <summary>
        /// Shared application data: progress is written back to it, and all labels, settings and
        /// lookup lists are read from it.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public PersonInformationCheckPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns whether the whole run succeeded, plus one "congregationID-personID" entry per
        /// person reached, e.g. "12-345". The entries are identifiers, not the saved file paths.
        /// outputFile is used only in combined mode; in individual mode it is replaced by a
        /// generated path for each person.
        /// </summary>
        public (bool Success, List<string> Attachments) SaveSchedule(List<Person> persons, bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            List<string> savedAttachments = new List<string>();
            try
            {
                // Progress is reset here and advanced by an equal share per person, so it reaches
                // 100 after the last one.
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Share of the progress bar per person, e.g. 4 persons give 25 each. With an empty
                // list the loop never runs, and in combined mode an empty Document is saved.
                double percentMax = (double)100 / (double)persons.Count();
                // Starts empty; replaced by the template for the first person, or for every person
                // when sendIndividually is set.
                Document document = new Document();
                foreach (Person person in persons)
                {
                    JWSchedulerDataObject.WaitingProgressPercent = JWSchedulerDataObject.WaitingProgressPercent + percentMax;
                    // Added before the document work, so if this person fails the entry is still
                    // in the list returned from the catch block.
                    savedAttachments.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID);
                    //Prepare Document
                    if (person == persons.FirstOrDefault() || sendIndividually)
                    {
                        // A fresh document per person in individual mode, or only for the first
                        // person in combined mode.
                        document = new Document();
                        document.LoadFromFile(templateFilePath);
                    }
                    else
                    {
                        // Combined mode appends another template copy to the same document.
                        // Earlier copies already had their placeholders replaced or stripped, so
                        // the replacements below only find placeholders in this new copy.
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                    }

                    //Replace Text Now
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PersonInformationCheck, true, true);

                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);

                    document.Replace("<PLEASE_CHECK_MESSAGE>", JWSchedulerDataObject.CongregationLanguageUI.PleaseCheckInformationMessage, true, true);

                    document.Replace("<INFORMATION>", JWSchedulerDataObject.CongregationLanguageUI.Information, true, true);
                    document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                    document.Replace("<FAMILY>", JWSchedulerDataObject.CongregationLanguageUI.Family, true, true);
                    document.Replace("<ADDRESS>", JWSchedulerDataObject.CongregationLanguageUI.Address, true, true);
                    document.Replace("<EMAIL>", JWSchedulerDataObject.CongregationLanguageUI.Email, true, true);
                    document.Replace("<PHONE>", JWSchedulerDataObject.CongregationLanguageUI.Phone, true, true);
                    document.Replace("<DATE_OF_BIRTH>", JWSchedulerDataObject.CongregationLanguageUI.DateOfBirth, true, true);
                    document.Replace("<GENDER>", JWSchedulerDataObject.CongregationLanguageUI.Gender, true, true);
                    document.Replace("<OTHER>", JWSchedulerDataObject.CongregationLanguageUI.Other, true, true);
                    document.Replace("<EMERGENCY_CONTACTS>", JWSchedulerDataObject.CongregationLanguageUI.EmergencyContacts, true, true);
                    document.Replace("<DATE_IMMERSED>", JWSchedulerDataObject.CongregationLanguageUI.DateImmersed, true, true);
                    document.Replace("<CLM_STUDENT>", JWSchedulerDataObject.CongregationLanguageUI.CLMStudent, true, true);
                    document.Replace("<ANOINTED>", JWSchedulerDataObject.CongregationLanguageUI.Anointed, true, true);
                    document.Replace("<NOTES_SPECIAL_NEEDS>", JWSchedulerDataObject.CongregationLanguageUI.NotesSpecialNeeds, true, true);
                    // Footer text: the "printed by" label, a separator, the program name, then
                    // today's date in the user's date format.
                    document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedBy + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ProgramName + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    //Name
                    document.Replace("<NAME_TEXT>", JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false), true, true);

                    //Address
                    string personAddress = person.Address;
                    // Family name and linked address are looked up only when the person belongs to
                    // a family (FamilyID above zero).
                    if (person.FamilyID > 0)
                    {
                        // The extra ID > 0 test keeps an entry with ID 0 from ever matching.
                        Family family = JWSchedulerDataObject.FamiliesList.FirstOrDefault(x => x.ID == person.FamilyID && x.ID > 0);
                        if (!string.IsNullOrEmpty(family?.Name))
                        {
                            string familyName = family.Name;
                            // Marks the family head, e.g. "Smith (Family Head)" using the
                            // localized label.
                            if (person.FamilyHead)
                                familyName += " (" + JWSchedulerDataObject.CongregationLanguageUI.FamilyHead + ")";
                            if (!string.IsNullOrWhiteSpace(familyName))
                                document.Replace("<FAMILY_TEXT>", familyName, true, true);
                        }
                        // A family member linked to the family address shows the head's address
                        // instead of their own, but only if the head has one.
                        if (person.LinkAddressToFamily && !person.FamilyHead)
                        {
                            Person familyHead = JWSchedulerDataObject.GetFamilyHead(person);
                            if (!string.IsNullOrEmpty(familyHead?.Address))
                                personAddress = familyHead.Address;
                        }
                    }
                    // When the value is empty the placeholder stays and is removed by the regex
                    // strip further down.
                    if (!string.IsNullOrEmpty(personAddress))
                        document.Replace("<ADDRESS_TEXT>", personAddress, true, true);

                    //Email
                    string personEmail = person.Email;
                    // Two emails are joined as "first & second".
                    if (!string.IsNullOrWhiteSpace(person.Email2))
                        personEmail += " & " + person.Email2;
                    if (!string.IsNullOrEmpty(personEmail))
                        document.Replace("<EMAIL_TEXT>", personEmail, true, true);

                    //Phone
                    string phoneText = "";
                    // Each number gets its localized label on its own line; the work number is
                    // last and has no trailing newline.
                    if (person.PhoneHome != "")
                        phoneText += JWSchedulerDataObject.CongregationLanguageUI.Home + ": " + person.PhoneHome + Environment.NewLine;
                    if (person.PhoneMobile != "")
                        phoneText += JWSchedulerDataObject.CongregationLanguageUI.Mobile + ": " + person.PhoneMobile + Environment.NewLine;
                    if (person.PhoneWork != "")
                        phoneText += JWSchedulerDataObject.CongregationLanguageUI.Work + ": " + person.PhoneWork;
                    if (!string.IsNullOrEmpty(phoneText))
                        document.Replace("<PHONE_TEXT>", phoneText, true, true);

                    //DOB
                    document.Replace("<DATE_OF_BIRTH_TEXT>", (person.DOB == null ? "" : person.DOB.Value.ToString(JWSchedulerDataObject.Settings.DateFormat)), true, true);

                    //GENDER
                    document.Replace("<GENDER_TEXT>", (person.Gender == Gender.Female ? JWSchedulerDataObject.CongregationLanguageUI.Female : JWSchedulerDataObject.CongregationLanguageUI.Male), true, true);

                    //Other
                    string other = "";
                    // The "other" text is the congregation-wide custom label, shown only when the
                    // person has that flag set.
                    if (person.CustomInformation1)
                        other += JWSchedulerDataObject.Congregation.CustomPersonInformation1;
                    if (!string.IsNullOrEmpty(other))
                        document.Replace("<OTHER_TEXT>", other, true, true);

                    //DATE_IMMERSED
                    document.Replace("<DATE_IMMERSED_TEXT>", (person.DateOfBaptism == null ? "" : person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.DateFormat)), true, true);

                    //CLMStudent
                    string clmStudentText = "";
                    // AllowedHall 0, 1 and 2 add "all schools", "main only" and "aux only"; any
                    // other value leaves just "Yes".
                    if (person.CLMStudent)
                    {
                        clmStudentText = JWSchedulerDataObject.CongregationLanguageUI.Yes;
                        if (person.AllowedHall == 0)
                            clmStudentText += " (" + JWSchedulerDataObject.CongregationLanguageUI.AllSchools + ")";
                        else if (person.AllowedHall == 1)
                            clmStudentText += " (" + JWSchedulerDataObject.CongregationLanguageUI.MainOnly + ")";
                        else if (person.AllowedHall == 2)
                            clmStudentText += " (" + JWSchedulerDataObject.CongregationLanguageUI.AuxOnly + ")";
                    }
                    else
                    {
                        clmStudentText = JWSchedulerDataObject.CongregationLanguageUI.No;
                    }
                    document.Replace("<CLM_STUDENT_TEXT>", clmStudentText, true, true);

                    //ANOINTED
                    document.Replace("<ANOINTED_TEXT>", (person.Anointed ? JWSchedulerDataObject.CongregationLanguageUI.Yes : JWSchedulerDataObject.CongregationLanguageUI.No), true, true);

                    document.Replace("<BELIEVING_FAMILY_MEMBERS_LIVING_WITH_YOU>", JWSchedulerDataObject.CongregationLanguageUI.BelievingFamilyMembersLivingWithYou, true, true);
                    //Family members, family heads last
                    List<Person> familyPersons = JWSchedulerDataObject.PersonsList.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID && x.ID != person.ID).OrderBy(x => x.FamilyHead).ToList();
                    if (familyPersons.Count > 0)
                        document.Replace("<FAMILY_MEMBER1>", GetFamilyPersonText(familyPersons[0]), true, true);
                    if (familyPersons.Count > 1)
                        document.Replace("<FAMILY_MEMBER2>", GetFamilyPersonText(familyPersons[1]), true, true);
                    if (familyPersons.Count > 2)
                        document.Replace("<FAMILY_MEMBER3>", GetFamilyPersonText(familyPersons[2]), true, true);
                    if (familyPersons.Count > 3)
                        document.Replace("<FAMILY_MEMBER4>", GetFamilyPersonText(familyPersons[3]), true, true);
                    if (familyPersons.Count > 4)
                        document.Replace("<FAMILY_MEMBER5>", GetFamilyPersonText(familyPersons[4]), true, true);
                    if (familyPersons.Count > 5)
                        document.Replace("<FAMILY_MEMBER6>", GetFamilyPersonText(familyPersons[5]), true, true);

                    //Emergency Contacts
                    List<EmergencyContact> emergencyContacts = JWSchedulerDataObject.EmergencyContactsList.Where(x => x.PersonID == person.PersonID).OrderBy(x => x.Order).ToList();
                    if (emergencyContacts.Count > 0)
                        document.Replace("<EMERGENCY_CONTACT1>", GetEmergencyContactName(emergencyContacts[0]) + Environment.NewLine + GetEmergencyContactText(emergencyContacts[0]), true, true);
                    if (emergencyContacts.Count > 1)
                        document.Replace("<EMERGENCY_CONTACT2>", GetEmergencyContactName(emergencyContacts[1]) + Environment.NewLine + GetEmergencyContactText(emergencyContacts[1]), true, true);
                    if (emergencyContacts.Count > 2)
                        document.Replace("<EMERGENCY_CONTACT3>", GetEmergencyContactName(emergencyContacts[2]) + Environment.NewLine + GetEmergencyContactText(emergencyContacts[2]), true, true);

                    //Strip out any remaining unfilled placeholders, like <NAME_TEXT>
                    document.Replace(new Regex("<.*?>"), "");

                    if (sendIndividually)
                    {
                        // File name built from the attachments folder, the person's ID, display
                        // name and the report title, plus the extension for the chosen format.
                        outputFile = ProgramConstants.ATTACHMENTS_FOLDER + person.ID + "_" + person.DisplayName + " " + JWSchedulerDataObject.CongregationLanguageUI.PersonInformationCheck + HelperMethods.GetAttachmentExtension(fileFormat);
                        if (fileFormat == ReportFileFormats.Word) document.SaveToFile(outputFile, FileFormat.Docx);
                        else if (fileFormat == ReportFileFormats.PDF) document.SaveToFile(outputFile, FileFormat.PDF);
                        else if (fileFormat == ReportFileFormats.XPS) document.SaveToFile(outputFile, FileFormat.XPS);
                        else if (fileFormat == ReportFileFormats.Image)
                            document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                        // Closed after saving, since the next person starts a new document.
                        document.Close();
                    }

                }


                // Combined mode saves once, after every person's copy has been appended and
                // filled.
                if (!sendIndividually)
                {
                    if (fileFormat == ReportFileFormats.Word) document.SaveToFile(outputFile, FileFormat.Docx);
                    else if (fileFormat == ReportFileFormats.PDF) document.SaveToFile(outputFile, FileFormat.PDF);
                    else if (fileFormat == ReportFileFormats.XPS) document.SaveToFile(outputFile, FileFormat.XPS);
                    else if (fileFormat == ReportFileFormats.Image)
                        HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                    document.Close();
                }
                return (true, savedAttachments);
            }
            catch (Exception ex)
            {
                // The shared handler reports the error through the program UI; the caller sees
                // false plus the entries gathered so far.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, savedAttachments);
            }

        }

        /// <summary>
        /// Builds a family member's block: reversed-comma name, then short-format birth date,
        /// phones and emails, each on its own line when present.
        /// </summary>
        private string GetFamilyPersonText(Person person)
        {
            string familyPersonText = person.FullNameReverseComma + Environment.NewLine;
            if (person.DOB != null)
                familyPersonText += JWSchedulerDataObject.CongregationLanguageUI.DateOfBirth + ": " + person.DOB.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            if (person.PhoneHome != "")
                familyPersonText += JWSchedulerDataObject.CongregationLanguageUI.Home + ": " + person.PhoneHome + Environment.NewLine;
            if (person.PhoneMobile != "")
                familyPersonText += JWSchedulerDataObject.CongregationLanguageUI.Mobile + ": " + person.PhoneMobile + Environment.NewLine;
            if (person.PhoneWork != "")
                familyPersonText += JWSchedulerDataObject.CongregationLanguageUI.Work + ": " + person.PhoneWork + Environment.NewLine;

            string familyPersonEmail = person.Email;
            if (!string.IsNullOrWhiteSpace(person.Email2))
                familyPersonEmail += " & " + person.Email2;
            // Whitespace-only emails are treated as absent, so no empty "Email:" line is written.
            if (!string.IsNullOrWhiteSpace(familyPersonEmail))
                familyPersonText += JWSchedulerDataObject.CongregationLanguageUI.Email + ": " + familyPersonEmail + Environment.NewLine;

            // Removes the newline left after the last line so the block ends cleanly in the table
            // cell.
            return familyPersonText.TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Contacts linked to a congregation member take that member's name; unlinked ones use
        /// their stored name. Both get the relationship in brackets, e.g. "Doe, Jane (Sister)".
        /// </summary>
        private string GetEmergencyContactName(EmergencyContact emergencyContact)
        {
            if (emergencyContact.CongregationPersonID != 0)
            {
                // Looks the member up in PersonsListHere by PersonID; if none is found the method
                // returns an empty name.
                Person person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == emergencyContact.CongregationPersonID);
                if (person != null)
                    return person.FullNameReverseComma + " (" + emergencyContact.Relationship + ")";
            }
            else
            {
                return emergencyContact.Name + " (" + emergencyContact.Relationship + ")";
            }
            return "";
        }

        /// <summary>
        /// A linked contact's details come from the member's record, with notes from the contact
        /// record. An unlinked contact uses the phone, mobile and email stored on the contact
        /// itself.
        /// </summary>
        private string GetEmergencyContactText(EmergencyContact emergencyContact)
        {
            string emergencyContactText = "";
            if (emergencyContact.CongregationPersonID != 0)
            {
                Person person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == emergencyContact.CongregationPersonID);
                // If a linked member is not found, nothing is added, not even the notes, so the
                // result is empty.
                if (person != null)
                {
                    if (person.Address != "")
                        emergencyContactText += person.Address.Replace(Environment.NewLine, " ") + Environment.NewLine;
                    if (person.PhoneHome != "")
                        emergencyContactText += JWSchedulerDataObject.CongregationLanguageUI.Home + ": " + person.PhoneHome + Environment.NewLine;
                    if (person.PhoneMobile != "")
                        emergencyContactText += JWSchedulerDataObject.CongregationLanguageUI.Mobile + ": " + person.PhoneMobile + Environment.NewLine;
                    if (person.PhoneWork != "")
                        emergencyContactText += JWSchedulerDataObject.CongregationLanguageUI.Work + ": " + person.PhoneWork + Environment.NewLine;
                    string emergencyContactEmail = person.Email;
                    if (!string.IsNullOrWhiteSpace(person.Email2))
                        emergencyContactEmail += " & " + person.Email2;
                    if (!string.IsNullOrWhiteSpace(emergencyContactEmail))
                        emergencyContactText += JWSchedulerDataObject.CongregationLanguageUI.Email + ": " + emergencyContactEmail + Environment.NewLine;
                    // Notes come last and get no trailing newline of their own.
                    if (emergencyContact.Notes != "")
                        emergencyContactText += emergencyContact.Notes;
                }
            }
            else
            {
                if (emergencyContact.Phone != "")
                    emergencyContactText += JWSchedulerDataObject.CongregationLanguageUI.Home + ": " + emergencyContact.Phone + Environment.NewLine;
                if (emergencyContact.Mobile != "")
                    emergencyContactText += JWSchedulerDataObject.CongregationLanguageUI.Mobile + ": " + emergencyContact.Mobile + Environment.NewLine;
                if (emergencyContact.Email != "")
                    emergencyContactText += JWSchedulerDataObject.CongregationLanguageUI.Email + ": " + emergencyContact.Email + Environment.NewLine;
                if (emergencyContact.Notes != "")
                    emergencyContactText += emergencyContact.Notes;
            }
            // Trims the trailing line break left by the last added line, as in
            // GetFamilyPersonText.
            return emergencyContactText.TrimEnd('\r', '\n');
        }
    }
}
