/*
 * Helpers for midweek meeting (CLM) parts, plus a report of everything a person is scheduled for
 * while marked away. The away report reads the data object's CLM assignments, other assignments
 * and duties, keeps those the data object flags as falling in an away period, and joins them into
 * text. The part-type predicates and the apply-type lookup classify a part using the week's
 * CLMSchedule. GetRecentCLMPart uses them to find a person's newest matching assignment under a
 * chosen filter. GetRecentCLMTypes builds the matching "Recent ..." labels, and
 * GetCLMPartHistoryDescription builds a display label for one past assignment; none of these
 * methods changes the data object.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using ThinkGeo.UI.Wpf;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// Builds one "date: name" line per flagged item in five passes: CLM assignments, public
        /// talk or weekend assignments, other assignments, standard duties, then other duties.
        /// Output is grouped by pass, not sorted by date. Returns an empty string when nothing is
        /// flagged.
        /// </summary>
        public static string GetPartsBetweenAllAwayDatesText(JWSchedulerDataObject JWSchedulerDataObject, Person person)
        {
            string text = "";

            foreach (var cLMAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID == person.PersonID))
            {
                // The stored date goes through the Monday-to-midweek-meeting conversion so the
                // report shows the meeting day, not the stored date; it is computed before the
                // away check.
                var date = cLMAssignment.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject);

                // Exactly one of the three named arguments is non-null per call, telling the data
                // object which kind of item to check.
                if (JWSchedulerDataObject.IsAwayForAssignmentOrDuty(cLMAssignment: cLMAssignment, assignment: null, duty: null))
                {
                    text += $"{date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)}: {JWSchedulerDataObject.GetCLMPartTitle(cLMAssignment.Date, cLMAssignment.PartType, cLMAssignment.LanguageGroupID)}{Environment.NewLine}";
                }
            }

            // Public talk and weekend assignments are shown on the converted weekend meeting date,
            // like CLM parts on the midweek date.
            foreach (var assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.PersonID == person.PersonID && x.Type.IsAssignmentPublicTalkOrWeekend()))
            {
                var date = assignment.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);
                if (JWSchedulerDataObject.IsAwayForAssignmentOrDuty(cLMAssignment: null, assignment: assignment, duty: null))
                {
                    text += $"{date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)}: {JWSchedulerDataObject.GetAssignmentName(assignment.Type)}{Environment.NewLine}";
                }
            }

            // Remaining assignment types are printed with their stored date unchanged.
            foreach (var assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.PersonID == person.PersonID && !x.Type.IsAssignmentPublicTalkOrWeekend()))
            {
                if (JWSchedulerDataObject.IsAwayForAssignmentOrDuty(cLMAssignment: null, assignment: assignment, duty: null))
                {
                    text += $"{assignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)}: {JWSchedulerDataObject.GetAssignmentName(assignment.Type)}{Environment.NewLine}";
                }
            }

            // Only duties assigned to a person (AssignTo is Person) whose UserID equals this
            // person's PersonID are included; duties assigned by other means are skipped.
            foreach (var duty in JWSchedulerDataObject.DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.Person && x.UserID == person.PersonID && x.Type.IsStandardDuty()))
            {
                System.DateTime date;
                // A standard duty dated Monday is shown on the midweek meeting date, one dated
                // Saturday on the weekend meeting date, and any other day keeps its stored date.
                if (duty.Date.DayOfWeek == DayOfWeek.Monday)
                {
                    date = duty.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject);
                }
                else if (duty.Date.DayOfWeek == DayOfWeek.Saturday)
                {
                    date = duty.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);
                }
                else
                {
                    date = duty.Date;
                }

                if (JWSchedulerDataObject.IsAwayForAssignmentOrDuty(cLMAssignment: null, assignment: null, duty: duty))
                {
                    // Here .Date strips the time of day that the meeting-date conversion may have
                    // added before formatting.
                    text += $"{date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)}: {JWSchedulerDataObject.GetDutyName(duty.Type)}{Environment.NewLine}";
                }
            }

            // Non-standard duties are never shifted to a meeting date.
            foreach (var duty in JWSchedulerDataObject.DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.Person && x.UserID == person.PersonID && !x.Type.IsStandardDuty()))
            {
                if (JWSchedulerDataObject.IsAwayForAssignmentOrDuty(cLMAssignment: null, assignment: null, duty: duty))
                {
                    text += $"{duty.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)}: {JWSchedulerDataObject.GetDutyName(duty.Type)}{Environment.NewLine}";
                }
            }

            // Each line ends with Environment.NewLine, so trimming both '\r' and '\n' removes only
            // the trailing break after the last line.
            return text.TrimEnd('\r', '\n');
        }

        #region Apply CLM Parts
        /// <summary>
        /// True for nine values: BibleReading, Apply1 to Apply4 and their four assistant slots, so
        /// assistants count as school parts.
        /// </summary>
        internal static bool IsSchoolPart(this PartTypes partType)
        {
            return partType == PartTypes.BibleReading || partType == PartTypes.Apply1 || partType == PartTypes.Apply2 || partType == PartTypes.Apply3 || partType == PartTypes.Apply4 || partType == PartTypes.Apply1Assistant || partType == PartTypes.Apply2Assistant || partType == PartTypes.Apply3Assistant || partType == PartTypes.Apply4Assistant;
        }

        /// <summary>
        /// True only for the four assistant slots; callers test this before IsSchoolPart when
        /// assistants must be handled apart.
        /// </summary>
        internal static bool IsSchoolAssistant(this PartTypes partType)
        {
            return partType == PartTypes.Apply1Assistant || partType == PartTypes.Apply2Assistant || partType == PartTypes.Apply3Assistant || partType == PartTypes.Apply4Assistant;
        }

        /// <summary>
        /// True for the seven apply types listed; talk types are not among them.
        /// </summary>
        internal static bool NeedsSchoolAssistant(this ApplyPartTypes applyPartType)
        {
            return applyPartType == ApplyPartTypes.InitialCall || applyPartType == ApplyPartTypes.ReturnVisit || applyPartType == ApplyPartTypes.BibleStudy || applyPartType == ApplyPartTypes.StartingAConversation || applyPartType == ApplyPartTypes.FollowingUp || applyPartType == ApplyPartTypes.MakingDisciples || applyPartType == ApplyPartTypes.ExplainingYourBeliefsDemo;
        }

        /// <summary>
        /// The three talk variants; GetRecentCLMTypes and GetCLMPartHistoryDescription test the
        /// same three values inline.
        /// </summary>
        internal static bool IsSchoolTalk(this ApplyPartTypes applyPartType)
        {
            return applyPartType == ApplyPartTypes.Talk || applyPartType == ApplyPartTypes.StudentTalk || applyPartType == ApplyPartTypes.ExplainingYourBeliefsTalk;
        }

        /// <summary>
        /// Maps Apply1 to Apply4 to the matching ApplyNType stored on the schedule, cast to the
        /// enum. A null schedule or any other part type, including the assistant slots and
        /// BibleReading, gives None.
        /// </summary>
        internal static ApplyPartTypes GetApplyPartType(this PartTypes partType, CLMSchedule cLMSchedule)
        {
            if (cLMSchedule != null)
            {
                if (partType == PartTypes.Apply1)
                {
                    return (ApplyPartTypes)cLMSchedule.Apply1Type;
                }
                else if (partType == PartTypes.Apply2)
                {
                    return (ApplyPartTypes)cLMSchedule.Apply2Type;
                }
                else if (partType == PartTypes.Apply3)
                {
                    return (ApplyPartTypes)cLMSchedule.Apply3Type;
                }
                else if (partType == PartTypes.Apply4)
                {
                    return (ApplyPartTypes)cLMSchedule.Apply4Type;
                }
            }

            return ApplyPartTypes.None;
        }

        /// <summary>
        /// Same mapping, but the schedule is found in the list by calendar date, ignoring time of
        /// day and language group.
        /// </summary>
        internal static ApplyPartTypes GetApplyPartType(this PartTypes partType, DateTime date, List<CLMSchedule> cLMSchedules)
        {
            // If several schedules share the date, the first in list order is used.
            var cLMSchedule = cLMSchedules.FirstOrDefault(x => x.Date.Date == date.Date);
            if (cLMSchedule != null)
            {
                if (partType == PartTypes.Apply1)
                {
                    return (ApplyPartTypes)cLMSchedule.Apply1Type;
                }
                else if (partType == PartTypes.Apply2)
                {
                    return (ApplyPartTypes)cLMSchedule.Apply2Type;
                }
                else if (partType == PartTypes.Apply3)
                {
                    return (ApplyPartTypes)cLMSchedule.Apply3Type;
                }
                else if (partType == PartTypes.Apply4)
                {
                    return (ApplyPartTypes)cLMSchedule.Apply4Type;
                }
            }

            return ApplyPartTypes.None;
        }

        /// <summary>
        /// Pairs each main apply part with its assistant in both directions, e.g. Apply2 gives
        /// Apply2Assistant and Apply2Assistant gives Apply2. Every other part type, BibleReading
        /// included, gives Unknown.
        /// </summary>
        internal static PartTypes GetPartnerCLMPartType(this PartTypes partType)
        {
            if (partType == PartTypes.Apply1Assistant)
            {
                return PartTypes.Apply1;
            }
            else if (partType == PartTypes.Apply2Assistant)
            {
                return PartTypes.Apply2;
            }
            else if (partType == PartTypes.Apply3Assistant)
            {
                return PartTypes.Apply3;
            }
            else if (partType == PartTypes.Apply4Assistant)
            {
                return PartTypes.Apply4;
            }
            else if (partType == PartTypes.Apply1)
            {
                return PartTypes.Apply1Assistant;
            }
            else if (partType == PartTypes.Apply2)
            {
                return PartTypes.Apply2Assistant;
            }
            else if (partType == PartTypes.Apply3)
            {
                return PartTypes.Apply3Assistant;
            }
            else if (partType == PartTypes.Apply4)
            {
                return PartTypes.Apply4Assistant;
            }

            return PartTypes.Unknown;
        }

        /// <summary>
        /// Returns the person's newest CLM assignment that matches the filter, or null if none
        /// does. With the Part filter the match is by kind of part; with other filter values it
        /// widens to school parts or to any part.
        /// </summary>
        internal static CLMAssignment GetRecentCLMPart(JWSchedulerDataObject JWSchedulerDataObject, int personID, PartTypes partType, ApplyPartTypes applyPartType, CLMRecentFilterTypes recentCLMFilterType)
        {
            // Sorting newest first lets each branch's FirstOrDefault return the most recent match;
            // the sort is stable, so same-date entries keep list order.
            var orderedAssignments = JWSchedulerDataObject.CLMAssignmentsList.OrderByDescending(x => x.Date);

            if (recentCLMFilterType == CLMRecentFilterTypes.Part)
            {
                // Opening and closing prayers are treated as one kind, so either counts as the
                // recent prayer.
                if (partType == PartTypes.OpeningPrayer || partType == PartTypes.ClosingPrayer)
                {
                    return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && (x.PartType == PartTypes.OpeningPrayer || x.PartType == PartTypes.ClosingPrayer));
                }
                else if (partType == PartTypes.Living1 || partType == PartTypes.Living2 || partType == PartTypes.Living3)
                {
                    return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && (x.PartType == PartTypes.Living1 || x.PartType == PartTypes.Living2 || x.PartType == PartTypes.Living3));
                }
                else if (partType.IsSchoolAssistant())
                {
                    // Any assistant slot counts, whichever apply part it belonged to.
                    return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && x.PartType.IsSchoolAssistant());
                }
                else if (partType.IsSchoolPart())
                {
                    // For a main school part the apply type of each past entry is looked up from
                    // its own week's schedule.
                    if (applyPartType.IsSchoolTalk())
                    {
                        // All three talk variants match each other. Entries that are not Apply1 to
                        // Apply4 map to None, which is not a talk, so only main apply parts can
                        // match here.
                        return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && x.PartType.GetApplyPartType(x.Date, JWSchedulerDataObject.CLMSchedulesList.ToList()).IsSchoolTalk());
                    }

                    // Non-talk types must match exactly, e.g. ReturnVisit matches a past Apply3
                    // whose week set Apply3Type to ReturnVisit; assistant entries are excluded.
                    // BibleReading entries map to None and so match only when applyPartType is
                    // None.
                    return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && x.PartType.IsSchoolPart() && !x.PartType.IsSchoolAssistant() && x.PartType.GetApplyPartType(x.Date, JWSchedulerDataObject.CLMSchedulesList.ToList()) == applyPartType);
                }
                else
                {
                    // Any other part type matches only the same part type.
                    return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && x.PartType == partType);
                }
            }
            else
            {
                // Non-Part filters. For BibleReading, AnyIncludingAssistant limits the search to
                // school parts, assistants included; any other filter value returns the person's
                // newest assignment of any kind.
                if (partType == PartTypes.BibleReading)
                {
                    if (recentCLMFilterType == CLMRecentFilterTypes.AnyIncludingAssistant)
                    {
                        return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && x.PartType.IsSchoolPart());
                    }
                    else
                    {
                        return orderedAssignments.FirstOrDefault(x => x.PersonID == personID);
                    }
                }
                else if (partType.IsSchoolAssistant())
                {
                    if (recentCLMFilterType == CLMRecentFilterTypes.AnyIncludingAssistant)
                    {
                        return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && x.PartType.IsSchoolPart());
                    }
                    else
                    {
                        return orderedAssignments.FirstOrDefault(x => x.PersonID == personID);
                    }
                }
                else if (partType.IsSchoolPart())
                {
                    if (recentCLMFilterType == CLMRecentFilterTypes.AnyIncludingAssistant)
                    {
                        return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && x.PartType.IsSchoolPart());
                    }
                    else if (recentCLMFilterType == CLMRecentFilterTypes.AnyExcludingAssistant)
                    {
                        return orderedAssignments.FirstOrDefault(x => x.PersonID == personID && x.PartType.IsSchoolPart() && !x.PartType.IsSchoolAssistant());
                    }
                    else
                    {
                        return orderedAssignments.FirstOrDefault(x => x.PersonID == personID);
                    }
                }
                else
                {
                    // For parts outside the school, every non-Part filter returns the newest
                    // assignment of any kind.
                    return orderedAssignments.FirstOrDefault(x => x.PersonID == personID);
                }
            }
        }

        /// <summary>
        /// Builds the "Recent" + space + category labels for the given part: two for prayers,
        /// Living parts and other parts, three for BibleReading and assistants, four for main
        /// school parts. The last label is always AnyPart.
        /// </summary>
        internal static List<string> GetRecentCLMTypes(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, PartTypes partType, ApplyPartTypes applyPartType)
        {
            var strings = new List<string>();

            // Prayers get a prayer label, then AnyPart.
            if (partType == PartTypes.OpeningPrayer || partType == PartTypes.ClosingPrayer)
            {
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Prayer);
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AnyPart);
            }
            else if (partType == PartTypes.Living1 || partType == PartTypes.Living2 || partType == PartTypes.Living3)
            {
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.LivingParts);
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AnyPart);
            }
            else if (partType == PartTypes.BibleReading)
            {
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.BibleReading);
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AnySchoolPart);
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AnyPart);
            }
            else if (partType.IsSchoolAssistant())
            {
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AssistantCLM);
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AnySchoolPart);
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AnyPart);
            }
            else if (partType.IsSchoolPart())
            {
                // The three talk variants collapse into one Talk label. Other apply types index
                // ProgramUI.ApplyPartTypes by their numeric enum value; an index past the end
                // gives null, which concatenates as empty, leaving just "Recent ".
                switch (applyPartType)
                {
                    case ApplyPartTypes.StudentTalk:
                    case ApplyPartTypes.Talk:
                    case ApplyPartTypes.ExplainingYourBeliefsTalk:
                        strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Talk);
                        break;

                    default:
                        strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.ApplyPartTypes.ElementAtOrDefault((int)applyPartType));
                        break;
                }

                // The school-part labels add the including or not-including assistant wording in
                // parentheses.
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.SchoolPart + " (" + JWSchedulerDataObject.ProgramUI.IncludingAssistant + ")");
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.SchoolPart + " (" + JWSchedulerDataObject.ProgramUI.NotIncludingAssistant + ")");
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AnyPart);
            }
            else
            {
                // Passes 0 as the language group ID to GetCLMPartTitle.
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.GetCLMPartTitle(date, partType, 0));
                strings.Add(JWSchedulerDataObject.ProgramUI.Recent + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.AnyPart);
            }

            return strings;
        }

        /// <summary>
        /// Builds a label for one past assignment. School parts get a kind label, then " With
        /// partner" when a partner is found, then the abbreviated school hall in parentheses if
        /// showSchool is true. Other parts get their name from ProgramUI.PartTypes by enum value.
        /// </summary>
        internal static string GetCLMPartHistoryDescription(JWSchedulerDataObject JWSchedulerDataObject, CLMAssignment cLMAssignment, bool showSchool = true)
        {
            var description = "";

            if (cLMAssignment.PartType.IsSchoolPart())
            {
                // BibleReading and assistants are checked first because both also satisfy
                // IsSchoolPart.
                if (cLMAssignment.PartType == PartTypes.BibleReading)
                {
                    description = JWSchedulerDataObject.CongregationLanguageUI.BibleReading;
                }
                else if (cLMAssignment.PartType.IsSchoolAssistant())
                {
                    description = JWSchedulerDataObject.ProgramUI.AssistantCLM;
                }
                else if (cLMAssignment.PartType.IsSchoolPart())
                {
                    // The schedule must match both date and language group. The assignment's Date
                    // is compared as it is, so it must carry no time of day to match. If no
                    // schedule is found the label stays empty and only the suffixes are added.
                    var curCLMSchedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == cLMAssignment.Date && x.LanguageGroupID == cLMAssignment.LanguageGroupID);
                    if (curCLMSchedule != null)
                    {
                        var applyPartType = cLMAssignment.PartType.GetApplyPartType(curCLMSchedule);
                        // Talk variants are labelled with the single Talk text; other apply types
                        // index ProgramUI.ApplyPartTypes by their enum value.
                        if (applyPartType == ApplyPartTypes.Talk || applyPartType == ApplyPartTypes.StudentTalk || applyPartType == ApplyPartTypes.ExplainingYourBeliefsTalk)
                        {
                            description = JWSchedulerDataObject.ProgramUI.Talk;
                        }
                        else
                        {
                            description = JWSchedulerDataObject.ProgramUI.ApplyPartTypes.ElementAtOrDefault((int)applyPartType);
                        }
                    }
                }
                else
                {
                    description = JWSchedulerDataObject.GetCLMPartTitle(cLMAssignment.Date, cLMAssignment.PartType, cLMAssignment.LanguageGroupID);
                }

                // Looks up whoever holds the paired slot in the same week, school and language
                // group. For BibleReading the paired type is Unknown.
                var partnerName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMAssignment.Date, cLMAssignment.PartType.GetPartnerCLMPartType(), cLMAssignment.School, cLMAssignment.LanguageGroupID, NameFormats.DisplayName);
                // A null or blank name adds no partner text.
                if (!string.IsNullOrWhiteSpace(partnerName))
                {
                    description += $"{JWSchedulerDataObject.ProgramUI.SPACECHAR}{JWSchedulerDataObject.ProgramUI.With}{JWSchedulerDataObject.ProgramUI.SPACECHAR}{partnerName}";
                }

                if (showSchool)
                {
                    // School is used as a 1-based index, e.g. School 2 reads the second
                    // abbreviation. Zero or an out-of-range value yields null, which interpolates
                    // as empty, giving " ()".
                    description += $" ({JWSchedulerDataObject.ProgramUI.SchoolHallTypesAbbreviated.ElementAtOrDefault(cLMAssignment.School - 1)})";
                }
            }
            else
            {
                // Non-school parts index ProgramUI.PartTypes by the part's numeric enum value; out
                // of range gives null.
                description = JWSchedulerDataObject.ProgramUI.PartTypes.ElementAtOrDefault((int)cLMAssignment.PartType);
            }

            return description;
        }
        #endregion
    }
}
