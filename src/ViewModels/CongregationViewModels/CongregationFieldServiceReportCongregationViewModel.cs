/*
 * Declares an empty class in the congregation view-models namespace, with no members.
 */
namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class CongregationFieldServiceReportCongregationViewModel
    {
    }
}
