/*
 * A plain holder of help-screen text. It has a shared step label, an all-done text and an
 * auto-save note, then step and extra-text strings for the congregation, persons, schedule,
 * reports and settings sections. It has no logic and no change notification. Each string stays
 * null until something assigns it.
 */
namespace JW_Scheduler.Models
{
    public class HelpUI
    {
        /// <summary>
        /// This is not an ObservableObject, so a view bound to these properties is not told when
        /// they change after binding.
        /// </summary>
        public string Step { get; set; }
        public string HelpStepAllDone { get; set; }
        public string HelpAdditionalTextAutoSave { get; set; }
        public string CongregationHelpStep1 { get; set; }
        public string CongregationHelpStep2 { get; set; }
        public string CongregationHelpAdditionalText1 { get; set; }
        public string CongregationHelpAdditionalText2 { get; set; }
        public string PersonsHelpStep1 { get; set; }
        public string PersonsHelpStep2 { get; set; }
        public string PersonsHelpStep3 { get; set; }
        public string PersonsHelpStep4 { get; set; }
        public string PersonsHelpStep5 { get; set; }
        public string PersonsHelpAdditionalText2 { get; set; }
        public string PersonsHelpAdditionalText3 { get; set; }
        public string ScheduleHelpStep1 { get; set; }
        public string ScheduleHelpStep2 { get; set; }
        public string ScheduleHelpStep3 { get; set; }
        public string ScheduleHelpStep4 { get; set; }
        /// <summary>
        /// Schedule step 5 is split across two strings, and reports extra text 2 likewise, so a
        /// caller must fill both parts.
        /// </summary>
        public string ScheduleHelpStep5a { get; set; }
        public string ScheduleHelpStep5b { get; set; }
        public string ScheduleHelpStep6 { get; set; }
        public string ScheduleHelpStep7 { get; set; }
        public string ScheduleHelpAdditionalText2 { get; set; }
        public string ScheduleHelpAdditionalText3 { get; set; }
        public string ReportsHelpStep1 { get; set; }
        public string ReportsHelpStep2 { get; set; }
        public string ReportsHelpStep3 { get; set; }
        public string ReportsHelpStep4 { get; set; }
        public string ReportsHelpStep5 { get; set; }
        public string ReportsHelpAdditionalText2a { get; set; }
        public string ReportsHelpAdditionalText2b { get; set; }
        public string SettingsHelpStep1 { get; set; }
        public string SettingsHelpStep2 { get; set; }
        public string SettingsHelpStep3 { get; set; }
        public string SettingsHelpAdditionalText1 { get; set; }
        public string SettingsHelpAdditionalText2 { get; set; }

    }
}
