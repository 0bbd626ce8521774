/*
 * Declares an internal view model class with only an empty parameterless constructor and no
 * members.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels
{
    class PublicSpeakerSharingRequestsViewModel
    {
        public PublicSpeakerSharingRequestsViewModel()
        {

        }
    }
}
