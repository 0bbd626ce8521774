/*
 * Holds the shared scheduler data object for congregation views; it is set once in the constructor
 * and exposed read-only.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using MicroMvvm;

using System.Resources;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class CongregationViewModel : ObservableObject
    {
        public CongregationViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }
    }
}
