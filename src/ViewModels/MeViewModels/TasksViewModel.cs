/*
 * Holds the shared JWSchedulerDataObject for its view and adds no state or behaviour of its own.
 */
using JW_Scheduler.Models;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    class TasksViewModel : MicroMvvm.ObservableObject
    {
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public TasksViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }
    }
}
