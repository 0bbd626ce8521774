/*
 * Declares an internal view model class whose only member is an empty parameterless constructor,
 * so it holds no state.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class CircuitsCongregationsAndSpeakersCircuitsViewModel
    {
        public CircuitsCongregationsAndSpeakersCircuitsViewModel()
        {
        }
    }
}
