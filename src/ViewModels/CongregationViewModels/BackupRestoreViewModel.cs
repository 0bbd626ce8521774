using Ionic.Zip;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using JW_Scheduler.Views.OtherViews;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// Backing up all data to a file the user chooses (the same encrypted zip as the automatic backups), and restoring all data
    /// from such a file or from an automatic backup.
    /// </summary>
    internal class BackupRestoreViewModel : ObservableObject
    {
        public BackupRestoreViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public ICommand BackupAllData => new RelayCommand(BackupAllDataExecute);
        public ICommand RestoreFromAutomaticBackup => new RelayCommand(RestoreFromAutomaticBackupExecute);
        public ICommand RestoreFromFile => new RelayCommand(RestoreFromFileExecute);

        private int _selectedAutomaticBackupIndex;
        /// <summary>
        /// The automatic backup picked in BackupRestoreSelectAutomaticBackupView
        /// </summary>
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
        /// Asks where to save, writes all data encrypted to the temp folder and zips it (password from the config) into the chosen file.
        /// </summary>
        public void BackupAllDataExecute()
        {
            SaveFileDialog dialog = new SaveFileDialog()
            {
                FileName = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + " " + JWSchedulerDataObject?.Congregation?.Name +
                           " NW Scheduler " + ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                DefaultExt = ".NWSchedulerBackup",
                Filter = "NW Scheduler Backup (*.NWSchedulerBackup)|*.NWSchedulerBackup"
            };

            if (dialog.ShowDialog() != true) return;

            JWSchedulerDataObject.FileWriter.EncryptWriteAllBackupData();

            try
            {
                using var zip = new ZipFile();
                zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
                zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                zip.AddDirectory(ProgramConstants.TEMP_FOLDER);
                zip.RemoveSelectedEntries("Maps/*");
                zip.Save(dialog.FileName);
            }
            catch (Exception e1)
            {
                LogWriter.WriteErrorLog("BackupAllDataExecute() " + e1);
            }
            finally
            {
                JWSchedulerDataObject.FileWriter.ClearTempFolder(false);
            }
        }

        public void RestoreFromAutomaticBackupExecute()
        {
            JWSchedulerDataObject.LoadAutomaticBackups();
            BackupRestoreSelectAutomaticBackupView window = new BackupRestoreSelectAutomaticBackupView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            AutomaticBackup automaticBackup = window.ShowDialog() == true ? JWSchedulerDataObject.AutomaticBackups.ElementAtOrDefault(SelectedAutomaticBackupIndex) : null;
            if (automaticBackup != null) RestoreData(automaticBackup.FilePath);
        }

        public void RestoreFromFileExecute()
        {
            OpenFileDialog dialog = new OpenFileDialog()
            {
                DefaultExt = ".NWSchedulerBackup",
                Filter = "NW Scheduler Backup (*.NWSchedulerBackup)|*.NWSchedulerBackup"
            };

            if (dialog.ShowDialog() == true) RestoreData(dialog.FileName);
        }

        /// <summary>
        /// Once the user confirms, replaces all data with the backup's: its files are put in the data folder, LoadMyData reads them
        /// in the backup's encryption, and all data is saved again in the everyday format.
        /// </summary>
        private async void RestoreData(string backupFilePath)
        {
            CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.RestoreDataOverwriteExisting, JWSchedulerDataObject.ProgramUI.AreYouSure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (customWarningSmallView.ShowDialog() != true) return;

            // A file that can't be extracted leaves the data as it is (ExtractBackupFile says why), and so does one without the backup's data file
            JWSchedulerDataObject.FileReader.ExtractBackupFile(backupFilePath);
            if (Directory.GetFiles(ProgramConstants.TEMP_FOLDER).Length == 0) return;
            if (!PutExtractedBackupInDataFolder())
            {
                new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.FileNotValidCongregation) { Owner = Application.Current.MainWindow }.ShowDialog();
                return;
            }

            await JWSchedulerDataObject.ClearCurrentDataAsync(false);
            var (success, _, error) = JWSchedulerDataObject.LoadMyData(new Stopwatch(), true);
            // The backup's user access, read in the backup's encryption before SaveAllDataNow writes it in the everyday format
            if (success) (success, error) = JWSchedulerDataObject.LoadUserAccess(true);
            JWSchedulerDataObject.SaveAllDataNow();

            Window message = success ? new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.RestoredCongregationFromBackup) : new CustomErrorSmallView(error);
            message.Owner = Application.Current.MainWindow;
            message.ShowDialog();
        }

        /// <summary>
        /// Puts the backup's files, extracted into the temp folder by FileReader.ExtractBackupFile, in the data folder, where
        /// LoadMyData(restoreFromBackup: true) reads them; false (nothing put) when they don't hold the congregation's data file,
        /// which LoadMyData reads first (a Shared Persons Backup holds only the shared persons).
        /// </summary>
        private bool PutExtractedBackupInDataFolder()
        {
            if (!File.Exists(ProgramConstants.TEMP_FOLDER + ProgramConstants.CONGREGATION_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION)) return false;

            Directory.CreateDirectory(ProgramConstants.MY_DATA_FOLDER);
            foreach (string file in Directory.GetFiles(ProgramConstants.TEMP_FOLDER))
            {
                File.Copy(file, ProgramConstants.MY_DATA_FOLDER + Path.GetFileName(file), true);
            }
            return true;
        }
    }
}
