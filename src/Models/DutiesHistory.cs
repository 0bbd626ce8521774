/*
 * Records one duty entry: a date, its duty type and a name, without change notifications.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;

namespace JW_Scheduler.Models
{
    public class DutiesHistory

    {
        public DateTime Date { get; set; }

        public DutyTypes Type { get; set; }

        public string Name { get; set; }
    }
}
