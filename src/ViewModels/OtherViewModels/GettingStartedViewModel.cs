namespace JW_Scheduler.ViewModels.OtherViewModels
{
    /// <summary>
    /// ViewModel for GettingStartedView xaml
    /// </summary>
    internal class GettingStartedViewModel
    {
        /// <summary>
        /// Holds no state, so the parameterless constructor has nothing to initialize.
        /// </summary>
        public GettingStartedViewModel()
        {
        }
    }
}
