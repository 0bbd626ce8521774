using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// The push counterpart of ProcessPullData: sends the local copy of a shared data list (or of every shared data list
        /// when pushAllData is true, as when sharing is enabled and the server has no data yet) to the server in place of the
        /// server's copy, with PushSharedData. The list's local timestamp is renewed and written to the server's data timestamps
        /// document under the DataTimestamps property name, so that the other computers take the pushed list at their next sync.
        /// Only the data this person may edit is pushed, as the Sync... methods only upload such data.
        /// </summary>
        public async Task ProcessPushData(SharedDataTypes sharedDataType, bool pushAllData = false)
        {
            foreach ((string timestampName, SharedDataTypes dataType, Func<long, dynamic, Task<string>> _) in SharedDataListSyncs())
            {
                if ((dataType != sharedDataType && !pushAllData) ||
                    !CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, dataType))
                {
                    continue;
                }

                long newTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                typeof(DataTimestamps).GetProperty(timestampName).SetValue(JWSchedulerDataObject.DataTimestamps, newTimestamp);

                List<SharingLog> sharingLogs = new List<SharingLog>
                {
                    new SharingLog
                    {
                        SharedDataType = dataType,
                        SharingLogText = CongregationSharingLogCreator.GetSharedDataPushTitle(JWSchedulerDataObject, dataType),
                        Date = DateTime.Now
                    }
                };

                await PushSharedData(CongregationSharingHelpers.GetSharedDataTypeName(dataType, JWSchedulerDataObject),
                                     CongregationSharingHelpers.GetCongregationSharingDataDocumentName(dataType),
                                     GetLocalDataToPush(dataType),
                                     new Dictionary<string, object> { { timestampName, newTimestamp } },
                                     sharingLogs);

                if (SharingStatus != SharingStatusTypes.Connected)
                {
                    // PushSharedData has set the error status and message: the remaining lists are not sent.
                    break;
                }
            }
        }

        /// <summary>
        /// The local data of a shared data type in the form the server keeps it: the object itself for the congregation's
        /// settings (as SyncCongregation uploads it), the list of the local items for the other types.
        /// </summary>
        private object GetLocalDataToPush(SharedDataTypes sharedDataType)
        {
            switch (sharedDataType)
            {
                case SharedDataTypes.Congregation:
                    return JWSchedulerDataObject.Congregation;
                case SharedDataTypes.CongregationApp:
                    return JWSchedulerDataObject.CongregationApp;
                case SharedDataTypes.CongregationSchedule:
                    return JWSchedulerDataObject.CongregationSchedule;
                case SharedDataTypes.CongregationTerritory:
                    return JWSchedulerDataObject.CongregationTerritory;
                default:
                    return CongregationSharingHelpers.GetLocalDataDictionary(sharedDataType, JWSchedulerDataObject).Values.ToList();
            }
        }
    }
}
