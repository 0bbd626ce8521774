/*
 * Holds one person's contact details keyed by PersonID, with no change notifications. AppImportID
 * is left out of JSON and starts as "", while the other strings start null.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.Models
{
    public class ContactInformation : ObservableObject
    {
        public int PersonID { get; set; }
        public string Address { get; set; }
        public string PhoneHome { get; set; }
        public string PhoneMobile { get; set; }
        public string PhoneWork { get; set; }
        public string Email { get; set; }
        [JsonIgnore]
        public string AppImportID { get; set; } = "";
    }
}
