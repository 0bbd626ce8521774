/*
 * One congregation row with its circuit, name and public speaker count, plus an IsSelected flag.
 * Only IsSelected raises change notifications, so it is the only value that a bound view sees
 * change.
 */
using LiveCharts.Configurations;
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class PublicSpeakerCongregationFromKHS : ObservableObject
    {
        public string CongregationID { get; set; }
        public string CircuitName { get; set; }
        public string CongregationName { get; set; }
        public int PublicSpeakersCount { get; set; }
        private bool _isSelected = false;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
    }
}
