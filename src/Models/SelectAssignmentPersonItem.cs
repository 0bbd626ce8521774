/*
 * Row data for choosing a person for an assignment: identity, privilege, the last time they had
 * this assignment, an away flag, and warning flags with text. Auto-properties only, with no change
 * notification.
 */
using System;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using JW_Scheduler.ViewModels;

namespace JW_Scheduler.Models
{
    internal class SelectAssignmentPersonItem
    {
        public int PersonID { set; get; }
        public string WarningText { set; get; }
        public bool Away { get; set; }
        public bool WarningPartThisMeeting { set; get; }
        public bool WarningDuty { set; get; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Privilege Privilege { get; set; }
        public DateTime? RecentThisAssignment { get; set; }
        public string PublicTalksCanGive { get; set; }
    }
}
