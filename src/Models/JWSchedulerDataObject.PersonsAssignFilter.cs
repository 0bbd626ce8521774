/*
 * Narrows the people already in PersonsFilter down to those eligible for one kind of assignment,
 * chosen by the integer SelectedAssignFilter. The property is computed on every read and stores
 * nothing. For most indexes a new list is built each time by keeping only the people whose
 * matching boolean flag is true. Index 0 skips filtering, and any index outside 0 to 43 yields an
 * empty list.
 */
using MicroMvvm;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.Models {
    public partial class JWSchedulerDataObject : ObservableObject {
        /// <summary>
        /// The result depends on two other members of this partial class, SelectedAssignFilter and
        /// PersonsFilter. Code that reads this property sees their values at the moment of the
        /// read. Each filtered read returns a fresh list, so adding or removing items in it leaves
        /// PersonsFilter unchanged.
        /// </summary>
        public List<Person> PersonsAssignFilter {
            get {
                // Each index from 1 to 43 maps to exactly one Person flag. Adding a new assignment
                // type means adding a case here with the next free index. The source of
                // SelectedAssignFilter must produce that same index.
                switch (SelectedAssignFilter) {
                    case  0:
                        // No filter is applied here. The caller gets whatever PersonsFilter
                        // returns, not a new list built by this getter.
                        return PersonsFilter;
                    case  1:
                        // Where keeps the order of PersonsFilter, so the result is an ordered
                        // subset. For example, with SelectedAssignFilter at 1 and PersonsFilter
                        // holding three people where only the second has UseForChairman set, the
                        // result is a one-item list holding that second person.
                        return PersonsFilter.Where(x => x.UseForChairman).ToList();
                    case  2:
                        return PersonsFilter.Where(x => x.UseForAuxiliaryCounselor).ToList();
                    case  3:
                        return PersonsFilter.Where(x => x.UseForPrayers).ToList();
                    case  4:
                        return PersonsFilter.Where(x => x.UseForTreasuresTalk).ToList();
                    case  5:
                        return PersonsFilter.Where(x => x.UseForTreasuresGems).ToList();
                    case  6:
                        return PersonsFilter.Where(x => x.UseForTreasuresBR).ToList();
                    case  7:
                        // This case tests CLMStudent rather than a flag starting with UseFor, but
                        // it works the same way: only people with that flag set to true are kept.
                        return PersonsFilter.Where(x => x.CLMStudent).ToList();
                    case  8:
                        return PersonsFilter.Where(x => x.UseForApplyIC).ToList();
                    case  9:
                        return PersonsFilter.Where(x => x.UseForApplyRV).ToList();
                    case  10:
                        return PersonsFilter.Where(x => x.UseForApplyBS).ToList();
                    case  11:
                        return PersonsFilter.Where(x => x.UseForApplyExplaining).ToList();
                    case  12:
                        return PersonsFilter.Where(x => x.UseForApplyStudentTalk).ToList();
                    case  13:
                        return PersonsFilter.Where(x => x.UseForApplyAssistant).ToList();
                    case  14:
                        return PersonsFilter.Where(x => x.UseForLivingParts).ToList();
                    case  15:
                        return PersonsFilter.Where(x => x.UseForCBS).ToList();
                    case  16:
                        return PersonsFilter.Where(x => x.UseForCBSReader).ToList();
                    case  17:
                        return PersonsFilter.Where(x => x.UseForPublicTalksLocal).ToList();
                    case  18:
                        return PersonsFilter.Where(x => x.UseForPublicTalksAway).ToList();
                    case  19:
                        return PersonsFilter.Where(x => x.UseForWeekendChairman).ToList();
                    case  20:
                        return PersonsFilter.Where(x => x.UseForWatchtowerReader).ToList();
                    case  21:
                        return PersonsFilter.Where(x => x.UseForCustomPublicTalksLocal1).ToList();
                    case  22:
                        return PersonsFilter.Where(x => x.UseForCustomPublicTalksLocal2).ToList();
                    case  23:
                        return PersonsFilter.Where(x => x.UseForHospitality).ToList();
                    case  24:
                        return PersonsFilter.Where(x => x.UseForPublicWitnessing).ToList();
                    case  25:
                        return PersonsFilter.Where(x => x.UseForConductFSGroups).ToList();
                    case  26:
                        return PersonsFilter.Where(x => x.UseForCustomFS).ToList();
                    case  27:
                        return PersonsFilter.Where(x => x.UseForFSPrayers).ToList();
                    case  28:
                        // Indexes 28 through 36 map in order to UseForDuty1 through UseForDuty9.
                        // For example, index 30 keeps only people with UseForDuty3 set.
                        return PersonsFilter.Where(x => x.UseForDuty1).ToList();
                    case  29:
                        return PersonsFilter.Where(x => x.UseForDuty2).ToList();
                    case  30:
                        return PersonsFilter.Where(x => x.UseForDuty3).ToList();
                    case  31:
                        return PersonsFilter.Where(x => x.UseForDuty4).ToList();
                    case  32:
                        return PersonsFilter.Where(x => x.UseForDuty5).ToList();
                    case  33:
                        return PersonsFilter.Where(x => x.UseForDuty6).ToList();
                    case  34:
                        return PersonsFilter.Where(x => x.UseForDuty7).ToList();
                    case  35:
                        return PersonsFilter.Where(x => x.UseForDuty8).ToList();
                    case  36:
                        return PersonsFilter.Where(x => x.UseForDuty9).ToList();
                    case  37:
                        return PersonsFilter.Where(x => x.UseForMaintenance).ToList();
                    case  38:
                        return PersonsFilter.Where(x => x.UseForCleaningType1).ToList();
                    case  39:
                        return PersonsFilter.Where(x => x.UseForCleaningType2).ToList();
                    case  40:
                        return PersonsFilter.Where(x => x.UseForCleaningType3).ToList();
                    case  41:
                        return PersonsFilter.Where(x => x.UseForCleaningType4).ToList();
                    case  42:
                        return PersonsFilter.Where(x => x.UseForGardenCareType1).ToList();
                    case  43:
                        return PersonsFilter.Where(x => x.UseForGardenCareType2).ToList();
                    // Negative values and anything above 43 fall through to this branch. Returning
                    // an empty list instead of null lets callers enumerate the result without a
                    // null check.
                    default:
                        return new List<Person>();
                }
            }
        }
    }
}
