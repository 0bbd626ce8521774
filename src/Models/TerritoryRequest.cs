/*
 * Plain data for a territory request by a person, with a date and notes; it raises no change
 * notifications and leaves AppImportID out of JSON.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System;

namespace JW_Scheduler.Models
{
    public class TerritoryRequest
    {
        public int PersonID { get; set; }

        public DateTime Date { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// Use this ID only for import
        /// </summary>
        [JsonIgnore] public string AppImportID { get; set; }

        public TerritoryRequest() { }
    }
}
