/*
 * An empty view model with no state; its constructor does nothing.
 */
using JW_Scheduler.Models;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    public class MeViewAlertsViewModel
    {
        public MeViewAlertsViewModel()
        {
        }
    }
}
