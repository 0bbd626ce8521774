/*
 * Fills a Word template with a congregation's responsibility roster and writes the result as a
 * Word, PDF or XPS file, or as a PNG image. SaveSchedule loads the template and replaces fixed
 * tokens with the congregation name, the role captions from CongregationLanguageUI, the three
 * custom titles and a printed-date footer. For each role it then resolves the stored person IDs
 * against PersonsListHere and writes the formatted names into that role's members token. Any
 * angle-bracketed text still left is erased before saving. All data is read from the
 * JWSchedulerDataObject passed to the constructor, and failures are routed to
 * HelperMethods.HandlePrintingException.
 */
using Spire.Doc.Documents;
using Spire.Doc;
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Drawing.Imaging;
using JW_Scheduler.Models;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    /// <summary>
    /// Holds no state besides the data object reference, and each SaveSchedule call builds and
    /// loads its own Document, so one instance can print several reports in a row without earlier
    /// runs affecting later ones.
    /// </summary>
    class CongregationResponsibilitiesPrinter
    {
        //Private Variables
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Only stores the data object; nothing is read from it until SaveSchedule runs, so the
        /// roster, language strings and settings that are printed are the ones present at save
        /// time, not at construction.
        /// </summary>
        public CongregationResponsibilitiesPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            // Every lookup in SaveSchedule goes through this field, including ProgramUI, which the
            // error path passes to the exception handler.
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// nameFormat is passed unchanged to every GetPersonName call, so all names on the report
        /// share one format; templateFilePath must name an existing file or nothing is written;
        /// outputFile is written directly with no extension check, and fileFormat alone selects
        /// which save call is used.
        /// </summary>
        public bool SaveSchedule
        (
            NameFormats nameFormat,
            string templateFilePath,
            string outputFile,
            ReportFileFormats fileFormat
        )
        {
            // The try covers loading the template, every replacement and the save, so an
            // unreadable template, a null in the congregation data or an output path that cannot
            // be written ends in the catch below instead of reaching the caller.
            try
            {
                // A fresh Document per call keeps tokens replaced in an earlier report from
                // leaking into this one.
                var document = new Document();
                // File.Exists is the only check on the template path; when it fails the method
                // skips straight to return false without calling the exception handler, so this
                // class shows the user no message for a missing template.
                if (document != null && File.Exists(templateFilePath))
                {
                    // Loading replaces the empty document's content with the template, and every
                    // Replace call below edits this loaded copy in memory; the template file on
                    // disk is never modified.
                    document.LoadFromFile(templateFilePath);

                    // The two true arguments make the match case-sensitive and whole-word only, so
                    // template tokens must be typed in exactly this upper-case form; every
                    // occurrence is replaced, so a token such as the congregation name may appear
                    // in several places in the template.
                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);               

                    // The report title and every role caption come from CongregationLanguageUI, so
                    // the printed labels follow the data object's congregation language rather
                    // than whatever text the template author typed.
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CongregationResponsibilities, true, true);
                    //Body of Elders
                    document.Replace("<COBE>", JWSchedulerDataObject.CongregationLanguageUI.CoordinatorOfTheBodyOfElders, true, true);
                    // Each caption token has a matching members token filled further down, but
                    // their names do not always line up: this caption is <ATTENDANTS_SERVANT>,
                    // while its names go into <ATTENDANTS_MEMBERS>.
                    document.Replace("<ATTENDANTS_SERVANT>", JWSchedulerDataObject.CongregationLanguageUI.AttendantsServant, true, true);
                    // The sound and video caption is taken from the AudioVideoSupportCoordinator
                    // string; its names are written into <SOUND_AND_VIDEO_MEMBERS>, and the person
                    // IDs are stored under the AudioVideoSupportCoordinator fields.
                    document.Replace("<SOUND_AND_VIDEO_SERVANT>", JWSchedulerDataObject.CongregationLanguageUI.AudioVideoSupportCoordinator, true, true);
                    document.Replace("<PUBLIC_TALK_COORDINATOR>", JWSchedulerDataObject.CongregationLanguageUI.PublicTalkCoordinator, true, true);
                    document.Replace("<SECRETARY>", JWSchedulerDataObject.CongregationLanguageUI.Secretary, true, true);
                    document.Replace("<REPORTS_SERVANT>", JWSchedulerDataObject.CongregationLanguageUI.ReportsServant, true, true);
                    document.Replace("<ACCOUNTS_SERVANT>", JWSchedulerDataObject.CongregationLanguageUI.AccountsServant, true, true);
                    document.Replace("<SERVICE_OVERSEER>", JWSchedulerDataObject.CongregationLanguageUI.ServiceOverseer, true, true);
                    document.Replace("<LITERATURE_SERVANT>", JWSchedulerDataObject.CongregationLanguageUI.LiteratureServant, true, true);
                    document.Replace("<TERRITORY_SERVANT>", JWSchedulerDataObject.CongregationLanguageUI.TerritoryServant, true, true);
                    // The <LMMO> caption is filled from LifeAndMinistryMeetingOverseer, and its
                    // people go into <LMMO_MEMBERS>.
                    document.Replace("<LMMO>", JWSchedulerDataObject.CongregationLanguageUI.LifeAndMinistryMeetingOverseer, true, true);
                    document.Replace("<AUXILIARY_COUNSELOR>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryCounselor, true, true);
                    document.Replace("<WATCHTOWER_STUDY_CONDUCTOR>", JWSchedulerDataObject.CongregationLanguageUI.WatchtowerStudyConductor, true, true);

                    //Branch Exigency Servants
                    document.Replace("<MAINTENANCE_COORDINATOR>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceCoordinator, true, true);
                    // The two branch exigency captions pair with <MAINTENANCE_MEMBERS> and
                    // <CLEANING_MEMBERS>, filled in the Branch Exigency Servants region below.
                    document.Replace("<CLEANING_COORDINATOR>", JWSchedulerDataObject.CongregationLanguageUI.CleaningCoordinator, true, true);

                    //Kingdom Hall
                    document.Replace("<KH_OPERATING_COMMITTEE>", JWSchedulerDataObject.CongregationLanguageUI.KHOperatingCommittee, true, true);

                    //Custom
                    document.Replace("<CUSTOM1>", JWSchedulerDataObject.Congregation.CustomResponsibility1Title, true, true);
                    // The custom titles come from the Congregation record, not from the language
                    // table, so they print exactly as the user typed them, whatever language is
                    // selected.
                    document.Replace("<CUSTOM2>", JWSchedulerDataObject.Congregation.CustomResponsibility2Title, true, true);
                    document.Replace("<CUSTOM3>", JWSchedulerDataObject.Congregation.CustomResponsibility3Title, true, true);

                    //Footer
                    document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);


                    #region Body of Elders

                    // Every role block follows the same steps: FirstOrDefault resolves each stored
                    // person ID against PersonsListHere and returns null when no person has that
                    // ID (an unassigned slot, or a person no longer in the list) or the first
                    // match when IDs repeat; a null slot is left out of the text entirely.
                    var COBE = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.COBEPersonID);
                    var COBEAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.COBEAssistant1PersonID);
                    var COBEAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.COBEAssistant2PersonID);
                    // Lines are collected in a fixed order, lead first and then assistant 1 and
                    // assistant 2, regardless of which slots are filled.
                    string text = "";
                    // The lead line carries no suffix, and it always ends in Environment.NewLine
                    // so that any assistant that follows starts on a line of its own.
                    text += COBE != null ? JWSchedulerDataObject.GetPersonName(COBE.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    // Assistant lines get SPACECHAR and the localized AssistantWithBrackets label
                    // after the name, which keeps the label in the congregation's language next to
                    // each assistant.
                    text += COBEAssistant1 != null ? JWSchedulerDataObject.GetPersonName(COBEAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    // The second assistant is the last possible line, so no newline is appended
                    // after it.
                    text += COBEAssistant2 != null ? JWSchedulerDataObject.GetPersonName(COBEAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    // Removes the newline left behind when a later slot is empty. Example: lead L
                    // and assistant A1 set, assistant 2 empty gives L, NewLine, A1, SPACECHAR,
                    // label, NewLine; trimming drops the final NewLine. With only the lead, L plus
                    // NewLine becomes L. If the lead is missing, no blank first line appears
                    // because that slot contributes "". Only CR and LF characters are trimmed;
                    // trailing spaces stay.
                    text = text.TrimEnd('\r', '\n');
                    // When all three slots are empty the text is "", so the token is replaced with
                    // nothing here rather than being left for the final angle-bracket cleanup.
                    document.Replace("<COBE_MEMBERS>", text, true, true);

                    // Attendants block: the same lead and two assistants pattern, reading the
                    // AttendantsServant person ID fields and filling <ATTENDANTS_MEMBERS>.
                    var attendantsServant = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AttendantsServantPersonID);
                    var attendantsServantAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AttendantsServantAssistant1PersonID);
                    var attendantsServantAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AttendantsServantAssistant2PersonID);
                    string attendantsServantText = "";
                    attendantsServantText += attendantsServant != null ? JWSchedulerDataObject.GetPersonName(attendantsServant.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    attendantsServantText += attendantsServantAssistant1 != null ? JWSchedulerDataObject.GetPersonName(attendantsServantAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    attendantsServantText += attendantsServantAssistant2 != null ? JWSchedulerDataObject.GetPersonName(attendantsServantAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    attendantsServantText = attendantsServantText.TrimEnd('\r', '\n');
                    document.Replace("<ATTENDANTS_MEMBERS>", attendantsServantText, true, true);

                    // Sound and video block: the IDs come from the AudioVideoSupportCoordinator
                    // fields on Congregation, and the text goes into <SOUND_AND_VIDEO_MEMBERS>, a
                    // token name that differs from the field names.
                    var audioVideoSupportCoordinator = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorPersonID);
                    var audioVideoSupportCoordinatorAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorAssistant1PersonID);
                    var audioVideoSupportCoordinatorAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorAssistant2PersonID);
                    string audioVideoSupportCoordinatorText = "";
                    audioVideoSupportCoordinatorText += audioVideoSupportCoordinator != null ? JWSchedulerDataObject.GetPersonName(audioVideoSupportCoordinator.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    audioVideoSupportCoordinatorText += audioVideoSupportCoordinatorAssistant1 != null ? JWSchedulerDataObject.GetPersonName(audioVideoSupportCoordinatorAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    audioVideoSupportCoordinatorText += audioVideoSupportCoordinatorAssistant2 != null ? JWSchedulerDataObject.GetPersonName(audioVideoSupportCoordinatorAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    audioVideoSupportCoordinatorText = audioVideoSupportCoordinatorText.TrimEnd('\r', '\n');
                    document.Replace("<SOUND_AND_VIDEO_MEMBERS>", audioVideoSupportCoordinatorText, true, true);

                    // Public talk coordinator block: the lead and up to two assistants are written
                    // to <PUBLIC_TALK_COORDINATOR_MEMBERS>; slots whose ID matches no person are
                    // left out.
                    var publicTalkCoordinator = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID);
                    var publicTalkCoordinatorAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant1PersonID);
                    var publicTalkCoordinatorAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant2PersonID);
                    string publicTalkCoordinatorText = "";
                    publicTalkCoordinatorText += publicTalkCoordinator != null ? JWSchedulerDataObject.GetPersonName(publicTalkCoordinator.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    publicTalkCoordinatorText += publicTalkCoordinatorAssistant1 != null ? JWSchedulerDataObject.GetPersonName(publicTalkCoordinatorAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    publicTalkCoordinatorText += publicTalkCoordinatorAssistant2 != null ? JWSchedulerDataObject.GetPersonName(publicTalkCoordinatorAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    publicTalkCoordinatorText = publicTalkCoordinatorText.TrimEnd('\r', '\n');
                    document.Replace("<PUBLIC_TALK_COORDINATOR_MEMBERS>", publicTalkCoordinatorText, true, true);

                    // Secretary block: the lead and assistants are resolved from the Secretary
                    // person ID fields and written to <SECRETARY_MEMBERS>.
                    var secretary = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.SecretaryPersonID);
                    var secretaryAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.SecretaryAssistant1PersonID);
                    var secretaryAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.SecretaryAssistant2PersonID);
                    string secretaryText = "";
                    secretaryText += secretary != null ? JWSchedulerDataObject.GetPersonName(secretary.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    secretaryText += secretaryAssistant1 != null ? JWSchedulerDataObject.GetPersonName(secretaryAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    secretaryText += secretaryAssistant2 != null ? JWSchedulerDataObject.GetPersonName(secretaryAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    secretaryText = secretaryText.TrimEnd('\r', '\n');
                    document.Replace("<SECRETARY_MEMBERS>", secretaryText, true, true);

                    // Reports servant block: the names are written to <REPORTS_MEMBERS>, the same
                    // trimmed multi-line format as the other roles.
                    var reportsServant = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.ReportsServantPersonID);
                    var reportsServantAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.ReportsServantAssistant1PersonID);
                    var reportsServantAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.ReportsServantAssistant2PersonID);
                    string reportsServantText = "";
                    reportsServantText += reportsServant != null ? JWSchedulerDataObject.GetPersonName(reportsServant.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    reportsServantText += reportsServantAssistant1 != null ? JWSchedulerDataObject.GetPersonName(reportsServantAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    reportsServantText += reportsServantAssistant2 != null ? JWSchedulerDataObject.GetPersonName(reportsServantAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    reportsServantText = reportsServantText.TrimEnd('\r', '\n');
                    document.Replace("<REPORTS_MEMBERS>", reportsServantText, true, true);

                    // Accounts servant block: the lead and assistants come from the
                    // AccountsServant person ID fields and fill <ACCOUNTS_MEMBERS>.
                    var accountsServant = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AccountsServantPersonID);
                    var accountsServantAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AccountsServantAssistant1PersonID);
                    var accountsServantAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AccountsServantAssistant2PersonID);
                    string accountsServantText = "";
                    accountsServantText += accountsServant != null ? JWSchedulerDataObject.GetPersonName(accountsServant.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    accountsServantText += accountsServantAssistant1 != null ? JWSchedulerDataObject.GetPersonName(accountsServantAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    accountsServantText += accountsServantAssistant2 != null ? JWSchedulerDataObject.GetPersonName(accountsServantAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    accountsServantText = accountsServantText.TrimEnd('\r', '\n');
                    document.Replace("<ACCOUNTS_MEMBERS>", accountsServantText, true, true);

                    // Service overseer block: the names fill <SERVICE_OVERSEER_MEMBERS>; an
                    // assistant still prints with its label even when no lead is assigned.
                    var serviceOverseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerPersonID);
                    var serviceOverseerAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerAssistant1PersonID);
                    var serviceOverseerAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerAssistant2PersonID);
                    string serviceOverseerText = "";
                    serviceOverseerText += serviceOverseer != null ? JWSchedulerDataObject.GetPersonName(serviceOverseer.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    serviceOverseerText += serviceOverseerAssistant1 != null ? JWSchedulerDataObject.GetPersonName(serviceOverseerAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    serviceOverseerText += serviceOverseerAssistant2 != null ? JWSchedulerDataObject.GetPersonName(serviceOverseerAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    serviceOverseerText = serviceOverseerText.TrimEnd('\r', '\n');
                    document.Replace("<SERVICE_OVERSEER_MEMBERS>", serviceOverseerText, true, true);

                    // Literature servant block: the names are written to <LITERATURE_MEMBERS>.
                    var literatureServant = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.LiteratureServantPersonID);
                    var literatureServantAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.LiteratureServantAssistant1PersonID);
                    var literatureServantAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.LiteratureServantAssistant2PersonID);
                    string literatureServantText = "";
                    literatureServantText += literatureServant != null ? JWSchedulerDataObject.GetPersonName(literatureServant.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    literatureServantText += literatureServantAssistant1 != null ? JWSchedulerDataObject.GetPersonName(literatureServantAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    literatureServantText += literatureServantAssistant2 != null ? JWSchedulerDataObject.GetPersonName(literatureServantAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    literatureServantText = literatureServantText.TrimEnd('\r', '\n');
                    document.Replace("<LITERATURE_MEMBERS>", literatureServantText, true, true);

                    // Territory servant block: the names are written to <TERRITORY_MEMBERS>.
                    var territoryServant = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantPersonID);
                    var territoryServantAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantAssistant1PersonID);
                    var territoryServantAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantAssistant2PersonID);
                    string territoryServantText = "";
                    territoryServantText += territoryServant != null ? JWSchedulerDataObject.GetPersonName(territoryServant.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    territoryServantText += territoryServantAssistant1 != null ? JWSchedulerDataObject.GetPersonName(territoryServantAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    territoryServantText += territoryServantAssistant2 != null ? JWSchedulerDataObject.GetPersonName(territoryServantAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    territoryServantText = territoryServantText.TrimEnd('\r', '\n');
                    document.Replace("<TERRITORY_MEMBERS>", territoryServantText, true, true);

                    // LMMO block: the IDs are read from the LMMO person ID fields and the names
                    // fill <LMMO_MEMBERS>, which sits beside the caption filled from
                    // LifeAndMinistryMeetingOverseer.
                    var LMMO = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.LMMOPersonID);
                    var LMMOAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.LMMOAssistant1PersonID);
                    var LMMOAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.LMMOAssistant2PersonID);
                    string LMMOText = "";
                    LMMOText += LMMO != null ? JWSchedulerDataObject.GetPersonName(LMMO.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    LMMOText += LMMOAssistant1 != null ? JWSchedulerDataObject.GetPersonName(LMMOAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    LMMOText += LMMOAssistant2 != null ? JWSchedulerDataObject.GetPersonName(LMMOAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    LMMOText = LMMOText.TrimEnd('\r', '\n');
                    document.Replace("<LMMO_MEMBERS>", LMMOText, true, true);


                    // Auxiliary counselor block: the names are written to
                    // <AUXILIARY_COUNSELOR_MEMBERS>.
                    var auxiliaryCounselor = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorPersonID);
                    var auxiliaryCounselorAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorAssistant1PersonID);
                    var auxiliaryCounselorAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorAssistant2PersonID);
                    string auxiliaryCounselorText = "";
                    auxiliaryCounselorText += auxiliaryCounselor != null ? JWSchedulerDataObject.GetPersonName(auxiliaryCounselor.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    auxiliaryCounselorText += auxiliaryCounselorAssistant1 != null ? JWSchedulerDataObject.GetPersonName(auxiliaryCounselorAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    auxiliaryCounselorText += auxiliaryCounselorAssistant2 != null ? JWSchedulerDataObject.GetPersonName(auxiliaryCounselorAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    auxiliaryCounselorText = auxiliaryCounselorText.TrimEnd('\r', '\n');
                    document.Replace("<AUXILIARY_COUNSELOR_MEMBERS>", auxiliaryCounselorText, true, true);

                    // Watchtower study conductor block: the names go into <WATCHTOWER_MEMBERS>,
                    // which is shorter than the <WATCHTOWER_STUDY_CONDUCTOR> caption token.
                    var watchtowerStudyConductor = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorPersonID);
                    var watchtowerStudyConductorAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorAssistant1PersonID);
                    var watchtowerStudyConductorAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorAssistant2PersonID);
                    string watchtowerStudyConductorText = "";
                    watchtowerStudyConductorText += watchtowerStudyConductor != null ? JWSchedulerDataObject.GetPersonName(watchtowerStudyConductor.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    watchtowerStudyConductorText += watchtowerStudyConductorAssistant1 != null ? JWSchedulerDataObject.GetPersonName(watchtowerStudyConductorAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    watchtowerStudyConductorText += watchtowerStudyConductorAssistant2 != null ? JWSchedulerDataObject.GetPersonName(watchtowerStudyConductorAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    watchtowerStudyConductorText = watchtowerStudyConductorText.TrimEnd('\r', '\n');
                    document.Replace("<WATCHTOWER_MEMBERS>", watchtowerStudyConductorText, true, true);

                    #endregion

                    #region Branch Exigency Servants

                    // Maintenance coordinator block: the same lead and assistants pattern, filling
                    // <MAINTENANCE_MEMBERS>.
                    var maintenanceCoordinator = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.MaintenanceCoordinatorPersonID);
                    var maintenanceCoordinatorAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.MaintenanceCoordinatorAssistant1PersonID);
                    var maintenanceCoordinatorAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.MaintenanceCoordinatorAssistant2PersonID);
                    string maintenanceText = "";
                    maintenanceText += maintenanceCoordinator != null ? JWSchedulerDataObject.GetPersonName(maintenanceCoordinator.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    maintenanceText += maintenanceCoordinatorAssistant1 != null ? JWSchedulerDataObject.GetPersonName(maintenanceCoordinatorAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    maintenanceText += maintenanceCoordinatorAssistant2 != null ? JWSchedulerDataObject.GetPersonName(maintenanceCoordinatorAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    maintenanceText = maintenanceText.TrimEnd('\r', '\n');
                    document.Replace("<MAINTENANCE_MEMBERS>", maintenanceText, true, true);

                    // Cleaning coordinator block: the names are written to <CLEANING_MEMBERS>,
                    // using the same order and trailing-newline trim as the other roles.
                    var cleaningCoordinator = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CleaningCoordinatorPersonID);
                    var cleaningCoordinatorAssistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CleaningCoordinatorAssistant1PersonID);
                    var cleaningCoordinatorAssistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CleaningCoordinatorAssistant2PersonID);
                    string cleaningText = "";

                    cleaningText += cleaningCoordinator != null ? JWSchedulerDataObject.GetPersonName(cleaningCoordinator.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    cleaningText += cleaningCoordinatorAssistant1 != null ? JWSchedulerDataObject.GetPersonName(cleaningCoordinatorAssistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    cleaningText += cleaningCoordinatorAssistant2 != null ? JWSchedulerDataObject.GetPersonName(cleaningCoordinatorAssistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    cleaningText = cleaningText.TrimEnd('\r', '\n');
                    document.Replace("<CLEANING_MEMBERS>", cleaningText, true, true);

                    #endregion

                    #region Kingdom Hall

                    // The operating committee has three equal member slots instead of a lead with
                    // assistants, so none of its lines gets the AssistantWithBrackets label.
                    var KHOperatingCommittee1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee1PersonID);
                    var KHOperatingCommittee2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee2PersonID);
                    var KHOperatingCommittee3 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee3PersonID);
                    string KHOperatingCommitteeText = "";
                    // The first two members end in a newline so that each member prints on its own
                    // line.
                    KHOperatingCommitteeText += KHOperatingCommittee1 != null ? JWSchedulerDataObject.GetPersonName(KHOperatingCommittee1.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    KHOperatingCommitteeText += KHOperatingCommittee2 != null ? JWSchedulerDataObject.GetPersonName(KHOperatingCommittee2.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    // The third slot is the last line and gets no newline.
                    KHOperatingCommitteeText += KHOperatingCommittee3 != null ? JWSchedulerDataObject.GetPersonName(KHOperatingCommittee3.PersonID, nameFormat, "", false) : "";
                    // Example: members 1 and 3 set, 2 missing gives M1, NewLine, M3 with no blank
                    // line between them; with only member 1 set, the trim removes its trailing
                    // newline.
                    KHOperatingCommitteeText = KHOperatingCommitteeText.TrimEnd('\r', '\n');
                    // If no member resolves, the token is replaced with an empty string.
                    document.Replace("<KH_OPERATING_COMMITTEE_MEMBERS>", KHOperatingCommitteeText, true, true);


                    #endregion

                    #region Custom Responsibilities

                    // Custom responsibility 1 uses the same lead and assistants pattern; the names
                    // fill <CUSTOM1_MEMBERS> whether or not a title was entered for <CUSTOM1>,
                    // because the two are replaced independently.
                    var CustomResponsibility1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility1PersonID);
                    var CustomResponsibility1Assistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility1Assistant1PersonID);
                    var CustomResponsibility1Assistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility1Assistant2PersonID);
                    string CustomResponsibility1Text = "";
                    CustomResponsibility1Text += CustomResponsibility1 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility1.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    CustomResponsibility1Text += CustomResponsibility1Assistant1 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility1Assistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    CustomResponsibility1Text += CustomResponsibility1Assistant2 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility1Assistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    CustomResponsibility1Text = CustomResponsibility1Text.TrimEnd('\r', '\n');
                    document.Replace("<CUSTOM1_MEMBERS>", CustomResponsibility1Text, true, true);

                    // Custom responsibility 2: the names are resolved from the
                    // CustomResponsibility2 person ID fields and written to <CUSTOM2_MEMBERS>.
                    var CustomResponsibility2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility2PersonID);
                    var CustomResponsibility2Assistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility2Assistant1PersonID);
                    var CustomResponsibility2Assistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility2Assistant2PersonID);
                    string CustomResponsibility2Text = "";
                    CustomResponsibility2Text += CustomResponsibility2 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility2.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    CustomResponsibility2Text += CustomResponsibility2Assistant1 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility2Assistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    CustomResponsibility2Text += CustomResponsibility2Assistant2 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility2Assistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    CustomResponsibility2Text = CustomResponsibility2Text.TrimEnd('\r', '\n');
                    document.Replace("<CUSTOM2_MEMBERS>", CustomResponsibility2Text, true, true);

                    // Custom responsibility 3: the names are written to <CUSTOM3_MEMBERS>; after
                    // this block every known token has been replaced.
                    var CustomResponsibility3 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility3PersonID);
                    var CustomResponsibility3Assistant1 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility3Assistant1PersonID);
                    var CustomResponsibility3Assistant2 = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility3Assistant2PersonID);
                    string CustomResponsibility3Text = "";
                    CustomResponsibility3Text += CustomResponsibility3 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility3.PersonID, nameFormat, "", false) + Environment.NewLine : "";
                    CustomResponsibility3Text += CustomResponsibility3Assistant1 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility3Assistant1.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets + Environment.NewLine : "";
                    CustomResponsibility3Text += CustomResponsibility3Assistant2 != null ? JWSchedulerDataObject.GetPersonName(CustomResponsibility3Assistant2.PersonID, nameFormat, "", false) + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.AssistantWithBrackets : "";
                    CustomResponsibility3Text = CustomResponsibility3Text.TrimEnd('\r', '\n');
                    document.Replace("<CUSTOM3_MEMBERS>", CustomResponsibility3Text, true, true);
                    #endregion

                    //Final check to remove unused placeholders.
                    document.Replace(new Regex($"<.*?>"), "");

                    //Save the file
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        // Save the file as .docx
                        document.SaveToFile(outputFile, FileFormat.Docx);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        // Save the file as .pdf
                        document.SaveToFile(outputFile, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        // Save the file as .xps
                        document.SaveToFile(outputFile, FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        // Save the file as .png
                        document.SaveToImages(0, ImageType.Metafile).Save(outputFile, ImageFormat.Png);                       
                    }

                    // Before this point, the lazy regex <.*?> has already erased any remaining
                    // text from a '<' to the nearest '>' on the same line, including tokens the
                    // template has but this method never fills, and any angle-bracketed text
                    // inside substituted names or titles. It must run after all the replacements
                    // above, or it would erase tokens before they were filled. The Image branch
                    // renders only page index 0 and saves it as PNG.
                    document.Close();
                    // True means the template was processed; if fileFormat matches none of the
                    // four branches, no file is written but this still returns true.
                    return true;
                }
                // Reached only when the template file does not exist; outputFile is left untouched
                // and no handler is called.
                return false;
            }
            catch (Exception ex)
            {
                // The exception is passed with ProgramUI to the shared handler, which decides how
                // it is reported; this class does nothing further with it.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                // Callers get false both here and for a missing template, so only the handler's
                // reporting tells the two cases apart.
                return false;
            }
        }
    }
}
