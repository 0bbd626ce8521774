/*
 * Decides whether a given weekend assignment or duty type should be treated as needing a check,
 * and holds two display helpers. Each check needs a matching boolean flag in
 * JWSchedulerDataObject.Settings, and most also need a non-blank name for that slot in
 * JWSchedulerDataObject.CongregationSchedule. The checks read that shared object on every call and
 * cache nothing, so a change to either takes effect on the next call. Each check returns on its
 * first matching rule, and false when no rule matches.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System.Timers;
using System.Windows;
using System.Windows.Forms;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    internal partial class MeViewModel : ObservableObject
    {
        #region Methods

        /// <summary>
        /// Maps the four weekend assignment kinds to their setting flags, and returns true when the
        /// flag for the given kind is set and any configured name that kind requires is non-blank.
        /// </summary>
        private bool WeekendAssignmentNeedsChecking(AssignmentTypes assignmentType)
        {
            // Unlike the other three kinds, Chairman needs only its setting flag and has no name
            // requirement.
            if (JWSchedulerDataObject.Settings.WeekendAssignmentsNotScheduledChairman && assignmentType == AssignmentTypes.Chairman)
            {
                return true;
            }
            // The reader case needs both the flag and a non-blank CustomWatchtowerReader. If the
            // flag is on but the name is empty or whitespace, the method falls through to the
            // remaining rules and returns false.
            if (JWSchedulerDataObject.Settings.WeekendAssignmentsNotScheduledWTReader && assignmentType == AssignmentTypes.WatchtowerReader && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CustomWatchtowerReader))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.WeekendAssignmentsNotScheduledCustom1 && assignmentType == AssignmentTypes.Custom1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal1))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.WeekendAssignmentsNotScheduledCustom2 && assignmentType == AssignmentTypes.Custom2 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal2))
            {
                return true;
            }

            // Any other assignment type, or a kind whose flag or name is missing, ends up here.
            return false;
        }

        /// <summary>
        /// Matches only the P1 value of each of the nine duty types. For each one, its
        /// DutiesNotScheduledDutyN flag must be set and DutyNName must be non-blank. Other part
        /// values such as Duty1P2 always return false here; DutyNeedsCheckingAway covers those.
        /// </summary>
        private bool DutyNeedsChecking(DutyTypes dutyType)
        {
            // For example, with DutiesNotScheduledDuty1 set and Duty1Name "Sound", Duty1P1 returns
            // true, but with Duty1Name blank it returns false.
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty1 && dutyType == DutyTypes.Duty1P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty1Name))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty2 && dutyType == DutyTypes.Duty2P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty2Name))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty3 && dutyType == DutyTypes.Duty3P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty3Name))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty4 && dutyType == DutyTypes.Duty4P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty4Name))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty5 && dutyType == DutyTypes.Duty5P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty5Name))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty6 && dutyType == DutyTypes.Duty6P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty6Name))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty7 && dutyType == DutyTypes.Duty7P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty7Name))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty8 && dutyType == DutyTypes.Duty8P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty8Name))
            {
                return true;
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty9 && dutyType == DutyTypes.Duty9P1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty9Name))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same flag-and-name rule as DutyNeedsChecking, but accepts every part value
        /// of a duty rather than only P1. So Duty3P2 returns true here when DutiesNotScheduledDuty3
        /// is set and Duty3Name is non-blank, while DutyNeedsChecking returns false for it.
        /// </summary>
        private bool DutyNeedsCheckingAway(DutyTypes dutyType)
        {
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty1)
            {
                if (dutyType == DutyTypes.Duty1P1 || dutyType == DutyTypes.Duty1P2)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty1Name))
                    {
                        return true;
                    }
                }
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty2)
            {
                if (dutyType == DutyTypes.Duty2P1 || dutyType == DutyTypes.Duty2P2)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty2Name))
                    {
                        return true;
                    }
                }
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty3)
            {
                if (dutyType == DutyTypes.Duty3P1 || dutyType == DutyTypes.Duty3P2)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty3Name))
                    {
                        return true;
                    }
                }
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty4)
            {
                // Duty 4 is the only duty with four parts, so P3 and P4 are also matched. For
                // example, Duty4P4 with the flag set and a non-blank Duty4Name returns true.
                if (dutyType == DutyTypes.Duty4P1 || dutyType == DutyTypes.Duty4P2 || dutyType == DutyTypes.Duty4P3 || dutyType == DutyTypes.Duty4P4)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty4Name))
                    {
                        return true;
                    }
                }
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty5)
            {
                if (dutyType == DutyTypes.Duty5P1 || dutyType == DutyTypes.Duty5P2)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty5Name))
                    {
                        return true;
                    }
                }
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty6)
            {
                if (dutyType == DutyTypes.Duty6P1 || dutyType == DutyTypes.Duty6P2)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty6Name))
                    {
                        return true;
                    }
                }
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty7)
            {
                if (dutyType == DutyTypes.Duty7P1 || dutyType == DutyTypes.Duty7P2)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty7Name))
                    {
                        return true;
                    }
                }
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty8)
            {
                if (dutyType == DutyTypes.Duty8P1 || dutyType == DutyTypes.Duty8P2)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty8Name))
                    {
                        return true;
                    }
                }
            }
            if (JWSchedulerDataObject.Settings.DutiesNotScheduledDuty9)
            {
                if (dutyType == DutyTypes.Duty9P1 || dutyType == DutyTypes.Duty9P2)
                {
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty9Name))
                    {
                        return true;
                    }
                }
            }

            // Reached when the duty's flag is off, its name is blank, or the type matches none of
            // the listed parts.
            return false;
        }

        /// <summary>
        /// Cuts text longer than 140 characters to its first 140 and appends "...". A 150-character
        /// string becomes 143 characters, and a string of exactly 140 is returned unchanged. The
        /// text must not be null, because Length is read directly.
        /// </summary>
        private string TrimLength(string text)
        {
            if (text.Length > 140)
            {
                return text.Substring(0, 140) + "...";
            }
            return text;
        }

        /// <summary>
        /// Raises change notifications for five properties so bound views re-read them after the
        /// underlying data changes. The names are plain strings, so renaming any of these
        /// properties means updating the matching string here, or the view will stop refreshing.
        /// </summary>
        private void RefreshMeDisplay()
        {
            RaisePropertyChanged("NoTasks");
            RaisePropertyChanged("HasOverdueTasks");
            RaisePropertyChanged("HasNearlyDueTasks");
            RaisePropertyChanged("MeDisplayName");
            RaisePropertyChanged("MeDisplayInitials");
        }

        #endregion Methods
    }
}
