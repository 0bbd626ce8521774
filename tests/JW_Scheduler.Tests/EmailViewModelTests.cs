/*
 * Checks the e-mailing view model and the main view model's quick steps that fill it, both reached
 * through reflection. Most tests build one congregation and read the selected week from the view
 * model's filter periods. They place assignments and duties at day offsets from that week, so the
 * results do not depend on the current date. Each test then sets a special filter or loads a
 * template and reads the filtered persons, the e-mail entries or the tagged message text. The
 * quick-step tests use a main view model created without running its constructor, holding the data
 * object and an e-mail view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The e-mailing job (EmailViewModel, internal, reached by reflection): the recipients the special filters find for the
    /// selected week, and the message text built from a template and its tags. The data object is made without its
    /// constructor (WPF DispatcherTimers), as in FileReaderWriterTests.
    /// </summary>
    public class EmailViewModelTests
    {
        /// <summary>
        /// GetType without throwOnError returns null for a wrong name, and the first use then fails
        /// with a NullReferenceException.
        /// </summary>
        private static readonly Type EmailViewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.PrintingViewModels.EmailViewModel");
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            // Settings is replaced as a whole with only DateFormat set. The dates expected in the
            // messages are formatted with this pattern.
            dataObject.Settings = new Settings { DateFormat = "yyyy-MM-dd" };
            // The congregation ID "C1" is part of each e-mail entry's PersonID, as in "C1-2".
            dataObject.Congregation = new Congregation { ID = "C1", Name = "Central" };
            dataObject.CongregationLanguageCultureInfo = CultureInfo.InvariantCulture;
            // These part names and the Hospitality text appear in the expected message text.
            dataObject.CongregationLanguageUI = new ProgramUI { Chairman = "Chairman", BibleReading = "Bible Reading", ApplyYourselfToTheFieldMinistry = "Apply" };
            dataObject.ProgramUI = new ProgramUI { Hospitality = "Hospitality" };
            // The cast stores the enum as the int the data object holds.
            dataObject.SelectedEmailToPersonsFilter = (int)EmailToPersonsFilterTypes.Congregation;
            dataObject.SelectedEmailToAssignFilter = 0;
            return dataObject;
        }

        private static object CreateEmailViewModel(JWSchedulerDataObject dataObject)
        {
            // The constructor taking the data object is found even if it is not public.
            return Activator.CreateInstance(EmailViewModelType, Members, null, new object[] { dataObject }, null);
        }

        private static T Get<T>(object viewModel, string property) => (T)EmailViewModelType.GetProperty(property, Members).GetValue(viewModel);

        private static void Set(object viewModel, string property, object value) => EmailViewModelType.GetProperty(property, Members).SetValue(viewModel, value);

        private static object Call(object viewModel, string method, params object[] arguments) => EmailViewModelType.GetMethod(method, Members).Invoke(viewModel, arguments);

        /// <summary>
        /// The selected week is the entry of EmailFilterPeriods at the index
        /// SelectedEmailFilterPeriod, and all assignment dates are built from it.
        /// </summary>
        private static DateTime SelectedWeek(object viewModel) => Get<List<DateTime>>(viewModel, "EmailFilterPeriods")[Get<int>(viewModel, "SelectedEmailFilterPeriod")];

        /// <summary>
        /// Anna (chairman), Ben (apply part) and Dora (Bible reading, no e-mail address) have parts in the selected week,
        /// Carl only the week after; Ben's field service group (5) has the hospitality duty that week.
        /// </summary>
        private static (JWSchedulerDataObject dataObject, object viewModel, DateTime week) CreateCongregation()
        {
            var dataObject = CreateDataObject();
            dataObject.Persons = new ObservableCollection<Person>
            {
                new Person { CongregationID = "C1", PersonID = 1, FirstName = "Anna", LastName = "Berg", Email = "anna@example.com", Privilege = Privilege.PUB, Active = true },
                new Person { CongregationID = "C1", PersonID = 2, FirstName = "Ben", LastName = "Ek", Email = "ben@example.com", Privilege = Privilege.PUB, Active = true, FieldServiceGroupID = 5 },
                new Person { CongregationID = "C1", PersonID = 3, FirstName = "Carl", LastName = "Dahl", Email = "carl@example.com", Privilege = Privilege.PUB, Active = true },
                new Person { CongregationID = "C1", PersonID = 4, FirstName = "Dora", LastName = "Falk", Privilege = Privilege.PUB, Active = true }
            };

            // The view model must exist before the week can be read, so assignments and duties are
            // set after it is created.
            var viewModel = CreateEmailViewModel(dataObject);
            DateTime week = SelectedWeek(viewModel);

            // Day offsets 2 and 5 fall in the selected week, while offset 9 falls in the week
            // after.
            dataObject.CLMAssignments = new ObservableCollection<CLMAssignment>
            {
                new CLMAssignment { ID = 1, PersonID = 1, Date = week.AddDays(2), PartType = PartTypes.Chairman },
                new CLMAssignment { ID = 2, PersonID = 2, Date = week.AddDays(2), PartType = PartTypes.Apply1 },
                new CLMAssignment { ID = 3, PersonID = 3, Date = week.AddDays(9), PartType = PartTypes.Chairman },
                new CLMAssignment { ID = 4, PersonID = 4, Date = week.AddDays(2), PartType = PartTypes.BibleReading }
            };
            // Two hospitality duties go to groups 5 and 6. Only group 5 has a member, person 2, so
            // only that duty is expected in that person's message.
            dataObject.Duties = new ObservableCollection<Duty>
            {
                new Duty { ID = 1, Date = week.AddDays(5), Type = DutyTypes.Hospitality, AssignTo = ScheduleAssignToTypes.FieldServiceGroup, UserID = 5 },
                new Duty { ID = 2, Date = week.AddDays(5), Type = DutyTypes.Hospitality, AssignTo = ScheduleAssignToTypes.FieldServiceGroup, UserID = 6 }
            };

            return (dataObject, viewModel, week);
        }

        [Fact]
        public void AddQuickStepEmails_CLMAssignmentsFilter_AddsThoseWithAPartInTheSelectedWeek()
        {
            var (_, viewModel, _) = CreateCongregation();

            // Setting the filter index through its property recomputes the filtered list before
            // the quick step uses it.
            Set(viewModel, "SelectedSpecialEmailFilter", 2); // CLM assignments
            Call(viewModel, "AddQuickStepEmails");

            // All three persons with a part in the week are listed, including the one without an
            // e-mail address.
            Assert.Equal(new[] { "Anna", "Ben", "Dora" }, Get<ObservableCollection<Person>>(viewModel, "PersonsToEmail").Select(x => x.FirstName).OrderBy(x => x));

            // Dora has no e-mail address: nothing to send her
            var emails = Get<ObservableCollection<Email>>(viewModel, "Emails");
            Assert.Equal(new[] { "anna@example.com", "ben@example.com" }, emails.Select(x => x.EmailAddress).OrderBy(x => x));
            // New entries are plain "To" recipients with no copy flags and an unsent result.
            Assert.All(emails, x => Assert.True(!x.SendCc && !x.SendBcc && x.Result == EmailResultTypes.Unsent));
            // PersonID is built as the congregation ID, a hyphen and the person's number.
            Assert.Equal("C1-2", emails.Single(x => x.FirstName == "Ben").PersonID);

            // Those added are no longer offered
            Assert.Empty(Get<List<Person>>(viewModel, "EmailToPersonsFilteredList"));
        }

        [Fact]
        public void SchoolAndNonSchoolFilters_SplitTheWeeksCLMParts()
        {
            var (_, viewModel, _) = CreateCongregation();

            Set(viewModel, "SelectedSpecialEmailFilter", 3); // CLM school parts
            Assert.Equal(new[] { "Ben", "Dora" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName).OrderBy(x => x));

            Set(viewModel, "SelectedSpecialEmailFilter", 4); // CLM non-school parts
            Assert.Equal(new[] { "Anna" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName));

            // The week after: Carl's part only
            Set(viewModel, "SelectedEmailFilterPeriod", Get<int>(viewModel, "SelectedEmailFilterPeriod") + 1);
            Assert.Equal(new[] { "Carl" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName));
        }

        [Fact]
        public void ReportsNotReceivedFilter_FindsActivePublishersWithoutAReportThisMonth()
        {
            var (dataObject, viewModel, _) = CreateCongregation();
            // Person 3 is dropped for lacking publisher privilege, and person 4 because it does
            // not report here.
            dataObject.Persons.Single(x => x.PersonID == 3).Privilege = Privilege.No;         // not a publisher
            dataObject.Persons.Single(x => x.PersonID == 4).DoesNotReportHere = true;
            // Person 1 reported in the current month and person 2 only a year earlier, so person 2
            // is the only remaining active publisher. The dates come from DateTime.Now, so the
            // test follows the month it runs in.
            dataObject.PublisherReports = new ObservableCollection<PublisherReport>
            {
                new PublisherReport { PersonID = 1, Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1) },
                new PublisherReport { PersonID = 2, Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddYears(-1) }
            };

            Set(viewModel, "SelectedSpecialEmailFilter", 15);

            Assert.Equal(new[] { "Ben" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName));
        }

        // A weekend meeting duty of a field service group reaches that group's overseer, not the person whose number is the group's.
        [Fact]
        public void DutiesFilter_AGroupsWeekendMeetingDuty_ReachesTheGroupOverseer()
        {
            var (dataObject, viewModel, week) = CreateCongregation();
            Person carl = dataObject.Persons.Single(x => x.PersonID == 3);
            // Person 3 becomes overseer of group 2. The duty's UserID 2 names that group, while
            // person 2 belongs to group 5 and must not be chosen.
            carl.FieldServiceGroupID = 2;
            carl.GroupResponsibility = GroupResponsibilities.Overseer;
            dataObject.Duties = new ObservableCollection<Duty>
            {
                new Duty { ID = 1, Date = week.AddDays(5), Type = DutyTypes.WeekendMeeting, AssignTo = ScheduleAssignToTypes.FieldServiceGroup, UserID = 2 }
            };

            Set(viewModel, "SelectedSpecialEmailFilter", 7); // duties

            Assert.Equal(new[] { "Carl" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName));
        }

        // A territory is overdue once it has been assigned longer than the congregation's overdue period (4 months): Ben's,
        // assigned a little less long ago, is neither in the filter nor in his message.
        [Fact]
        public void TerritoriesOverdue_FilterAndTag_TakeTheOverduePeriodItself()
        {
            var (dataObject, viewModel, _) = CreateCongregation();
            // With an overdue period of 4, the assignment made five months ago is overdue. The one
            // made four months less ten days ago is not.
            dataObject.CongregationTerritory = new CongregationTerritory { TerritoriesOverduePeriod = 4 };
            dataObject.CongregationLanguageUI.NoTerritoriesOverdue = "None overdue";
            // Territory 1 has number 11, which is why person 1's tag text starts "11 - ".
            dataObject.Territories = new ObservableCollection<Territory> { new Territory { ID = 1, Number = 11 }, new Territory { ID = 2, Number = 12 } };
            dataObject.TerritoryAssignments = new ObservableCollection<TerritoryAssignment>
            {
                new TerritoryAssignment { ID = 1, TerritoryID = 1, PublisherID = 1, DateAssigned = DateTime.Now.AddMonths(-5) },
                new TerritoryAssignment { ID = 2, TerritoryID = 2, PublisherID = 2, DateAssigned = DateTime.Now.AddMonths(-4).AddDays(10) }
            };

            Set(viewModel, "SelectedSpecialEmailFilter", 9); // overdue territories
            Assert.Equal(new[] { "Anna" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName));

            // Persons 1 and 2 are added as "To" recipients so the tag can be filled for each of
            // them.
            Call(viewModel, "AddEmails", dataObject.PersonsList.Where(x => x.PersonID <= 2).ToList(), EmailSendTypes.To);
            var emails = Get<ObservableCollection<Email>>(viewModel, "Emails");
            string Overdue(string firstName) => (string)Call(viewModel, "AddTagsToText", false, "[TERRITORIES_OVERDUE]", emails.Single(x => x.FirstName == firstName), new List<EmailAttachment>());
            Assert.StartsWith("11 - ", Overdue("Anna"));
            // A recipient without an overdue territory gets the NoTerritoriesOverdue text in place
            // of the tag.
            Assert.Equal("None overdue", Overdue("Ben"));
        }

        [Fact]
        public void MessageText_FromTheCustomTemplate_HasTheRecipientsNameAssignmentsAndGroupDuties()
        {
            var (dataObject, viewModel, week) = CreateCongregation();
            // The default and the custom template share category 1 and link 1, so both appear in
            // EmailTemplatesInCategory. The custom message holds three tags separated by new
            // lines.
            dataObject.EmailTemplates = new ObservableCollection<EmailTemplate>
            {
                new EmailTemplate { ID = 1, CategoryID = 1, LinkID = 1, Subject = "Default", Message = "Default message" },
                new EmailTemplate { ID = 100, CategoryID = 1, LinkID = 1, Custom = true, Subject = "Your assignments", Message = "Dear [TO_FIRST_NAME]," + Environment.NewLine + "[CLM_ASSIGNMENTS_ALL]" + Environment.NewLine + "[DUTIES]" }
            };

            // Setting the category first fills EmailTemplatesInCategory, from which both
            // selections are taken.
            Set(viewModel, "SelectedEmailTemplateCategory", 1);
            Set(viewModel, "EmailTemplatesCustomSelected", true);
            Set(viewModel, "SelectedCustomEmailTemplate", Get<List<EmailTemplate>>(viewModel, "EmailTemplatesInCategory").Single(x => x.Custom));
            Set(viewModel, "SelectedDefaultEmailTemplate", Get<List<EmailTemplate>>(viewModel, "EmailTemplatesInCategory").Single(x => !x.Custom));
            // Loading with false takes the selected custom template, so its subject replaces the
            // current one.
            Call(viewModel, "LoadEmailTemplateExecute", false);
            Assert.Equal("Your assignments", Get<string>(viewModel, "SubjectText"));

            Call(viewModel, "AddEmails", dataObject.PersonsList.Where(x => x.PersonID == 2).ToList(), EmailSendTypes.To);
            Email ben = Get<ObservableCollection<Email>>(viewModel, "Emails").Single();
            // Tags are replaced for person 2's entry: the first name, that person's assignment in
            // the week, and group 5's duty. Each new line of the template becomes "<br>" in the
            // result.
            string message = (string)Call(viewModel, "AddTagsToText", false, Get<string>(viewModel, "MessageText"), ben, new List<EmailAttachment>());

            string wednesday = week.AddDays(2).ToString("yyyy-MM-dd");
            string saturday = week.AddDays(5).ToString("yyyy-MM-dd");
            // Group 6's hospitality duty and other persons' parts are absent: only person 2's own
            // part and group's duty are listed.
            Assert.Equal("Dear Ben,<br>" + wednesday + " - Apply #1<br>" + saturday + " - Hospitality", message);

            // Added below the message already written, the subject is kept
            Set(viewModel, "EmailTemplatesCustomSelected", false);
            // Loading the default template with true appends its message after two new lines.
            Call(viewModel, "LoadEmailTemplateExecute", true);
            Assert.Equal("Your assignments", Get<string>(viewModel, "SubjectText"));
            Assert.EndsWith(Environment.NewLine + Environment.NewLine + "Default message", Get<string>(viewModel, "MessageText"));
        }

        /// <summary>
        /// MainViewModel (internal; its constructor loads the program data and hooks the main window) made without its
        /// constructor, with the data object and the e-mail view model that its quick steps fill.
        /// </summary>
        private static (object mainViewModel, object emailViewModel) CreateMainViewModel(JWSchedulerDataObject dataObject)
        {
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.MainViewModel", true);
            // GetUninitializedObject leaves every field at its default value, so each member the
            // quick steps use is set below.
            object mainViewModel = RuntimeHelpers.GetUninitializedObject(type);
            object emailViewModel = CreateEmailViewModel(dataObject);
            // NavigationHistory gets an empty list through the field behind the property.
            type.GetField("<NavigationHistory>k__BackingField", Members).SetValue(mainViewModel, new List<AllViews>());
            type.GetProperty("JWSchedulerDataObject", Members).SetValue(mainViewModel, dataObject);
            type.GetProperty("EmailViewModel", Members).SetValue(mainViewModel, emailViewModel);
            return (mainViewModel, emailViewModel);
        }

        // The reports-not-received reminders go to this congregation's publishers only (not to a public speaker of another
        // congregation), and those to "my field service group" only to the persons of my group.
        [Fact]
        public void ReportNotReceivedQuickSteps_ReachThisCongregationOnly_AndMyGroupOnlyMyGroup()
        {
            var dataObject = CreateDataObject();
            // Group 1 has person 1 and person 3, who is its overseer; group 2 has person 2. The
            // public speaker belongs to congregation C2 but is also placed in group 1.
            dataObject.FieldServiceGroups = new ObservableCollection<FieldServiceGroup> { new FieldServiceGroup { ID = 1, Name = "South" }, new FieldServiceGroup { ID = 2, Name = "North" } };
            dataObject.Persons = new ObservableCollection<Person>
            {
                new Person { CongregationID = "C1", PersonID = 1, FirstName = "Anna", Email = "anna@example.com", Privilege = Privilege.PUB, Active = true, FieldServiceGroupID = 1 },
                new Person { CongregationID = "C1", PersonID = 2, FirstName = "Ben", Email = "ben@example.com", Privilege = Privilege.PUB, Active = true, FieldServiceGroupID = 2 },
                new Person { CongregationID = "C1", PersonID = 3, FirstName = "Carl", Email = "carl@example.com", Privilege = Privilege.E, Active = true, FieldServiceGroupID = 1, GroupResponsibility = GroupResponsibilities.Overseer }
            };
            dataObject.PublicSpeakers = new ObservableCollection<Person>
            {
                new Person { CongregationID = "C2", PersonID = 9, FirstName = "Hugo", Email = "hugo@hillside.example.com", Privilege = Privilege.E, Active = true, FieldServiceGroupID = 1 }
            };
            // SharedPersonID 3 makes person 3 the current user, so "my group" is group 1.
            dataObject.Settings.SharedPersonID = 3;
            var (mainViewModel, emailViewModel) = CreateMainViewModel(dataObject);
            IEnumerable<string> Recipients() => Get<ObservableCollection<Email>>(emailViewModel, "Emails").Select(x => x.FirstName).OrderBy(x => x);

            mainViewModel.GetType().GetMethod("QuickStepSendPublishersReportNotReceivedRemindersExecute", Members).Invoke(mainViewModel, null);
            // All three publishers of C1 are reached, and the C2 speaker is not, although that
            // speaker is active and in group 1.
            Assert.Equal(new[] { "Anna", "Ben", "Carl" }, Recipients());

            mainViewModel.GetType().GetMethod("QuickStepSendFieldServiceGroupReportNotReceivedRemindersExecute", Members).Invoke(mainViewModel, null);
            // Person 2 is missing from the second result, so the recipients of the first quick
            // step are not kept.
            Assert.Equal(new[] { "Anna", "Carl" }, Recipients());
        }

        // The invitation quick step loads its template, then clears the recipients: the template's subject and message stay.
        [Fact]
        public void InvitationQuickStep_KeepsTheTemplatesSubjectAndMessage_ToThePerson()
        {
            var dataObject = CreateDataObject();
            // Only one person, ID 1, exists, so the quick step's recipient must be that person.
            dataObject.Persons = new ObservableCollection<Person> { new Person { CongregationID = "C1", PersonID = 1, FirstName = "Anna", Email = "anna@example.com", Active = true } };
            dataObject.EmailTemplates = new ObservableCollection<EmailTemplate>
            {
                new EmailTemplate { ID = 100, CategoryID = (int)CategoryTypes.AccountLinking, LinkID = (int)AccountLinkingOptions.OtherInvitationToLinkAccountEmail, Custom = true, Subject = "Invitation", Message = "Please link" }
            };
            var (mainViewModel, emailViewModel) = CreateMainViewModel(dataObject);

            // The argument is passed as a nullable int, the type the method takes for the selected
            // person.
            mainViewModel.GetType().GetMethod("QuickStepSendInvitationEmailToSelectedSharedPersonExecute", Members).Invoke(mainViewModel, new object[] { (int?)1 });

            Assert.Equal("Invitation", Get<string>(emailViewModel, "SubjectText"));
            Assert.Equal("Please link", Get<string>(emailViewModel, "MessageText"));
            Assert.Equal("anna@example.com", Get<ObservableCollection<Email>>(emailViewModel, "Emails").Single().EmailAddress);
        }

        // Every template that a quick step loads by category and number ships (src/ProgramData/E/DefaultEmailTemplates, read by
        // FileReader.LoadDefaultEmailTemplates) and fills the e-mail's subject and message.
        [Fact]
        public void EveryTemplateAQuickStepLoads_ShipsAndFillsSubjectAndMessage()
        {
            // PROGRAM_DATA_FOLDER ends in "\": where that is no separator, each category folder that LoadDefaultEmailTemplates
            // asks for is a name beside the program, made a link to the shipped folder.
            string shipped = Path.Combine(AppContext.BaseDirectory, "ProgramData", "E", "DefaultEmailTemplates");
            // Each subfolder name of the shipped template folder is taken as a category.
            foreach (string category in Directory.GetDirectories(shipped).Select(Path.GetFileName))
            {
                string asked = ProgramConstants.PROGRAM_DATA_FOLDER + @"E\DefaultEmailTemplates\" + category;
                // An existing entry, such as a link from an earlier run, is left in place.
                if (!Directory.Exists(asked))
                {
                    Directory.CreateSymbolicLink(asked, Path.Combine(shipped, category));
                }
            }
            var dataObject = CreateDataObject();
            // The templates are loaded through the program's own reader, so a missing or misnamed
            // template file shows up here.
            dataObject.EmailTemplates = new ObservableCollection<EmailTemplate>(new FileReader(dataObject).LoadDefaultEmailTemplates("E"));
            var (mainViewModel, emailViewModel) = CreateMainViewModel(dataObject);
            MethodInfo quickStepLoadEmailTemplate = mainViewModel.GetType().GetMethod("QuickStepLoadEmailTemplate", Members);

            // Each pair gives a category and the template numbers its quick steps load.
            var loaded = new List<(CategoryTypes category, int[] numbers)>
            {
                (CategoryTypes.Meetings, new[] { (int)MeetingTypes.Subtype1, (int)MeetingTypes.Subtype2, (int)ScheduleEmailTemplateOptions.SendReminderForPublicSpeakerAndHospitality }),
                (CategoryTypes.AfterUpdatingTheMaintenancePage, new[] { 1, 2, 3, 4, 5, 6, (int)SpecificEmailMessageForAfterUpdatingTheMaintenancePage.MaintenanceTask, 8 }),
                ((CategoryTypes)2, new[] { 1, 2, 3 }),
                (CategoryTypes.PublicTalks, Enum.GetValues<SpecificEmailMessageForPublicTalks>().Select(x => (int)x).ToArray()),
                (CategoryTypes.PublisherReporting, new[] { (int)PublisherReportingTypes.Subtype1, (int)PublisherReportingTypes.Subtype2, (int)PublisherReportingTypes.Subtype3, 5, 6 }),
                ((CategoryTypes)5, new[] { 1, 2, 3 }),
                (CategoryTypes.Persons, Enum.GetValues<PersonTypes>().Select(x => (int)x).ToArray()),
                (CategoryTypes.AccountLinking, Enum.GetValues<AccountLinkingOptions>().Select(x => (int)x).ToArray())
            };
            foreach (var (category, numbers) in loaded)
            {
                foreach (int number in numbers)
                {
                    // Subject and message are cleared before each load, so text left from the
                    // previous template cannot pass the checks.
                    Set(emailViewModel, "SubjectText", "");
                    Set(emailViewModel, "MessageText", "");
                    quickStepLoadEmailTemplate.Invoke(mainViewModel, new object[] { (int)category, number });

                    // The category and number go into the failure message to show which template
                    // failed.
                    Assert.False(string.IsNullOrWhiteSpace(Get<string>(emailViewModel, "SubjectText")), category + " " + number);
                    // A "[" in the message means the loaded template carries at least one tag.
                    Assert.Contains("[", Get<string>(emailViewModel, "MessageText"));
                }
            }
            // the category is the folder's place in the list: Persons 4 is the Persons folder's
            quickStepLoadEmailTemplate.Invoke(mainViewModel, new object[] { (int)CategoryTypes.Persons, (int)PersonTypes.Subtype4 });
            Assert.Equal("Missing information", Get<string>(emailViewModel, "SubjectText"));
        }
    }
}
