/*
 * Backs the e-mail screen: the recipients, subject and message, template loading, the send and
 * test commands, and the texts that message tags expand to. Changing the special filter, the
 * chosen week or the search text each calls SetEmailToPersonsFilteredList again, so the candidate
 * list follows every edit. The list of Mondays built in the constructor is shared by the
 * assignment filters and by GetPublicTalkEmptyDates, which walks it from the selected index
 * onward. The private Get... helpers each read the data object's lists for one week, one person ID
 * or the congregation, and return newline-joined lines, with "" when nothing matches.
 * GetWeekAssignments and GetPersonFromEmailID are the shared lookups beneath most of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Google.Apis.Auth.OAuth2;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    /// <summary>
    /// The e-mailing job: the persons to e-mail (from the data object's persons, narrowed by SelectedSpecialEmailFilter and the
    /// week chosen in EmailFilterPeriods), the subject and message (from the e-mail templates, with their tags filled in per
    /// recipient by AddTagsToText), the attachments, and the sending (SendAllEmailsAsync, through GoogleEmailer or SMTPEmailer).
    /// </summary>
    internal partial class EmailViewModel : ObservableObject
    {
        /// <summary>
        /// Together with the 52 weeks after, the range gives 61 Mondays, with the current week at
        /// index 8.
        /// </summary>
        private const int FILTER_PERIOD_WEEKS_BEFORE = 8;
        private const int FILTER_PERIOD_WEEKS_AFTER = 52;

        /// <summary>
        /// Starts as an empty list rather than null, so the view can read it before the first
        /// filtering.
        /// </summary>
        private List<Person> _emailToPersonsFilteredList = new List<Person>();
        private int _selectedSpecialEmailFilter;
        private int _selectedEmailFilterPeriod;
        private string _personSearchText = "";
        /// <summary>
        /// A new screen starts as Unsent, which is the state ClearExistingEmails also returns to.
        /// </summary>
        private EmailResultTypes _sendingStatus = EmailResultTypes.Unsent;
        private string _subjectText = "";
        private string _messageText = "";
        /// <summary>
        /// On by default, so each "To" recipient gets a separate e-mail unless the user changes it.
        /// </summary>
        private bool _sendIndividually = true;
        private bool _sendToAsBCC;
        private int _selectedEmailTemplateCategory;
        private bool _emailTemplatesCustomSelected;
        private EmailTemplate _selectedCustomEmailTemplate;
        private EmailTemplate _selectedDefaultEmailTemplate;

        /// <summary>
        /// The data object must be set before the week list is built, because later filtering reads
        /// from it.
        /// </summary>
        public EmailViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;

            // The weeks (their Mondays) the assignment filters and tags can look at; the current week is selected
            DateTime thisMonday = HelperMethods.GetMondayOfWeek(DateTime.Now);
            // The loop runs from -8 to 52 inclusive, giving 61 entries. For example, week -1 is
            // the Monday seven days before this one.
            for (int week = -FILTER_PERIOD_WEEKS_BEFORE; week <= FILTER_PERIOD_WEEKS_AFTER; week++)
            {
                EmailFilterPeriods.Add(thisMonday.AddDays(week * 7));
            }
            // Index 8 is week 0, the current Monday. Setting the field rather than the property
            // means no filtering runs and no change is raised during construction.
            _selectedEmailFilterPeriod = FILTER_PERIOD_WEEKS_BEFORE;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        #region Recipients

        /// <summary>
        /// Emails holds the addresses to send to, each with its send type, while PersonsToEmail
        /// holds the persons behind them. AddQuickStepEmails fills both, and ClearExistingEmails
        /// empties both.
        /// </summary>
        public ObservableCollection<Email> Emails { get; } = new ObservableCollection<Email>();

        public ObservableCollection<Person> PersonsToEmail { get; } = new ObservableCollection<Person>();

        public ObservableCollection<EmailAttachment> EmailAttachments { get; } = new ObservableCollection<EmailAttachment>();

        /// <summary>
        /// The persons SelectedSpecialEmailFilter finds (set by SetEmailToPersonsFilteredList).
        /// </summary>
        public List<Person> EmailToPersonsFilteredList
        {
            get => _emailToPersonsFilteredList;
            // The setter raises the change every time, even when the same list is assigned again.
            set
            {
                _emailToPersonsFilteredList = value;
                RaisePropertyChanged("EmailToPersonsFilteredList");
            }
        }

        public int SelectedSpecialEmailFilter
        {
            get => _selectedSpecialEmailFilter;
            set
            {
                _selectedSpecialEmailFilter = value;
                RaisePropertyChanged("SelectedSpecialEmailFilter");
                // Every new filter value rebuilds EmailToPersonsFilteredList at once.
                SetEmailToPersonsFilteredList();
            }
        }

        /// <summary>
        /// The Mondays of the weeks to choose from for the assignment filters and the assignment tags.
        /// </summary>
        public List<DateTime> EmailFilterPeriods { get; } = new List<DateTime>();

        public int SelectedEmailFilterPeriod
        {
            get => _selectedEmailFilterPeriod;
            set
            {
                // Negative values are clamped, so -1, as a list sends when its selection clears,
                // becomes index 0, the earliest week.
                _selectedEmailFilterPeriod = value < 0 ? 0 : value;
                RaisePropertyChanged("SelectedEmailFilterPeriod");
                SetEmailToPersonsFilteredList();
            }
        }

        public string PersonSearchText
        {
            get => _personSearchText;
            set
            {
                _personSearchText = value;
                RaisePropertyChanged("PersonSearchText");
                // The filtering runs again on each change of the search text.
                SetEmailToPersonsFilteredList();
            }
        }

        /// <summary>
        /// Adds everyone the selected special filter finds (to PersonsToEmail and, with their e-mail addresses, to Emails).
        /// </summary>
        public void AddQuickStepEmails()
        {
            // Refreshing first makes the added persons match the current filter, week and search
            // text.
            SetEmailToPersonsFilteredList();

            // Persons already in PersonsToEmail, compared by ID, are left out, so repeated use
            // adds no duplicates. For example, if the filter finds 5 and 2 are already listed, 3
            // are added.
            List<Person> personsToAdd = EmailToPersonsFilteredList.Where(x => !PersonsToEmail.Any(y => y.ID == x.ID)).ToList();
            foreach (Person person in personsToAdd)
            {
                PersonsToEmail.Add(person);
            }

            // Only the newly added persons get e-mail entries, all as "To".
            AddEmails(personsToAdd, EmailSendTypes.To);
            // Filtering runs again so the candidate list is rebuilt against the new
            // PersonsToEmail.
            SetEmailToPersonsFilteredList();
        }

        /// <summary>
        /// Starts a new e-mail's recipients and attachments: no recipients or attachments; the subject and message stay.
        /// </summary>
        public void ClearExistingEmails()
        {
            Emails.Clear();
            PersonsToEmail.Clear();
            EmailAttachments.Clear();
            // Setting the status back to Unsent lets the screen show a fresh e-mail and lets the
            // send command run again.
            SendingStatus = EmailResultTypes.Unsent;
            SetEmailToPersonsFilteredList();
        }

        #endregion

        #region Message

        public string SubjectText
        {
            get => _subjectText;
            set
            {
                // Null is stored as "", so later string work such as TrimEnd in
                // LoadEmailTemplateExecute never meets null.
                _subjectText = value ?? "";
                RaisePropertyChanged("SubjectText");
            }
        }

        public string MessageText
        {
            get => _messageText;
            set
            {
                // Same null rule as SubjectText.
                _messageText = value ?? "";
                RaisePropertyChanged("MessageText");
            }
        }

        /// <summary>
        /// Each "To" recipient gets an e-mail of his own (with his own tags and attachments).
        /// </summary>
        public bool SendIndividually
        {
            get => _sendIndividually;
            set
            {
                _sendIndividually = value;
                RaisePropertyChanged("SendIndividually");
            }
        }

        /// <summary>
        /// When sending one e-mail to all, the "To" recipients are sent it as BCC.
        /// </summary>
        public bool SendToAsBCC
        {
            get => _sendToAsBCC;
            set
            {
                _sendToAsBCC = value;
                RaisePropertyChanged("SendToAsBCC");
            }
        }

        public int SelectedEmailTemplateCategory
        {
            get => _selectedEmailTemplateCategory;
            set
            {
                _selectedEmailTemplateCategory = value;
                RaisePropertyChanged("SelectedEmailTemplateCategory");
                // EmailTemplatesInCategory is computed on each read, so raising its name makes the
                // view query it again for the new category.
                RaisePropertyChanged("EmailTemplatesInCategory");
            }
        }

        /// <summary>
        /// The default and custom e-mail templates of the selected category.
        /// </summary>
        public List<EmailTemplate> EmailTemplatesInCategory => JWSchedulerDataObject.EmailTemplatesList.Where(x => x.CategoryID == SelectedEmailTemplateCategory).ToList();

        /// <summary>
        /// True when the custom template (SelectedCustomEmailTemplate) is the one to load, false for the default one.
        /// </summary>
        public bool EmailTemplatesCustomSelected
        {
            get => _emailTemplatesCustomSelected;
            set
            {
                _emailTemplatesCustomSelected = value;
                RaisePropertyChanged("EmailTemplatesCustomSelected");
            }
        }

        public EmailTemplate SelectedCustomEmailTemplate
        {
            get => _selectedCustomEmailTemplate;
            set
            {
                _selectedCustomEmailTemplate = value;
                RaisePropertyChanged("SelectedCustomEmailTemplate");
            }
        }

        public EmailTemplate SelectedDefaultEmailTemplate
        {
            get => _selectedDefaultEmailTemplate;
            set
            {
                _selectedDefaultEmailTemplate = value;
                RaisePropertyChanged("SelectedDefaultEmailTemplate");
            }
        }

        /// <summary>
        /// Puts the subject and message of the selected (custom or default) template into the e-mail; with addToMessage the
        /// template's message is added below the message already written, and the subject is kept if there is one.
        /// </summary>
        public void LoadEmailTemplateExecute(bool addToMessage)
        {
            // EmailTemplatesCustomSelected decides which of the two selections is used; the other
            // one is ignored.
            EmailTemplate emailTemplate = EmailTemplatesCustomSelected ? SelectedCustomEmailTemplate : SelectedDefaultEmailTemplate;
            // With nothing selected in the chosen list, the subject and message stay as they are.
            if (emailTemplate is null)
            {
                return;
            }

            // Add mode with an empty or blank message acts like replace mode and falls to the else
            // branch.
            if (addToMessage && !string.IsNullOrWhiteSpace(MessageText))
            {
                if (string.IsNullOrWhiteSpace(SubjectText))
                {
                    SubjectText = emailTemplate.Subject;
                }
                // TrimEnd removes trailing spaces and line breaks, so exactly one blank line
                // separates the old text from the template's.
                MessageText = MessageText.TrimEnd() + Environment.NewLine + Environment.NewLine + emailTemplate.Message;
            }
            else
            {
                // Replace mode overwrites a subject the user has already typed.
                SubjectText = emailTemplate.Subject;
                MessageText = emailTemplate.Message;
            }
        }

        #endregion

        #region Sending

        public EmailResultTypes SendingStatus
        {
            get => _sendingStatus;
            set
            {
                _sendingStatus = value;
                RaisePropertyChanged("SendingStatus");
            }
        }

        /// <summary>
        /// Sends the e-mails (SendAllEmailsAsync).
        /// </summary>
        public ICommand SendAllEmails => new RelayCommand(SendAllEmailsExecute, () => Emails.Count > 0 && SendingStatus != EmailResultTypes.Sending);

        /// <summary>
        /// The status is set to Sending before awaiting, so both commands' CanExecute turn false
        /// and a second click cannot start another send. The token source is not kept, so nothing
        /// on this path can cancel the sending.
        /// </summary>
        private async void SendAllEmailsExecute()
        {
            SendingStatus = EmailResultTypes.Sending;
            await SendAllEmailsAsync(new CancellationTokenSource());
        }

        /// <summary>
        /// Sends a test message to the sender's own address (TestEmailAsync), signing in to Google first when sending from Gmail.
        /// </summary>
        public ICommand TestEmail => new RelayCommand(TestEmailExecute, () => SendingStatus != EmailResultTypes.Sending);

        private async void TestEmailExecute()
        {
            SendingStatus = EmailResultTypes.Sending;
            // The Google sign-in is awaited here first and its credential is handed on. Sending
            // through another provider passes a null credential.
            UserCredential userCredential = JWSchedulerDataObject.Settings.SendFromGmail ? await GoogleAccessConnector.AuthenticateGoogle(JWSchedulerDataObject.Settings.SenderEmail) : null;
            // The test itself runs on a thread-pool thread through Task.Run, keeping the screen
            // responsive while it sends.
            await Task.Run(() => TestEmailAsync(userCredential));
        }

        /// <summary>
        /// Loads the selected template into the e-mail (LoadEmailTemplateExecute); the parameter true adds it to the message.
        /// </summary>
        public ICommand LoadEmailTemplate => new RelayCommand<bool>(LoadEmailTemplateExecute);

        /// <summary>
        /// Shows the signed-in text or the not-signed-in text according to the stored
        /// SendFromGmailSignedIn flag.
        /// </summary>
        public string SendFromGoogleAuthenticatedStatusText => JWSchedulerDataObject.Settings.SendFromGmailSignedIn ? JWSchedulerDataObject.ProgramUI.SignedInSuccesfully : JWSchedulerDataObject.ProgramUI.NotSignedIn;

        public string SendFromOtherTestingStatusText
        {
            get
            {
                // Maps the stored test result to its UI text. Unsent and any value not listed show
                // the Unsent text.
                switch (JWSchedulerDataObject.Settings.SendFromOtherTestingStatusText)
                {
                    case EmailResultTypes.Sent: return JWSchedulerDataObject.ProgramUI.Sent;
                    case EmailResultTypes.Error: return JWSchedulerDataObject.ProgramUI.Error;
                    case EmailResultTypes.Sending: return JWSchedulerDataObject.ProgramUI.Sending;
                    default: return JWSchedulerDataObject.ProgramUI.Unsent;
                }
            }
        }

        #endregion

        #region Recipient filters

        /// <summary>
        /// The COBEs of the other congregations in the public talks of the week: the visiting speakers' congregations and
        /// the congregations our speakers go to.
        /// </summary>
        private List<Person> GetPublicSpeakerCOBE(DateTime startDate)
        {
            // Builds temporary Person objects that exist in no person list. PersonID is 0,
            // CongregationID carries the congregation, and the congregation's name is placed in
            // MiddleName.
            return GetPublicTalkCongregations(startDate)
                .Select(x => new Person { CongregationID = x.ID, PersonID = 0, FirstName = x.COBEFirstName, LastName = x.COBELastName, Gender = Gender.Male, Email = x.COBEEmail, Email2 = x.COBEEmail2, MiddleName = x.Name })
                .ToList();
        }

        /// <summary>
        /// The public talk coordinators of the other congregations in the public talks of the week.
        /// </summary>
        private List<Person> GetPublicTalkCoordinator(DateTime startDate)
        {
            // Same shape as GetPublicSpeakerCOBE, filled from the congregation's PTC fields
            // instead of its COBE fields.
            return GetPublicTalkCongregations(startDate)
                .Select(x => new Person { CongregationID = x.ID, PersonID = 0, FirstName = x.PTCFirstName, LastName = x.PTCLastName, Gender = Gender.Male, Email = x.PTCEmail, Email2 = x.PTCEmail2, MiddleName = x.Name })
                .ToList();
        }

        private List<PublicSpeakerCongregation> GetPublicTalkCongregations(DateTime startDate)
        {
            // An away talk contributes the congregation our speaker goes to, and a local talk
            // contributes the visiting speaker's congregation. Blank IDs and our own
            // congregation's ID are dropped, and Distinct lists a congregation found in two talks
            // only once.
            List<string> congregationIDs = GetWeekAssignments(startDate)
                .Where(x => x.Type == AssignmentTypes.LocalPublicTalk || x.Type == AssignmentTypes.AwayPublicTalk)
                .Select(x => x.Type == AssignmentTypes.AwayPublicTalk ? x.OutgoingTalkCongregationID : x.PublicSpeakerCongregationID)
                .Where(x => !string.IsNullOrWhiteSpace(x) && x != JWSchedulerDataObject.Congregation.ID)
                .Distinct()
                .ToList();

            // IDs with no entry in PublicSpeakerCongregationsList are dropped here.
            return JWSchedulerDataObject.PublicSpeakerCongregationsList.Where(x => congregationIDs.Contains(x.ID)).ToList();
        }

        private List<Assignment> GetWeekAssignments(DateTime startDate)
        {
            // The week is the start day plus six, compared on date parts only, so a Monday start
            // covers through Sunday whatever the times of day.
            DateTime endDate = startDate.Date.AddDays(6);
            return JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate).OrderBy(x => x.Date).ToList();
        }

        #endregion

        #region Message tags

        private Person GetPersonFromEmailID(string personID)
        {
            // PersonsList is searched before PublicSpeakersList, and the result is null when
            // neither has the ID. Callers treat null as "no text".
            return JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == personID) ?? JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == personID);
        }

        private string GetDateText(DateTime date)
        {
            // Uses the date format from the settings with the congregation's culture, so names of
            // days and months come out in the congregation's language.
            return date.ToString(JWSchedulerDataObject.Settings.DateFormat, JWSchedulerDataObject.CongregationLanguageCultureInfo);
        }

        /// <summary>
        /// The person's assignments and/or duties in the week that starts on startDate, one a line ("date - assignment").
        /// </summary>
        private string GetAssignmentsDutiesText(string personID, EmailAssignmentDutiesTypes emailAssignmentDutiesType, DateTime startDate)
        {
            // An unknown ID gives "", which leaves the tag empty.
            Person person = GetPersonFromEmailID(personID);
            if (person is null)
            {
                return "";
            }

            DateTime endDate = startDate.Date.AddDays(6);
            // All switches on every category below, CLM, public talks, field service, weekend and
            // duties, in one text.
            bool all = emailAssignmentDutiesType == EmailAssignmentDutiesTypes.All;
            List<(DateTime date, string text)> lines = new List<(DateTime date, string text)>();

            // Life and Ministry Meeting
            if (all || emailAssignmentDutiesType is EmailAssignmentDutiesTypes.CLMAll or EmailAssignmentDutiesTypes.CLMSchool or EmailAssignmentDutiesTypes.CLMNonSchool)
            {
                // CLMAll keeps both school and non-school parts. CLMSchool and CLMNonSchool each
                // skip the other kind in the check below.
                foreach (CLMAssignment cLMAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID == person.PersonID && x.Date.Date >= startDate.Date && x.Date.Date <= endDate))
                {
                    bool schoolPart = cLMAssignment.PartType.IsSchoolPart();
                    if ((emailAssignmentDutiesType == EmailAssignmentDutiesTypes.CLMSchool && !schoolPart) || (emailAssignmentDutiesType == EmailAssignmentDutiesTypes.CLMNonSchool && schoolPart))
                    {
                        continue;
                    }

                    lines.Add((cLMAssignment.Date, GetCLMPartName(cLMAssignment.PartType)));
                }
            }

            // Public talks match the speaker on the string ID, while other assignments match on
            // the numeric PersonID.
            foreach (Assignment assignment in GetWeekAssignments(startDate))
            {
                bool isFieldService = assignment.Type is AssignmentTypes.FieldServiceConductor or AssignmentTypes.CustomFieldService;

                // A local talk never reaches the last branch, so a speaker's talk is never listed
                // again as a weekend assignment.
                if (assignment.Type == AssignmentTypes.LocalPublicTalk)
                {
                    if ((all || emailAssignmentDutiesType == EmailAssignmentDutiesTypes.LocalPublicTalk) && assignment.SpeakerID == person.ID)
                    {
                        lines.Add((assignment.Date, GetPublicTalkText(assignment)));
                    }
                }
                else if (assignment.Type == AssignmentTypes.AwayPublicTalk)
                {
                    if ((all || emailAssignmentDutiesType == EmailAssignmentDutiesTypes.AwayPublicTalk) && assignment.SpeakerID == person.ID)
                    {
                        PublicSpeakerCongregation congregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == assignment.OutgoingTalkCongregationID);
                        // The away text is the talk, then the destination congregation's name,
                        // then the Kingdom Hall address in brackets when that congregation is
                        // known and has one.
                        string awayText = GetPublicTalkText(assignment) + " - " + JWSchedulerDataObject.GetPublicSpeakerCongregationName(assignment.OutgoingTalkCongregationID, assignment);
                        if (congregation is not null && !string.IsNullOrWhiteSpace(congregation.KingdomHallAddress))
                        {
                            awayText += " (" + congregation.KingdomHallAddress + ")";
                        }
                        lines.Add((assignment.Date, awayText));
                    }
                }
                else if (assignment.PersonID == person.PersonID)
                {
                    // Field service conductor and custom field service fall under FieldService,
                    // and every other assignment type falls under Weekend.
                    if ((isFieldService && (all || emailAssignmentDutiesType == EmailAssignmentDutiesTypes.FieldService)) ||
                        (!isFieldService && (all || emailAssignmentDutiesType == EmailAssignmentDutiesTypes.Weekend)))
                    {
                        lines.Add((assignment.Date, JWSchedulerDataObject.GetAssignmentName(assignment.Type)));
                    }
                }
            }

            // Duties (the person's own, and those of his field service group)
            if (all || emailAssignmentDutiesType == EmailAssignmentDutiesTypes.Duties)
            {
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate).OrderBy(x => x.Date))
                {
                    // A group duty counts only when the person belongs to a group, so a person
                    // with group 0 never matches a duty whose UserID is 0.
                    bool personDuty = duty.AssignTo is ScheduleAssignToTypes.Person && duty.UserID == person.PersonID;
                    bool groupDuty = duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup && person.FieldServiceGroupID > 0 && duty.UserID == person.FieldServiceGroupID;
                    if (personDuty || groupDuty)
                    {
                        lines.Add((duty.Date, JWSchedulerDataObject.GetDutyName(duty.Type)));
                    }
                }
            }

            // All lines are sorted by date so CLM parts, assignments and duties interleave.
            // OrderBy is stable, so lines on the same date keep the order in which they were
            // added. No lines gives "".
            return string.Join(Environment.NewLine, lines.OrderBy(x => x.date).Select(x => GetDateText(x.date) + " - " + x.text));
        }

        private string GetPublicTalkText(Assignment assignment)
        {
            // Outline 12 gives "#12 " followed by the name. Outline 0 or less gives the name
            // alone, or "" when it is null.
            return assignment.OutlineNumber > 0 ? "#" + assignment.OutlineNumber + " " + assignment.OutlineName : assignment.OutlineName ?? "";
        }

        private string GetCLMPartName(PartTypes partType)
        {
            // Part types not listed give "", which leaves that line with a date and a dash only.
            switch (partType)
            {
                case PartTypes.Chairman: return JWSchedulerDataObject.CongregationLanguageUI.Chairman;
                case PartTypes.OpeningPrayer: return JWSchedulerDataObject.CongregationLanguageUI.OpeningPrayer;
                case PartTypes.ClosingPrayer: return JWSchedulerDataObject.CongregationLanguageUI.ClosingPrayer;
                case PartTypes.TreasuresTalk: return JWSchedulerDataObject.CongregationLanguageUI.TreasuresFromGodsWordShort;
                case PartTypes.SpiritualGems: return JWSchedulerDataObject.CongregationLanguageUI.DiggingForSpiritualGemsShort;
                case PartTypes.BibleReading: return JWSchedulerDataObject.CongregationLanguageUI.BibleReading;
                case PartTypes.AuxiliaryClassroomCounselor: return JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryClassroomCounselor;
                case PartTypes.Apply1: return JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry + " #1";
                case PartTypes.Apply2: return JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry + " #2";
                case PartTypes.Apply3: return JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry + " #3";
                case PartTypes.Apply4: return JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry + " #4";
                case PartTypes.Apply1Assistant: return JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry + " #1 (" + JWSchedulerDataObject.CongregationLanguageUI.Assistant + ")";
                case PartTypes.Apply2Assistant: return JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry + " #2 (" + JWSchedulerDataObject.CongregationLanguageUI.Assistant + ")";
                case PartTypes.Apply3Assistant: return JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry + " #3 (" + JWSchedulerDataObject.CongregationLanguageUI.Assistant + ")";
                case PartTypes.Apply4Assistant: return JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry + " #4 (" + JWSchedulerDataObject.CongregationLanguageUI.Assistant + ")";
                case PartTypes.Living1: return JWSchedulerDataObject.CongregationLanguageUI.LivingAsChristians + " #1";
                case PartTypes.Living2: return JWSchedulerDataObject.CongregationLanguageUI.LivingAsChristians + " #2";
                case PartTypes.Living3: return JWSchedulerDataObject.CongregationLanguageUI.LivingAsChristians + " #3";
                case PartTypes.CBS: return JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation;
                case PartTypes.CBSReader: return JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + " " + JWSchedulerDataObject.CongregationLanguageUI.Reader;
                default: return "";
            }
        }

        /// <summary>
        /// The overdue territories (assigned longer than the congregation's overdue period and not completed) that the person
        /// has, or that his field service group has when he is its overseer.
        /// </summary>
        private string GetTerritoriesOverdueText(string personID)
        {
            Person person = GetPersonFromEmailID(personID);
            if (person is null)
            {
                return "";
            }

            // For example, an overdue period of 4 months counts territories assigned more than 4
            // months before now and not yet completed.
            DateTime overdueDate = DateTime.Now.AddMonths(-JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod);
            List<string> lines = new List<string>();
            foreach (TerritoryAssignment territoryAssignment in JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.DateAssigned is not null && x.DateCompleted is null && x.DateAssigned < overdueDate).OrderBy(x => x.DateAssigned))
            {
                bool ownAssignment = territoryAssignment.PublisherID > 0 && territoryAssignment.PublisherID == person.PersonID;
                // A group assignment counts only when no publisher holds the territory, the group
                // matches the person's and the person is that group's overseer.
                bool groupAssignment = territoryAssignment.PublisherID <= 0 && territoryAssignment.FieldServiceGroupID > 0 && territoryAssignment.FieldServiceGroupID == person.FieldServiceGroupID && person.GroupResponsibility is GroupResponsibilities.Overseer;
                if (ownAssignment || groupAssignment)
                {
                    lines.Add(JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAssignment.TerritoryID) + " - " + GetDateText(territoryAssignment.DateAssigned.Value));
                }
            }

            // When nothing is overdue, the NoTerritoriesOverdue text is returned instead of "".
            return lines.Count > 0 ? string.Join(Environment.NewLine, lines) : JWSchedulerDataObject.CongregationLanguageUI.NoTerritoriesOverdue;
        }

        /// <summary>
        /// The visiting public speakers of the week who are available for hospitality, and who gives it (the hospitality duty).
        /// </summary>
        private string GetHospitalityDetails(DateTime startDate)
        {
            DateTime endDate = startDate.Date.AddDays(6);
            List<string> lines = new List<string>();

            // Only local talks whose speaker is marked available for hospitality are listed.
            foreach (Assignment assignment in GetWeekAssignments(startDate).Where(x => x.Type == AssignmentTypes.LocalPublicTalk && x.SpeakerAvailableHospitality))
            {
                // Here PublicSpeakersList is searched before PersonsList, the reverse of
                // GetPersonFromEmailID. VisitingSpeakerName is the fallback when neither list has
                // the speaker.
                Person speaker = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == assignment.SpeakerID) ?? JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == assignment.SpeakerID);
                string speakerName = speaker?.DisplayName ?? assignment.VisitingSpeakerName;
                lines.Add(GetDateText(assignment.Date) + " - " + JWSchedulerDataObject.CongregationLanguageUI.Speaker + ": " + speakerName + " (" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(assignment.PublicSpeakerCongregationID, assignment) + ")");
            }

            // Hospitality duties come after all speaker lines rather than interleaved with them by
            // date.
            foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Type == DutyTypes.Hospitality && x.Date.Date >= startDate.Date && x.Date.Date <= endDate).OrderBy(x => x.Date))
            {
                lines.Add(GetDateText(duty.Date) + " - " + JWSchedulerDataObject.CongregationLanguageUI.Hospitality + ": " + JWSchedulerDataObject.GetDutyUserName(duty));
            }

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// The Kingdom Hall address of the given congregation, or of our own congregation.
        /// </summary>
        private string GetKingdomHallAddress(PublicSpeakerCongregation publicSpeakerCongregation)
        {
            // Null selects our own congregation's hall, and a missing address on either side gives
            // "".
            return publicSpeakerCongregation is null ? JWSchedulerDataObject.Congregation.KingdomHallAddress ?? "" : publicSpeakerCongregation.KingdomHallAddress ?? "";
        }

        /// <summary>
        /// The congregation's online meeting details (software, link, meeting ID, password, dial-in number), those it has.
        /// </summary>
        private string GetOnlineMeetingDetails()
        {
            Congregation congregation = JWSchedulerDataObject.Congregation;
            List<string> lines = new List<string>();

            // Each detail is added only when non-blank, always in this fixed order, so an empty
            // congregation gives "".
            if (!string.IsNullOrWhiteSpace(congregation.OnlineMeetingsSoftware)) lines.Add(congregation.OnlineMeetingsSoftware);
            if (!string.IsNullOrWhiteSpace(congregation.OnlineMeetingLink)) lines.Add(JWSchedulerDataObject.CongregationLanguageUI.Link + ": " + congregation.OnlineMeetingLink);
            if (!string.IsNullOrWhiteSpace(congregation.OnlineMeetingID)) lines.Add(JWSchedulerDataObject.CongregationLanguageUI.MeetingID + ": " + congregation.OnlineMeetingID);
            if (!string.IsNullOrWhiteSpace(congregation.OnlineMeetingPassword)) lines.Add(JWSchedulerDataObject.CongregationLanguageUI.Password + ": " + congregation.OnlineMeetingPassword);
            if (!string.IsNullOrWhiteSpace(congregation.DialInNumber)) lines.Add(JWSchedulerDataObject.CongregationLanguageUI.DialInNumber + ": " + congregation.DialInNumber);

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// The weekends from the selected week on that have no public talk speaker yet.
        /// </summary>
        private string GetPublicTalkEmptyDates()
        {
            List<string> lines = new List<string>();

            // Walks from the selected week to the last of the 61. For example, index 8 covers the
            // current week and the 52 after it.
            foreach (DateTime monday in EmailFilterPeriods.Skip(SelectedEmailFilterPeriod))
            {
                List<Assignment> publicTalks = GetWeekAssignments(monday).Where(x => x.Type == AssignmentTypes.LocalPublicTalk).ToList();
                // A week counts as empty when none of its local talks has a speaker ID or a
                // visiting name, which includes weeks with no talk at all.
                if (!publicTalks.Any(x => !string.IsNullOrWhiteSpace(x.SpeakerID) || !string.IsNullOrWhiteSpace(x.VisitingSpeakerName)))
                {
                    // Uses the first talk's date, or, when the week has no talk, Monday plus five
                    // days converted to the congregation's weekend meeting date.
                    lines.Add(GetDateText(publicTalks.FirstOrDefault()?.Date ?? monday.AddDays(5).SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject)));
                }
            }

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Our congregation's speakers who give talks in other congregations, with the talks they can give.
        /// </summary>
        private string GetAvailableSpeakers()
        {
            // Only persons in PersonsListHere who are marked for talks away are listed. Those
            // without PublicTalksCanGive show just the name.
            return string.Join(Environment.NewLine, JWSchedulerDataObject.PersonsListHere
                .Where(x => x.UseForPublicTalksAway)
                .Select(x => string.IsNullOrWhiteSpace(x.PublicTalksCanGive) ? x.DisplayName : x.DisplayName + " - " + x.PublicTalksCanGive));
        }

        /// <summary>
        /// The coming public talks not yet confirmed by the speaker: the person's own talks, or, for a congregation's public
        /// talk coordinator, the talks of that congregation's speakers.
        /// </summary>
        private string GetPublicTalksNotConfirmed(string personID)
        {
            // An ID that starts with a congregation's ID followed by "-" ties the recipient to
            // that congregation; the first such congregation in the list is used.
            PublicSpeakerCongregation speakersCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => personID.StartsWith(x.ID + "-"));

            List<string> lines = new List<string>();
            // Counts talks from today on, both local and away, that the speaker has not confirmed,
            // in date order.
            foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.Where(x => (x.Type == AssignmentTypes.LocalPublicTalk || x.Type == AssignmentTypes.AwayPublicTalk) && !x.SpeakerConfirmed && x.Date.Date >= DateTime.Now.Date).OrderBy(x => x.Date))
            {
                bool ownTalk = assignment.SpeakerID == personID;
                // The congregation match covers only local talks, that is, the congregation's
                // speakers coming to us.
                bool congregationsTalk = speakersCongregation is not null && assignment.Type == AssignmentTypes.LocalPublicTalk && assignment.PublicSpeakerCongregationID == speakersCongregation.ID;
                if (ownTalk || congregationsTalk)
                {
                    Person speaker = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == assignment.SpeakerID) ?? JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == assignment.SpeakerID);
                    lines.Add(GetDateText(assignment.Date) + " - " + (speaker?.DisplayName ?? assignment.VisitingSpeakerName) + " - " + GetPublicTalkText(assignment));
                }
            }

            return string.Join(Environment.NewLine, lines);
        }

        private string GetFieldServiceGroupName(string personID)
        {
            Person person = GetPersonFromEmailID(personID);
            // An unknown ID gives "", and otherwise the name comes from the person's group ID.
            return person is null ? "" : JWSchedulerDataObject.GetFieldServiceGroupName(person.FieldServiceGroupID);
        }

        /// <summary>
        /// The overseer of the person's field service group.
        /// </summary>
        private Person GetFieldServiceOverseer(string personID)
        {
            Person person = GetPersonFromEmailID(personID);
            if (person is null || person.FieldServiceGroupID <= 0)
            {
                return null;
            }

            // Returns the first overseer of the same group in PersonsListHere, or null when the
            // group has none.
            return JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == person.FieldServiceGroupID && x.GroupResponsibility is GroupResponsibilities.Overseer);
        }

        #endregion
    }
}
