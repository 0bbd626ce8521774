/*
 * Builds the program's built-in automatic tasks from display texts held in ProgramUI, and turns
 * enabled automatic tasks into user tasks for the current month. CreateAutomaticTasksForUser
 * passes each enabled automatic task through three checks in order. The first is the month
 * schedule (IsDueInMonth), the second looks for an existing user task this month or one deleted
 * this month, and the third matches the task's target roles to person IDs taken from congregation
 * role fields or person lists. Tasks that pass get an ID from TasksUserNextID and a due date on
 * the month's last day. The duplicate check keeps repeated runs within one month from creating the
 * same task twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Creates the program's own (system) automatic tasks and, from the automatic tasks, the user tasks of the current month
    /// </summary>
    public static class TaskCreator
    {
        // System automatic tasks have fixed IDs (user created automatic tasks get IDs from 200000, see TasksAutomaticNextID)
        private const int TASK_ID_COBE_ONE_YEAR_AFTER_BAPTISM = 1;
        private const int TASK_ID_SECRETARY_ONE_YEAR_AFTER_BAPTISM = 2;
        private const int TASK_ID_SECRETARY_DPA_NEWLY_BAPTISED = 3;
        private const int TASK_ID_COBE_ARRANGE_AUDIT = 4;
        private const int TASK_ID_SECRETARY_SERVICE_OVERSEER_REVIEW_RP_ACTIVITY = 5;
        private const int TASK_ID_SERVICE_COMMITTEE_REVIEW_RP_ACTIVITY = 6;
        private const int TASK_ID_SERVICE_OVERSEER_VISIT_FS_GROUP = 7;
        private const int TASK_ID_SERVICE_COMMITTEE_REVIEW_DISASTER_PREPARATIONS_PLAN = 8;
        /// <summary>
        /// These IDs are stored in user tasks as AutomaticTaskID and compared in
        /// TaskUserExistsForMonth. Renumbering one would make its earlier user tasks unrecognised,
        /// so the task would be created again within the same month.
        /// </summary>
        private const int TASK_ID_GROUP_OVERSEER_REVIEW_GROUP_ACTIVITY = 9;

        /// <summary>
        /// Returns the built-in automatic tasks (not user created). Months: 1 = January ... 9 = September (start of the service year)
        /// </summary>
        public static List<TaskAutomatic> CreateSystemAutomaticTasks(JWSchedulerDataObject jwSchedulerDataObject)
        {
            // Names and descriptions come from ProgramUI; CreateSystemAutomaticTask turns any null
            // text into "".
            var programUI = jwSchedulerDataObject.ProgramUI;
            // Task 6 takes this list itself, while task 8 gets its own copy, so editing one task's
            // TargetRoles cannot change the other's.
            var serviceCommittee = new List<Roles> { Roles.COBE, Roles.Secretary, Roles.ServiceOverseer };

            // The numeric arguments are start month and repeat interval in months. For example, 9
            // and 3 make the task due in months 9, 12, 3 and 6, as traced in IsDueInMonth.
            return new List<TaskAutomatic>
            {
                // Monthly: those baptised about a year ago
                CreateSystemAutomaticTask(TASK_ID_COBE_ONE_YEAR_AFTER_BAPTISM, programUI.TaskCOBEOneYearAfterBaptismName, programUI.TaskCOBEOneYearAfterBaptismDescription, 1, 1, new List<Roles> { Roles.COBE }),
                CreateSystemAutomaticTask(TASK_ID_SECRETARY_ONE_YEAR_AFTER_BAPTISM, programUI.TaskSecretaryOneYearAfterBaptismName1, programUI.TaskSecretaryOneYearAfterBaptismDescription1, 1, 1, new List<Roles> { Roles.Secretary }),
                // Monthly: newly baptised
                CreateSystemAutomaticTask(TASK_ID_SECRETARY_DPA_NEWLY_BAPTISED, programUI.TaskSecretaryDPANewlyBaptisedName, programUI.TaskSecretaryDPANewlyBaptisedDescription, 1, 1, new List<Roles> { Roles.Secretary }),
                // Quarterly: September, December, March, June
                CreateSystemAutomaticTask(TASK_ID_COBE_ARRANGE_AUDIT, programUI.TaskCOBEArrangeAuditName, programUI.TaskCOBEArrangeAuditDescription, 9, 3, new List<Roles> { Roles.COBE }),
                // Yearly: middle of the service year (March)
                CreateSystemAutomaticTask(TASK_ID_SECRETARY_SERVICE_OVERSEER_REVIEW_RP_ACTIVITY, programUI.TaskSecretaryServiceOverseerReviewRPActivityName, programUI.TaskSecretaryServiceOverseerReviewRPActivityDescription, 3, 12, new List<Roles> { Roles.Secretary, Roles.ServiceOverseer }),
                // Yearly: end of the service year (September)
                CreateSystemAutomaticTask(TASK_ID_SERVICE_COMMITTEE_REVIEW_RP_ACTIVITY, programUI.TaskServiceCommitteeReviewRPActivityName, programUI.TaskServiceCommitteeReviewRPActivityDescription, 9, 12, serviceCommittee),
                // Monthly
                CreateSystemAutomaticTask(TASK_ID_SERVICE_OVERSEER_VISIT_FS_GROUP, programUI.TaskServiceOverseerVisitFSGroupName, programUI.TaskServiceOverseerVisitFSGroupDescription, 1, 1, new List<Roles> { Roles.ServiceOverseer }),
                // Yearly: start of the service year (September)
                CreateSystemAutomaticTask(TASK_ID_SERVICE_COMMITTEE_REVIEW_DISASTER_PREPARATIONS_PLAN, programUI.TaskServiceCommitteeReviewDisasterPreparationsPlanName, programUI.TaskServiceCommitteeReviewDisasterPreparationsPlanDescription, 9, 12, new List<Roles>(serviceCommittee)),
                // Monthly
                CreateSystemAutomaticTask(TASK_ID_GROUP_OVERSEER_REVIEW_GROUP_ACTIVITY, programUI.TaskGroupOverseerReviewGroupActivityName, programUI.TaskGroupOverseerReviewGroupActivityDescription, 1, 1, new List<Roles> { Roles.GO })
            };
        }

        /// <summary>
        /// Creates the user tasks of the current month from the enabled automatic tasks (each automatic task once a month)
        /// </summary>
        public static void CreateAutomaticTasksForUser(JWSchedulerDataObject jwSchedulerDataObject)
        {
            // Read once, so every task in the run uses the same local month and year.
            var now = DateTime.Now;
            // 0 is treated as "the user's own person is unknown" throughout the loop.
            var myPersonID = jwSchedulerDataObject.Settings.SharedPersonID;

            // The filtered list is fixed by ToList before the loop, so the enumeration is not
            // affected by any change the loop's calls make to TasksAutomatic.
            foreach (var taskAutomatic in jwSchedulerDataObject.TasksAutomatic.Where(x => x.Enabled).ToList())
            {
                if (!IsDueInMonth(taskAutomatic, now.Month)) { continue; }
                if (TaskUserExistsForMonth(jwSchedulerDataObject, taskAutomatic.ID, now)) { continue; }

                // With own person 12 and role holders [3, 12], the task is created for [12]; with
                // holders [3, 7] it is skipped. With no holders, or own person 0, it is created
                // for whatever holders were found, which may be an empty list.
                var rolePersonIDs = GetRolePersonIDs(jwSchedulerDataObject, taskAutomatic.TargetRoles);

                // The user's own person is known: only the tasks of his roles (no role holders known: the task is for the user)
                if (myPersonID != 0 && rolePersonIDs.Count > 0 && !rolePersonIDs.Contains(myPersonID)) { continue; }

                // PersonIDs narrows to the user alone when the user holds one of the roles;
                // otherwise it lists all holders, which after the skip above only happens when the
                // own person is unknown or no holders were found.
                var taskUser = new TaskUser()
                {
                    ID = jwSchedulerDataObject.TasksUserNextID(),
                    AutomaticTaskID = taskAutomatic.ID,
                    Name = taskAutomatic.Name,
                    Description = taskAutomatic.Description,
                    PersonIDs = myPersonID != 0 && rolePersonIDs.Contains(myPersonID) ? new List<int>() { myPersonID } : rolePersonIDs,
                    AssignedByPersonID = (int)TaskUserAssignedByType.LocalServer,
                    UserCreated = false,
                    DueDate = new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month))
                };
                jwSchedulerDataObject.AddUpdateTaskUser(taskUser, false);
            }
        }

        /// <summary>
        /// Every system task starts enabled and is marked as not user created.
        /// </summary>
        private static TaskAutomatic CreateSystemAutomaticTask(int id, string name, string description, int startMonth, int repeatMonths, List<Roles> targetRoles)
        {
            return new TaskAutomatic()
            {
                ID = id,
                Enabled = true,
                Name = name ?? "",
                Description = description ?? "",
                StartMonth = startMonth,
                RepeatMonths = repeatMonths,
                UserCreated = false,
                TargetRoles = targetRoles
            };
        }

        /// <summary>
        /// Due in the start month and every RepeatMonths months after it (RepeatMonths 0: only in the start month)
        /// </summary>
        private static bool IsDueInMonth(TaskAutomatic taskAutomatic, int month)
        {
            // A RepeatMonths of 0 or less falls back to 12, so the task repeats yearly in its
            // start month.
            var repeatMonths = taskAutomatic.RepeatMonths > 0 ? taskAutomatic.RepeatMonths : 12;
            // In C#, % keeps the sign of the dividend, so repeatMonths is added and % applied
            // again to get a value from 0 up. With start 9, repeat 3 and month 3: -6 % 3 = 0, so
            // the task is due. For month 4: -5 % 3 = -2, then (-2 + 3) % 3 = 1, so it is not due.
            return ((month - taskAutomatic.StartMonth) % repeatMonths + repeatMonths) % repeatMonths == 0;
        }

        /// <summary>
        /// A user task of this automatic task already exists for the month (or was deleted during the month)
        /// </summary>
        private static bool TaskUserExistsForMonth(JWSchedulerDataObject jwSchedulerDataObject, int automaticTaskID, DateTime now)
        {
            // Builds the first of the month at 00:00:00 as a yyyyMMddHHmmss number; the comparison
            // below only holds if Timestamp uses the same digit layout.
            var monthTimestampStart = long.Parse(new DateTime(now.Year, now.Month, 1).ToString("yyyyMMdd") + "000000");

            // Deleted tasks are matched by deletion time rather than due month, so a task the user
            // deleted this month is not created again before the month ends.
            return jwSchedulerDataObject.TasksUser.Any(x => x.AutomaticTaskID == automaticTaskID &&
                ((!x.Deleted && x.DueDate.Year == now.Year && x.DueDate.Month == now.Month) || (x.Deleted && x.Timestamp >= monthTimestampStart)));
        }

        /// <summary>
        /// Persons who hold the roles (with their assistants, as the other created tasks do)
        /// </summary>
        private static List<int> GetRolePersonIDs(JWSchedulerDataObject jwSchedulerDataObject, List<Roles> roles)
        {
            // Role fields hold 0 when unset; these are dropped at the end.
            var congregation = jwSchedulerDataObject.Congregation;
            var personIDs = new List<int>();

            // A null role list is treated as empty, giving no holders.
            foreach (var role in roles ?? new List<Roles>())
            {
                switch (role)
                {
                    case Roles.COBE:
                        // Each office contributes its holder and two assistants, so up to three
                        // IDs per role.
                        personIDs.AddRange(new[] { congregation.COBEPersonID, congregation.COBEAssistant1PersonID, congregation.COBEAssistant2PersonID });
                        break;
                    case Roles.Secretary:
                        personIDs.AddRange(new[] { congregation.SecretaryPersonID, congregation.SecretaryAssistant1PersonID, congregation.SecretaryAssistant2PersonID });
                        break;
                    case Roles.ServiceOverseer:
                        personIDs.AddRange(new[] { congregation.ServiceOverseerPersonID, congregation.ServiceOverseerAssistant1PersonID, congregation.ServiceOverseerAssistant2PersonID });
                        break;
                    case Roles.CLMO:
                        personIDs.AddRange(new[] { congregation.LMMOPersonID, congregation.LMMOAssistant1PersonID, congregation.LMMOAssistant2PersonID });
                        break;
                    case Roles.PTC:
                        personIDs.AddRange(new[] { congregation.PublicTalkCoordinatorPersonID, congregation.PublicTalkCoordinatorAssistant1PersonID, congregation.PublicTalkCoordinatorAssistant2PersonID });
                        break;
                    case Roles.AttendantsServant:
                        personIDs.AddRange(new[] { congregation.AttendantsServantPersonID, congregation.AttendantsServantAssistant1PersonID, congregation.AttendantsServantAssistant2PersonID });
                        break;
                    case Roles.TerritoryServant:
                        personIDs.AddRange(new[] { congregation.TerritoryServantPersonID, congregation.TerritoryServantAssistant1PersonID, congregation.TerritoryServantAssistant2PersonID });
                        break;
                    case Roles.LiteratureServant:
                        personIDs.AddRange(new[] { congregation.LiteratureServantPersonID, congregation.LiteratureServantAssistant1PersonID, congregation.LiteratureServantAssistant2PersonID });
                        break;
                    case Roles.KHServant:
                        // KHServant covers two offices, maintenance and cleaning coordinator, so
                        // up to six IDs.
                        personIDs.AddRange(new[] { congregation.MaintenanceCoordinatorPersonID, congregation.MaintenanceCoordinatorAssistant1PersonID, congregation.MaintenanceCoordinatorAssistant2PersonID,
                            congregation.CleaningCoordinatorPersonID, congregation.CleaningCoordinatorAssistant1PersonID, congregation.CleaningCoordinatorAssistant2PersonID });
                        break;
                    case Roles.AVServant:
                        personIDs.AddRange(new[] { congregation.AudioVideoSupportCoordinatorPersonID, congregation.AudioVideoSupportCoordinatorAssistant1PersonID, congregation.AudioVideoSupportCoordinatorAssistant2PersonID });
                        break;
                    case Roles.GO:
                        // Group overseers come from the person list by group responsibility, not
                        // from congregation fields, so any number can match.
                        personIDs.AddRange(jwSchedulerDataObject.PersonsListHere.Where(x => x.GroupResponsibility == GroupResponsibilities.Overseer).Select(x => x.PersonID));
                        break;
                    case Roles.OtherElder:
                        personIDs.AddRange(jwSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.E).Select(x => x.PersonID));
                        break;
                    case Roles.OtherMS:
                        personIDs.AddRange(jwSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.MS).Select(x => x.PersonID));
                        break;
                    case Roles.AppointedAccess:
                        // AppointedAccess is the union of elders and ministerial servants.
                        personIDs.AddRange(jwSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.E || x.Privilege == Privilege.MS).Select(x => x.PersonID));
                        // A role with no case here adds no one.
                        break;
                }
            }

            // Removes unset (0) and negative slots and duplicates. For example, a person who is
            // both COBE and Secretary appears once.
            return personIDs.Where(x => x > 0).Distinct().ToList();
        }
    }
}
