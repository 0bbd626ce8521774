/*
 * Gives the responsibilities view the shared data object.
 */
using JW_Scheduler.Models;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// The congregation responsibilities (roles) view.
    /// </summary>
    internal class CongregationResponsibilitiesViewModel : ObservableObject
    {
        public CongregationResponsibilitiesViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Set once in the constructor and read-only afterwards.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
    }
}
