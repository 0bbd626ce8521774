/*
 * Checks the importers for other programs' files. Each test writes a small input file into a temp
 * folder of its own, then calls one importer's parse method through reflection, finding it by full
 * type name in the program assembly. It then asserts on the returned message or log and the parsed
 * rows, or on objects the importer changed in a data object built by TestData.CreateDataObject.
 * xUnit makes a new class instance for each test, so each test gets a fresh folder, and Dispose
 * removes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The imports from other programs, through the importers' own code, on small files written to a temp folder in the format
    /// each importer reads. The importers are internal classes, so they are reached by reflection. Adding to the data object
    /// (AddUpdate...) goes through Application.Current.Dispatcher (WPF), so the tests run the parse steps, or paths that only
    /// update persons already in the data object.
    /// </summary>
    public class ImportsTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps the folders of tests running in parallel apart. The
        /// constructor must create the folder before WriteFile can write into it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nws-imports-" + Guid.NewGuid().ToString("N"));

        public ImportsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes the folder and every file the test wrote. Any failure, such as a file still
            // held open, is swallowed so that cleanup cannot fail a test that passed.
            try { Directory.Delete(folder, true); } catch (Exception) { }
        }

        private string WriteFile(string name, string content)
        {
            string path = Path.Combine(folder, name);
            // WriteAllText replaces any file of the same name, so each test's content stands
            // alone. The tests end their rows with "\n" only.
            File.WriteAllText(path, content);
            return path;
        }

        private static Type ProgramType(string fullName)
        {
            // Looks the type up by full name in the assembly that holds JWSchedulerDataObject,
            // which also reaches internal classes. A wrong name gives null, and the Assert fails
            // the test here rather than with a later null reference.
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType(fullName);
            Assert.NotNull(type);
            return type;
        }

        private static object CallStatic(string typeName, string methodName, params object[] args)
        {
            // Searches public and non-public static methods by name alone, so the method must not
            // be overloaded, or GetMethod throws on the ambiguous match. Invoke returns the result
            // boxed, and each caller casts it to the tuple type that importer returns.
            MethodInfo method = ProgramType(typeName).GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            Assert.NotNull(method);
            return method.Invoke(null, args);
        }

        /// <summary>The data object without its constructor (WPF DispatcherTimers), its collections created as its field initialisers would.</summary>
        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();
            return dataObject;
        }

        // ---------- CSV ----------

        [Fact]
        public void DutiesCsv_ReadsDateInTheChosenFormat_PersonAndType()
        {
            string file = WriteFile("duties.csv",
                "Date,Person,Type,TypeName\n" +
                "05/03/2024,Anna Berg,Duty1P1,Attendant\n" +
                "12/03/2024,Jonas Ek,Duty2P1,Microphones\n");

            // The file's dates are day first, so "05/03/2024" read with "dd/MM/yyyy" gives 5
            // March, not 3 May. The empty message means no row failed.
            var (message, duties) = ((string, List<DutyCSV>))CallStatic("JW_Scheduler.DataConnection.DataImporterCSV", "ImportDutiesFromCSV", file, "dd/MM/yyyy");

            Assert.Equal("", message);
            Assert.Equal(2, duties.Count);
            Assert.Equal(new DateTime(2024, 3, 5), duties[0].Date);
            Assert.Equal("Anna Berg", duties[0].PersonName);
            Assert.Equal("Duty1P1", duties[0].Type);
            Assert.Equal("Attendant", duties[0].TypeName);
            Assert.Equal(new DateTime(2024, 3, 12), duties[1].Date);
        }

        [Fact]
        public void PublicTalksCsv_MovesEachDateToTheSaturdayOfItsWeekend_AndReadsOutlineAndConfirmed()
        {
            // Sunday 10 March 2024 and Saturday 16 March 2024; the second row names the outline column "outline" and leaves confirmed out.
            string file = WriteFile("talks.csv",
                "Date,Congregation,PublicSpeaker,OutlineNumber,Confirmed,Chairman\n" +
                "2024-03-10,North,Karl Lind,45,True,Anna Berg\n");
            string file2 = WriteFile("talks2.csv",
                "Date,Congregation,PublicSpeaker,Outline,SpeakerConfirmed\n" +
                "2024-03-16,South,Olle Nord,12,false\n");

            var (message, talks) = ((string, List<PublicTalkCSV>))CallStatic("JW_Scheduler.DataConnection.DataImporterCSV", "ImportPublicTalksFromCSV", file, "yyyy-MM-dd");
            var (message2, talks2) = ((string, List<PublicTalkCSV>))CallStatic("JW_Scheduler.DataConnection.DataImporterCSV", "ImportPublicTalksFromCSV", file2, "yyyy-MM-dd");

            Assert.Equal("", message);
            PublicTalkCSV talk = Assert.Single(talks);
            // 10 March 2024 is a Sunday, so the importer moves it back one day to Saturday 9
            // March. The second file's 16 March is already a Saturday and stays as it is.
            Assert.Equal(new DateTime(2024, 3, 9), talk.Date);
            Assert.Equal("North", talk.Congregation);
            Assert.Equal("Karl Lind", talk.PublicSpeaker);
            Assert.Equal(45, talk.OutlineNumber);
            Assert.True(talk.Confirmed);
            Assert.Equal("Anna Berg", talk.Chairman);

            Assert.Equal("", message2);
            PublicTalkCSV talk2 = Assert.Single(talks2);
            Assert.Equal(new DateTime(2024, 3, 16), talk2.Date);
            // The second file's "Outline" header fills OutlineNumber just as "OutlineNumber" does,
            // and its "SpeakerConfirmed" value false reads as Confirmed false.
            Assert.Equal(12, talk2.OutlineNumber);
            Assert.False(talk2.Confirmed);
        }

        [Fact]
        public void MaintenanceAssignmentsCsv_ReadsAssignToAndCompletedColumns()
        {
            // The importer resolves the row's names against the data object, so the category, the
            // task and the field service group must exist in it first.
            var dataObject = CreateDataObject();
            dataObject.MaintenanceTaskCategories.Add(new MaintenanceTaskCategory { ID = 4, Name = "Hall" });
            var task = new MaintenanceTask { ID = 7, CategoryID = 4, Name = "Windows" };
            dataObject.MaintenanceTasks.Add(task);
            dataObject.FieldServiceGroups.Add(new FieldServiceGroup { ID = 3, Name = "North" });
            string file = WriteFile("maintenance.csv",
                "date,congregation,name,assignto,type,maintenancetaskname,maintenancetaskcategory,completed\n" +
                "202403,Central,North,FieldServiceGroup,MaintenanceTaskU2,Windows,Hall,True\n");

            // The date "202403" holds only a year and month and becomes the first of that month, 1
            // March 2024. "North" with assign-to FieldServiceGroup resolves to group ID 3, and
            // "Windows" in category "Hall" resolves to task ID 7. Completed True adds the date to
            // that task's DatesCompleted, which is why the task object itself is checked at the
            // end.
            var (message, duties) = ((string, List<Duty>))CallStatic("JW_Scheduler.DataConnection.DataImporterCSV", "ImportMaintenanceAssignmentsFromCSV", file, dataObject);

            Assert.True(message == "", message);
            Duty duty = Assert.Single(duties);
            Assert.Equal(new DateTime(2024, 3, 1), duty.Date);
            Assert.Equal(ScheduleAssignToTypes.FieldServiceGroup, duty.AssignTo);
            Assert.Equal(3, duty.UserID);
            Assert.Equal(DutyTypes.MaintenanceTaskU2, duty.Type);
            Assert.Equal(7, duty.MaintenanceTaskID);
            Assert.Contains(new DateTime(2024, 3, 1), task.DatesCompleted);
        }

        [Fact]
        public void PublicSpeakersCsv_IntoTheChosenNeighborCongregation()
        {
            var dataObject = CreateDataObject();
            // The congregation is passed in but not added to the data object. Its ID "N1" is put
            // on each imported speaker, and "MS" in the privilege column parses to Privilege.MS.
            var congregation = new PublicSpeakerCongregation { ID = "N1", Name = "North" };
            string file = WriteFile("speakers.csv",
                "firstname,lastname,privilege\n" +
                "Karl,Berg,MS\n");

            var (message, speakers) = ((string, List<Person>))CallStatic("JW_Scheduler.DataConnection.DataImporterCSV", "ImportPublicSpeakersFromCSV", dataObject, congregation, file);

            Assert.Equal("", message);
            Person speaker = Assert.Single(speakers);
            Assert.Equal("N1", speaker.CongregationID);
            Assert.Equal("Karl", speaker.FirstName);
            Assert.Equal(Privilege.MS, speaker.Privilege);
        }

        [Fact]
        public void TerritoriesCsv_ReimportWithoutLinkNotesAndTypeColumns_KeepsThoseOfTheExistingTerritory()
        {
            var dataObject = CreateDataObject();
            dataObject.TerritoryAreas.Add(new TerritoryArea { ID = 2, Name = "" });
            // The existing territory holds a type, a link and two notes, none of which the file
            // has columns for.
            var territory = new Territory { ID = 9, Number = 5, Type = TerritoryTypes.Business, Link1 = "https://map/5", CustomNotes1 = "Gate code 12", CustomNotes2 = "No calls at 3" };
            dataObject.Territories.Add(territory);
            string file = WriteFile("territories.csv",
                "number,suffix\n" +
                "5,\n");

            // The file gives only a number and an empty suffix, which matches the existing
            // territory number 5. The asserts prove that fields with no column in the file keep
            // their values instead of being cleared.
            CallStatic("JW_Scheduler.DataConnection.DataImporterCSV", "ImportTerritoriesFromCSV", file, dataObject);

            Assert.Equal(TerritoryTypes.Business, territory.Type);
            Assert.Equal("https://map/5", territory.Link1);
            Assert.Equal("Gate code 12", territory.CustomNotes1);
            Assert.Equal("No calls at 3", territory.CustomNotes2);
        }

        // ---------- KHS (standard export) ----------

        [Fact]
        public void KhsStandard_MapsNamesPrivilegesGroupsAndQuotedFields()
        {
            var dataObject = CreateDataObject();
            // Every person the KHS importer creates gets this congregation ID.
            dataObject.Congregation.ID = "cong-1";
            string file = WriteFile("khs.csv",
                "firstlast,address,home_phone,mobile_phone,e_mail,e,ms,yrs_baptized,group_overseer\n" +
                "Karl Berg,\"1 Main St, Town\",555-1,555-2,karl@example.org,X,,20,Group A\n" +
                "Ek Jonas,,,,,,X,5,Group B\n" +
                "Lind Maria,,,,,,,0,Group A\n" +
                "Nord Eva,,,,,,,12,\n");

            // The KHS importer is an instance class whose constructor takes the data object. Its
            // method returns the errors, the field service groups and the persons.
            object importer = Activator.CreateInstance(ProgramType("JW_Scheduler.DataConnection.DataImporterKHSStandard"), dataObject);
            var (errors, groups, persons) = ((string, List<FieldServiceGroup>, List<Person>))importer.GetType().GetMethod("ImportDataFromKHS").Invoke(importer, new object[] { file });

            Assert.Equal("", errors);
            // Groups come from group_overseer, one per distinct name, in order of first
            // appearance. "Group A" on two rows gives one group, and the last row's empty value
            // adds none.
            Assert.Equal(new[] { "Group A", "Group B" }, groups.Select(x => x.Name).ToArray());
            Assert.Equal(4, persons.Count);

            // The first row's firstlast value splits at the space into FirstName and LastName.
            Person karl = persons[0];
            Assert.Equal("Karl", karl.FirstName);
            Assert.Equal("Berg", karl.LastName);
            // The quoted address keeps its inner comma instead of being split into a new column.
            Assert.Equal("1 Main St, Town", karl.Address);
            Assert.Equal("555-1", karl.PhoneHome);
            Assert.Equal("555-2", karl.PhoneMobile);
            Assert.Equal("karl@example.org", karl.Email);
            // An X in the e column gives elder and an X in the ms column gives ministerial
            // servant; both set the gender to male.
            Assert.Equal(Privilege.E, karl.Privilege);
            Assert.Equal(Gender.Male, karl.Gender);
            Assert.Equal("cong-1", karl.CongregationID);
            // Each person links to the ID of a group made in the same import, so a person's group
            // can be checked by the group's position in the list.
            Assert.Equal(groups[0].ID, karl.FieldServiceGroupID);

            Assert.Equal(Privilege.MS, persons[1].Privilege);
            Assert.Equal(Gender.Male, persons[1].Gender);
            Assert.Equal(groups[1].ID, persons[1].FieldServiceGroupID);

            Assert.Equal(Privilege.No, persons[2].Privilege); // 0 years baptized: not a baptized publisher
            Assert.Equal(groups[0].ID, persons[2].FieldServiceGroupID);

            // The last row has no e or ms mark and 12 years baptized, so it is a publisher. Only 0
            // years gives Privilege.No.
            Assert.Equal(Privilege.PUB, persons[3].Privilege);
            // PersonIDs are handed out as 1 to 4 in row order, because the data object starts with
            // no persons.
            Assert.Equal(new[] { 1, 2, 3, 4 }, persons.Select(x => x.PersonID).ToArray());
        }

        // ---------- Deckhand ----------

        [Fact]
        public void DeckhandPersons_MapsStandingPioneerStatusGroupsAndDates()
        {
            var dataObject = CreateDataObject();
            // The title column sets the gender and standing gives the privilege (E, P, UP). The
            // publisher column gives pioneer status (RP, CA) or inactivity (IN), and hope gives
            // Anointed. The fourth row is all empty.
            string file = WriteFile("deckhand.csv",
                "title,first_name,last_name,group,standing,publisher,address,suburb,postcode,mobile,date_of_birth,baptism_date,hope\n" +
                "Brother,Karl,Berg,North,E,RP,1 Main St,Town,1234,555-2,3 Feb 1970,1 Jul 1990,OS\n" +
                "Sister,Anna,Berg,north ,P,CA,,,,,,,Anointed\n" +
                "Sister,Eva,Nord,South,UP,IN,,,,,,,OS\n" +
                ",,,,,,,,,,,,\n");

            var (message, persons, groups) = ((string, List<Person>, List<FieldServiceGroup>))CallStatic("JW_Scheduler.DataConnection.DataImporterDeckhand", "ImportDeckhandPersons", dataObject, file);

            Assert.Equal("", message);
            // Four data rows give three persons because the all-empty row is skipped.
            Assert.Equal(3, persons.Count);
            Assert.Equal(2, groups.Count); // "North" and "north " are one group

            Person karl = persons[0];
            Assert.Equal(Gender.Male, karl.Gender);
            Assert.Equal(Privilege.E, karl.Privilege);
            Assert.Equal(PioneerStatusTypes.RegularPioneer, karl.PioneerStatus);
            // Address, suburb and postcode are joined with single spaces.
            Assert.Equal("1 Main St Town 1234", karl.Address);
            Assert.Equal("555-2", karl.PhoneMobile);
            // Dates such as "3 Feb 1970" are read as day, short month name and year.
            Assert.Equal(new DateTime(1970, 2, 3), karl.DOB);
            Assert.Equal(new DateTime(1990, 7, 1), karl.DateOfBaptism);
            Assert.False(karl.Anointed);

            Person anna = persons[1];
            Assert.Equal(Gender.Female, anna.Gender);
            Assert.Equal(Privilege.PUB, anna.Privilege);
            Assert.Equal(PioneerStatusTypes.AuxiliaryPioneer, anna.PioneerStatus);
            Assert.Equal(karl.FieldServiceGroupID, anna.FieldServiceGroupID);
            Assert.True(anna.Anointed);

            Person eva = persons[2];
            Assert.Equal(Privilege.UBP, eva.Privilege);
            // "IN" in the publisher column marks the person not Active.
            Assert.False(eva.Active);
            // "South" becomes a second group, separate from the one that merged both spellings of
            // North.
            Assert.NotEqual(karl.FieldServiceGroupID, eva.FieldServiceGroupID);
        }

        // ---------- Emergency contacts (CSV) ----------

        [Fact]
        public void EmergencyContactsCsv_ReadsNumbersAndNames_LeavesUnreadableNumbersAtZero()
        {
            var dataObject = CreateDataObject();
            // This file is separated by semicolons, not commas.
            string file = WriteFile("contacts.csv",
                "ID;PublisherID;Order;PublisherFirstName;PublisherLastName;Name;Mobile;Relationship\n" +
                "3;12;1;Karl;Berg;Lisa Berg;555-9;Wife\n" +
                "x;;2;Anna;Ek;Per Ek;;Father\n");

            // This importer returns a log rather than a message, so the test only checks that no
            // line says "ERROR".
            var (log, contacts) = ((string, List<EmergencyContact>))CallStatic("JW_Scheduler.DataConnection.DataImporterCSV", "ImportEmergencyContactsFromCSV", file, dataObject);

            Assert.DoesNotContain("ERROR", log);
            Assert.Equal(2, contacts.Count);
            Assert.Equal(3, contacts[0].ID);
            Assert.Equal(12, contacts[0].PublisherID);
            Assert.Equal("Karl", contacts[0].PublisherFirstName);
            Assert.Equal("Lisa Berg", contacts[0].Name);
            Assert.Equal("555-9", contacts[0].Mobile);
            Assert.Equal("Wife", contacts[0].Relationship);
            // "x" and an empty PublisherID cannot be read as numbers and stay 0 without an error.
            // The rest of that row, such as Order 2, is still read.
            Assert.Equal(0, contacts[1].ID);
            Assert.Equal(0, contacts[1].PublisherID);
            Assert.Equal(2, contacts[1].Order);
        }

        // ---------- Life and Ministry (CLM) schedule (CSV) ----------

        [Fact]
        public void ClmScheduleCsv_ReadsDatePersonPartAndSchool()
        {
            string file = WriteFile("clm.csv",
                "Date,Person,PartType,School\n" +
                "3/4/2024,Anna Berg,BibleReading,2\n" +
                "10/4/2024,Karl Berg,Treasures,1\n");

            // The test never names the row type of the result tuple, so it reads the parts through
            // the ValueTuple fields Item1 and Item2 and each row's properties by name.
            object result = CallStatic("JW_Scheduler.DataConnection.DataImporterCSV", "ImportCLMScheduleFromCSV", file, "dd/MM/yyyy");
            string errors = (string)result.GetType().GetField("Item1").GetValue(result);
            var rows = ((System.Collections.IEnumerable)result.GetType().GetField("Item2").GetValue(result)).Cast<object>().ToList();
            object Get(object row, string name) => row.GetType().GetProperty(name).GetValue(row);

            Assert.Equal("", errors);
            Assert.Equal(2, rows.Count);
            // "3/4/2024" with a day-first format is 3 April 2024. School is read as an integer, so
            // Assert.Equal compares the boxed ints 2 and 1.
            Assert.Equal(new DateTime(2024, 4, 3), Get(rows[0], "Date"));
            Assert.Equal("Anna Berg", Get(rows[0], "PersonName"));
            Assert.Equal("BibleReading", Get(rows[0], "PartType"));
            Assert.Equal(2, Get(rows[0], "School"));
            Assert.Equal(new DateTime(2024, 4, 10), Get(rows[1], "Date"));
            Assert.Equal(1, Get(rows[1], "School"));
        }
    }
}
