using System;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ViewModels.CongregationSharingViewModels
{
    /// <summary>
    /// Helper class for displaying shared data log entries in the UI
    /// </summary>
    internal class SharingDataLogDisplay
    {
        #region Properties
        /// <summary>
        /// Plain settable properties with no change notification, so edits made after binding will
        /// not refresh the view.
        /// </summary>
        public string DisplayName { get; set; }
        public SharedDataTypes SharedDataType { get; set; }
        public DateTime Date { get; set; }
        #endregion
    }
}
