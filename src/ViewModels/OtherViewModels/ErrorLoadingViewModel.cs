
namespace JW_Scheduler.ViewModels.OtherViewModels
{
    /// <summary>
    /// ViewModel for ErrorLoadingView xaml
    /// </summary>
    internal class ErrorLoadingViewModel : MicroMvvm.ObservableObject
    {
        /// <summary>
        /// Has no state or commands; the view only needs a data context.
        /// </summary>
        public ErrorLoadingViewModel()
        {
        }
    }
}
