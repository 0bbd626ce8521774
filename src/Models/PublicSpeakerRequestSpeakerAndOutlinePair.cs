/*
 * Links a speaker ID to a list of outline numbers, raising PropertyChanged on change and
 * serializing with short JSON names.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class PublicSpeakerRequestSpeakerAndOutlinePair : ObservableObject
    {
        private string _speakerID = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string SpeakerID { get { return _speakerID; } set { if (_speakerID != value) { _speakerID = value; RaisePropertyChanged("SpeakerID"); } } }

        private ObservableCollection<int> _outlines = new ObservableCollection<int>();
        [JsonProperty(PropertyName = "b")]
        public ObservableCollection<int> Outlines { get { return _outlines; } set { if (_outlines != value) { _outlines = value; RaisePropertyChanged("Outlines"); } } }

        public void AddOutline(int outline)
        {
            // Only positive, not yet listed numbers are added: 0, -3 or a repeat of 12 leave the
            // list unchanged.
            if (outline > 0 && !Outlines.Contains(outline))
            {
                Outlines.Add(outline);
                // Raised in addition to the collection's own change event.
                RaisePropertyChanged("Outlines");
            }
        }
    }
}
