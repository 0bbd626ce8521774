using JW_Scheduler.Models;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.AppViewModels
{
    /// <summary>
    /// The devices connected to the congregation's publisher app (the view lists JWSchedulerDataObject.DevicesList).
    /// </summary>
    internal class AppDevicesViewModel : ObservableObject
    {
        public AppDevicesViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }
    }
}
