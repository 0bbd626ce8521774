/*
 * One approval in a public speaker request: a date, a speaker ID, an outline number and a status,
 * each raising PropertyChanged on change and serialized with short JSON names. The copy
 * constructor duplicates those four values into a new object.
 */
using System;
using System.ComponentModel;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class PublicSpeakerRequestApproval : ObservableObject
    {
        public PublicSpeakerRequestApproval() { }
        /// <summary>
        /// Values go through the setters; a null argument throws NullReferenceException.
        /// </summary>
        public PublicSpeakerRequestApproval(PublicSpeakerRequestApproval publicSpeakerRequestApproval)
        {
            Date = publicSpeakerRequestApproval.Date;
            SpeakerID = publicSpeakerRequestApproval.SpeakerID;
            Outline = publicSpeakerRequestApproval.Outline;
            Status = publicSpeakerRequestApproval.Status;
        }

        private DateTime _date;
        [JsonProperty(PropertyName = "a")]
        public DateTime Date { get { return _date; } set { if (_date != value) { _date = value; RaisePropertyChanged("Date"); } } }

        private string _speakerID = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string SpeakerID { get { return _speakerID; } set { if (_speakerID != value) { _speakerID = value; RaisePropertyChanged("SpeakerID"); } } }

        private int _outline;
        [JsonProperty(PropertyName = "c")]
        public int Outline { get { return _outline; } set { if (_outline != value) { _outline = value; RaisePropertyChanged("Outline"); } } }

        /// <summary>
        /// The field's initial value matches the DefaultValue attribute, so JSON without the "d"
        /// field leaves the status NotRequested, and a serializer that skips defaults leaves
        /// NotRequested out.
        /// </summary>
        private PublicSpeakerRequestApprovalStatuses _status = PublicSpeakerRequestApprovalStatuses.NotRequested;
        [JsonProperty(PropertyName = "d"), DefaultValue(PublicSpeakerRequestApprovalStatuses.NotRequested)]
        public PublicSpeakerRequestApprovalStatuses Status { get { return _status; } set { if (_status != value) { _status = value; RaisePropertyChanged("Status"); } } }
    }
}
