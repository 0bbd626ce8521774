/*
 * Flat, non-observable row for a schedule of speakers who give public talks away: one date per
 * row, plus three parallel properties for each of twelve numbered speaker slots. Each slot has an
 * assignment text, an outline availability and a sharing request status. Properties with the same
 * slot number describe the same speaker, so code that fills or reads a row must keep the numbers
 * aligned across the three groups.
 */
using System;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public class DisplayAwayPublicTalkSchedule
    {
        /// <summary>
        /// Month and every assignment text start as "", so reading them never returns null unless a
        /// caller assigns null.
        /// </summary>
        public string Month { get; set; } = "";
        public DateTime Date { get; set; }
        /// <summary>
        /// Plain flag set by whoever builds the row; nothing in this class derives it.
        /// </summary>
        public bool HasEvent { get; set; }

        /// <summary>
        /// Slot N text pairs with SpeakerNAvailability and SpeakerNSharingRequestStatus below.
        /// There are exactly twelve slots, so a thirteenth speaker has no place in a row.
        /// </summary>
        public string Speaker1AssignmentText { get; set; } = "";
        public string Speaker2AssignmentText { get; set; } = "";
        public string Speaker3AssignmentText { get; set; } = "";
        public string Speaker4AssignmentText { get; set; } = "";
        public string Speaker5AssignmentText { get; set; } = "";
        public string Speaker6AssignmentText { get; set; } = "";
        public string Speaker7AssignmentText { get; set; } = "";
        public string Speaker8AssignmentText { get; set; } = "";
        public string Speaker9AssignmentText { get; set; } = "";
        public string Speaker10AssignmentText { get; set; } = "";
        public string Speaker11AssignmentText { get; set; } = "";
        public string Speaker12AssignmentText { get; set; } = "";

        /// <summary>
        /// Set by the builder of the row; the class does not compute it from the twelve slots, so
        /// it stays false unless assigned.
        /// </summary>
        public bool TooManySpeakersAway { get; set; } = false;

        /// <summary>
        /// Each slot starts with a freshly constructed PublicTalkOutlineAvailabilityTypes value, so
        /// a row read before it is filled still yields that default.
        /// </summary>
        public PublicTalkOutlineAvailabilityTypes Speaker1Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker2Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker3Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker4Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker5Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker6Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker7Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker8Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker9Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker10Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker11Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();
        public PublicTalkOutlineAvailabilityTypes Speaker12Availability { get; set; } = new PublicTalkOutlineAvailabilityTypes();

        /// <summary>
        /// Sharing request statuses likewise start from the default-constructed
        /// PublicSpeakerRequestStatuses value, one per slot and matched by slot number.
        /// </summary>
        public PublicSpeakerRequestStatuses Speaker1SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker2SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker3SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker4SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker5SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker6SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker7SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker8SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker9SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker10SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker11SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
        public PublicSpeakerRequestStatuses Speaker12SharingRequestStatus { get; set; } = new PublicSpeakerRequestStatuses();
    }
}
