/*
 * Exposes the congregation's settings to the information view. It reads and writes the meeting
 * days on the shared congregation object, and keeps separate values for this year and next year. A
 * single NextYearSelected switch chooses which pair of meeting days the day properties read and
 * write. The view model also resolves the name of the congregation's circuit. A command copies the
 * congregation ID to the clipboard and confirms with a small dialog.
 */
using JW_Scheduler.Models;
using JW_Scheduler.ViewModels.OtherViewModels;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class CongregationInformationViewModel : ObservableObject
    {
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Both years are taken from the clock when the view model is created and are not updated
        /// afterwards.
        /// </summary>
        public int ThisYear { get; set; } = DateTime.Now.Year;
        public int NextYear { get; set; } = DateTime.Now.Year + 1;
        public string ID { get; set; }
        public bool IsCongregation
        {
            get
            {
                // True once the congregation has a non-blank ID.
                return !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Congregation.ID);
            }
        }
        public bool NextYearSelected
        {
            get
            {
                return _nextYearSelected;
            }
            set
            {
                if (_nextYearSelected != value)
                {
                    _nextYearSelected = value;
                    // SelectedYear and both meeting days depend on the switch, so their bindings
                    // are told to re-read.
                    RaisePropertyChanged("NextYearSelected");
                    RaisePropertyChanged("SelectedYear");
                    RaisePropertyChanged("WeekendMeetingDay");
                    RaisePropertyChanged("MidweekMeetingDay");
                }
            }
        }
        public int SelectedYear
        {
            get
            {
                if (!NextYearSelected)
                {
                    return ThisYear;
                }
                else
                {
                    return NextYear;
                }
            }
        }
        /// <summary>
        /// The day is exposed as its DayOfWeek integer, where 0 is Sunday and 6 is Saturday. For
        /// example, a selector value of 3 is stored as Wednesday.
        /// </summary>
        public int MidweekMeetingDay
        {
            get
            {
                if (!NextYearSelected)
                {
                    return (int)JWSchedulerDataObject.Congregation.MidweekMeetingDay;
                }
                else
                {
                    return (int)JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear;
                }
            }
            set
            {
                // When next year is selected and the value differs, only the next-year day is
                // written. In any other case control falls through to the comparison with the
                // current-year day.
                if (NextYearSelected && (int)JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear != value)
                {
                    JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear = (DayOfWeek)(value);
                    RaisePropertyChanged("MidweekMeetingDay");
                    return;
                }
                if ((int)JWSchedulerDataObject.Congregation.MidweekMeetingDay != value)
                {
                    JWSchedulerDataObject.Congregation.MidweekMeetingDay = (DayOfWeek)(value);
                    RaisePropertyChanged("MidweekMeetingDay");
                }
            }
        }
        public int WeekendMeetingDay
        {
            get
            {
                if (!NextYearSelected)
                {
                    return (int)JWSchedulerDataObject.Congregation.WeekendMeetingDay;
                }
                else
                {
                    return (int)JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear;
                }
            }
            set
            {
                if (NextYearSelected && (int)JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear != value)
                {
                    JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear = (DayOfWeek)(value);
                    RaisePropertyChanged("WeekendMeetingDay");
                    return;
                }
                // Setting the current-year weekend day also copies it into the next-year day. The
                // midweek setter does not do this.
                if ((int)JWSchedulerDataObject.Congregation.WeekendMeetingDay != value)
                {
                    JWSchedulerDataObject.Congregation.WeekendMeetingDay = (DayOfWeek)(value);
                    JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear = (DayOfWeek)(value);
                    RaisePropertyChanged("WeekendMeetingDay");
                }
            }
        }
        public string MyCircuitName
        {
            get
            {
                // Looks up the circuit whose ID matches the schedule's CircuitID. With no match,
                // the interface text for "none" is shown.
                var selectedCircuit = JWSchedulerDataObject.CircuitsList.FirstOrDefault(x => x.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID);
                if (selectedCircuit is null)
                {
                    return JWSchedulerDataObject.ProgramUI.None;
                }
                else
                {
                    return selectedCircuit.Name;
                }
            }
        }
        public ICommand CopyCongregationID
        {
            get
            {
                // Each read of the property creates a new command object.
                return new RelayCommand(CopyCongregationIDExecute);
            }
        }

        private void CopyCongregationIDExecute()
        {
            // If the ID is null, Clipboard.SetText throws. That exception, and any other from the
            // clipboard or the dialog, is caught and discarded, so no confirmation appears.
            try
            {
                System.Windows.Clipboard.SetText(JWSchedulerDataObject.Congregation.ID);
                // The dialog is modal and owned by the main window.
                CustomMessageInformationSmallView customMessageInformationSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.CopiedClipboard) { Owner = System.Windows.Application.Current.MainWindow, DataContext = this };
                customMessageInformationSmallView.ShowDialog();
            }
            catch
            {

            }
        }
        private bool _nextYearSelected = false;
        public CongregationInformationViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }
    }
}
