/*
 * Describes a person the data is shared with: email, access rights, a remote delete flag and
 * connection details. Email, UserAccess and RemotelyDeleteData notify on change, and the
 * JsonIgnore properties are never serialized.
 */
using System;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class SharedPerson : ObservableObject
    {
        public int ID { get; set; }

        public DateTime ExpiryDate { get; set; }

        public string Email { get => _email; set { if (_email != value) { _email = value; RaisePropertyChanged("Email"); } } }
        private string _email = "";

        /// <summary>
        /// Also raises CongregationAdministrator, because that flag reads UserAccess. Changes
        /// inside the existing UserAccess object do not raise it.
        /// </summary>
        public UserAccess UserAccess { get => _userAccess; set { if (_userAccess != value) { _userAccess = value; RaisePropertyChanged("UserAccess"); RaisePropertyChanged("CongregationAdministrator"); } } }
        private UserAccess _userAccess = new UserAccess();

        public bool RemotelyDeleteData { get => _remotelyDeleteData; set { if (_remotelyDeleteData != value) { _remotelyDeleteData = value; RaisePropertyChanged("RemotelyDeleteData"); } } }
        private bool _remotelyDeleteData;

        public bool FirstConnect { get; set; }

        [JsonIgnore]
        public DateTime LastConnected { get; set; }

        [JsonIgnore]
        public string ProgramVersion { get; set; } = "";

        [JsonIgnore]
        public string MinorVersion { get; set; } = "";

        /// <summary>
        /// Appends the minor version after " #" only when it is not blank; for example,
        /// ProgramVersion "A" with MinorVersion "B" gives "A #B".
        /// </summary>
        [JsonIgnore]
        public string Version { get { if (string.IsNullOrWhiteSpace(MinorVersion)) { return ProgramVersion; } else { return ProgramVersion + " #" + MinorVersion; } } }

        /// <summary>
        /// False when UserAccess is null; true only for Edit congregation sharing access.
        /// </summary>
        [JsonIgnore]
        public bool CongregationAdministrator { get => UserAccess != null && UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit; }

        [JsonIgnore]
        public string FullNameReverse { get; set; }
    }
}
