/*
 * Record of one shared data item: its type and action, description, display name, the program
 * version, and two timestamps, one for the data change and one for sending or receiving. Plain
 * properties with no change notification; the string fields start empty rather than null.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.ViewModels;
using Newtonsoft.Json;
using System.ComponentModel;
using JW_Scheduler.UI_Objects.Enums;
using System;
using JW_Scheduler.UI_Objects;
using Google.Apis.Upload;
using static Google.Apis.Requests.BatchRequest;
using JW_Scheduler.Models;
using System.Windows;
using Microsoft.WindowsAPICodePack.Shell;
using MicroMvvm;
using static QRCoder.PayloadGenerator;

namespace JW_Scheduler.Models
{
    public class SharedData
    {
        public int ID { get; set; }
        public string DataID { get; set; }
        public SharedDataTypes Type { get; set; }
        public string ProgramVersion { get; set; } = "";
        public SharedDataActions Action { get; set; }
        public string Description { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public DateTime DataChangeDate { get; set; }
        public DateTime DataSendReceiveDate { get; set; }
        public int SharedPersonID { get; set; }
    }
}
