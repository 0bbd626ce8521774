using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Ionic.Zip;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The congregation's language texts loaded at start, and an automatic backup restored into the data folder. The program's
    /// folders are Windows paths (ProgramData\E\..., ...\Temp\...), which on Linux name files beside the folder: the tests put the
    /// files where those names point. These tests share the temp folder, so they run alone, after the others.
    /// </summary>
    [CollectionDefinition(nameof(StartAndRestoreTests), DisableParallelization = true)]
    [Collection(nameof(StartAndRestoreTests))]
    public class StartAndRestoreTests
    {
        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();
            // FileReader and FileWriter are fields set through reflection. The load and backup
            // steps read and write through them.
            typeof(JWSchedulerDataObject).GetField("FileReader").SetValue(dataObject, new FileReader(dataObject));
            typeof(JWSchedulerDataObject).GetField("FileWriter").SetValue(dataObject, new FileWriter(dataObject));
            dataObject.Config.DATA_KEY = "test data key";
            dataObject.Config.ZIP_KEY = "test zip key";
            return dataObject;
        }

        [Fact]
        public void LoadCongregation_LoadsTheCongregationsLanguageTexts()
        {
            string[] files = { ProgramConstants.LANGUAGES_FILENAME, Path.Combine("E", ProgramConstants.PROGRAM_UI_FILENAME), Path.Combine("E", ProgramConstants.OUTLINES_FILENAME), Path.Combine("E", ProgramConstants.SONGS_FILENAME) };
            try
            {
                foreach (string file in files)
                {
                    // PROGRAM_DATA_FOLDER is joined by plain concatenation, and '/' becomes '\\'.
                    // On Linux the copy then gets the single file name the program opens, beside
                    // the folder.
                    File.Copy(Path.Combine(AppContext.BaseDirectory, "ProgramData", file), ProgramConstants.PROGRAM_DATA_FOLDER + file.Replace('/', '\\'), true);
                }
                var dataObject = CreateDataObject();
                dataObject.LoadLanguages();

                Assert.True(dataObject.LoadCongregation(false).success);

                Assert.Equal("E", dataObject.Congregation.LanguageCode);
                Assert.Equal("Chairman", dataObject.CongregationLanguageUI.Chairman);
                Assert.NotEmpty(dataObject.CongregationLanguageSongs);
            }
            finally
            {
                foreach (string file in files)
                {
                    File.Delete(ProgramConstants.PROGRAM_DATA_FOLDER + file.Replace('/', '\\'));
                }
            }
        }

        [Fact]
        public void AutomaticBackup_IsRestoredWithItsUserAccess_ASharedPersonsBackupOrAZipWithoutTheCongregationIsNot()
        {
            string[] files = new[] { ProgramConstants.CONGREGATION_FILENAME, ProgramConstants.PERSONS_FILENAME, ProgramConstants.SHARED_PERSONS_FILENAME, ProgramConstants.USER_ACCESS_FILENAME }
                .Select(x => x + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION).ToArray();
            Directory.CreateDirectory(ProgramConstants.TEMP_FOLDER);
            // Only on Linux: each name beside the temp folder is linked to the same name inside
            // it, so writing by one path and reading by the other reach the same file. The delete
            // comes first because creating the link fails if the path exists.
            foreach (string file in files.Where(x => !OperatingSystem.IsWindows()))
            {
                File.Delete(ProgramConstants.TEMP_FOLDER + file);
                File.CreateSymbolicLink(ProgramConstants.TEMP_FOLDER + file, Path.Combine(ProgramConstants.TEMP_FOLDER, file));
            }
            var source = CreateDataObject();
            source.Congregation = new Congregation { Name = "Lakeside", CongregationSharingEnabled = true, ExportedForCO = false };
            source.UserAccess.PersonInformationAccess = ViewAccessTypes.View;
            source.Persons = new ObservableCollection<Person> { new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg" } };
            var target = CreateDataObject();
            Type viewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.CongregationViewModels.BackupRestoreViewModel", true);
            // The backup zip password is the SHA-256 hash of ZIP_KEY, made by the internal helper.
            string zipPassword = (string)typeof(HelperMethods).GetMethod("GetStringSha256Hash", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { target.Config.ZIP_KEY });
            bool PutInDataFolder(string file)
            {
                // FileReader.ExtractBackupFile's error dialogs (WPF) keep it from running here: the file is extracted as it does.
                target.FileWriter.ClearTempFolder(false);
                using (var zip = ZipFile.Read(file))
                {
                    zip.Password = zipPassword;
                    zip.ExtractAll(ProgramConstants.TEMP_FOLDER, ExtractExistingFileAction.OverwriteSilently);
                }
                return (bool)viewModelType.GetMethod("PutExtractedBackupInDataFolder", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Activator.CreateInstance(viewModelType, target), null);
            }

            try
            {
                source.FileWriter.WriteAutomaticBackup(false);
                // WriteAutomaticBackup must have written exactly one backup file.
                Assert.True(PutInDataFolder(Directory.GetFiles(Path.GetDirectoryName(ProgramConstants.AUTOMATIC_BACKUP_FOLDER), "*.NWSchedulerBackup").Single()));

                // The user access is loaded after the congregation, as the start and RestoreData do (the start's everyday format is
                // Windows DPAPI, LoadMyData's later steps load WPF types): with sharing on it is the saved access, not the unlock-all
                // that LoadUserAccess gives when it reads no access file (or sharing is off).
                Assert.True(target.LoadCongregation(true).success);
                Assert.True(target.LoadUserAccess(true).success);
                Assert.Equal(ViewAccessTypes.View, target.UserAccess.PersonInformationAccess);
            }
            finally
            {
                foreach (string file in files.Where(x => !OperatingSystem.IsWindows()))
                {
                    // The links are removed so later tests do not write through them.
                    File.Delete(ProgramConstants.TEMP_FOLDER + file);
                }
            }

            // Without the congregation's data file RestoreData stops before it clears the data: the persons stay. The sharing screen's
            // Shared Persons Backup holds only the shared persons, written as CongregationSharingSharedPersonsViewModel.BackupSharedPersons does.
            string sharedPersonsPath = ProgramConstants.TEMP_FOLDER + files[2];
            // files[2] is the shared persons file name.
            File.WriteAllText(sharedPersonsPath, StringCipher.EncryptLocalData2024(JsonConvert.SerializeObject(source.SharedPersons), source.Config.DATA_KEY));
            string sharedPersonsBackup = Path.Combine(TestDataFolders.Root, "Shared Persons Backup.NWSchedulerBackup");
            using (var zip = new ZipFile { Password = zipPassword, Encryption = EncryptionAlgorithm.WinZipAes256 })
            {
                zip.AddFile(sharedPersonsPath, "/");
                zip.Save(sharedPersonsBackup);
            }
            // The zip holds no congregation file, so the restore is refused.
            Assert.False(PutInDataFolder(sharedPersonsBackup));

            string notABackup = Path.Combine(TestDataFolders.Root, "readme.zip");
            // A plain zip with no password and no data files must be refused too.
            using (var zip = new ZipFile()) { zip.AddEntry("readme.txt", ""); zip.Save(notABackup); }
            Assert.False(PutInDataFolder(notABackup));
            // After both refused restores, the data folder still holds what the automatic backup
            // restored.
            Assert.Equal("Lakeside", target.FileReader.LoadCongregation(ProgramConstants.MY_DATA_FOLDER, true).Name);
            Assert.Equal(("Anna", "Berg"), target.FileReader.LoadPersons(ProgramConstants.MY_DATA_FOLDER, true).Select(x => (x.FirstName, x.LastName)).Single());
        }
    }
}
