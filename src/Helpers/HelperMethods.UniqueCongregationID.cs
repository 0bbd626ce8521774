using JW_Scheduler.Models;
using System.Linq;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// A new congregation ID in the form IsCongregationIDValid accepts (nnn-nnn-nnn) that no congregation known here uses
        /// (the current one, the public speaker congregations) and that the diagnostics server does not know.
        /// Blocks while the server answers: call it off the UI thread.
        /// </summary>
        internal static string GenerateUniqueCongregationID(JWSchedulerDataObject jwSchedulerDataObject)
        {
            // Caps the blocking server calls at ten. After that, only the local checks decide.
            const int serverChecks = 10;
            string congregationID;
            var checks = 0;

            do
            {
                // Each group is zero-padded to three digits, e.g. 7 becomes "007", giving IDs like
                // "007-450-031".
                congregationID = Random.Next(0, 1000).ToString("000") + "-" + Random.Next(0, 1000).ToString("000") + "-" + Random.Next(0, 1000).ToString("000");
            }
            // The local checks run first, so the server is only asked about IDs not already taken
            // here.
            while (congregationID == jwSchedulerDataObject.Congregation?.ID
                   || jwSchedulerDataObject.PublicSpeakerCongregations.Any(x => x.ID == congregationID)
                   || (jwSchedulerDataObject.DiagnosticsSender != null && checks++ < serverChecks
                       && jwSchedulerDataObject.DiagnosticsSender.CheckCongregationIDAsync(congregationID).GetAwaiter().GetResult()));

            return congregationID;
        }
    }
}
