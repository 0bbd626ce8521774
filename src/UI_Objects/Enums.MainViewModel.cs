// Enums of the e-mail templates that MainViewModel's quick steps load (QuickStepLoadEmailTemplate(category, template)):
// the template within its EmailMessageTypes category. Template numbers start at 1, as in the quick steps that pass them as numbers.
namespace JW_Scheduler.UI_Objects.Enums
{
    public enum SpecificEmailMessageForAfterUpdatingTheMaintenancePage
    {
        MaintenanceTask = 1
    }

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
