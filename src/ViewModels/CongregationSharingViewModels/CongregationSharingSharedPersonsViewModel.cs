/*
 * Drives the screen that manages who the congregation's data is shared with: adding people,
 * editing each shared person's access rights, removing them, and backing up or restoring the whole
 * shared-person list. Selecting a shared person loads a JSON round-tripped copy of its UserAccess
 * into SelectedUserAccess, so edits happen on that copy until SaveUserAccess writes it back and
 * calls UpdateSharedPerson. Edits to that copy and changes of role type both set
 * UserAccessChanged, which gates the save and reset commands. Several commands open a modal window
 * whose DataContext is this view model, so the window reads and writes the same selection
 * properties the command then acts on. Backups are a password-protected zip holding one encrypted
 * JSON file, and both restore paths extract into the temp folder and pass each loaded entry to
 * AddSharedPerson.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.CongregationViews;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationSharingViewModels
{
    class CongregationSharingSharedPersonsViewModel : ObservableObject
    {
        /// <summary>
        /// Shared program state; the person lists, settings, current user access and every add,
        /// update and remove call for shared persons go through this object.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Created once in the constructor so the same delegate is attached to each fresh
        /// UserAccess copy made in SetSelectedUserAccess.
        /// </summary>
        private PropertyChangedEventHandler _userAccessChangedEventHandler;
        private Person _selectedFilterPerson;
        private UserAccess _selectedUserAccess;
        /// <summary>
        /// Zero means no role picked; any other value is cast to Roles when recommended access is
        /// loaded.
        /// </summary>
        private int _selectedRoleType;
        private bool _showEveryone;
        private SharedPerson _selectedSharedPerson;
        private bool _userAccessChanged;
        /// <summary>
        /// Starts at -1, for which ElementAtOrDefault returns the default, so an automatic-backup
        /// restore does nothing until the selection window sets a valid index.
        /// </summary>
        private int _selectedAutomaticBackupIndex = -1;
        private bool _isProcessing;

        public CongregationSharingSharedPersonsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
            _userAccessChangedEventHandler = UpdateUserAccessChanged;
        }

        /// <summary>
        /// Person picked in the add window; AddSharedPersonExecute reads it after that window
        /// closes with a true result.
        /// </summary>
        public Person SelectedFilterPerson
        {
            get { return _selectedFilterPerson; }
            set 
            {
                if (_selectedFilterPerson != value)
                {
                    _selectedFilterPerson = value;
                    RaisePropertyChanged("SelectedFilterPerson");
                    // IsFilterPersonSelected is computed from this field, so its notification must
                    // be raised here as well.
                    RaisePropertyChanged("IsFilterPersonSelected");
                }
            }
        }

        public UserAccess SelectedUserAccess
        {
            get { return _selectedUserAccess; }
            set 
            {
                if (_selectedUserAccess != value)
                {
                    _selectedUserAccess = value;
                    RaisePropertyChanged("SelectedUserAccess");
                }
            }
        }

        public int SelectedRoleType
        {
            get { return _selectedRoleType; }
            set 
            {
                if (_selectedRoleType != value)
                {
                    _selectedRoleType = value;
                    RaisePropertyChanged("SelectedRoleType");
                    // Picking a role at once overwrites the working access copy with that role's
                    // recommended defaults and marks it changed; setting the value back to 0
                    // leaves the access as it is.
                    ChangeRecommendedUserAccess();
                }
            }
        }

        public bool ShowEveryone
        {
            get { return _showEveryone; }
            set 
            {
                if (_showEveryone != value)
                {
                    _showEveryone = value;
                    RaisePropertyChanged("ShowEveryone");
                    // PersonsList has no backing field, so bindings only refresh through this
                    // notification.
                    RaisePropertyChanged("PersonsList");
                }
            }
        }

        /// <summary>
        /// With ShowEveryone false this returns the appointed list; with it true it filters
        /// PersonsListHere down to people whose Privilege is neither No nor UBP, building a new
        /// list on each read.
        /// </summary>
        public List<Person> PersonsList
        {
            get 
            {
                if (!ShowEveryone)
                {
                    return JWSchedulerDataObject.PersonsListAppointed;
                }
                else
                {
                    return JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege != Privilege.No && x.Privilege != Privilege.UBP).ToList();
                }
            }
        }

        public SharedPerson SelectedSharedPerson
        {
            get { return _selectedSharedPerson; }
            set 
            {
                if (_selectedSharedPerson != value)
                {
                    _selectedSharedPerson = value;
                    RaisePropertyChanged("SelectedSharedPerson");
                    RaisePropertyChanged("IsSharedPersonSelected");
                    RaisePropertyChanged("IsMeSelected");
                    RaisePropertyChanged("SelectedSharedPersonName");
                    // Each new selection reloads the working access copy, which also clears
                    // UserAccessChanged and the role type.
                    SetSelectedUserAccess();
                }
            }
        }

        public string SelectedSharedPersonName
        {
            get
            {
                if (SelectedSharedPerson != null)
                {
                    // Returns null when nothing is selected, so bound text shows empty.
                    return SelectedSharedPerson.FullNameReverse;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool UserAccessChanged
        {
            get { return _userAccessChanged; }
            set 
            {
                if (_userAccessChanged != value)
                {
                    _userAccessChanged = value;
                    RaisePropertyChanged("UserAccessChanged");
                }
            }
        }

        /// <summary>
        /// Plain property without change notification; RemoveSharedPersonExecute passes its current
        /// value to RemoveSharedPerson.
        /// </summary>
        public bool RemotelyDeleteData { get; set; }

        public bool IsFilterPersonSelected
        {
            get
            {
                return SelectedFilterPerson != null;
            }
        }

        public bool IsSharedPersonSelected
        {
            get { return SelectedSharedPerson != null; }
        }

        public bool IsMeSelected
        {
            // True only when the selected entry's ID equals the SharedPersonID stored in this
            // user's settings.
            get { return SelectedSharedPerson != null && SelectedSharedPerson.ID == JWSchedulerDataObject.Settings.SharedPersonID; }
        }

        public int SelectedAutomaticBackupIndex
        {
            get { return _selectedAutomaticBackupIndex; }
            set
            {
                if (_selectedAutomaticBackupIndex != value)
                {
                    _selectedAutomaticBackupIndex = value;
                    RaisePropertyChanged("SelectedAutomaticBackupIndex");
                }
            }
        }

        /// <summary>
        /// Set true around long restore work and back to false when it ends or fails, so the view
        /// can show a busy state.
        /// </summary>
        public bool IsProcessing
        {
            get { return _isProcessing; }
            set
            {
                if (_isProcessing != value)
                {
                    _isProcessing = value;
                    RaisePropertyChanged("IsProcessing");
                }
            }
        }

        /// <summary>
        /// Builds the editable copy of the selected person's access. The flag and role type are
        /// cleared first; because SelectedRoleType becomes 0, ChangeRecommendedUserAccess makes no
        /// change during the reset.
        /// </summary>
        private void SetSelectedUserAccess()
        {
            UserAccessChanged = false;
            SelectedRoleType = 0;

            if (SelectedSharedPerson != null && SelectedSharedPerson.UserAccess != null)
            {
                // Serializing and deserializing gives a new UserAccess instance, so edits in the
                // view do not touch SelectedSharedPerson.UserAccess until the save command assigns
                // it.
                string userAccesJson = JsonConvert.SerializeObject(SelectedSharedPerson.UserAccess);

                // An empty serialization falls back to default access instead of deserializing
                // nothing.
                if (!string.IsNullOrEmpty(userAccesJson))
                {
                    SelectedUserAccess = JsonConvert.DeserializeObject<UserAccess>(userAccesJson);
                }
                else
                {
                    SelectedUserAccess = new UserAccess();
                }
            }
            else
            {
                // No selection or no stored access yields a fresh default UserAccess, so
                // SelectedUserAccess is not null after this method.
                SelectedUserAccess = new UserAccess();
            }

            // Subscribed after the assignment, so loading the copy does not itself mark it
            // changed; only later edits to its properties do.
            SelectedUserAccess.PropertyChanged += _userAccessChangedEventHandler;
        }

        /// <summary>
        /// Applies the role's recommended access to the working copy; it runs only when a copy
        /// exists and a nonzero role is chosen.
        /// </summary>
        private void ChangeRecommendedUserAccess()
        {
            if (SelectedUserAccess != null && SelectedRoleType != 0)
            {
                // For example, a SelectedRoleType whose value matches Roles.AppointedAccess loads
                // that role's defaults, replacing whatever the user had ticked.
                SelectedUserAccess.LoadRecommendedUserAccess((Roles)SelectedRoleType);

                // If this Shared Person is me, don't let myself remove my access
                if (SelectedSharedPerson.ID == JWSchedulerDataObject.Settings.SharedPersonID)
                {
                    // Applied after the defaults, so the recommended set cannot lower the current
                    // user's own congregation sharing access below Edit.
                    SelectedUserAccess.CongregationSharingAccess = ViewAccessTypes.Edit;
                }

                // Marked changed even if the recommended values equal the ones already held.
                UserAccessChanged = true;
            }
        }

        /// <summary>
        /// Any property change on the working copy, whatever its name, counts as an unsaved change.
        /// </summary>
        private void UpdateUserAccessChanged(object sender, PropertyChangedEventArgs e)
        {
            UserAccessChanged = true;
        }

        #region Commands

        /// <summary>
        /// Each read builds a new RelayCommand around the execute and can-execute pair below.
        /// </summary>
        public ICommand AddSharedPerson
        {
            get
            {
                return new RelayCommand(AddSharedPersonExecute, CanAddSharedPersonExecute);
            }
        }
        /// <summary>
        /// Allowed only when the program is not loading and the current user has Edit access to
        /// congregation sharing; the backup and restore commands use the same rule.
        /// </summary>
        private bool CanAddSharedPersonExecute()
        {
            return (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit);
        }
        private void AddSharedPersonExecute()
        {
            // The add window starts with the appointed-only person list.
            ShowEveryone = false;

            CongregationSharingAddSharedPersonView window = new CongregationSharingAddSharedPersonView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            // Only a true result continues; cancelling or closing the window adds nothing.
            if (window.ShowDialog() == true)
            {
                if (SelectedFilterPerson != null)
                {
                    // Check to see if the email address is valid
                    if (!HelperMethods.EmailAddressValid(SelectedFilterPerson.Email))
                    {
                        CustomErrorSmallView customErrorSmallView = new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.SharedPersonInvalidEmail)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        customErrorSmallView.ShowDialog();

                        return;
                    }

                    // Check to see if there is already a Shared Person with the same Email or with the same ID as the selected Person
                    if (JWSchedulerDataObject.SharedPersons.Any(x => x.ID == SelectedFilterPerson.PersonID || (!string.IsNullOrWhiteSpace(x.Email) && x.Email.Trim() == SelectedFilterPerson.Email.Trim())))
                    {
                        CustomErrorSmallView customErrorSmallView = new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.PersonAlreadyShared)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        customErrorSmallView.ShowDialog();

                        return;
                    }

                    // If the Person has no privilege, double check to see if they want to share their data with them
                    if (SelectedFilterPerson.Privilege == Privilege.No)
                    {
                        CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.AreYouSure, JWSchedulerDataObject.ProgramUI.CongregationSharingAppointedBrothers)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        bool? dialogResult = customWarningSmallView.ShowDialog();

                        // A false or null result, such as closing the warning, cancels the add.
                        if (dialogResult != true)
                        {
                            return;
                        }
                    }

                    UserAccess userAccess = new UserAccess();
                    // People with Privilege.E get the EveryoneAccess defaults; every other
                    // privilege gets the AppointedAccess defaults.
                    userAccess.LoadRecommendedUserAccess(SelectedFilterPerson.Privilege == Privilege.E ? Roles.EveryoneAccess : Roles.AppointedAccess);

                    SharedPerson sharedPerson = new SharedPerson()
                    {
                        ID = SelectedFilterPerson.PersonID,
                        Email = SelectedFilterPerson.Email.ToLower().Trim(),
                        ExpiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_ADD_SHARED_PERSON).ToUniversalTime(),
                        UserAccess = userAccess,
                        FirstConnect = true,
                    };

                    // Selected before being added, so SetSelectedUserAccess loads a copy of the
                    // new entry's access into the editor.
                    SelectedSharedPerson = sharedPerson;
                    JWSchedulerDataObject.AddSharedPerson(SelectedSharedPerson, false);
                }
            }
        }

        public ICommand BackupSharedPersons
        {
            get
            {
                return new RelayCommand(BackupSharedPersonsExecuteAsync, CanBackupSharedPersonsExecute);
            }
        }
        private bool CanBackupSharedPersonsExecute()
        {
            return (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit);
        }
        /// <summary>
        /// Writes the current shared-person list to a user-chosen backup file; despite the name it
        /// runs synchronously on the UI thread.
        /// </summary>
        private void BackupSharedPersonsExecuteAsync()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                FileName = DateTime.Now.ToString("yyyy-MM-dd") + " " + JWSchedulerDataObject?.Congregation?.Name + " Shared Persons Backup "
                + ProgramConstants.PROGRAM_VERSION.Replace(".", "") + "-" + ProgramConstants.BUILD_VERSION,
                DefaultExt = ".NWSchedulerBackup",
                Filter = "New World Scheduler Backup (.NWSchedulerBackup)|*.NWSchedulerBackup"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    FileWriter fileWriter = new FileWriter(JWSchedulerDataObject);
                    // The temp folder is emptied before the staging file is written into it.
                    fileWriter.ClearTempFolder(true);

                    // Load data to a temp folder
                    string sharedPersonsPath = ProgramConstants.TEMP_FOLDER + ProgramConstants.SHARED_PERSONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
                    // The whole SharedPersons list is serialized to JSON and encrypted with
                    // DATA_KEY before it reaches disk.
                    string sharedPersonsFileContents = StringCipher.EncryptLocalData2024(JsonConvert.SerializeObject(JWSchedulerDataObject.SharedPersons), JWSchedulerDataObject.Config.DATA_KEY);
                    File.WriteAllText(sharedPersonsPath, sharedPersonsFileContents);

                    using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                    {
                        // The zip password is the SHA-256 hash string of ZIP_KEY; the file restore
                        // computes the same value to open the archive.
                        zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
                        zip.Encryption = Ionic.Zip.EncryptionAlgorithm.WinZipAes256;

                        // Stored at the archive root, so extracting into TEMP_FOLDER puts the file
                        // at the path the restore code checks.
                        zip.AddFile(sharedPersonsPath, "/");

                        zip.Save(saveFileDialog.FileName);
                    }

                    CustomMessageInformationSmallView customMessageInformationSmallView1 = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.BackupSuccessful)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    customMessageInformationSmallView1.ShowDialog();
                }
                catch (Exception ex)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CustomErrorSmallView customErrorSmallView = new(JWSchedulerDataObject.ProgramUI.BackupFailed)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        customErrorSmallView.ShowDialog();

                        CustomErrorCrashView customErrorCrashView = new(ex.ToString())
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        customErrorCrashView.ShowDialog();
                        return;
                    });
                }
            }
        }

        public ICommand RestoreSharedPersons
        {
            get
            {
                return new RelayCommand(RestoreSharedPersonsExecuteAsync, CanRestoreSharedPersonsExecute);
            }
        }
        private bool CanRestoreSharedPersonsExecute()
        {
            return (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit);
        }
        /// <summary>
        /// Asks for confirmation before showing the restore window, since a restore affects all
        /// shared persons; only a true result continues.
        /// </summary>
        private void RestoreSharedPersonsExecuteAsync()
        {
            CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningAffectAllSharedPersons, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = customWarningSmallView.ShowDialog();

            if (dialogResult == true)
            {
                CongregationSharingRestoreSharedPersonsView window = new CongregationSharingRestoreSharedPersonsView
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                window.ShowDialog();
            }
        }

        public ICommand RestoreSharedPersonsFromAutomaticBackup
        {
            get
            {
                return new RelayCommand(RestoreSharedPersonsFromAutomaticBackupExecuteAsync, CanRestoreSharedPersonsFromAutomaticBackupExecute);
            }
        }
        private bool CanRestoreSharedPersonsFromAutomaticBackupExecute()
        {
            return (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit);
        }
        /// <summary>
        /// async void wrapper for the command; exceptions from the awaited task land in this catch.
        /// </summary>
        private async void RestoreSharedPersonsFromAutomaticBackupExecuteAsync()
        {
            try
            {
                await ProcessRestoreSharedPersonsFromAutomaticBackupAsync();
            }
            catch (Exception ex)
            {
                // Clears the busy state that the failed restore may have left set.
                IsProcessing = false;

                CustomErrorCrashView customErrorCrashView = new CustomErrorCrashView("Error RestoreSharedPersonsFromAutomaticBackup() - " + ex.ToString())
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                customErrorCrashView.ShowDialog();
            }
        }
        private async Task ProcessRestoreSharedPersonsFromAutomaticBackupAsync()
        {
            // Refreshes AutomaticBackups before the selection window lists them.
            JWSchedulerDataObject.LoadAutomaticBackups();

            // Now show a screen with a list of automated backups found, then give the user a choice to select one
            BackupRestoreSelectAutomaticBackupView window = new BackupRestoreSelectAutomaticBackupView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = window.ShowDialog();

            // The selection window writes SelectedAutomaticBackupIndex; an index of -1 or past the
            // end yields null and nothing is restored.
            if (dialogResult == true && JWSchedulerDataObject.AutomaticBackups.ElementAtOrDefault(SelectedAutomaticBackupIndex) != null)
            {
                IsProcessing = true;

                // Extraction runs on a worker thread so the window stays responsive; execution
                // continues after the await once it finishes.
                await Task.Run(() =>
                {
                    JWSchedulerDataObject.FileReader.ExtractBackupFile(JWSchedulerDataObject.AutomaticBackups.ElementAtOrDefault(SelectedAutomaticBackupIndex).FilePath, true);
                });

                // The same staged file name that the manual backup writes.
                string bakupSharedPersonsFilePath = ProgramConstants.TEMP_FOLDER + ProgramConstants.SHARED_PERSONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;

                if (File.Exists(bakupSharedPersonsFilePath))
                {
                    List<SharedPerson> sharedPersons = JWSchedulerDataObject.FileReader.LoadSharedPersons(bakupSharedPersonsFilePath);

                    if (sharedPersons.Count > 0)
                    {
                        // Make sure no shared persons with the same email as mine exists in the backup file
                        foreach (var sharedPerson in sharedPersons.Where(x => x.Email != JWSchedulerDataObject.Settings.Email))
                        {
                            JWSchedulerDataObject.AddSharedPerson(sharedPerson, false);
                        }
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CustomErrorSmallView customErrorSmallView = new("No Shared Persons found in this Automatic Backup")
                            {
                                Owner = Application.Current.MainWindow,
                                DataContext = this
                            };
                            customErrorSmallView.ShowDialog();

                            return;
                        });
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CustomErrorSmallView customErrorSmallView = new("No Shared Persons found in this Automatic Backup")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        customErrorSmallView.ShowDialog();

                        return;
                    });
                }

                // Reached after either the load or the not-found message.
                IsProcessing = false;
            }
        }

        public ICommand RestoreSharedPersonsFromFile
        {
            get
            {
                return new RelayCommand(RestoreSharedPersonsFromFileExecuteAsync, CanRestoreSharedPersonsFromFileExecute);
            }
        }
        private bool CanRestoreSharedPersonsFromFileExecute()
        {
            return (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit);
        }
        /// <summary>
        /// Starts the file restore; the returned task is not awaited here.
        /// </summary>
        private void RestoreSharedPersonsFromFileExecuteAsync()
        {
            ProcessRestoreSharedPersonsFromFile();
        }
        /// <summary>
        /// Picks a backup archive, clears the temp folder, extracts the archive there, finds the
        /// shared-persons file under its current or older name, and adds every loaded entry except
        /// the current user's own.
        /// </summary>
        private async Task ProcessRestoreSharedPersonsFromFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Both the backup extension and plain .zip files are offered.
            openFileDialog.Filter = "New World Scheduler Backup|*.NWSchedulerBackup;*.zip";

            if (openFileDialog.ShowDialog() == true)
            {
                IsProcessing = true;

                FileWriter fileWriter = new FileWriter(JWSchedulerDataObject);
                // Clearing first means the File.Exists checks below can only find files from this
                // archive, not from an earlier extraction.
                await Task.Run(() => 
                {
                    fileWriter.ClearTempFolder(true);
                });

                try
                {
                    using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(openFileDialog.FileName))
                    {
                        // Must equal the password set by the backup command, or the archive cannot
                        // be read.
                        zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);

                        // Existing files of the same name in the temp folder are overwritten
                        // without prompting.
                        await Task.Run(() => zip.ExtractAll(ProgramConstants.TEMP_FOLDER, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently));

                        // Name used by older backups; it is tried only when the current name is
                        // absent.
                        string legacySharedPersonsFileName = "SharedPersonsBackup.json";
                        string sharedPersonsFileName = ProgramConstants.SHARED_PERSONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
                        string backupSharedPersonsFilePath;

                        // Fall back to the older backup file name
                        if (File.Exists(ProgramConstants.TEMP_FOLDER + sharedPersonsFileName))
                        {
                            backupSharedPersonsFilePath = ProgramConstants.TEMP_FOLDER + sharedPersonsFileName;
                        }
                        else if (File.Exists(ProgramConstants.TEMP_FOLDER + legacySharedPersonsFileName))
                        {
                            backupSharedPersonsFilePath = ProgramConstants.TEMP_FOLDER + legacySharedPersonsFileName;
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                CustomErrorSmallView customErrorSmallView = new(JWSchedulerDataObject.ProgramUI.FileNotValidSharedPersonsBackup)
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                };
                                customErrorSmallView.ShowDialog();

                                return;
                            });

                            // Clears the busy state here because this early return skips the reset
                            // at the end.
                            IsProcessing = false;
                            return;
                        }

                        // Loads the list from whichever of the two files was found.
                        List<SharedPerson> sharedPersons = JWSchedulerDataObject.FileReader.LoadSharedPersons(backupSharedPersonsFilePath);

                        if (sharedPersons.Count > 0)
                        {
                            // Make sure no shared persons with the same email as mine exists in the backup file
                            foreach (var sharedPerson in sharedPersons.Where(x => x.Email != JWSchedulerDataObject.Settings.Email))
                            {
                                JWSchedulerDataObject.AddSharedPerson(sharedPerson, false);
                            }
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                CustomErrorSmallView customErrorSmallView = new("No Shared Persons found in Backup file")
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                };
                                customErrorSmallView.ShowDialog();

                                return;
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CustomErrorSmallView customErrorSmallView = new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.FileNotValidSharedPersonsBackup)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        customErrorSmallView.ShowDialog();

                        CustomErrorCrashView customErrorCrashView = new CustomErrorCrashView("Error RestoreSharedPersons() - " + ex.ToString())
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        customErrorCrashView.ShowDialog();

                        return;
                    });
                }

                // Reached after a successful load, an empty backup, or a caught error.
                IsProcessing = false;
            }
        }

        public ICommand SaveUserAccess
        {
            get
            {
                return new RelayCommand(SaveUserAccessExecute, CanSaveUserAccessExecute);
            }
        }

        /// <summary>
        /// Needs pending changes, a selection not flagged for remote data deletion, Edit access for
        /// the current user and a program that is not loading.
        /// </summary>
        private bool CanSaveUserAccessExecute()
        {
            return UserAccessChanged == true && SelectedSharedPerson != null && !SelectedSharedPerson.RemotelyDeleteData && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading;
        }

        private void SaveUserAccessExecute()
        {
            CustomAreYouSure window = new CustomAreYouSure
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = window.ShowDialog();

            if (dialogResult == true)
            {
                if (SelectedSharedPerson != null)
                {
                    // Cleared first so the save button disables as soon as the save starts.
                    UserAccessChanged = false;
                    // From here the editor and the shared person hold the same UserAccess
                    // instance.
                    SelectedSharedPerson.UserAccess = SelectedUserAccess;

                    JWSchedulerDataObject.UpdateSharedPerson();

                    // When the saved entry is the current user's own, the running session's access
                    // is updated too.
                    if (SelectedSharedPerson != null && SelectedSharedPerson.ID == JWSchedulerDataObject.Settings.SharedPersonID)
                    {
                        JWSchedulerDataObject.UpdateUserAccess(SelectedUserAccess);
                    }

                    CustomMessageInformationSmallView customMessageInformationSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    customMessageInformationSmallView.ShowDialog();
                }
                else
                {
                    CustomErrorSmallView customErrorSmallView = new CustomErrorSmallView("User Access save error. Please try again.")
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    customErrorSmallView.ShowDialog();
                }
            }
        }

        public ICommand ResetUserAccess
        {
            get
            {
                return new RelayCommand(ResetUserAccessExecute, CanResetUserAccessExecute);
            }
        }

        private bool CanResetUserAccessExecute()
        {
            return UserAccessChanged == true && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && SelectedSharedPerson != null && !SelectedSharedPerson.RemotelyDeleteData && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Discards unsaved edits after confirmation by reloading a fresh copy of the stored
        /// access, which also clears the changed flag and the role type.
        /// </summary>
        private void ResetUserAccessExecute()
        {
            CustomAreYouSure window = new CustomAreYouSure
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = window.ShowDialog();

            if (dialogResult == true)
            {
                SetSelectedUserAccess();
            }
        }

        public ICommand RemoveSharedPerson
        {
            get
            {
                return new RelayCommand(RemoveSharedPersonExecute, CanRemoveSharedPersonExecute);
            }
        }

        private bool CanRemoveSharedPersonExecute()
        {
            // Besides the usual rule, a shared person must be selected and it must not be the
            // current user's own entry.
            return (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Loading && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit && SelectedSharedPerson != null && (SelectedSharedPerson.ID != JWSchedulerDataObject.Settings.SharedPersonID));
        }
        private void RemoveSharedPersonExecute()
        {
            CongregationSharingRemovePersonView window = new CongregationSharingRemovePersonView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            // The remove window shares this view model, so RemotelyDeleteData holds whatever it
            // set when it closed.
            bool? dialogResult = window.ShowDialog();

            if (dialogResult == true)
            {
                // Removal is by ID, with the flag passed along as read at this moment.
                JWSchedulerDataObject.RemoveSharedPerson(SelectedSharedPerson.ID, RemotelyDeleteData);
            }
        }

        #endregion
    }
}
