using JW_Scheduler.Models;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.HelpViewModels
{
    /// <summary>
    /// Requesting personal help from volunteers (the counterpart of HelpOfferPersonalViewModel).
    /// </summary>
    internal class HelpRequestPersonalViewModel : ObservableObject
    {
        public HelpRequestPersonalViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        private bool _noVolunteersFound;

        /// <summary>
        /// true after a search for volunteers found nobody (reset when the view opens).
        /// </summary>
        public bool NoVolunteersFound
        {
            get { return _noVolunteersFound; }
            set
            {
                if (_noVolunteersFound != value)
                {
                    _noVolunteersFound = value;
                    RaisePropertyChanged("NoVolunteersFound");
                }
            }
        }
    }
}
