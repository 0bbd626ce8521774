/*
 * Drives a help page made of collapsible sections that act like an accordion, where at most one
 * section is open at a time. Each section has a private flag, a public bool property the view
 * binds to, and a command that flips that property. When a setter opens a section, it calls
 * CloseOtherExpanded, which sets every other section's property to false. Those false writes raise
 * change notifications but never call back into CloseOtherExpanded, so the chain ends after one
 * pass. Separate commands open log folders through the shell and toggle the Sample flag on the
 * shared congregation data.
 */
using System.Diagnostics;
using System.Windows.Input;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.OtherViewModels
{
    class HelpViewModel : ObservableObject
    {
        /// <summary>
        /// Backing flags for the section properties below. All start false, so the page opens with
        /// every section collapsed. Write them only through their properties, because writing a
        /// field directly skips both the change notification and the closing of other sections.
        /// </summary>
        private bool _isExpandedGettingStarted;
        private bool _isExpandedInstallingUpdating;
        private bool _isExpandedImportExport;
        private bool _isExpandedRoles;
        private bool _isExpandedCongregation;
        private bool _isExpandedCongregationSharing;
        private bool _isExpandedPersons;
        private bool _isExpandedSchedule;
        private bool _isExpandedTerritories;
        private bool _isExpandedNWPublisherApp;
        private bool _isExpandedNWPublisherAppSettings;
        private bool _isExpandedPrintingEmailing;
        private bool _isExpandedReportsSchedules;
        private bool _isExpandedMe;
        private bool _isExpandedOther;

        /// <summary>
        /// Keeps the data object passed in so ChangeSampleCongregation can change its congregation.
        /// Nothing here checks it for null, so a null argument only fails when that command runs.
        /// </summary>
        public HelpViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Has no setter, so the reference is fixed for the view model's lifetime, though the
        /// object it points to can still change.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Each command property builds a new RelayCommand every time it is read. The command holds
        /// no state, so repeated reads behave the same. Running it inverts the section's property,
        /// so one button both opens and closes the section.
        /// </summary>
        public ICommand ExpandGettingStarted => new RelayCommand(ExpandGettingStartedExecute);

        /// <summary>
        /// Goes through the property rather than the field, so opening this section also collapses
        /// whichever section was open before.
        /// </summary>
        private void ExpandGettingStartedExecute()
        {
            IsExpandedGettingStarted = !IsExpandedGettingStarted;
        }
        public ICommand ExpandInstallingUpdating => new RelayCommand(ExpandInstallingUpdatingExecute);

        private void ExpandInstallingUpdatingExecute()
        {
            IsExpandedInstallingUpdating = !IsExpandedInstallingUpdating;
        }

        public ICommand ExpandImportExport => new RelayCommand(ExpandImportExportExecute);

        private void ExpandImportExportExecute()
        {
            IsExpandedImportExport = !IsExpandedImportExport;
        }
        
        public ICommand ExpandRoles => new RelayCommand(ExpandRolesExecute);

        private void ExpandRolesExecute()
        {
            IsExpandedRoles = !IsExpandedRoles;

        }
        
        public ICommand ExpandCongregation => new RelayCommand(ExpandCongregationExecute);
        
        private void ExpandCongregationExecute()
        {
            IsExpandedCongregation = !IsExpandedCongregation;
        }

        public ICommand ExpandCongregationSharing => new RelayCommand(ExpandCongregationSharingExecute);

        private void ExpandCongregationSharingExecute()
        {
            IsExpandedCongregationSharing = !IsExpandedCongregationSharing;
        }
        
        public ICommand ExpandPersons => new RelayCommand(ExpandPersonsExecute);
        
        private void ExpandPersonsExecute()
        {
            IsExpandedPersons = !IsExpandedPersons;
        }
        
        public ICommand ExpandSchedule => new RelayCommand(ExpandScheduleExecute);

        private void ExpandScheduleExecute()
        {
            IsExpandedSchedule = !IsExpandedSchedule;
        }
        
        public ICommand ExpandTerritories => new RelayCommand(ExpandTerritoriesExecute);

        private void ExpandTerritoriesExecute()
        {
            IsExpandedTerritories = !IsExpandedTerritories;
        }
        
        /// <summary>
        /// NWPublisherApp and NWPublisherAppSettings are separate sections with separate flags, so
        /// opening one closes the other like any other pair.
        /// </summary>
        public ICommand ExpandNWPublisherApp => new RelayCommand(ExpandNWPublisherAppExecute);

        private void ExpandNWPublisherAppExecute()
        {
            IsExpandedNWPublisherApp = !IsExpandedNWPublisherApp;
        }
        
        public ICommand ExpandNWPublisherAppSettings => new RelayCommand(ExpandNWPublisherAppSettingsExecute);

        private void ExpandNWPublisherAppSettingsExecute()
        {
            IsExpandedNWPublisherAppSettings = !IsExpandedNWPublisherAppSettings;
        }

        public ICommand ExpandPrintingEmailing => new RelayCommand(ExpandPrintingEmailingExecute);

        private void ExpandPrintingEmailingExecute()
        {
            IsExpandedPrintingEmailing = !IsExpandedPrintingEmailing;
        }

        public ICommand ExpandReportsSchedules => new RelayCommand(ExpandReportsSchedulesExecute);

        private void ExpandReportsSchedulesExecute()
        {
            IsExpandedReportsSchedules = !IsExpandedReportsSchedules;
        }
        
        public ICommand ExpandMe => new RelayCommand(ExpandMeExecute);

        private void ExpandMeExecute()
        {
            IsExpandedMe = !IsExpandedMe;
        }
        
        /// <summary>
        /// Every section follows the same pattern. A new section needs a field, a command, a
        /// property, a HelpTypes member and a branch in CloseOtherExpanded.
        /// </summary>
        public ICommand ExpandOther => new RelayCommand(ExpandOtherExecute);

        private void ExpandOtherExecute()
        {
            IsExpandedOther = !IsExpandedOther;
        }

        /// <summary>
        /// Each of the four log commands opens a different folder constant with the same steps;
        /// only FileName differs.
        /// </summary>
        public ICommand OpenErrorLogs => new RelayCommand(OpenErrorLogsExecute);

        private void OpenErrorLogsExecute()
        {
            // The Process targets a folder path rather than a program. With UseShellExecute the
            // operating system shell decides how to open it, which for a folder normally means a
            // file browser window.
            Process folder = new Process();

            folder.StartInfo.FileName = ProgramConstants.ERROR_LOGS_FOLDER;
            // Needed for a folder path, because without the shell Start would try to run the path
            // as an executable and fail.
            folder.StartInfo.UseShellExecute = true;
            // An empty verb asks the shell for the item's default action rather than a named one
            // such as print.
            folder.StartInfo.Verb = "";

            try
            {
                // Start throws if the shell cannot open the path, for example when the folder does
                // not exist yet. The empty catch discards every exception, so the click does
                // nothing and the user sees no message.
                folder.Start();
            }
            catch
            {
                // no-op
            }
        }
        
        /// <summary>
        /// Same steps as OpenErrorLogsExecute, aimed at the data maintenance log folder.
        /// </summary>
        public ICommand OpenDataMaintenanceLogs => new RelayCommand(OpenDataMaintenanceLogsExecute);

        private void OpenDataMaintenanceLogsExecute()
        {
            Process folder = new Process();

            folder.StartInfo.FileName = ProgramConstants.DATA_MAINTENANCE_LOGS_FOLDER;
            folder.StartInfo.UseShellExecute = true;
            folder.StartInfo.Verb = "";

            try
            {
                folder.Start();
            }
            catch
            {
                // no-op
            }
        }

        /// <summary>
        /// Same steps as OpenErrorLogsExecute, aimed at the expired-data log folder.
        /// </summary>
        public ICommand OpenDataExpiredLogs => new RelayCommand(OpenDataExpiredLogsExecute);

        private void OpenDataExpiredLogsExecute()
        {
            Process folder = new Process();

            folder.StartInfo.FileName = ProgramConstants.DATA_EXPIRED_LOGS_FOLDER;
            folder.StartInfo.UseShellExecute = true;
            folder.StartInfo.Verb = "";

            try
            {
                folder.Start();
            }
            catch
            {
                // no-op
            }
        }

        /// <summary>
        /// The command is called changed logs, but the folder it opens is the add, update and
        /// delete log constant.
        /// </summary>
        public ICommand OpenDataChangedLogs => new RelayCommand(OpenDataChangedLogsExecute);

        private void OpenDataChangedLogsExecute()
        {
            Process folder = new Process();

            folder.StartInfo.FileName = ProgramConstants.DATA_ADD_UPDATE_DELETE_LOGS_FOLDER;
            folder.StartInfo.UseShellExecute = true;
            folder.StartInfo.Verb = "";

            try
            {
                folder.Start();
            }
            catch
            {
                // no-op
            }
        }

        public ICommand ChangeSampleCongregation => new RelayCommand(ChangeSampleCongregationExecute);

        private void ChangeSampleCongregationExecute()
        {
            // Flips Sample on the congregation held by the shared data object. Other code holds
            // the same object, so the change is visible beyond this page. If Congregation is null,
            // this line throws NullReferenceException.
            JWSchedulerDataObject.Congregation.Sample = !JWSchedulerDataObject.Congregation.Sample;
        }

        public bool IsExpandedGettingStarted
        {
            get => _isExpandedGettingStarted;
            set
            {
                // Skips writes that change nothing. Without this check, the sweep setting an
                // already closed section to false would raise a needless notification, and setting
                // true on an open section would rerun the sweep.
                if (_isExpandedGettingStarted != value)
                {
                    _isExpandedGettingStarted = value;

                    // The string must match the property name exactly, or bound controls stop
                    // updating. Renaming the property means renaming this literal too.
                    RaisePropertyChanged("IsExpandedGettingStarted");

                    // Only opening triggers the sweep. Closing a section can leave all sections
                    // closed, which is allowed, so nothing else needs to change.
                    if (value)
                    {
                        // Runs after the field is set and the event is raised, so listeners see
                        // this section open before they see the previous one close. Example:
                        // Getting Started is open and the user opens Roles. Roles raises its
                        // change, then the sweep sets Getting Started to false, which raises once.
                        // The other sections are already false and raise nothing.
                        CloseOtherExpanded(HelpTypes.GettingStarted);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as IsExpandedGettingStarted, passing its own HelpTypes member so the sweep
        /// leaves this section open.
        /// </summary>
        public bool IsExpandedInstallingUpdating
        {
            get => _isExpandedInstallingUpdating;
            set
            {
                if (_isExpandedInstallingUpdating != value)
                {
                    _isExpandedInstallingUpdating = value;

                    RaisePropertyChanged("IsExpandedInstallingUpdating");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.InstallingUpdating);
                    }
                }
            }
        }

        public bool IsExpandedImportExport
        {
            get => _isExpandedImportExport;
            set
            {
                if (_isExpandedImportExport != value)
                {
                    _isExpandedImportExport = value;

                    RaisePropertyChanged("IsExpandedImportExport");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.ImportExport);
                    }
                }
            }
        }
        
        public bool IsExpandedRoles
        {
            get => _isExpandedRoles;
            set
            {
                if (_isExpandedRoles != value)
                {
                    _isExpandedRoles = value;

                    RaisePropertyChanged("IsExpandedRoles");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.Roles);
                    }
                }
            }
        }
        
        public bool IsExpandedCongregation
        {
            get => _isExpandedCongregation;
            set
            {
                if (_isExpandedCongregation != value)
                {
                    _isExpandedCongregation = value;

                    RaisePropertyChanged("IsExpandedCongregation");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.Congregation);
                    }
                }
            }
        }

        public bool IsExpandedCongregationSharing
        {
            get => _isExpandedCongregationSharing;
            set
            {
                if (_isExpandedCongregationSharing != value)
                {
                    _isExpandedCongregationSharing = value;

                    RaisePropertyChanged("IsExpandedCongregationSharing");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.CongregationSharing);
                    }
                }
            }
        }
        
        public bool IsExpandedPersons
        {
            get => _isExpandedPersons;
            set
            {
                if (_isExpandedPersons != value)
                {
                    _isExpandedPersons = value;

                    RaisePropertyChanged("IsExpandedPersons");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.Persons);
                    }
                }
            }
        }
        
        public bool IsExpandedSchedule
        {
            get => _isExpandedSchedule;
            set
            {
                if (_isExpandedSchedule != value)
                {
                    _isExpandedSchedule = value;

                    RaisePropertyChanged("IsExpandedSchedule");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.Schedule);
                    }
                }
            }
        }
        
        public bool IsExpandedTerritories
        {
            get => _isExpandedTerritories;
            set
            {
                if (_isExpandedTerritories != value)
                {
                    _isExpandedTerritories = value;

                    RaisePropertyChanged("IsExpandedTerritories");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.Territories);
                    }
                }
            }
        }

        /// <summary>
        /// Opening this closes NWPublisherAppSettings like any other section, even though the two
        /// are related topics.
        /// </summary>
        public bool IsExpandedNWPublisherApp
        {
            get => _isExpandedNWPublisherApp;
            set
            {
                if (_isExpandedNWPublisherApp != value)
                {
                    _isExpandedNWPublisherApp = value;

                    RaisePropertyChanged("IsExpandedNWPublisherApp");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.NWPublisherApp);
                    }
                }
            }
        }

        public bool IsExpandedNWPublisherAppSettings
        {
            get => _isExpandedNWPublisherAppSettings;
            set
            {
                if (_isExpandedNWPublisherAppSettings != value)
                {
                    _isExpandedNWPublisherAppSettings = value;

                    RaisePropertyChanged("IsExpandedNWPublisherAppSettings");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.NWPublisherAppSettings);
                    }
                }
            }
        }

        public bool IsExpandedPrintingEmailing
        {
            get => _isExpandedPrintingEmailing;
            set
            {
                if (_isExpandedPrintingEmailing != value)
                {
                    _isExpandedPrintingEmailing = value;

                    RaisePropertyChanged("IsExpandedPrintingEmailing");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.PrintingEmailing);
                    }
                }
            }
        }

        public bool IsExpandedReportsSchedules
        {
            get => _isExpandedReportsSchedules;
            set
            {
                if (_isExpandedReportsSchedules != value)
                {
                    _isExpandedReportsSchedules = value;

                    RaisePropertyChanged("IsExpandedReportsSchedules");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.ReportsSchedules);
                    }
                }
            }
        }

        public bool IsExpandedMe
        {
            get => _isExpandedMe;
            set
            {
                if (_isExpandedMe != value)
                {
                    _isExpandedMe = value;

                    RaisePropertyChanged("IsExpandedMe");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.Me);
                    }
                }
            }
        }
        
        /// <summary>
        /// Last section property. Like the rest, it depends on CloseOtherExpanded having a matching
        /// branch that skips it.
        /// </summary>
        public bool IsExpandedOther
        {
            get => _isExpandedOther;
            set
            {
                if (_isExpandedOther != value)
                {
                    _isExpandedOther = value;

                    RaisePropertyChanged("IsExpandedOther");

                    if (value)
                    {
                        CloseOtherExpanded(HelpTypes.Other);
                    }
                }
            }
        }

        /// <summary>
        /// Enforces the one-open-section rule by setting every section's property to false except
        /// the one named by helpType. Writes go through the properties, so each section that was
        /// open raises its own notification, and the setters' equality checks skip sections that
        /// are already closed. Every write here is false, so no setter calls back into this method
        /// and it cannot recurse. A helpType that matches no branch closes every section.
        /// </summary>
        private void CloseOtherExpanded(HelpTypes helpType)
        {
            // Each branch compares against one section's enum member. Branch order only changes
            // the order in which notifications fire.
            if (helpType != HelpTypes.GettingStarted)
            {
                IsExpandedGettingStarted = false;
            }

            if (helpType != HelpTypes.InstallingUpdating)
            {
                IsExpandedInstallingUpdating = false;
            }

            if (helpType != HelpTypes.ImportExport)
            {
                IsExpandedImportExport = false;
            }

            if (helpType != HelpTypes.Roles)
            {
                IsExpandedRoles = false;
            }

            if (helpType != HelpTypes.Congregation)
            {
                IsExpandedCongregation = false;
            }
            
            if (helpType != HelpTypes.CongregationSharing)
            {
                IsExpandedCongregationSharing = false;
            }

            if (helpType != HelpTypes.Persons)
            {
                IsExpandedPersons = false;
            }

            if (helpType != HelpTypes.Schedule)
            {
                IsExpandedSchedule = false;
            }

            if (helpType != HelpTypes.Territories)
            {
                IsExpandedTerritories = false;
            }

            if (helpType != HelpTypes.NWPublisherApp)
            {
                IsExpandedNWPublisherApp = false;
            }

            if (helpType != HelpTypes.NWPublisherAppSettings)
            {
                IsExpandedNWPublisherAppSettings = false;
            }

            if (helpType != HelpTypes.PrintingEmailing)
            {
                IsExpandedPrintingEmailing = false;
            }

            if (helpType != HelpTypes.ReportsSchedules)
            {
                IsExpandedReportsSchedules = false;
            }

            if (helpType != HelpTypes.Me)
            {
                IsExpandedMe = false;
            }

            // A section added later needs its own branch like this one, or opening another section
            // will leave it open.
            if (helpType != HelpTypes.Other)
            {
                IsExpandedOther = false;
            }
        }
    }
}
