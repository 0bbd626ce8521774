/*
 * A serializable, change-notifying profile of someone offering help: contact details, location
 * codes, spoken languages and, per kind of request, the kind of help offered. The single values
 * raise a notification when they change. The list and dictionary raise none when edited in place,
 * so after editing HelpOffered a caller raises it through UpdateHelpOffered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// A person who offers to help other congregations with the program (sent encrypted to the help server).
    /// </summary>
    public class HelpPerson : ObservableObject
    {
        /// <summary>
        /// Each new instance gets a fresh GUID written as 32 hex digits without hyphens; when
        /// Newtonsoft.Json reads a stored person, the stored id replaces it.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; } = Guid.NewGuid().ToString("N");

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cID")]
        public string CongregationID { get; set; } = "";

        /// <summary>
        /// CongregationID, PersonID and MeEmail are plain properties, so changing them raises no
        /// notification.
        /// </summary>
        [JsonProperty(PropertyName = "pID")]
        public int PersonID { get; set; }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "mE")]
        public string MeEmail { get; set; } = "";

        /// <summary>
        /// Serialized even at its default value, DateTime.MinValue, which HasDataExpired treats as
        /// no expiry.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        private string _name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "n")]
        public string Name { get { return _name; } set { if (_name != value) { _name = value; RaisePropertyChanged("Name"); } } }

        private string _email = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "e")]
        public string Email { get { return _email; } set { if (_email != value) { _email = value; RaisePropertyChanged("Email"); } } }

        private string _phone = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "p")]
        public string Phone { get { return _phone; } set { if (_phone != value) { _phone = value; RaisePropertyChanged("Phone"); } } }

        private string _city = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ci")]
        public string City { get { return _city; } set { if (_city != value) { _city = value; RaisePropertyChanged("City"); } } }

        private string _countryCode = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "c")]
        public string CountryCode { get { return _countryCode; } set { if (_countryCode != value) { _countryCode = value; RaisePropertyChanged("CountryCode"); } } }

        private string _regionCode = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "r")]
        public string RegionCode { get { return _regionCode; } set { if (_regionCode != value) { _regionCode = value; RaisePropertyChanged("RegionCode"); } } }

        /// <summary>
        /// Created empty so callers can add to it without a null check; adding or removing codes
        /// raises no notification.
        /// </summary>
        [JsonProperty(PropertyName = "l")]
        public List<string> LanguageCodes { get; set; } = new List<string>();

        /// <summary>
        /// One entry per kind of request: setting an entry replaces the earlier one for that key,
        /// and no notification follows until UpdateHelpOffered is called.
        /// </summary>
        [JsonProperty(PropertyName = "h")]
        public Dictionary<RequestHelpTypes, OfferHelpTypes> HelpOffered { get; set; } = new Dictionary<RequestHelpTypes, OfferHelpTypes>();

        private bool _agreeOfferPersonalHelp;
        [JsonProperty(PropertyName = "a")]
        public bool AgreeOfferPersonalHelp { get { return _agreeOfferPersonalHelp; } set { if (_agreeOfferPersonalHelp != value) { _agreeOfferPersonalHelp = value; RaisePropertyChanged("AgreeOfferPersonalHelp"); } } }

        /// <summary>
        /// Tells the bindings that an entry of HelpOffered changed.
        /// </summary>
        public void UpdateHelpOffered()
        {
            RaisePropertyChanged("HelpOffered");
        }
    }
}
