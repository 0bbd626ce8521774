/*
 * Builds the person list that is shown for the current person filter, picked by the integer
 * SelectedPersonFilter and, in most cases, narrowed to the selected field service group. Case 0
 * starts from PersonsEveryoneFilteredBySearch. The last two cases start from PersonsList. Every
 * other case starts from PersonsFilteredBySearch. Nothing is cached: each read of the property
 * runs the query again and returns a new list, so a caller that needs a stable snapshot should
 * keep the list it got.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MicroMvvm;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {

        /// <summary>
        /// The property has no backing field and no setter. A change to SelectedPersonFilter,
        /// SelectedFieldServiceGroup or a source list shows up only when the getter is read again.
        /// </summary>
        public List<Person> PersonsFilter
        {
            get
            {
                // Values 0 to 40 each have a case. Any other value, negative ones included, falls
                // to default and gives an empty list instead of throwing.
                switch (SelectedPersonFilter)
                {
                    // Case 0 is the only case that sorts. It drops moved persons, then orders by
                    // Removed and then by Inactive, and false sorts before true. For example, an
                    // inactive person, a removed person and an active person come out as active,
                    // inactive, removed.
                    case 0: return PersonsEveryoneFilteredBySearch.Where(x => x.Moved == false && (x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1)).OrderBy(x => x.Removed).ThenBy(x => x.Inactive).ToList();
                    // Here and in most cases below, a SelectedFieldServiceGroup.ID of -1 lets
                    // every person pass the group test; any other ID keeps only persons whose
                    // FieldServiceGroupID equals it. With ID 3, a person in group 3 is kept and
                    // one in group 5 is dropped. SelectedFieldServiceGroup is read for each
                    // person, so it must not be null while the source has entries.
                    case 1: return PersonsFilteredBySearch.Where(x => (x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1)).ToList();
                    case 2: return PersonsFilteredBySearch.Where(x => x.Privilege != Privilege.No && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Cases 3 and 5 split the persons whose privilege is not No by Active. Case 4
                    // is case 3 limited to persons whose Regular is false.
                    case 3: return PersonsFilteredBySearch.Where(x => x.Active && x.Privilege != Privilege.No && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 4: return PersonsFilteredBySearch.Where(x => x.Active && x.Privilege != Privilege.No && x.Regular == false && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 5: return PersonsFilteredBySearch.Where(x => x.Active == false && x.Privilege != Privilege.No && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Cases 6, 7 and 8 split by privilege: exactly UBP, exactly No, and everything
                    // except those two.
                    case 6: return PersonsFilteredBySearch.Where(x => x.Privilege == Privilege.UBP && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 7: return PersonsFilteredBySearch.Where(x => x.Privilege == Privilege.No && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 8: return PersonsFilteredBySearch.Where(x => x.Privilege != Privilege.No && x.Privilege != Privilege.UBP && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 9: return PersonsFilteredBySearch.Where(x => x.Privilege == Privilege.E && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 10: return PersonsFilteredBySearch.Where(x => x.Privilege == Privilege.MS && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Case 11 is the union of cases 9 and 10.
                    case 11: return PersonsFilteredBySearch.Where(x => (x.Privilege == Privilege.E || x.Privilege == Privilege.MS) && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Case 12 keeps active males whose privilege is neither E nor MS, so persons
                    // with No or UBP are included.
                    case 12: return PersonsFilteredBySearch.Where(x => x.Active && x.Gender == Gender.Male && x.Privilege != Privilege.E && x.Privilege != Privilege.MS && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Cases 13 and 14 are case 8 split by gender.
                    case 13: return PersonsFilteredBySearch.Where(x => x.Gender == Gender.Male && x.Privilege != Privilege.No && x.Privilege != Privilege.UBP && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 14: return PersonsFilteredBySearch.Where(x => x.Gender == Gender.Female && x.Privilege != Privilege.No && x.Privilege != Privilege.UBP && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Case 15 keeps persons with any pioneer status other than No. It also keeps
                    // persons who have a publisher report with AP set, dated in the current month
                    // and year of the local clock. The result can change when the month changes
                    // even if no data changes.
                    case 15: return PersonsFilteredBySearch.Where(x => (x.PioneerStatus != PioneerStatusTypes.No || PublisherReportsList.ToList().Any(y => y.PersonID == x.PersonID && y.Date.Month == DateTime.Now.Month && y.Date.Year == DateTime.Now.Year && y.AP)) && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 16: return PersonsFilteredBySearch.Where(x => x.PioneerStatus == PioneerStatusTypes.RegularPioneer && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Case 17 is narrower than case 15: only AuxiliaryPioneer status or such an AP
                    // report counts. The group test comes first, so reports are scanned only for
                    // persons who pass it.
                    case 17: return PersonsFilteredBySearch.Where(x => ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1)) && ((x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer) || PublisherReportsList.ToList().Any(y => y.PersonID == x.PersonID && y.Date.Month == DateTime.Now.Month && y.Date.Year == DateTime.Now.Year && y.AP))).ToList();
                    case 18: return PersonsFilteredBySearch.Where(x => x.PioneerStatus == PioneerStatusTypes.SpecialPioneer && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 19: return PersonsFilteredBySearch.Where(x => x.PioneerStatus == PioneerStatusTypes.FieldMissionary && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 20: return PersonsFilteredBySearch.Where(x => x.GroupResponsibility == GroupResponsibilities.Overseer && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 21: return PersonsFilteredBySearch.Where(x => x.GroupResponsibility == GroupResponsibilities.Assistant && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Cases 22 to 38 each keep the persons within the group who have one boolean
                    // flag set.
                    case 22: return PersonsFilteredBySearch.Where(x => x.FamilyHead && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 23: return PersonsFilteredBySearch.Where(x => x.ElderlyInfirm && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 24: return PersonsFilteredBySearch.Where(x => x.Child && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 25: return PersonsFilteredBySearch.Where(x => x.Blind && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 26: return PersonsFilteredBySearch.Where(x => x.Deaf && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 27: return PersonsFilteredBySearch.Where(x => x.Incarcerated && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 28: return PersonsFilteredBySearch.Where(x => x.CustomInformation1 && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 29: return PersonsFilteredBySearch.Where(x => x.Anointed && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 30: return PersonsFilteredBySearch.Where(x => x.KingdomHallKey && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 31: return PersonsFilteredBySearch.Where(x => x.CustomSpiritual1 && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 32: return PersonsFilteredBySearch.Where(x => x.CustomSpiritual2 && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 33: return PersonsFilteredBySearch.Where(x => x.CustomSpiritual3 && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 34: return PersonsFilteredBySearch.Where(x => x.CustomSpiritual4 && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 35: return PersonsFilteredBySearch.Where(x => x.CustomSpiritual5 && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 36: return PersonsFilteredBySearch.Where(x => x.CustomSpiritual6 && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 37: return PersonsFilteredBySearch.Where(x => x.CustomSpiritual7 && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    case 38: return PersonsFilteredBySearch.Where(x => x.DoesNotReportHere && ((x.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1))).ToList();
                    // Cases 39 and 40 read PersonsList directly, so neither the search text nor
                    // the group selection applies. Case 39 keeps removed persons who have not
                    // moved; case 40 keeps every moved person, removed or not.
                    case 39: return PersonsList.Where(x => x.Moved == false && x.Removed).ToList();
                    case 40: return PersonsList.Where(x => x.Moved == true).ToList();
                    default: return new List<Person>();
                }
            }
        }
    }
}
