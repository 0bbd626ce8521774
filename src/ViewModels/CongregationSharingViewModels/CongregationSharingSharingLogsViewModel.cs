using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.ViewModels.CongregationSharingViewModels
{
    /// <summary>
    /// The congregation sharing logs of this computer and of the whole congregation (from the sharing server).
    /// </summary>
    internal class CongregationSharingSharingLogsViewModel : ObservableObject
    {
        public CongregationSharingSharingLogsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        private List<SharingLog> _sharingLogsLocal = new List<SharingLog>();
        private List<SharingLog> _sharingLogsAllCongregation = new List<SharingLog>();

        public List<SharingLog> SharingLogsLocal
        {
            get { return _sharingLogsLocal; }
            set { _sharingLogsLocal = value; RaisePropertyChanged("SharingLogsLocal"); }
        }

        public List<SharingLog> SharingLogsAllCongregation
        {
            get { return _sharingLogsAllCongregation; }
            set { _sharingLogsAllCongregation = value; RaisePropertyChanged("SharingLogsAllCongregation"); }
        }

        /// <summary>
        /// Reads this computer's sharing logs from file, newest first.
        /// </summary>
        public void LoadSharingLogsLocal()
        {
            SharingLogsLocal = (JWSchedulerDataObject.FileReader.LoadCongregationSharingLogsMyComputer() ?? new List<SharingLog>())
                .OrderByDescending(x => x.Date).ToList();
        }

        /// <summary>
        /// Reads the whole congregation's sharing logs from the sharing server, newest first, while sharing is connected.
        /// </summary>
        public async Task LoadSharingLogsAllCongregation()
        {
            if (JWSchedulerDataObject.SharingConnector?.SharingStatus == SharingStatusTypes.Connected)
            {
                SharingLogsAllCongregation = (await JWSchedulerDataObject.SharingConnector.GetSharingLogsAllCongregation())
                    .OrderByDescending(x => x.Date).ToList();
            }
        }
    }
}
