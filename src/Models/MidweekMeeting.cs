/*
 * Plain data for one midweek meeting: a date, a name, display text and an event flag, with no
 * change notifications. DisplayDate starts as "" but Name starts as null.
 */
using JW_Scheduler.UI_Objects;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using MicroMvvm;
using Newtonsoft.Json;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.XlsIO.Parser.Biff_Records.Charts;
using System;

namespace JW_Scheduler.Models
{
    public class MidweekMeeting
    {
        public string DisplayDate { get; set; } = "";

        public DateTime Date { get; set; }
        public string Name { get; set; }
        public bool HasEvent { get; set; }

    }
}
