/*
 * Plain row for a public-talk speaker choice: one Warning flag, display name, privilege, nullable
 * last local talk date and the list of talks as text.
 */
using JW_Scheduler.UI_Objects.Enums;
using System;

namespace JW_Scheduler.Models
{
    public class SelectPublicTalkPersonItem
    {
        public int PersonID { get; set; }
        public bool Warning { get; set; }
        public string DisplayName { get; set; }
        public Privilege Privilege { get; set; }
        public DateTime? RecentPublicTalkLocal { get; set; }
        public string PublicTalksCanGive { get; set; }
    }

}
