// Enums of the e-mail templates that MainViewModel's quick steps load (QuickStepLoadEmailTemplate(category, template)):
// the template within its CategoryTypes category. Template numbers start at 1, as in the quick steps that pass them as numbers.
namespace JW_Scheduler.UI_Objects.Enums
{
    /// <summary>
    /// Its category is CategoryTypes.AfterUpdatingTheMaintenancePage (1).
    /// </summary>
    public enum SpecificEmailMessageForAfterUpdatingTheMaintenancePage
    {
        // In AssignmentsAndDuties, where the quick steps use 1 to 6 and 8 (upcoming maintenance tasks).
        MaintenanceTask = 7
    }

    /// <summary>
    /// Templates of CategoryTypes.PublicTalks (3), numbered 1 to 8 in this order. Inserting a
    /// member renumbers every later template.
    /// </summary>
    public enum SpecificEmailMessageForPublicTalks
    {
        ReminderToAwayPublicSpeaker = 1,
        SpeakerHaveNotYetConfirmed,
        InvitationToPublicSpeaker,
        ReminderToAwayPublicSpeakerThatIsVisiting,
        ConfirmationToAwayPublicSpeakerThatIsVisiting,
        UpdatedPublicTalkAssignmentToAppointedBrothers,
        VisitingPublicSpeakerWeWillBeHosting,
        SpeakerAvailabilityConfirmationRequest
    }
}
