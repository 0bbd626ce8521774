using System;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// Person name in the display name format (the form most callers pass).
        /// </summary>
        public string GetPersonName(int personID)
        {
            return GetPersonName(personID, NameFormats.DisplayName);
        }

        /// <summary>
        /// Congregation sharing is set up with a password whose change was never recorded
        /// (set before the program kept the date, hint and person of each change): it should be changed.
        /// </summary>
        public bool ShouldChangeCongregationSharingPassword
        {
            get
            {
                return HelperMethods.IsCongregationIDValid(Congregation.ID)
                       && !string.IsNullOrWhiteSpace(Settings.AuthenticationKey)
                       && Congregation.SharingPasswordLastChangedDate == DateTime.MinValue;
            }
        }
    }
}
