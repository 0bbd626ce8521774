/*
 * Drives the screen for circuits, their congregations and their public speakers through a chain of
 * selections over the shared JWSchedulerDataObject. SelectedCircuitID filters the congregation
 * list, SelectedPublicSpeakerCongregation picks which speakers are listed, and
 * SelectedPublicSpeaker drives the speaker-level commands. The lists and most flags are computed
 * from the data object on every read, so each setter and command raises notices for all the
 * properties that depend on what it changed. The user's own congregation is handled apart from the
 * rest: it cannot be edited or deleted and has speakers added to it, and its speaker list comes
 * from the data object's away-speaker list. Add and delete commands are gated on the program not
 * being inactive and on edit access to public talk scheduling, and deletes first require
 * confirmation in a warning dialog.
 */
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.OtherViewModels;
using JW_Scheduler.Views.OtherViews;
using LiveCharts.Helpers;
using LiveCharts.Wpf;
using Microsoft.Win32;
using MicroMvvm;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class CircuitsCongregationsAndSpeakersViewModel : ObservableObject
    {
        #region Main

        /// <summary>
        /// Shared data source for every list, lookup and add/delete call in this view model; it is
        /// set once in the constructor and must not be null.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Plain auto-properties with no change notice, so the view only sees the value present
        /// when it binds.
        /// </summary>
        public string SelectedDateFormat { get; set; } = "MM/dd/yyyy";

        public string KHSMyCongregationName { get; set; } = "";

        public CircuitsCongregationsAndSpeakersViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #endregion

        /// <summary>
        /// Default circuit selection; while the selection holds this exact string, the congregation
        /// list is returned unfiltered.
        /// </summary>
        private string _selectedCircuitID = "0001-0001";

        public List<PublicSpeakerCongregation> PublicSpeakerCongregationList
        {
            get
            {
                if (SelectedCircuitID != "0001-0001")
                {
                    // Builds a new filtered list on each read, so callers see a snapshot; a notice
                    // for this property is needed to show additions or edits.
                    return JWSchedulerDataObject.PublicSpeakerCongregationsWithSelf.Where(x => x.CircuitID == SelectedCircuitID).ToList();
                }
                else
                {
                    return JWSchedulerDataObject.PublicSpeakerCongregationsWithSelf;
                }
            }
        }

        public List<Person> PublicSpeakersList
        {
            get
            {
                if (SelectedPublicSpeakerCongregation != null)
                {
                    // The user's own congregation shows the away-speaker list from the data
                    // object, while any other congregation shows the speakers whose CongregationID
                    // matches it, sorted by FullNameReverse.
                    if (SelectedPublicSpeakerCongregation.ID != JWSchedulerDataObject.Congregation.ID)
                    {
                        return JWSchedulerDataObject.PublicSpeakers.Where(x => x.CongregationID == SelectedPublicSpeakerCongregation.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        return JWSchedulerDataObject.AwayPublicSpeakersList;
                    }
                }
                else
                {
                    // An empty list rather than null, so bound list controls simply clear when
                    // nothing is selected.
                    return new List<Person>();
                }
            }
        }

        public string SelectedCircuitID
        {
            get
            {
                return _selectedCircuitID;
            }
            set
            {
                if (_selectedCircuitID != value)
                {
                    _selectedCircuitID = value;
                    RaisePropertyChanged("SelectedCircuitID");
                    RaisePropertyChanged("SelectedCircuit");
                    // SelectedCircuit and the filtered congregation list are both derived from the
                    // ID, so they are re-announced with it.
                    RaisePropertyChanged("PublicSpeakerCongregationList");
                }
            }
        }

        public Circuit SelectedCircuit
        {
            get
            {
                // Gives null when no circuit has this ID, including the default value unless a
                // circuit carries that ID.
                return JWSchedulerDataObject.CircuitsList.FirstOrDefault(x => x.ID == SelectedCircuitID);
            }
        }

        private PublicSpeakerCongregation _selectedPublicSpeakerCongregation;
        public PublicSpeakerCongregation SelectedPublicSpeakerCongregation
        {
            get
            {
                return _selectedPublicSpeakerCongregation;
            }
            set
            {
                if (_selectedPublicSpeakerCongregation != value)
                {
                    _selectedPublicSpeakerCongregation = value;
                    // Every property below reads the selected congregation, so each one is
                    // re-announced or its bound control would keep showing the previous
                    // congregation.
                    RaisePropertyChanged("SelectedPublicSpeakerCongregation");
                    RaisePropertyChanged("CanEditCongregation");
                    RaisePropertyChanged("IsPublicSpeakerCongregationSelected");
                    RaisePropertyChanged("PublicSpeakersList");
                    RaisePropertyChanged("ShowCongregationLinkedMessage");
                    RaisePropertyChanged("SelectedPublicSpeakerCongregationCircuitID");
                    RaisePropertyChanged("WeekendMeetingDay");
                    RaisePropertyChanged("WeekendMeetingTime");
                    RaisePropertyChanged("CanShowPublicSpeakerAvailability");
                }
            }
        }

        public PublicSpeakerCongregation SelectedPublicSpeakerPublicSpeakerCongregationID
        {
            get
            {
                if (SelectedPublicSpeaker == null) return null;
                // Looks up the speaker's congregation by CongregationID in
                // PublicSpeakerCongregations, giving null when there is no selected speaker or no
                // match.
                return JWSchedulerDataObject.PublicSpeakerCongregations.FirstOrDefault(x => x.ID == SelectedPublicSpeaker.CongregationID);
            }
            set
            {
                if (SelectedPublicSpeaker != null && SelectedPublicSpeaker.CongregationID != value.ID)
                {
                    // Moves the speaker to another congregation; re-announcing PublicSpeakersList
                    // drops the speaker from the currently shown congregation's list.
                    SelectedPublicSpeaker.CongregationID = value.ID;
                    RaisePropertyChanged("SelectedPublicSpeakerPublicSpeakerCongregationID");
                    RaisePropertyChanged("PublicSpeakersList");
                }
            }
        }

        public string SelectedPublicSpeakerCongregationCircuitID
        {
            get
            {
                if (SelectedPublicSpeakerCongregation != null)
                {
                    return SelectedPublicSpeakerCongregation.CircuitID;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.CircuitID != value)
                {
                    // Writes straight to the congregation object, then re-announces the
                    // circuit-filtered list so a congregation moved to another circuit leaves or
                    // joins the shown list.
                    SelectedPublicSpeakerCongregation.CircuitID = value;
                    RaisePropertyChanged("SelectedCircuitID");
                    RaisePropertyChanged("PublicSpeakerCongregationList");
                }
            }
        }

        public bool IsPublicSpeakerCongregationSelected
        {
            get
            {
                return SelectedPublicSpeakerCongregation != null;
            }
        }

        public bool CanEditCongregation
        {
            get
            {
                // The own congregation is read-only here; only other congregations can be edited.
                return SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.ID != JWSchedulerDataObject.Congregation.ID;
            }
        }

        private Person _selectedPublicSpeaker;
        public Person SelectedPublicSpeaker
        {
            get
            {
                return _selectedPublicSpeaker;
            }
            set
            {
                if (_selectedPublicSpeaker != value)
                {
                    _selectedPublicSpeaker = value;
                    RaisePropertyChanged("SelectedPublicSpeaker");
                    RaisePropertyChanged("IsPublicSpeakerSelected");
                    RaisePropertyChanged("ShowPersonLinkedMessage");
                    RaisePropertyChanged("CanShowPublicSpeakerAvailability");
                    RaisePropertyChanged("SelectedPublicSpeakerPublicSpeakerCongregationID");
                }
            }
        }

        public string SelectedPublicSpeakerID
        {
            get
            {
                if (SelectedPublicSpeaker == null) return "";
                return SelectedPublicSpeaker.ID;
            }
        }

        public bool IsPublicSpeakerSelected
        {
            get
            {
                return SelectedPublicSpeaker != null;
            }
        }

        public bool ShowCongregationLinkedMessage
        {
            get
            {
                // Both linked-message flags are true only for the own congregation, and the person
                // message also needs a speaker to be selected.
                return SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.ID == JWSchedulerDataObject.Congregation.ID;
            }
        }

        public bool ShowPersonLinkedMessage
        {
            get
            {
                return SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.ID == JWSchedulerDataObject.Congregation.ID && SelectedPublicSpeaker != null;
            }
        }

        private bool _nextYearSelected;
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
                    // Switches which set of meeting fields the day and time properties read and
                    // write, so both are re-announced.
                    _nextYearSelected = value;
                    RaisePropertyChanged("NextYearSelected");
                    RaisePropertyChanged("WeekendMeetingDay");
                    RaisePropertyChanged("WeekendMeetingTime");
                }
            }
        }

        /// <summary>
        /// Exposes the DayOfWeek as an int for binding, where 0 is Sunday through 6 Saturday; with
        /// no congregation selected it gives 0.
        /// </summary>
        public int WeekendMeetingDay
        {
            get
            {
                if (SelectedPublicSpeakerCongregation == null) return 0;
                if (NextYearSelected)
                {
                    return (int)SelectedPublicSpeakerCongregation.WeekendMeetingDayNextYear;
                }
                else
                {
                    return (int)SelectedPublicSpeakerCongregation.WeekendMeetingDay;
                }
            }
            set
            {
                if (SelectedPublicSpeakerCongregation != null)
                {
                    if (NextYearSelected)
                    {
                        // Only the field for the chosen year is compared and written, so editing
                        // with NextYearSelected true leaves the current-year day untouched.
                        if ((int)SelectedPublicSpeakerCongregation.WeekendMeetingDayNextYear != value)
                        {
                            SelectedPublicSpeakerCongregation.WeekendMeetingDayNextYear = (DayOfWeek)value;
                            RaisePropertyChanged("WeekendMeetingDay");
                        }
                    }
                    else
                    {
                        if ((int)SelectedPublicSpeakerCongregation.WeekendMeetingDay != value)
                        {
                            SelectedPublicSpeakerCongregation.WeekendMeetingDay = (DayOfWeek)value;
                            RaisePropertyChanged("WeekendMeetingDay");
                        }
                    }
                }
            }
        }

        public DateTime WeekendMeetingTime
        {
            get
            {
                // With no congregation selected this gives DateTime's default value, and writes
                // are ignored.
                if (SelectedPublicSpeakerCongregation == null) return new DateTime();
                if (NextYearSelected)
                {
                    return SelectedPublicSpeakerCongregation.WeekendMeetingTimeNextYear;
                }
                else
                {
                    return SelectedPublicSpeakerCongregation.WeekendMeetingTime;
                }
            }
            set
            {
                if (SelectedPublicSpeakerCongregation != null)
                {
                    if (NextYearSelected)
                    {
                        if (SelectedPublicSpeakerCongregation.WeekendMeetingTimeNextYear != value)
                        {
                            SelectedPublicSpeakerCongregation.WeekendMeetingTimeNextYear = value;
                            RaisePropertyChanged("WeekendMeetingTime");
                        }
                    }
                    else
                    {
                        if (SelectedPublicSpeakerCongregation.WeekendMeetingTime != value)
                        {
                            SelectedPublicSpeakerCongregation.WeekendMeetingTime = value;
                            RaisePropertyChanged("WeekendMeetingTime");
                        }
                    }
                }
            }
        }

        #region Take Public Talk Away Link

        public bool CanShowPublicSpeakerAvailability
        {
            get
            {
                // Availability can only be shown for a selected speaker whose selected
                // congregation has Shared set.
                return SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.Shared && SelectedPublicSpeaker != null;
            }
        }

        private string _selectedPublicSpeakerAvailabilityText;
        public string SelectedPublicSpeakerAvailabilityText
        {
            get
            {
                return _selectedPublicSpeakerAvailabilityText;
            }
            set
            {
                if (_selectedPublicSpeakerAvailabilityText != value)
                {
                    _selectedPublicSpeakerAvailabilityText = value;
                    RaisePropertyChanged("SelectedPublicSpeakerAvailabilityText");
                }
            }
        }

        public ICommand ShowSelectedPublicSpeakerAvailability
        {
            get
            {
                // A new RelayCommand is built on every read; its can-execute delegate decides
                // whether the bound button is enabled.
                return new RelayCommand(ShowSelectedPublicSpeakerAvailabilityExecute, CanShowSelectedPublicSpeakerAvailabilityExecute);
            }
        }

        private bool CanShowSelectedPublicSpeakerAvailabilityExecute()
        {
            return SelectedPublicSpeaker != null;
        }

        private void ShowSelectedPublicSpeakerAvailabilityExecute()
        {
            // The text is computed before the dialog opens, and the dialog binds to this view
            // model, so it reads SelectedPublicSpeakerAvailabilityText from here.
            SelectedPublicSpeakerAvailabilityText = JWSchedulerDataObject.GetAllPublicSpeakerAvailabilityText(SelectedPublicSpeaker);

            var publicSpeakerSharingAvailabilityView = new PublicSpeakerSharingAvailabilityView();
            publicSpeakerSharingAvailabilityView.Owner = Application.Current.MainWindow;
            publicSpeakerSharingAvailabilityView.DataContext = this;
            publicSpeakerSharingAvailabilityView.ShowDialog();
        }

        #endregion

        #region Add/Remove/Edit Congregation and Person

        public ICommand AddPublicSpeakerCongregation
        {
            get
            {
                return new RelayCommand(AddPublicSpeakerCongregationExecute, CanAddPublicSpeakerCongregationExecute);
            }
        }

        private bool CanAddPublicSpeakerCongregationExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Inactive && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        private void AddPublicSpeakerCongregationExecute()
        {
            // The new congregation takes the current circuit so it passes the circuit filter and
            // appears in the refreshed list; its name is a placeholder of ProgramUI.Name in angle
            // brackets, and NextYear is the year after the current one.
            SelectedPublicSpeakerCongregation = new PublicSpeakerCongregation()
            {
                ID = JWSchedulerDataObject.PublicSpeakerCongregationNextID(),
                Name = "<" + JWSchedulerDataObject.ProgramUI.Name + ">",
                CircuitID = SelectedCircuitID,
                NextYear = DateTime.Now.Year + 1,
            };
            // Selection is set before the data object is updated, so the dependent properties are
            // already announced for the new item when it is stored.
            JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(SelectedPublicSpeakerCongregation, false);

            RaisePropertyChanged("PublicSpeakerCongregationList");
            RaisePropertyChanged("PublicSpeakersList");
        }

        public ICommand DeletePublicSpeakerCongregation
        {
            get
            {
                return new RelayCommand(DeletePublicSpeakerCongregationExecute, CanDeletePublicSpeakerCongregationExecute);
            }
        }

        private bool CanDeletePublicSpeakerCongregationExecute()
        {
            // Same access gate as adding, plus a selected congregation that is not the user's own.
            return SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.ID != JWSchedulerDataObject.Congregation.ID && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Inactive && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        private void DeletePublicSpeakerCongregationExecute()
        {
            var customWarningView = new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure);
            customWarningView.Owner = Application.Current.MainWindow;
            customWarningView.DataContext = this;
            bool? dialogResult = customWarningView.ShowDialog();

            // Only an explicit confirmation deletes; closing or cancelling the dialog gives false
            // or null and keeps the data.
            if (dialogResult == true)
            {
                JWSchedulerDataObject.DeletePublicSpeakerCongregation(SelectedPublicSpeakerCongregation.ID);

                // The list is refreshed before the selection is cleared, and clearing the
                // selection re-announces PublicSpeakersList, which then becomes empty.
                RaisePropertyChanged("PublicSpeakerCongregationList");

                SelectedPublicSpeakerCongregation = null;
            }
        }

        public ICommand AddPublicSpeaker
        {
            get
            {
                return new RelayCommand(AddPublicSpeakerExecute, CanAddPublicSpeakerExecute);
            }
        }

        private bool CanAddPublicSpeakerExecute()
        {
            return SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.ID != JWSchedulerDataObject.Congregation.ID && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Inactive && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        private void AddPublicSpeakerExecute()
        {
            // New speakers get the next speaker ID from the data object, belong to the selected
            // congregation and start with UseForPublicTalksAway set.
            SelectedPublicSpeaker = new Person()
            {
                CongregationID = SelectedPublicSpeakerCongregation.ID,
                PersonID = JWSchedulerDataObject.PublicSpeakersNextID(),
                UseForPublicTalksAway = true,
            };
            JWSchedulerDataObject.AddUpdatePublicSpeaker(SelectedPublicSpeaker, false);

            RaisePropertyChanged("PublicSpeakersList");
        }

        public ICommand DeletePublicSpeaker
        {
            get
            {
                return new RelayCommand(DeletePublicSpeakerExecute, CanDeletePublicSpeakerExecute);
            }
        }

        private bool CanDeletePublicSpeakerExecute()
        {
            return SelectedPublicSpeaker != null && SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.ID != JWSchedulerDataObject.Congregation.ID && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Inactive && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        private void DeletePublicSpeakerExecute()
        {
            var customWarningView = new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure);
            customWarningView.Owner = Application.Current.MainWindow;
            customWarningView.DataContext = this;
            bool? dialogResult = customWarningView.ShowDialog();

            if (dialogResult == true)
            {
                // Removal goes through the data object by the speaker's ID, and the speaker list
                // is then re-read so the person drops out of it.
                JWSchedulerDataObject.DeletePublicSpeaker(SelectedPublicSpeaker.ID);

                RaisePropertyChanged("PublicSpeakersList");
            }
        }

        #endregion

        /// <summary>
        /// Text of the import log, written by other code; it has no change notice.
        /// </summary>
        public string ImportLog { get; set; }

        private bool _isImporting;
        public bool IsImporting
        {
            get
            {
                return _isImporting;
            }
            set
            {
                if (_isImporting != value)
                {
                    _isImporting = value;
                    RaisePropertyChanged("IsImporting");
                }
            }
        }

        public ICommand SaveImportLog
        {
            get
            {
                return new RelayCommand(SaveImportLogExecute);
            }
        }

        private void SaveImportLogExecute()
        {
            using (StringReader sr = new StringReader(ImportLog))
            {
                // The log's first line becomes the suggested file name in the save dialog.
                string line = sr.ReadLine();

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = line;
                dlg.DefaultExt = ".txt";
                dlg.Filter = "TXT (.txt)|*.txt";
                bool? result = dlg.ShowDialog();

                if (result == true)
                {
                    // Writes the whole log, replacing the file if it already exists.
                    File.WriteAllText(dlg.FileName, ImportLog);

                    CustomQuestionMediumView view = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow);
                    view.Owner = Application.Current.MainWindow;
                    view.DataContext = this;
                    result = view.ShowDialog();

                    if (result == true)
                    {
                        // UseShellExecute with an empty verb opens the file through the shell's
                        // default action for .txt files.
                        Process process = new Process();
                        process.StartInfo.FileName = dlg.FileName;
                        process.StartInfo.UseShellExecute = true;
                        process.StartInfo.Verb = "";
                        try
                        {
                            process.Start();
                        }
                        catch (Exception)
                        {
                            // If no program can open the file, the exception is swallowed and an
                            // error dialog is shown on the UI thread through the dispatcher.
                            Application.Current.Dispatcher.Invoke((Action)delegate
                            {
                                CustomErrorView customErrorView = new CustomErrorView(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile);
                                customErrorView.Owner = Application.Current.MainWindow;
                                customErrorView.DataContext = this;
                                customErrorView.ShowDialog();
                            });
                        }
                    }
                }
            }
        }
    }
}
