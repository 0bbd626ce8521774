using System;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// A hospitality request received from the NW Publisher app, held until it is imported.
    /// </summary>
    public class HospitalityRequest
    {
        public int PersonID { get; set; }

        /// <summary>
        /// The weekend date the person offers hospitality for.
        /// </summary>
        public DateTime DateReqested { get; set; }

        /// <summary>
        /// The date the request was made in the app.
        /// </summary>
        public DateTime DateOfRequest { get; set; }

        public string AppImportID { get; set; }
    }
}
