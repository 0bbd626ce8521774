/*
 * A data object whose lower-case properties mirror the fields of a license server reply; strings
 * start empty and circuits start as an empty list, so a new instance holds no null strings or
 * list.
 */
using JW_Scheduler.Models;
using System;
using System.Collections.Generic;

namespace JW_Scheduler.DataConnection
{
    public class ResponseModel
    {
        public string result { get; set; } = "";
        public string token { get; set; } = "";
        public string errorMessage { get; set; } = "";
        public DateTime serverUTCTime { get; set; }
        public string serverVersion { get; set; } = "";
        public bool firstConnect { get; set; }
        public string personID { get; set; } = "";
        public string verificationToken { get; set; } = "";
        public string cPK { get; set; } = "";
        public string orderReference { get; set; } = "";
        public List<Circuit> circuits { get; set; } = new List<Circuit>();
    }
}
