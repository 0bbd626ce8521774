/*
 * Checks two Person rules through their visible effects. Setting Privilege to No clears Active and
 * the pioneer status, and it drops the person from the app unless CLMStudent is set. On the data
 * object, assign filter 7 keeps only the persons flagged as CLM students.
 */
using System.Linq;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    public class PersonTests
    {
        [Fact]
        public void PrivilegeNoMakesThePersonInactiveNonPioneerAndNotAnAppPerson()
        {
            var person = new Person { FirstName = "Anna", Privilege = Privilege.PUB, Active = true, PioneerStatus = PioneerStatusTypes.RegularPioneer };
            Assert.True(person.IsAppPerson);

            person.Privilege = Privilege.No;

            Assert.False(person.Active);
            Assert.Equal(PioneerStatusTypes.No, person.PioneerStatus);
            Assert.False(person.IsAppPerson);
            // Setting CLMStudent after the privilege change shows that IsAppPerson also turns on
            // the student flag, not just on the privilege.
            person.CLMStudent = true;
            Assert.True(person.IsAppPerson);
        }

        [Fact]
        public void CLMStudentsAssignFilterPicksThePersonMarkedAsStudent()
        {
            var dataObject = TestData.CreateDataObject();
            // The empty search text keeps the search from removing anyone, so only the assign
            // filter decides the result.
            dataObject.PersonSearchText = "";
            dataObject.Persons.Add(new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg" });
            dataObject.Persons.Add(new Person { PersonID = 2, FirstName = "Ben", LastName = "Dahl" });

            dataObject.Persons[0].CLMStudent = true;
            // The test expects filter value 7 to keep exactly the persons with CLMStudent set, so
            // only the first person remains.
            dataObject.SelectedAssignFilter = 7;

            Assert.Equal(new[] { "Anna" }, dataObject.PersonsAssignFilteredBySearch.Select(x => x.FirstName));
        }
    }
}
