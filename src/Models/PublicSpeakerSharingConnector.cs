// SCAFFOLD (not to land): signatures only, so that the core's declarations compile while the real class is written.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public class PublicSpeakerSharingConnector
    {
        public PublicSpeakerSharingConnector(JWSchedulerDataObject jwSchedulerDataObject) { throw new NotImplementedException(); }
        public Task<(PublicSpeakerSharingStatus, string)> SendPublicSpeakerRequest(PublicSpeakerRequest request) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string, List<PublicSpeakerRequest>)> GetPublicSpeakerRequests() => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> SendPublicSpeakerSharingDataToSelectedCircuit(bool x) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> Connect(Circuit circuit) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> SyncPublicSpeakerSharingData(Circuit circuit) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> CreateCircuit(Circuit circuit, PublicSpeakerCongregation congregation, string locationID) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string, List<Circuit>)> GetCircuits(string locationID) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string, List<PublicSpeakerCongregation>)> GetCongregationsPublic(string circuitID) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> UpdateMyCongregationPublic(string circuitID, bool x) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> LeaveCircuit(Circuit circuit, string congregationID, bool deleteData) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> ApproveCongregation(string circuitID, string congregationID) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> DenyCongregation(string circuitID, string congregationID) => throw new NotImplementedException();
        public Task<(PublicSpeakerSharingStatus, string)> DeleteCircuit(Circuit circuit) => throw new NotImplementedException();
    }
}
