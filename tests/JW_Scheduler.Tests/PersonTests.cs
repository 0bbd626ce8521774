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
            person.CLMStudent = true;
            Assert.True(person.IsAppPerson);
        }
    }
}
