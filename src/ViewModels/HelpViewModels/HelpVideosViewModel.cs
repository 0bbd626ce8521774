using JW_Scheduler.Models;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.HelpViewModels
{
    /// <summary>
    /// The help videos view (Help > Video tutorials); its view shows the data object's help texts.
    /// </summary>
    internal class HelpVideosViewModel : ObservableObject
    {
        public HelpVideosViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }
    }
}
