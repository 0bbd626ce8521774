/*
 * Internal view model holding no state; its constructor does nothing.
 */
namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    internal class TerritoryMapViewModel
    {
        public TerritoryMapViewModel()
        {

        }
    }
}
