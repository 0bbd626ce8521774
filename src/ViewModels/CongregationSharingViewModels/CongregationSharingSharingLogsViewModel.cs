using JW_Scheduler.Models;
using MicroMvvm;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.ViewModels.CongregationSharingViewModels
{
    /// <summary>
    /// The congregation sharing logs of this computer.
    /// </summary>
    internal class CongregationSharingSharingLogsViewModel : ObservableObject
    {
        public CongregationSharingSharingLogsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        private List<SharingLog> _sharingLogsLocal = new List<SharingLog>();

        public List<SharingLog> SharingLogsLocal
        {
            get { return _sharingLogsLocal; }
            set { _sharingLogsLocal = value; RaisePropertyChanged("SharingLogsLocal"); }
        }

        /// <summary>
        /// Reads this computer's sharing logs from file, newest first.
        /// </summary>
        public void LoadSharingLogsLocal()
        {
            SharingLogsLocal = (JWSchedulerDataObject.FileReader.LoadCongregationSharingLogsMyComputer() ?? new List<SharingLog>())
                .OrderByDescending(x => x.Date).ToList();
        }
    }
}
