using Ionic.Zip;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Microsoft.Win32;
using System;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// Backing up all data to a file the user chooses (the same encrypted zip as the automatic backups).
    /// </summary>
    internal class BackupRestoreViewModel : ObservableObject
    {
        public BackupRestoreViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public ICommand BackupAllData => new RelayCommand(BackupAllDataExecute);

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
    }
}
