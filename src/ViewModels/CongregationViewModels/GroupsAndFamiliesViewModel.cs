/*
 * Declares a view model that derives from ObservableObject and has no members of its own.
 */
using MicroMvvm;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class GroupsAndFamiliesViewModel : ObservableObject
    {

    }
}
