using MicroMvvm;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// The combined public talk view (incoming and outgoing talks side by side); it shows the lists of the
    /// PublicTalksLocal and PublicTalksAway view models and holds no data of its own.
    /// </summary>
    internal class PublicTalksCombinedViewModel : ObservableObject
    {
        public PublicTalksCombinedViewModel()
        {
        }
    }
}
