using JW_Scheduler.Models;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// The public witnessing area (schedule and carts); MainViewModel switches between its sub views.
    /// </summary>
    internal class PublicWitnessingViewModel : ObservableObject
    {
        public PublicWitnessingViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }
    }
}
