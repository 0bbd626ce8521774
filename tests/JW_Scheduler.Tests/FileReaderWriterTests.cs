using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// Points the program's data folders into a fresh temporary folder before any test touches ProgramConstants:
    /// its folders are built from Environment.SpecialFolder.LocalApplicationData, which .NET on Linux takes from XDG_DATA_HOME.
    /// </summary>
    internal static class TestDataFolders
    {
        /// <summary>
        /// A new Guid each run keeps test runs from reading each other's files.
        /// </summary>
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "nws-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The module initializer runs when the test assembly loads, so the variable is set before
        /// any test first uses ProgramConstants.
        /// </summary>
        [ModuleInitializer]
        internal static void SetUp()
        {
            Directory.CreateDirectory(Path.Combine(Root, "data"));
            // Only the Linux lookup of LocalApplicationData reads XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
        }
    }

    /// <summary>
    /// Save and load through FileWriter and FileReader in the backup format (StringCipher.EncryptLocalData2024 with Config.DATA_KEY,
    /// written to ProgramConstants.TEMP_FOLDER by EncryptWriteAllBackupData, read back by Load...(folder, restoreBackupData: true)).
    /// The everyday format (HelperMethods.Protect, Windows DPAPI) and the data object's constructor (WPF DispatcherTimers) exist
    /// only on Windows, so the data object is made without its constructor and its collections are created here, as its field
    /// initialisers would.
    /// </summary>
    public class FileReaderWriterTests
    {
        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            // The backup files are encrypted and decrypted with Config.DATA_KEY, so it must be set
            // before saving.
            dataObject.Config.DATA_KEY = "test data key";
            return dataObject;
        }

        [Fact]
        public void BackupData_SavedByFileWriter_IsLoadedByFileReader()
        {
            var dataObject = CreateDataObject();

            dataObject.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg" },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek" }
            };
            dataObject.Circuits = new ObservableCollection<Circuit> { new Circuit { ID = "1234-5678", Name = "Circuit 7" } };
            dataObject.Families = new ObservableCollection<Family> { new Family { ID = 3, Name = "Berg" } };

            new FileWriter(dataObject).EncryptWriteAllBackupData();

            var fileReader = new FileReader(dataObject);
            // Passing true reads the backup format from the folder rather than the everyday
            // format.
            var persons = fileReader.LoadPersons(ProgramConstants.TEMP_FOLDER, true);
            var circuits = fileReader.LoadCircuits(ProgramConstants.TEMP_FOLDER, true);
            var families = fileReader.LoadFamilies(ProgramConstants.TEMP_FOLDER, true);

            Assert.Equal(new[] { (1, "Anna", "Berg"), (2, "Jonas", "Ek") }, persons.Select(x => (x.PersonID, x.FirstName, x.LastName)).OrderBy(x => x.PersonID).ToArray());
            Assert.Equal(("1234-5678", "Circuit 7"), circuits.Select(x => (x.ID, x.Name)).Single());
            Assert.Equal((3, "Berg"), families.Select(x => (x.ID, x.Name)).Single());

            // The files are encrypted with the data key: another key reads nothing.
            dataObject.Config.DATA_KEY = "another key";
            // A wrong key gives an empty list, not an exception.
            Assert.Empty(fileReader.LoadPersons(ProgramConstants.TEMP_FOLDER, true));
        }
    }
}
