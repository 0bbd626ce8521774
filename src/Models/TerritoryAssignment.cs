/*
 * Represents one assignment of a territory to a publisher, a field service group or a public
 * speaker's congregation, as a change-notifying JSON record. The three assignee setters keep at
 * most one assignee set: giving any of them a non-zero or non-blank value clears the other two.
 * The assigned and completed date setters recompute ExpiryDate as the assignment progresses. Once
 * Delete marks the record deleted, that recomputation stops, and Delete blanks the data and fixes
 * the expiry itself.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public class TerritoryAssignment : ObservableObject
    {
        #region Synced

        #region Internal use / delete flags

        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public int ID { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }

        private DateTime _expiryDate;
        /// <summary>
        /// Unlike the other bookkeeping properties, ExpiryDate raises a change notification,
        /// because SetExpiryDate changes it as a side effect of editing the dates.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public DateTime ExpiryDate
        {

            get => _expiryDate;
            set
            {
                if (_expiryDate != value)
                {
                    _expiryDate = value;
                    RaisePropertyChanged(() => ExpiryDate);
                }
            }

        }
        public void Delete(long timestamp)
        {
            // Deleted is set first so that clearing DateAssigned and DateCompleted below does not
            // make SetExpiryDate recompute the expiry.
            Deleted = true;
            // The null-conditional calls yield null for a missing date, which interpolates as
            // empty text; TerritoryID 7 with no dates logs "Territory ID: 7,  - ".
            DeleteLog = $"Territory ID: {TerritoryID}, {DateAssigned?.ToString("yyyy-MM-dd")} - {DateCompleted?.ToString("yyyy-MM-dd")}";
            Timestamp = timestamp;
            // Assigning 0 to PublisherID and FieldServiceGroupID does not trigger their clearing
            // rules, which fire only for non-zero values.
            TerritoryID
                = FieldServiceGroupID
                = CampaignID
                = PublisherID
                = 0;

            PublicSpeakerCongregationID = "";

            // Each of these setters calls SetExpiryDate, which now returns without change because
            // Deleted is already true.
            DateAssigned
                = DateCompleted
                = null;

            // Set after the dates are cleared, so nothing overwrites it; the expiry is a fixed
            // number of days after the current UTC time.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        /// <summary>
        /// While the record is live, recomputes ExpiryDate from the assignment's dates. The
        /// completion date wins when present, otherwise the assigned date is used, and with neither
        /// date the existing expiry is kept.
        /// </summary>
        private void SetExpiryDate()
        {
            if (!Deleted)
            {
                // Update current set date if completed date is added (will reset expiry date to keep record longer)
                if (DateCompleted.HasValue) 
                {
                    // Without this return, the assigned-date check below would replace the
                    // completion-based expiry.
                    ExpiryDate = Helpers.HelperMethods.GetTerritoryAssignmentExpiryDate(DateCompleted.Value);
                    return;
                }

                // When date assigned is added
                if (DateAssigned.HasValue)
                {
                    ExpiryDate = Helpers.HelperMethods.GetTerritoryAssignmentExpiryDate(DateAssigned.Value);
                }
            }
        }

        #endregion

        [JsonProperty(PropertyName = "a")]
        public int TerritoryID
        {
            get => _territoryID;

            set
            {
                if (_territoryID != value)
                {
                    _territoryID = value;
                    RaisePropertyChanged(() => TerritoryID);
                }
            }
        } private int _territoryID;

        /// <summary>
        /// PublisherID, FieldServiceGroupID and PublicSpeakerCongregationID act as one choice. Only
        /// a non-zero or non-blank value clears the others, so setting one to 0 or empty leaves the
        /// rest untouched.
        /// </summary>
        [JsonProperty(PropertyName = "b")] public int PublisherID
        {
            get => _publisherID;

            set
            {
                if (_publisherID != value)
                {
                    _publisherID = value;
                    RaisePropertyChanged(() => PublisherID);

                    // Clear out public speaker and group if publisher exists
                    if (value != 0)
                    {
                        // Example: with FieldServiceGroupID 3, setting PublisherID to 5 leaves the
                        // group at 0 and the congregation empty. Those nested sets pass 0 and "",
                        // so they clear nothing further and the recursion stops.
                        FieldServiceGroupID = 0;
                        PublicSpeakerCongregationID = "";
                    }
                }
            }
        } private int _publisherID;

        [JsonProperty(PropertyName = "f")] public int FieldServiceGroupID
        {
            get => _fieldServiceGroupID;

            set
            {
                if (_fieldServiceGroupID != value)
                {
                    _fieldServiceGroupID = value;
                    RaisePropertyChanged(() => FieldServiceGroupID);

                    // Clear out publisher and public speaker if group is set, only use one type of assignment per assigned record
                    if (value != 0)
                    {
                        // Mirrors the publisher rule: setting a group of 4 leaves PublisherID at 0
                        // and the congregation empty.
                        PublisherID = 0;
                        PublicSpeakerCongregationID = "";
                    }
                }
            }
        } private int _fieldServiceGroupID;

        [DefaultValue("")]
        [JsonProperty(PropertyName = "i")]
        public string PublicSpeakerCongregationID
        {
            get => _publicSpeakerCongregationID;

            set
            {
                if (_publicSpeakerCongregationID != value)
                {
                    _publicSpeakerCongregationID = value;
                    RaisePropertyChanged(() => PublicSpeakerCongregationID);

                    // Clear out publisher if congregation exists
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // A null or whitespace-only congregation value counts as empty and clears
                        // nothing.
                        PublisherID
                            = FieldServiceGroupID
                            = 0;
                    }
                }
            }
        } private string _publicSpeakerCongregationID = "";

        /// <summary>
        /// Setting either date reruns SetExpiryDate. For example, clearing DateCompleted while
        /// DateAssigned is set recomputes the expiry from the assigned date.
        /// </summary>
        [JsonProperty(PropertyName = "c")] public DateTime? DateAssigned
        {
            get => _dateAssigned;

            set
            {
                if (_dateAssigned != value)
                {
                    _dateAssigned = value;
                    RaisePropertyChanged(() => DateAssigned);

                    // Update expiry date for when assignment is added (will reset expiry date so it doesn't get deleted too early)
                    SetExpiryDate();
                }
            }
        } private DateTime? _dateAssigned;

        [JsonProperty(PropertyName = "d")] public DateTime? DateCompleted
        {
            get => _dateCompleted;

            set
            {
                if (_dateCompleted != value)
                {
                    _dateCompleted = value;
                    RaisePropertyChanged(() => DateCompleted);

                    // Update expiry date for when assignment is completed (will reset expiry date so it doesn't get deleted too early)
                    SetExpiryDate();
                }
            }
        } private DateTime? _dateCompleted;

        /// <summary>
        /// Stored under key "g" as a TerritoryAppDisplayTypes value; this class only stores and
        /// notifies it.
        /// </summary>
        [JsonProperty(PropertyName = "g")] public TerritoryAppDisplayTypes AppDisplayType
        {
            get => _appDisplayType;

            set
            {
                if (_appDisplayType != value)
                {
                    _appDisplayType = value;
                    RaisePropertyChanged(() => AppDisplayType);
                }
            }
        } private TerritoryAppDisplayTypes _appDisplayType;

        [JsonProperty(PropertyName = "h")] public int CampaignID
        {
            get => _campaignID;

            set
            {
                if (_campaignID != value)
                {
                    _campaignID = value;
                    RaisePropertyChanged(() => CampaignID);
                }
            }
        } private int _campaignID;


        #endregion

        #region Constructors

        public TerritoryAssignment() { }

        #endregion
    }
}
