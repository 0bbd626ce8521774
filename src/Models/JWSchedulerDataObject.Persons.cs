using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// Persons to choose from when sending emails, by SelectedEmailToPersonsFilter (EmailToPersonsFilterTypes).
        /// EmailToPersonsAssignFilter narrows this list further by assignment.
        /// </summary>
        public List<Person> EmailToPersonsFilter
        {
            get
            {
                switch ((EmailToPersonsFilterTypes)SelectedEmailToPersonsFilter)
                {
                    case EmailToPersonsFilterTypes.AppointedBrothers_SP:
                        return PersonsListHere.Where(x => x.Privilege == Privilege.E || x.Privilege == Privilege.MS || x.PioneerStatus == PioneerStatusTypes.SpecialPioneer).ToList();
                    case EmailToPersonsFilterTypes.Congregation:
                        return PersonsListHere;
                    case EmailToPersonsFilterTypes.Everyone:
                        return PersonsListHere.Concat(PublicSpeakersList).ToList();
                    case EmailToPersonsFilterTypes.WhereMissingInformationOrEmergencyContacts:
                        // The group overseers and assistants are told about the persons in their group with missing information
                        return PersonsListHere.Where(x => x.GroupResponsibility == GroupResponsibilities.Overseer || x.GroupResponsibility == GroupResponsibilities.Assistant).ToList();
                    case EmailToPersonsFilterTypes.Elders:
                        return PersonsListHere.Where(x => x.Privilege == Privilege.E).ToList();
                    default:
                        return new List<Person>();
                }
            }
        }
    }
}
