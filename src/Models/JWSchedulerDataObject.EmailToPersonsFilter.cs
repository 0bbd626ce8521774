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
        /// EmailToPersonsAssignFilter narrows this list further by assignment. Only this congregation's persons, of the selected
        /// field service group as PersonsFilter reads it: the e-mails to other congregations' speakers and coordinators take them
        /// from PublicSpeakersList and PublicSpeakerCongregationsList themselves.
        /// </summary>
        public List<Person> EmailToPersonsFilter
        {
            get
            {
                FieldServiceGroup fieldServiceGroup = SelectedFieldServiceGroup;
                // A group ID of -1 keeps every person of this congregation, whatever group they
                // belong to.
                List<Person> personsHere = PersonsListHere.Where(x => x.FieldServiceGroupID == fieldServiceGroup.ID || fieldServiceGroup.ID == -1).ToList();

                // Filter values not listed below fall to the default and give an empty list, never
                // null. Every call builds new lists.
                switch ((EmailToPersonsFilterTypes)SelectedEmailToPersonsFilter)
                {
                    case EmailToPersonsFilterTypes.AppointedBrothers_SP:
                        return personsHere.Where(x => x.Privilege == Privilege.E || x.Privilege == Privilege.MS || x.PioneerStatus == PioneerStatusTypes.SpecialPioneer).ToList();
                    // Congregation and Everyone give the same persons here.
                    case EmailToPersonsFilterTypes.Congregation:
                    case EmailToPersonsFilterTypes.Everyone:
                        return personsHere;
                    case EmailToPersonsFilterTypes.WhereMissingInformationOrEmergencyContacts:
                        // The group overseers and assistants are told about the persons in their group with missing information
                        return personsHere.Where(x => x.GroupResponsibility == GroupResponsibilities.Overseer || x.GroupResponsibility == GroupResponsibilities.Assistant).ToList();
                    // Only Privilege.E qualifies; ministerial servants and special pioneers need
                    // AppointedBrothers_SP.
                    case EmailToPersonsFilterTypes.Elders:
                        return personsHere.Where(x => x.Privilege == Privilege.E).ToList();
                    default:
                        return new List<Person>();
                }
            }
        }
    }
}
