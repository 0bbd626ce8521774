using JW_Scheduler.Models;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.CongregationSharingViewModels
{
    /// <summary>
    /// The congregation sharing problems view (shows the sharing status of the data object's sharing connector).
    /// </summary>
    internal class CongregationSharingSharingProblemsViewModel : ObservableObject
    {
        public CongregationSharingSharingProblemsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }
    }
}
