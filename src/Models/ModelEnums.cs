/*
 * Status and availability enums for public speaker requests and talk outlines; members take int
 * values in declaration order, so reordering changes them.
 */
namespace JW_Scheduler.Models
{
    public enum PublicSpeakerRequestStatuses
    {
        Confirmed,
        ConfirmedUpdated,
        NewRequest,
        RepliedNoApprovals,
        Cancelled,
        RepliedApprovals,
        Edited,
        NotRequested
    }

    public enum PublicTalkOutlineAvailabilityTypes
    {
        Available,
        Away,
        CongregationEvent,
        ExistingAwayTalkThisWeekend,
        ExistingLocalTalkThisWeekend,
        RecentTalk,
        TooManySpeakersAway
    }
}
