/*
 * Describes one sharing operation as a change-notifying object serialized to JSON under short
 * property names. It holds the log text, the kind of data shared, whether it was sent, the push or
 * pull direction, the person IDs on each side, a version string and a flag about missing server
 * data. Every setter compares the new value with the stored one and raises PropertyChanged only on
 * a real change. Assigning the same value again therefore notifies nothing. Apart from Date, each
 * property carries a DefaultValue attribute matching the field's initial value, so Json.NET
 * regards a fresh instance's values as defaults whenever default handling is enabled in the
 * serializer settings.
 */
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.WindowsAPICodePack.Shell;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class SharingLog1 : ObservableObject
    {
        private string _sharingLogText = string.Empty;
        [JsonProperty(PropertyName = "t")]
        [DefaultValue("")]
        public string SharingLogText
        {
            get => _sharingLogText;
            set
            {
                if (_sharingLogText != value)
                {
                    _sharingLogText = value;
                    RaisePropertyChanged(nameof(SharingLogText));
                }
            }
        }

        /// <summary>
        /// The enum field starts at its zero value; the DefaultValue attribute names Congregation,
        /// so the two agree only if Congregation is the zero member.
        /// </summary>
        private SharedDataTypes _sharedDataType;
        [JsonProperty(PropertyName = "tp")]
        [DefaultValue(SharedDataTypes.Congregation)]
        public SharedDataTypes SharedDataType
        {
            get => _sharedDataType;
            set
            {
                if (_sharedDataType != value)
                {
                    _sharedDataType = value;
                    RaisePropertyChanged(nameof(SharedDataType));
                }
            }
        }

        private bool _sent;
        [JsonProperty(PropertyName = "s")]
        [DefaultValue(false)]
        public bool Sent
        {
            get => _sent;
            set
            {
                if (_sent != value)
                {
                    _sent = value;
                    RaisePropertyChanged(nameof(Sent));
                }
            }
        }

        /// <summary>
        /// Stamped with the construction time in UTC, so a new log carries its creation moment. A
        /// deserialized one takes the stored "d" value when present and keeps the construction time
        /// otherwise.
        /// </summary>
        private DateTime _date = DateTime.UtcNow; 
        /// <summary>
        /// Date has no DefaultValue attribute, so Json.NET compares it against default(DateTime); a
        /// UtcNow value never equals that and is written out.
        /// </summary>
        [JsonProperty(PropertyName = "d")]
        public DateTime Date
        {
            get => _date;
            set
            {
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged(nameof(Date));
                }
            }
        }

        private string _personVersion = string.Empty;
        [JsonProperty(PropertyName = "pv")]
        [DefaultValue("")]
        public string PersonVersion
        {
            get => _personVersion;
            set
            {
                if (_personVersion != value)
                {
                    _personVersion = value;
                    RaisePropertyChanged(nameof(PersonVersion));
                }
            }
        }


        /// <summary>
        /// Kept separately from PullPersonID, so a single entry can hold both sides' IDs; 0 is the
        /// unset value.
        /// </summary>
        private int _pushPersonID;
        [JsonProperty(PropertyName = "psPID")]
        [DefaultValue(0)]
        public int PushPersonID
        {
            get => _pushPersonID;
            set
            {
                if (_pushPersonID != value)
                {
                    _pushPersonID = value;
                    RaisePropertyChanged(nameof(PushPersonID));
                }
            }
        }

        private int _pullPersonID;
        [JsonProperty(PropertyName = "plPID")]
        [DefaultValue(0)]
        public int PullPersonID
        {
            get => _pullPersonID;
            set
            {
                if (_pullPersonID != value)
                {
                    _pullPersonID = value;
                    RaisePropertyChanged(nameof(PullPersonID));
                }
            }
        }

        private bool _push; //Push = true, Pull = false
        [JsonProperty(PropertyName = "p")]
        [DefaultValue(false)]
        public bool Push
        {
            get => _push;
            set
            {
                if (_push != value)
                {
                    _push = value;
                    RaisePropertyChanged(nameof(Push));
                }
            }
        }

        private bool _serverDataNotExist;
        [JsonProperty(PropertyName = "nd")]
        [DefaultValue(false)]
        public bool ServerDataNotExist
        {
            get => _serverDataNotExist; 
            set
            {
                if (_serverDataNotExist != value)
                {
                    _serverDataNotExist = value;
                    RaisePropertyChanged(nameof(ServerDataNotExist));
                }
            }
        }
    }
}
