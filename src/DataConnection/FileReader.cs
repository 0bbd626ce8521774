/*
 * Reads the program's saved state and bundled reference data from disk and turns it into model
 * objects, mostly returning empty defaults instead of throwing. User data files hold encrypted
 * JSON. A normal load goes through ReadUnprotect with the Config entropy value, and a backup
 * restore goes through ReadDecryptBackupData with the Config data key, so one Load method serves
 * both cases through its restoreBackupData flag. Per-language reference data (UI text, outlines,
 * songs, tips, literature) is XML under the program data folder, and the country and region lists
 * are plain text. Zip imports are checked entry by entry with EnsureEntriesWithinFolder before
 * they are extracted into the temp or updates folder, which the companion FileWriter empties
 * beforehand. Each method that decrypts with a Config value needs the shared data object's Config
 * to be loaded first; LoadConfig needs only constants and a machine environment variable.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Views.OtherViews;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Ionic.Zip;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Holds one shared data object. Its Config supplies every key and entropy value used below,
    /// and its ProgramUI supplies the localized invalid-file text shown when an import fails.
    /// </summary>
    public class FileReader
    {
        /// <summary>
        /// Shared application state, read at call time for Config and ProgramUI. It is readonly, so
        /// this reference is fixed at construction, but a Config assigned on the object later is
        /// seen by the next call.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// A writer bound to the same data object. Here it is used only to empty the temp and
        /// updates folders around zip extraction.
        /// </summary>
        private readonly FileWriter FileWriter;
        /// <summary>
        /// A single ProgramUI serializer kept static, so every instance and every call of
        /// LoadProgramUI reuses it. Each other XML loader in this class builds a new serializer on
        /// every call.
        /// </summary>
        private static readonly XmlSerializer xsProgramUI = new XmlSerializer(typeof(ProgramUI));

        /// <summary>
        /// Both fields point at the caller's data object. No key is copied here, so every method
        /// reads the current Config values when it runs.
        /// </summary>
        public FileReader(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
            FileWriter = new FileWriter(jwSchedulerDataObject);
        }

        #region Load Data

        /// <summary>
        /// Returns the decrypted registration key, or an empty string when the file is missing,
        /// cannot be decrypted, or reading throws. The return value alone does not tell the caller
        /// which of those three cases happened.
        /// </summary>
        public string LoadRegistrationKey()
        {
            if (File.Exists(ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.REGISTRATION_KEY_FILENAME))
            {
                try
                {
                    // Unprotect reports a failed decryption by returning this sentinel string, not
                    // by throwing, so the result must be compared before it is used.
                    string decrypted = HelperMethods.Unprotect(File.ReadAllText(ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.REGISTRATION_KEY_FILENAME), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
                    if (decrypted != "UNABLE_TO_DECRYPT")
                    {
                        return decrypted;
                    }
                    else
                    {
                        // Logging runs on a background task that is not awaited, so the caller is
                        // not held up by log I/O and the line may be written after this method has
                        // returned.
                        Task.Run(new Action(() => { LogWriter.WriteErrorLog("LoadRegistrationKey() Error: UNABLE_TO_DECRYPT"); }));
                        return "";
                    }
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("LoadRegistrationKey() Error: " + ex.ToString()); }));
                    return "";
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the decrypted and deserialized settings, or a freshly constructed default
        /// Settings when the file is missing, decrypts to the sentinel, or throws.
        /// </summary>
        public Settings LoadSettings()
        {
            Settings settings = new Settings();
            if (File.Exists(ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.SETTINGS_NEW_FILENAME))
            {
                try
                {
                    string decrypted = HelperMethods.Unprotect(File.ReadAllText(ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.SETTINGS_NEW_FILENAME), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
                    // When decryption yields the sentinel, nothing is logged and control drops to
                    // the default return at the end.
                    if (decrypted != "UNABLE_TO_DECRYPT")
                    {
                        settings = JsonConvert.DeserializeObject<Settings>(decrypted);
                        return settings;
                    }
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("LoadSettings() error: " + ex.ToString()); }));
                    return settings;
                }
            }
            return settings;
        }

        /// <summary>
        /// Unlike the settings file, the timestamps file is read as plain JSON without Unprotect. A
        /// missing file, or any read or parse error, returns a new default DataTimestamps.
        /// </summary>
        public DataTimestamps LoadDataTimestamps()
        {
            DataTimestamps dataTimestamps = new DataTimestamps();
            if (File.Exists(ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.DATA_TIMESTAMPS_FILENAME))
            {
                try
                {
                    dataTimestamps = JsonConvert.DeserializeObject<DataTimestamps>(File.ReadAllText(ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.DATA_TIMESTAMPS_FILENAME));
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog(ex.ToString()); }));
                    return new DataTimestamps();
                }
            }
            else { return new DataTimestamps(); }
            return dataTimestamps;
        }

        /// <summary>
        /// First moves the sharing logs from the old folder location to the current one. If both
        /// folders exist, the old folder is deleted with everything in it; if only the old one
        /// exists, it is renamed into place. Then the method reads the encrypted JSON list of logs
        /// and returns an empty list when the file is absent or cannot be read.
        /// </summary>
        public List<SharingLog> LoadCongregationSharingLogsMyComputer()
        {
            if (Directory.Exists(ProgramConstants.OLD_SHARING_LOGS_FOLDER))
            {
                if (Directory.Exists(ProgramConstants.SHARING_LOGS_FOLDER))
                {
                    // This is a recursive delete: the current folder's contents win, and nothing
                    // from the old folder is merged into it.
                    Directory.Delete(ProgramConstants.OLD_SHARING_LOGS_FOLDER, true);
                }
                else
                {
                    Directory.Move(ProgramConstants.OLD_SHARING_LOGS_FOLDER, ProgramConstants.SHARING_LOGS_FOLDER);
                }
            }
            var filename = ProgramConstants.SHARING_LOGS_FOLDER + "\\" + ProgramConstants.LOCAL_SHARING_LOGS_FILENAME;
            List<SharingLog> sharingLogs;
            if (File.Exists(filename))
            {
                try
                {
                    // Encrypted with the Config entropy, like the settings file. If decryption
                    // yields the sentinel text, the JSON parser rejects it and the catch below
                    // returns an empty list.
                    sharingLogs = JsonConvert.DeserializeObject<List<SharingLog>>(HelperMethods.Unprotect(File.ReadAllText(filename), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY));
                }
                catch (Exception ex)
                {
                    // Logged synchronously here, unlike the key and settings loaders, before
                    // falling back to an empty list.
                    LogWriter.WriteErrorLog(ex.ToString());
                    sharingLogs = new List<SharingLog>();
                }
            }
            else { return new List<SharingLog>(); }

            return sharingLogs;
        }

        /// <summary>
        /// Shares the old-to-new folder migration with LoadPublicSpeakerSharingRequestsLogs.
        /// Whichever of the two runs first does the move or delete, and the other then finds no old
        /// folder. This one reads the congregations-and-speakers log file from that folder.
        /// </summary>
        public List<PublicSpeakerSharingLog> LoadPublicSpeakerSharingCongregationAndSpeakersLogs()
        {
            if (Directory.Exists(ProgramConstants.OLD_PUBLIC_SPEAKER_SHARING_LOGS_FOLDER))
            {
                if (Directory.Exists(ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER))
                {
                    Directory.Delete(ProgramConstants.OLD_PUBLIC_SPEAKER_SHARING_LOGS_FOLDER, true);
                }
                else
                {
                    Directory.Move(ProgramConstants.OLD_PUBLIC_SPEAKER_SHARING_LOGS_FOLDER, ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER);
                }
            }
            var filename = ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER + "\\" + ProgramConstants.PUBLIC_SPEAKER_SHARING_CONGREGATIONS_AND_SPEAKERS_LOGS_FILENAME;
            List<PublicSpeakerSharingLog> publicSpeakerSharingLogs;
            if (File.Exists(filename))
            {
                try
                {
                    // Uses the same entropy-based decryption as the other sharing logs. Any
                    // failure, including a sentinel that the parser rejects, gives an empty list,
                    // not null.
                    publicSpeakerSharingLogs = JsonConvert.DeserializeObject<List<PublicSpeakerSharingLog>>(HelperMethods.Unprotect(File.ReadAllText(filename), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY));
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    publicSpeakerSharingLogs = new List<PublicSpeakerSharingLog>();
                }
            }
            else { return new List<PublicSpeakerSharingLog>(); }

            return publicSpeakerSharingLogs;
        }

        /// <summary>
        /// Runs the same folder migration as the congregations-and-speakers loader, then reads the
        /// requests log file from the same folder into the same PublicSpeakerSharingLog type.
        /// </summary>
        public List<PublicSpeakerSharingLog> LoadPublicSpeakerSharingRequestsLogs()
        {
            if (Directory.Exists(ProgramConstants.OLD_PUBLIC_SPEAKER_SHARING_LOGS_FOLDER))
            {
                if (Directory.Exists(ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER))
                {
                    Directory.Delete(ProgramConstants.OLD_PUBLIC_SPEAKER_SHARING_LOGS_FOLDER, true);
                }
                else
                {
                    Directory.Move(ProgramConstants.OLD_PUBLIC_SPEAKER_SHARING_LOGS_FOLDER, ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER);
                }
            }
            var filename = ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER + "\\" + ProgramConstants.PUBLIC_SPEAKER_SHARING_REQUESTS_LOGS_FILENAME;
            List<PublicSpeakerSharingLog> publicSpeakerSharingLogs;
            if (File.Exists(filename))
            {
                try
                {
                    publicSpeakerSharingLogs = JsonConvert.DeserializeObject<List<PublicSpeakerSharingLog>>(HelperMethods.Unprotect(File.ReadAllText(filename), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY));
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    publicSpeakerSharingLogs = new List<PublicSpeakerSharingLog>();
                }
            }
            else { return new List<PublicSpeakerSharingLog>(); }

            return publicSpeakerSharingLogs;
        }

        /// <summary>
        /// Lists the .txt files in the email logs folder and returns their bare names, without
        /// folder or extension. A missing folder or a listing error gives an empty list.
        /// </summary>
        public List<String> LoadEmailLogFilenames()
        {
            var folder = ProgramConstants.EMAIL_LOGS_FOLDER;
            List<String> filenames;
            if (Directory.Exists(folder))
            {
                try
                {
                    // Sorted by creation time, newest first: files created at times 1, 2 and 3 are
                    // returned in the order 3, 2, 1.
                    filenames = Directory.GetFiles(folder, "*.txt").OrderByDescending(o => new FileInfo(o).CreationTime).Select(Path.GetFileNameWithoutExtension).ToList();
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    filenames = new List<string>();
                }
            }
            else { return new List<string>(); }
            return filenames;
        }

        /// <summary>
        /// dataID is a bare name. The folder constant is put in front and .txt is appended, so
        /// dataID abc reads EMAIL_LOGS_FOLDER + abc.txt. The method returns the whole text, or an
        /// empty string when the file is missing or cannot be read.
        /// </summary>
        public String LoadEmailLogs(string dataID)
        {
            var filename = ProgramConstants.EMAIL_LOGS_FOLDER + dataID + ".txt";
            string data;
            if (File.Exists(filename))
            {
                try
                {
                    data = File.ReadAllText(filename);
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    data = "";
                }
            }
            else { return ""; }
            return data;
        }

        /// <summary>
        /// Returns a (success, message, list) triple: (true, "", list) when parsing succeeds,
        /// (false, exception text, null) on an error, and (false, a message naming the missing
        /// path, null) when the file is absent. The list is null on every failure, so callers must
        /// check the flag first.
        /// </summary>
        public (bool, string, List<Language>) LoadLanguages()
        {
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.LANGUAGES_FILENAME))
            {
                try
                {
                    // This file is shared by all languages: it sits directly in
                    // PROGRAM_DATA_FOLDER, not in a per-language subfolder.
                    var serializer = new XmlSerializer(typeof(List<Language>));
                    using (var reader = new StreamReader(ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.LANGUAGES_FILENAME))
                    {
                        return (true, "", serializer.Deserialize(reader) as List<Language>);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    return (false, ex.ToString(), null);
                }
            }
            else
            {
                return (false, "File does not exist: " + ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.LANGUAGES_FILENAME, null);
            }
        }

        /// <summary>
        /// Builds one template list from two folder trees: the built-in templates first, then the
        /// user's own, so every built-in entry comes before any custom one. Each template's name,
        /// type and Multiple count are derived from its file path.
        /// </summary>
        public List<Template> LoadTemplates()
        {
            List<Template> templateListFull = new List<Template>();

            // One try covers both scans. An exception anywhere stops the scan but keeps what was
            // already added, so a failure in the user folder still returns all the built-in
            // templates.
            try
            {
                if (Directory.Exists(ProgramConstants.TEMPLATES_FOLDER))
                {
                    // The layout is TEMPLATES_FOLDER/any folder/type folder/file. The first
                    // level's name is not used; the second level's name becomes Template.Type.
                    // Files placed directly in the first or second level are not picked up.
                    foreach (string folder in Directory.GetDirectories(ProgramConstants.TEMPLATES_FOLDER))
                    {
                        foreach (string type_folder in Directory.GetDirectories(folder))
                        {
                            var type = new System.IO.DirectoryInfo(type_folder).Name;

                            foreach (string templates_file in Directory.GetFiles(type_folder))
                            {
                                // Files whose name begins with ~ are skipped.
                                if (System.IO.Path.GetFileName(templates_file).Substring(0, 1) != "~")
                                {
                                    // Name is the text before the first underscore, so
                                    // Weekly_Schedule_2.docx gives the Name Weekly.
                                    Template template = new Template()
                                    {
                                        Type = type,
                                        Name = System.IO.Path.GetFileNameWithoutExtension(templates_file).Split('_').FirstOrDefault(),
                                        FilePath = templates_file
                                    };
                                    // Only names that contain an underscore set Multiple, taken
                                    // from the text after the last underscore. Weekly_Schedule_2
                                    // gives 2, and Weekly_A gives 0, because a failed TryParse
                                    // writes 0 to the out value and replaces the 1 set just
                                    // before. Names without an underscore keep whatever default
                                    // Template gives Multiple.
                                    if (System.IO.Path.GetFileNameWithoutExtension(templates_file).Split('_').Count() > 1)
                                    {
                                        int multipleNumber = 1;
                                        _ = int.TryParse(System.IO.Path.GetFileNameWithoutExtension(templates_file).Split('_').LastOrDefault(), out multipleNumber);
                                        template.Multiple = multipleNumber;
                                    }

                                    templateListFull.Add(template);
                                }
                            }
                        }
                    }
                }
                // User templates use the same layout and the same name and Multiple parsing. They
                // are additionally flagged Custom and get a "* " prefix on Name, so Weekly_2 here
                // becomes "* Weekly".
                if (Directory.Exists(ProgramConstants.MY_TEMPLATES_FOLDER))
                {
                    foreach (string folder in Directory.GetDirectories(ProgramConstants.MY_TEMPLATES_FOLDER))
                    {
                        foreach (string type_folder in Directory.GetDirectories(folder))
                        {
                            var type = new System.IO.DirectoryInfo(type_folder).Name;

                            foreach (string templates_file in Directory.GetFiles(type_folder))
                            {
                                if (System.IO.Path.GetFileName(templates_file).Substring(0, 1) != "~")
                                {
                                    Template template = new Template()
                                    {
                                        Type = type,
                                        Name = "* " + System.IO.Path.GetFileNameWithoutExtension(templates_file).Split('_').FirstOrDefault(),
                                        FilePath = templates_file,
                                        Custom = true
                                    };
                                    if (System.IO.Path.GetFileNameWithoutExtension(templates_file).Split('_').Count() > 1)
                                    {
                                        int multipleNumber = 1;
                                        _ = int.TryParse(System.IO.Path.GetFileNameWithoutExtension(templates_file).Split('_').LastOrDefault(), out multipleNumber);
                                        template.Multiple = multipleNumber;
                                    }

                                    templateListFull.Add(template);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }

            return templateListFull;
        }

        /// <summary>
        /// Merges every .xml file in the language's meeting data folder into one list, in the order
        /// the file system enumerates them. A blank languageCode or a missing folder gives an empty
        /// list.
        /// </summary>
        public static List<MidweekMeetingData> LoadMidweekMeetingData(string languageCode)
        {
            List<MidweekMeetingData> result = new List<MidweekMeetingData>();
            try
            {
                if (!string.IsNullOrWhiteSpace(languageCode))
                {
                    if (Directory.Exists(ProgramConstants.MEETING_DATA_FOLDER + languageCode))
                    {
                        foreach (var filepath in Directory.EnumerateFiles(ProgramConstants.MEETING_DATA_FOLDER + languageCode + @"\", "*.xml"))
                        {
                            var serializer = new XmlSerializer(typeof(List<MidweekMeetingData>));
                            using (var reader = new StreamReader(filepath))
                            {
                                // A file whose content is not a list of this type adds nothing. A
                                // file that fails to parse throws out of the loop to the outer
                                // catch, so entries from files read before it are kept and later
                                // files are not read.
                                result.AddRange(serializer.Deserialize(reader) as List<MidweekMeetingData> ?? new List<MidweekMeetingData>());
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            return result;
        }

        /// <summary>
        /// Static, so it can run before any FileReader exists. It returns the same kind of
        /// (success, message, value) triple as LoadLanguages, and its error message includes the
        /// full path it tried.
        /// </summary>
        public static (bool, string, ProgramUI) LoadProgramUI(string languageCode)
        {
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.PROGRAM_UI_FILENAME))
            {
                try
                {
                    using (var reader = new StreamReader(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.PROGRAM_UI_FILENAME))
                    {
                        // Uses the shared static serializer instead of building one per call.
                        ProgramUI programUI = xsProgramUI.Deserialize(reader) as ProgramUI;
                        return (true, "", programUI);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    return (false, "Trying to open: " + ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.PROGRAM_UI_FILENAME + " Error Message: " + ex.ToString(), null);
                }
            }
            else
            {
                return (false, "File does not exist: " + ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.PROGRAM_UI_FILENAME, null);
            }
        }

        /// <summary>
        /// Returns an empty list instead of a status when the outlines file is missing or fails to
        /// parse, so callers cannot tell those cases apart from a file that holds no outlines.
        /// </summary>
        public static List<Outline> LoadOutlines(string languageCode)
        {
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.OUTLINES_FILENAME))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(List<Outline>));
                    using (var reader = new StreamReader(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.OUTLINES_FILENAME))
                    {
                        return serializer.Deserialize(reader) as List<Outline>;
                    }
                }
                catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            }
            return new List<Outline>();
        }

        /// <summary>
        /// Same per-language path and empty-list fallback as LoadOutlines, for the songs file.
        /// </summary>
        public static List<Song> LoadSongs(string languageCode)
        {
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.SONGS_FILENAME))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(List<Song>));
                    using (var reader = new StreamReader(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.SONGS_FILENAME))
                    {
                        return serializer.Deserialize(reader) as List<Song>;
                    }
                }
                catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            }
            return new List<Song>();
        }

        /// <summary>
        /// Every item read from the bundled per-language file is flagged Inbuilt and has
        /// UpdateCategory called on it before the list is returned. LoadLiteratureItems drops
        /// Inbuilt items from user data, so the two lists do not overlap.
        /// </summary>
        public List<LiteratureItem> LoadInbuiltLiteratureItems(string languageCode)
        {
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.LITERATURE_ITEMS_PRELOADED_FILENAME))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(List<LiteratureItem>));
                    using (var reader = new StreamReader(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.LITERATURE_ITEMS_PRELOADED_FILENAME))
                    {
                        var literatureItems = serializer.Deserialize(reader) as List<LiteratureItem>;
                        // If the cast yields null, this loop throws, and the catch below turns
                        // that into an empty list.
                        foreach (var literatureItem in literatureItems)
                        {
                            literatureItem.Inbuilt = true;
                            literatureItem.UpdateCategory();
                        }
                        return literatureItems;
                    }
                }
                catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            }
            return new List<LiteratureItem>();
        }

        /// <summary>
        /// Per-language tips XML, returning an empty list when the file is missing or cannot be
        /// parsed.
        /// </summary>
        public List<Tip> LoadTips(string languageCode)
        {
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.TIPS_FILENAME))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(List<Tip>));
                    using (var reader = new StreamReader(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.TIPS_FILENAME))
                    {
                        return serializer.Deserialize(reader) as List<Tip>;
                    }
                }
                catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            }
            return new List<Tip>();
        }

        /// <summary>
        /// Reads one region code per line and builds two maps keyed by that code, one of localized
        /// display names and one of English names. Both names have their parentheses removed, so a
        /// name of the form A (B) becomes A B. A missing file returns both maps empty.
        /// </summary>
        public (Dictionary<string, string>, Dictionary<string, string>) LoadCountriesAll()
        {
            Dictionary<string, string> displayNames = new Dictionary<string, string>();
            Dictionary<string, string> englishNames = new Dictionary<string, string>();
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.COUNTRIES_ALL_FILENAME))
            {
                try
                {
                    IEnumerable<string> lines = File.ReadLines(ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.COUNTRIES_ALL_FILENAME);
                    foreach (string line in lines)
                    {
                        // Each line has its own try. A code that RegionInfo rejects, such as an
                        // empty line, is logged and skipped. A repeated code makes
                        // displayNames.Add throw before englishNames is touched, so the first
                        // occurrence stays and both maps keep the same keys.
                        try
                        {
                            var rg = new RegionInfo(line);
                            var DisplayName = rg.DisplayName.Replace("(", "").Replace(")", "");
                            var EnglishName = rg.EnglishName.Replace("(", "").Replace(")", "");
                            displayNames.Add(line, DisplayName);
                            englishNames.Add(line, EnglishName);
                        }
                        catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
                    }
                }
                catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            }
            return (displayNames, englishNames);
        }

        /// <summary>
        /// Returns the same two maps as LoadCountriesAll, built from the file behind
        /// COUNTRIES_PSS_FILENAME, with two differences: the code EU gets the fixed name European
        /// Union in both maps without going through RegionInfo, and parentheses in names are kept.
        /// </summary>
        public (Dictionary<string, string>, Dictionary<string, string>) LoadCountriesPSS()
        {
            Dictionary<string, string> displayNames = new Dictionary<string, string>();
            Dictionary<string, string> englishNames = new Dictionary<string, string>();
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.COUNTRIES_PSS_FILENAME))
            {
                try
                {
                    IEnumerable<string> lines = File.ReadLines(ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.COUNTRIES_PSS_FILENAME);
                    foreach (string line in lines)
                    {
                        try
                        {
                            // EU is matched exactly and case-sensitively before RegionInfo is
                            // tried, so a lowercase eu goes to RegionInfo instead.
                            if (line == "EU")
                            {
                                displayNames.Add(line, "European Union");
                                englishNames.Add(line, "European Union");
                            }
                            else
                            {
                                var ri = new RegionInfo(line);
                                displayNames.Add(line, ri.DisplayName);
                                englishNames.Add(line, ri.EnglishName);
                            }
                        }
                        catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
                    }
                }
                catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            }
            return (displayNames, englishNames);
        }

        /// <summary>
        /// Parses comma-separated lines into Region objects: the line US.CA,California gives
        /// RegionCode US.CA, CountryCode US and Name California. A missing file gives an empty
        /// list, and a read error keeps the regions parsed so far.
        /// </summary>
        public List<Region> LoadRegions()
        {
            List<Region> regions = new List<Region>();
            if (File.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.REGIONS_FILENAME))
            {
                try
                {
                    IEnumerable<string> lines = File.ReadLines(ProgramConstants.PROGRAM_DATA_FOLDER + ProgramConstants.REGIONS_FILENAME);
                    foreach (string line in lines)
                    {
                        string[] split = line.Split(',');
                        // Lines without a comma are skipped. Fields after the second are ignored,
                        // so a name that contains a comma is cut off at that comma.
                        if (split.Length > 1)
                        {
                            string RegionCode = split[0];
                            // The country code is the part of the region code before the first
                            // dot; a code with no dot gives the whole code.
                            string CountryCode = split[0].Split('.').FirstOrDefault();
                            string Name = split[1];
                            regions.Add(new Region() { RegionCode = RegionCode, CountryCode = CountryCode, Name = Name });
                        }
                    }
                }
                catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            }
            return regions;
        }

        /// <summary>
        /// Reads a user data file and returns its text decrypted with the Config entropy, or an
        /// empty string when decryption reports the sentinel or any step throws; both cases are
        /// logged on a background task. Each Load method below goes through here when
        /// restoreBackupData is false and treats the empty string as "keep the default".
        /// </summary>
        private string ReadUnprotect(string fileName)
        {
            try
            {
                var encrypted = File.ReadAllText(fileName);
                // Unprotect runs once here for the check and again on the same encrypted text for
                // the value that is returned.
                if (HelperMethods.Unprotect(encrypted, JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY) != "UNABLE_TO_DECRYPT")
                {
                    return HelperMethods.Unprotect(encrypted, JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
                }
                else
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader ReadUnprotect() UNABLE_TO_DECRYPT Error. Filename: " + fileName); }));
                    return "";
                }
            }
            catch (Exception ex)
            {
                Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader ReadUnprotect() Error. Filename: " + fileName + Environment.NewLine + ex.ToString()); }));
                return "";
            }

        }

        /// <summary>
        /// This method sets the pattern that every Load method taking (folder, restoreBackupData)
        /// follows. The path is folder + data name + _ + MY_DATA_VERSION_75 + the file extension,
        /// with folder joined as given, so it must end with a separator. restoreBackupData chooses
        /// between the backup decryption and the local one, and a blank result or a parse error
        /// leaves the freshly constructed default in place.
        /// </summary>
        public Congregation LoadCongregation(string folder, bool restoreBackupData)
        {
            Congregation result = new Congregation();
            // Only files named with this version segment are found. A file with the same data name
            // but a different segment is ignored, and the default is returned without anything
            // being logged.
            var filename = folder + ProgramConstants.CONGREGATION_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    // A blank result means decryption failed (the helper has already logged it) or
                    // the file was empty. Skipping the parse keeps the default Congregation.
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<Congregation>(decrypted);
                }
                catch (Exception ex)
                {
                    // Only decryption and parse failures reach the log; a missing file never does,
                    // because it skips the whole block.
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCongregation() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same naming and decryption choice as LoadCongregation and returns a default
        /// CongregationApp when nothing usable is read.
        /// </summary>
        public CongregationApp LoadCongregationApp(string folder, bool restoreBackupData)
        {
            CongregationApp result = new CongregationApp();
            var filename = folder + ProgramConstants.CONGREGATION_APP_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<CongregationApp>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCongregationApp() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Single-object loader for the congregation schedule file. A default CongregationSchedule
        /// is returned when the file is missing, blank or cannot be parsed.
        /// </summary>
        public CongregationSchedule LoadCongregationSchedule(string folder, bool restoreBackupData)
        {
            CongregationSchedule result = new CongregationSchedule();
            var filename = folder + ProgramConstants.CONGREGATION_SCHEDULE_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<CongregationSchedule>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCongregationSchedule() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Single-object loader for the congregation territory file, with the same fallback to a
        /// new default instance.
        /// </summary>
        public CongregationTerritory LoadCongregationTerritory(string folder, bool restoreBackupData)
        {
            CongregationTerritory result = new CongregationTerritory();
            var filename = folder + ProgramConstants.CONGREGATION_TERRITORY_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<CongregationTerritory>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCongregationTerritory() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// List version of the same pattern. The result starts as an empty list, so a missing,
        /// undecryptable or unparsable file gives an empty list rather than null.
        /// </summary>
        public List<CongregationAnnouncement> LoadCongregationAnnouncements(string folder, bool restoreBackupData)
        {
            List<CongregationAnnouncement> result = new List<CongregationAnnouncement>();
            var filename = folder + ProgramConstants.CONGREGATION_ANNOUNCEMENTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<CongregationAnnouncement>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCongregationAnnouncement() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads congregation documents from its versioned file, returning an empty list when
        /// nothing usable is read.
        /// </summary>
        public List<CongregationDocument> LoadCongregationDocuments(string folder, bool restoreBackupData)
        {
            List<CongregationDocument> result = new List<CongregationDocument>();
            var filename = folder + ProgramConstants.CONGREGATION_DOCUMENTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<CongregationDocument>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCongregationDocument() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads congregation events the same way, with an empty list as the fallback.
        /// </summary>
        public List<CongregationEvent> LoadCongregationEvents(string folder, bool restoreBackupData)
        {
            List<CongregationEvent> result = new List<CongregationEvent>();
            var filename = folder + ProgramConstants.CONGREGATION_EVENTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<CongregationEvent>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCongregationEvent() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads congregation field service reports. It uses default JSON settings, unlike
        /// LoadPublisherReports, which ignores JSON nulls.
        /// </summary>
        public List<CongregationFieldServiceReport> LoadCongregationFieldServiceReports(string folder, bool restoreBackupData)
        {
            List<CongregationFieldServiceReport> result = new List<CongregationFieldServiceReport>();
            var filename = folder + ProgramConstants.CONGREGATION_FIELD_SERVICE_REPORTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<CongregationFieldServiceReport>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCongregationFieldServiceReport() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads field service groups from their versioned file, with an empty-list fallback.
        /// </summary>
        public List<FieldServiceGroup> LoadFieldServiceGroups(string folder, bool restoreBackupData)
        {
            List<FieldServiceGroup> result = new List<FieldServiceGroup>();
            var filename = folder + ProgramConstants.FIELD_SERVICE_GROUPS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<FieldServiceGroup>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadFieldServiceGroup() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads other groups using the same pattern and empty-list fallback.
        /// </summary>
        public List<OtherGroup> LoadOtherGroups(string folder, bool restoreBackupData)
        {
            List<OtherGroup> result = new List<OtherGroup>();
            var filename = folder + ProgramConstants.OTHER_GROUPS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<OtherGroup>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadOtherGroup() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads families using the same pattern and empty-list fallback.
        /// </summary>
        public List<Family> LoadFamilies(string folder, bool restoreBackupData)
        {
            List<Family> result = new List<Family>();
            var filename = folder + ProgramConstants.FAMILIES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Family>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadFamily() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads circuits using the same pattern and empty-list fallback.
        /// </summary>
        public List<Circuit> LoadCircuits(string folder, bool restoreBackupData)
        {
            List<Circuit> result = new List<Circuit>();
            var filename = folder + ProgramConstants.CIRCUITS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Circuit>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCircuit() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the public speaker congregations list. LoadPublicSpeakers reads the matching
        /// speakers from a separate file.
        /// </summary>
        public List<PublicSpeakerCongregation> LoadPublicSpeakerCongregations(string folder, bool restoreBackupData)
        {
            List<PublicSpeakerCongregation> result = new List<PublicSpeakerCongregation>();
            var filename = folder + ProgramConstants.PUBLIC_SPEAKER_CONGREGATIONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<PublicSpeakerCongregation>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadPublicSpeakerCongregation() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads Person records from the public speakers file, separate from LoadPersons' file.
        /// NullValueHandling.Ignore means a JSON null leaves the property at the value the Person
        /// type gives it on construction instead of setting it to null.
        /// </summary>
        public List<Person> LoadPublicSpeakers(string folder, bool restoreBackupData)
        {
            List<Person> result = new List<Person>();
            var filename = folder + ProgramConstants.PUBLIC_SPEAKERS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Person>>(decrypted, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadPublicSpeaker() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads public speaker requests using the same pattern and empty-list fallback.
        /// </summary>
        public List<PublicSpeakerRequest> LoadPublicSpeakerRequests(string folder, bool restoreBackupData)
        {
            List<PublicSpeakerRequest> result = new List<PublicSpeakerRequest>();
            var filename = folder + ProgramConstants.PUBLIC_SPEAKER_REQUESTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<PublicSpeakerRequest>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadPublicSpeakerRequest() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads meeting attendance records using the same pattern and empty-list fallback.
        /// </summary>
        public List<MeetingAttendanceRecord> LoadMeetingAttendanceRecords(string folder, bool restoreBackupData)
        {
            List<MeetingAttendanceRecord> result = new List<MeetingAttendanceRecord>();
            var filename = folder + ProgramConstants.MEETING_ATTENDANCE_RECORDS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<MeetingAttendanceRecord>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadMeetingAttendanceRecord() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the user's literature items and then filters out anything flagged Inbuilt.
        /// </summary>
        public List<LiteratureItem> LoadLiteratureItems(string folder, bool restoreBackupData)
        {
            List<LiteratureItem> result = new List<LiteratureItem>();
            var filename = folder + ProgramConstants.LITERATURE_ITEMS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;

            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<LiteratureItem>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadLiteratureItem() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }

            // Inbuilt items are dropped even when they were stored in user data;
            // LoadInbuiltLiteratureItems supplies them per language instead. A list that loaded
            // nothing still passes through this filter and comes back as a new empty list.
            return result.Where(x => !x.Inbuilt).ToList();
        }

        /// <summary>
        /// Reads literature requests using the same pattern and empty-list fallback.
        /// </summary>
        public List<LiteratureRequest> LoadLiteratureRequests(string folder, bool restoreBackupData)
        {
            List<LiteratureRequest> result = new List<LiteratureRequest>();
            var filename = folder + ProgramConstants.LITERATURE_REQUESTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<LiteratureRequest>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadLiteratureRequest() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the persons file. Like LoadPublicSpeakers, it ignores JSON nulls so that the
        /// Person defaults survive fields stored as null.
        /// </summary>
        public List<Person> LoadPersons(string folder, bool restoreBackupData)
        {
            List<Person> result = new List<Person>();
            var filename = folder + ProgramConstants.PERSONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Person>>(decrypted, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadPerson() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads unavailable periods using the same pattern and empty-list fallback.
        /// </summary>
        public List<UnavailablePeriod> LoadUnavailablePeriods(string folder, bool restoreBackupData)
        {
            List<UnavailablePeriod> result = new List<UnavailablePeriod>();
            var filename = folder + ProgramConstants.UNAVAILABLE_PERIODS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<UnavailablePeriod>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadUnavailablePeriod() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads emergency contacts with default JSON settings, so a stored null does overwrite a
        /// property.
        /// </summary>
        public List<EmergencyContact> LoadEmergencyContacts(string folder, bool restoreBackupData)
        {
            List<EmergencyContact> result = new List<EmergencyContact>();
            var filename = folder + ProgramConstants.EMERGENCY_CONTACTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<EmergencyContact>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadEmergencyContact() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads publisher reports and ignores JSON nulls, so properties stored as null keep their
        /// PublisherReport defaults.
        /// </summary>
        public List<PublisherReport> LoadPublisherReports(string folder, bool restoreBackupData)
        {
            List<PublisherReport> result = new List<PublisherReport>();
            var filename = folder + ProgramConstants.PUBLISHER_REPORTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<PublisherReport>>(decrypted, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadPublisherReport() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads CLMSchedule records from their versioned file, with an empty-list fallback.
        /// </summary>
        public List<CLMSchedule> LoadCLMSchedules(string folder, bool restoreBackupData)
        {
            List<CLMSchedule> result = new List<CLMSchedule>();
            var filename = folder + ProgramConstants.CLM_SCHEDULES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<CLMSchedule>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCLMSchedule() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads CLMAssignment records from their versioned file, with an empty-list fallback.
        /// </summary>
        public List<CLMAssignment> LoadCLMAssignments(string folder, bool restoreBackupData)
        {
            List<CLMAssignment> result = new List<CLMAssignment>();
            var filename = folder + ProgramConstants.CLM_ASSIGNMENTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<CLMAssignment>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCLMAssignment() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads local needs using the same pattern and empty-list fallback.
        /// </summary>
        public List<LocalNeed> LoadLocalNeeds(string folder, bool restoreBackupData)
        {
            List<LocalNeed> result = new List<LocalNeed>();
            var filename = folder + ProgramConstants.LOCAL_NEEDS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<LocalNeed>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadLocalNeed() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads weekend meeting schedules using the same pattern and empty-list fallback.
        /// </summary>
        public List<WeekendMeetingSchedule> LoadWeekendMeetingSchedules(string folder, bool restoreBackupData)
        {
            List<WeekendMeetingSchedule> result = new List<WeekendMeetingSchedule>();
            var filename = folder + ProgramConstants.WEEKEND_MEETING_SCHEDULES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<WeekendMeetingSchedule>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadWeekendMeetingSchedule() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads assignments using the same pattern and empty-list fallback.
        /// </summary>
        public List<Assignment> LoadAssignments(string folder, bool restoreBackupData)
        {
            List<Assignment> result = new List<Assignment>();
            var filename = folder + ProgramConstants.ASSIGNMENTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Assignment>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadAssignment() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads duties using the same pattern and empty-list fallback.
        /// </summary>
        public List<Duty> LoadDuties(string folder, bool restoreBackupData)
        {
            List<Duty> result = new List<Duty>();
            var filename = folder + ProgramConstants.DUTIES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Duty>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadDuty() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads field service locations using the same pattern and empty-list fallback.
        /// </summary>
        public List<FieldServiceLocation> LoadFieldServiceLocations(string folder, bool restoreBackupData)
        {
            List<FieldServiceLocation> result = new List<FieldServiceLocation>();
            var filename = folder + ProgramConstants.FIELD_SERVICE_LOCATIONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<FieldServiceLocation>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadFieldServiceLocation() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads field service meetings using the same pattern and empty-list fallback.
        /// </summary>
        public List<FieldServiceMeeting> LoadFieldServiceMeetings(string folder, bool restoreBackupData)
        {
            List<FieldServiceMeeting> result = new List<FieldServiceMeeting>();
            var filename = folder + ProgramConstants.FIELD_SERVICE_MEETINGS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<FieldServiceMeeting>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadFieldServiceMeeting() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads field service templates using the same pattern and empty-list fallback.
        /// </summary>
        public List<FieldServiceTemplate> LoadFieldServiceTemplates(string folder, bool restoreBackupData)
        {
            List<FieldServiceTemplate> result = new List<FieldServiceTemplate>();
            var filename = folder + ProgramConstants.FIELD_SERVICE_TEMPLATES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<FieldServiceTemplate>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadFieldServiceTemplate() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads public witnessing locations using the same pattern and empty-list fallback.
        /// </summary>
        public List<PublicWitnessingLocation> LoadPublicWitnessingLocations(string folder, bool restoreBackupData)
        {
            List<PublicWitnessingLocation> result = new List<PublicWitnessingLocation>();
            var filename = folder + ProgramConstants.PUBLIC_WITNESSING_LOCATIONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<PublicWitnessingLocation>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadPublicWitnessingLocation() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads public witnessing reservations using the same pattern and empty-list fallback.
        /// </summary>
        public List<PublicWitnessingReservation> LoadPublicWitnessingReservations(string folder, bool restoreBackupData)
        {
            List<PublicWitnessingReservation> result = new List<PublicWitnessingReservation>();
            var filename = folder + ProgramConstants.PUBLIC_WITNESSING_RESERVATIONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<PublicWitnessingReservation>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadPublicWitnessingReservation() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads public witnessing templates using the same pattern and empty-list fallback.
        /// </summary>
        public List<PublicWitnessingTemplate> LoadPublicWitnessingTemplates(string folder, bool restoreBackupData)
        {
            List<PublicWitnessingTemplate> result = new List<PublicWitnessingTemplate>();
            var filename = folder + ProgramConstants.PUBLIC_WITNESSING_TEMPLATES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<PublicWitnessingTemplate>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadPublicWitnessingTemplate() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads maintenance tasks. Their categories come from a separate file through
        /// LoadMaintenanceTaskCategories.
        /// </summary>
        public List<MaintenanceTask> LoadMaintenanceTasks(string folder, bool restoreBackupData)
        {
            List<MaintenanceTask> result = new List<MaintenanceTask>();
            var filename = folder + ProgramConstants.MAINTENANCE_TASKS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<MaintenanceTask>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadMaintenanceTask() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads maintenance task categories using the same pattern and empty-list fallback.
        /// </summary>
        public List<MaintenanceTaskCategory> LoadMaintenanceTaskCategories(string folder, bool restoreBackupData)
        {
            List<MaintenanceTaskCategory> result = new List<MaintenanceTaskCategory>();
            var filename = folder + ProgramConstants.MAINTENANCE_TASK_CATEGORIES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<MaintenanceTaskCategory>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadMaintenanceTaskCategory() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads COVisitActivity records using the same pattern and empty-list fallback.
        /// </summary>
        public List<COVisitActivity> LoadCOVisitActivities(string folder, bool restoreBackupData)
        {
            List<COVisitActivity> result = new List<COVisitActivity>();
            var filename = folder + ProgramConstants.CO_VISIT_ACTIVITIES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<COVisitActivity>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadCOVisitActivity() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the main territory list. LoadMapsToUpload reads the same Territory type from a
        /// different file.
        /// </summary>
        public List<Territory> LoadTerritories(string folder, bool restoreBackupData)
        {
            List<Territory> result = new List<Territory>();
            var filename = folder + ProgramConstants.TERRITORIES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Territory>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritory() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads territory addresses using the same pattern and empty-list fallback.
        /// </summary>
        public List<TerritoryAddress> LoadTerritoryAddresses(string folder, bool restoreBackupData)
        {
            List<TerritoryAddress> result = new List<TerritoryAddress>();
            var filename = folder + ProgramConstants.TERRITORY_ADDRESSES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TerritoryAddress>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritoryAddress() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads territory address apartments using the same pattern and empty-list fallback.
        /// </summary>
        public List<TerritoryAddressApartment> LoadTerritoryAddressApartments(string folder, bool restoreBackupData)
        {
            List<TerritoryAddressApartment> result = new List<TerritoryAddressApartment>();
            var filename = folder + ProgramConstants.TERRITORY_ADDRESS_APARTMENTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TerritoryAddressApartment>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritoryAddressApartment() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads territory assignments using the same pattern and empty-list fallback.
        /// </summary>
        public List<TerritoryAssignment> LoadTerritoryAssignments(string folder, bool restoreBackupData)
        {
            List<TerritoryAssignment> result = new List<TerritoryAssignment>();
            var filename = folder + ProgramConstants.TERRITORY_ASSIGNMENTS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TerritoryAssignment>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritoryAssignment() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads territory campaigns using the same pattern and empty-list fallback.
        /// </summary>
        public List<TerritoryCampaign> LoadTerritoryCampaigns(string folder, bool restoreBackupData)
        {
            List<TerritoryCampaign> result = new List<TerritoryCampaign>();
            var filename = folder + ProgramConstants.TERRITORY_CAMPAIGNS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TerritoryCampaign>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritoryCampaign() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads territory categories using the same pattern and empty-list fallback.
        /// </summary>
        public List<TerritoryCategory> LoadTerritoryCategories(string folder, bool restoreBackupData)
        {
            List<TerritoryCategory> result = new List<TerritoryCategory>();
            var filename = folder + ProgramConstants.TERRITORY_CATEGORIES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TerritoryCategory>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritoryCategory() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads territory areas using the same pattern and empty-list fallback.
        /// </summary>
        public List<TerritoryArea> LoadTerritoryAreas(string folder, bool restoreBackupData)
        {
            List<TerritoryArea> result = new List<TerritoryArea>();
            var filename = folder + ProgramConstants.TERRITORY_AREAS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TerritoryArea>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritoryArea() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads territory labels using the same pattern and empty-list fallback.
        /// </summary>
        public List<TerritoryLabel> LoadTerritoryLabels(string folder, bool restoreBackupData)
        {
            List<TerritoryLabel> result = new List<TerritoryLabel>();
            var filename = folder + ProgramConstants.TERRITORY_LABELS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TerritoryLabel>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritoryLabel() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads devices using the same pattern and empty-list fallback.
        /// </summary>
        public List<Device> LoadDevices(string folder, bool restoreBackupData)
        {
            List<Device> result = new List<Device>();
            var filename = folder + ProgramConstants.DEVICES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Device>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadDevice() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the user's own email templates from encrypted data. LoadDefaultEmailTemplates
        /// reads the bundled ones from plain text files instead.
        /// </summary>
        public List<EmailTemplate> LoadCustomEmailTemplates(string folder, bool restoreBackupData)
        {
            List<EmailTemplate> result = new List<EmailTemplate>();
            var filename = folder + ProgramConstants.EMAIL_TEMPLATES_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<EmailTemplate>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadEmailTemplate() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads TaskUser records using the same pattern and empty-list fallback.
        /// </summary>
        public List<TaskUser> LoadTasksUser(string folder, bool restoreBackupData)
        {
            List<TaskUser> result = new List<TaskUser>();
            var filename = folder + ProgramConstants.TASKS_USER_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TaskUser>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTaskUser() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads TaskAutomatic records using the same pattern and empty-list fallback.
        /// </summary>
        public List<TaskAutomatic> LoadTasksAutomatic(string folder, bool restoreBackupData)
        {
            List<TaskAutomatic> result = new List<TaskAutomatic>();
            var filename = folder + ProgramConstants.TASKS_AUTOMATIC_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<TaskAutomatic>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTaskAutomatic() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Starts from a new instance with UnlockAll applied, so a missing, blank or unreadable
        /// file returns that unlocked default. Only a successful parse replaces it with the stored
        /// access settings.
        /// </summary>
        public UserAccess LoadUserAccess(string folder, bool restoreBackupData)
        {
            UserAccess result = new UserAccess();
            result.UnlockAll();
            var filename = folder + ProgramConstants.USER_ACCESS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    // A parse is tried only when the text is neither blank nor the sentinel;
                    // otherwise the unlocked default stays.
                    if (!string.IsNullOrWhiteSpace(decrypted) && decrypted != "UNABLE_TO_DECRYPT")
                        result = JsonConvert.DeserializeObject<UserAccess>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadUserAccess() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads Territory records from the file named by MAPS_TO_UPLOAD_FILENAME, which is
        /// separate from the file LoadTerritories reads.
        /// </summary>
        public List<Territory> LoadMapsToUpload(string folder, bool restoreBackupData)
        {
            List<Territory> result = new List<Territory>();
            var filename = folder + ProgramConstants.MAPS_TO_UPLOAD_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<Territory>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritory() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a plain list of strings from the MAPS_TO_DELETE_FILENAME file, returning an empty
        /// list when nothing usable is read.
        /// </summary>
        public List<string> LoadMapsToDelete(string folder, bool restoreBackupData)
        {
            List<string> result = new List<string>();
            var filename = folder + ProgramConstants.MAPS_TO_DELETE_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;
            if (File.Exists(filename))
            {
                try
                {
                    string decrypted = restoreBackupData ? ReadDecryptBackupData(filename) : ReadUnprotect(filename);
                    if (!string.IsNullOrWhiteSpace(decrypted))
                        result = JsonConvert.DeserializeObject<List<string>>(decrypted);
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader LoadTerritory() Error." + Environment.NewLine + ex.ToString()); }));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null, not a default, when the config file is missing, empty, cannot be
        /// decrypted, or fails to parse, so callers must check for null. It reads no Config value
        /// itself, so it can run before the shared object has a Config.
        /// </summary>
        public Config LoadConfig()
        {
            if (File.Exists(ProgramConstants.CONFIG_FILE))
            {
                try
                {
                    var encrypted = File.ReadAllText(ProgramConstants.CONFIG_FILE);
                    // An empty or whitespace-only file skips this block and reaches the final null
                    // return without being logged.
                    if (!string.IsNullOrWhiteSpace(encrypted))
                    {
                        // The key is CONFIG joined with the machine-level NWScheduler environment
                        // variable. If that variable is unset, GetEnvironmentVariable returns null
                        // and the key is CONFIG alone, so a file encrypted while the variable was
                        // set will not decrypt.
                        var decrypted2024 = StringCipher.DecryptLocalData2024(encrypted, ProgramConstants.CONFIG + Environment.GetEnvironmentVariable("NWScheduler", EnvironmentVariableTarget.Machine));
                        if (decrypted2024 != ProgramConstants.UNABLE_TO_DECRYPT)
                            return JsonConvert.DeserializeObject<Config>(decrypted2024);
                        else
                        {
                            Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader - LoadConfig() - UNABLE_TO_DECRYPT"); }));
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader - LoadConfig()" + Environment.NewLine + ex.ToString()); }));
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the bundled email templates for a language, one folder per category. Any
        /// exception, including one from parsing a file name, discards everything gathered so far
        /// and returns an empty list.
        /// </summary>
        public List<EmailTemplate> LoadDefaultEmailTemplates(string languageCode)
        {
            try
            {
                List<EmailTemplate> emailTemplates = new List<EmailTemplate>();

                // A category's position in this list is its CategoryID: Schedules is 0,
                // AssignmentsAndDuties 1, and so on up to Other at 7. Reordering the list or
                // inserting a name renumbers every category after that point.
                List<string> emailCategories = new List<string>() { "Schedules", "AssignmentsAndDuties", "LifeAndMinistryMeeting", "PublicTalks", "FieldServiceReports", "Territory", "Persons", "Other" };

                foreach (var category in emailCategories)
                {
                    // For each category, the language's own folder is used when it exists;
                    // otherwise the folder named E is used. A category missing from both adds
                    // nothing. The fallback works per category, so one language can mix its own
                    // templates with ones from E.
                    if (Directory.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + @"\DefaultEmailTemplates\" + category))
                    {
                        emailTemplates.AddRange(AddDefaultEmailTemplates(emailCategories.IndexOf(category), Directory.EnumerateFiles(ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + @"\DefaultEmailTemplates\" + category, "*.txt")));
                    }
                    else if (Directory.Exists(ProgramConstants.PROGRAM_DATA_FOLDER + @"E\DefaultEmailTemplates\" + category))
                    {
                        emailTemplates.AddRange(AddDefaultEmailTemplates(emailCategories.IndexOf(category), Directory.EnumerateFiles(ProgramConstants.PROGRAM_DATA_FOLDER + @"E\DefaultEmailTemplates\" + category, "*.txt")));
                    }
                }
                return emailTemplates;
            }
            catch (Exception ex) { LogWriter.WriteErrorLog(ex.ToString()); }
            return new List<EmailTemplate>();
        }

        /// <summary>
        /// Turns each template text file into an EmailTemplate. Its ID and subject come from the
        /// file name, and its message is the whole file content.
        /// </summary>
        private List<EmailTemplate> AddDefaultEmailTemplates(int categoryID, IEnumerable<string> files)
        {
            List<EmailTemplate> emailTemplates = new List<EmailTemplate>();
            foreach (var filename in files)
            {
                var split = Path.GetFileNameWithoutExtension(filename).Split('_');
                // Files without an underscore are skipped. 12_Meeting reminder.txt gives ID 12
                // with Name and Subject Meeting reminder; 12_A_B gives the Subject A and drops the
                // rest of the name.
                if (split.Length > 1)
                {
                    // int.Parse throws on a non-numeric prefix such as x_Title. The exception is
                    // not caught here but in LoadDefaultEmailTemplates, which then returns an
                    // empty list.
                    int ID = int.Parse(split[0]);
                    string Subject = split[1];
                    // The body is read explicitly as UTF-8.
                    string Message = File.ReadAllText(filename, Encoding.UTF8);
                    emailTemplates.Add(new EmailTemplate() { ID = ID, CategoryID = categoryID, Name = Subject, Subject = Subject, Message = Message });
                }
            }
            return emailTemplates;
        }

        #endregion

        #region Extract and Read Items

        /// <summary>
        /// The backup counterpart of ReadUnprotect: it decrypts with
        /// StringCipher.DecryptLocalData2024 and the Config data key instead of Unprotect and the
        /// entropy value. It returns empty text for a blank file, for the sentinel, or on an
        /// exception; a blank file is not logged.
        /// </summary>
        private string ReadDecryptBackupData(string filename)
        {
            try
            {
                string encrypted = File.ReadAllText(filename);
                if (!string.IsNullOrWhiteSpace(encrypted))
                {
                    string decrypted = StringCipher.DecryptLocalData2024(encrypted, JWSchedulerDataObject.Config.DATA_KEY);
                    if (decrypted != ProgramConstants.UNABLE_TO_DECRYPT)
                    {
                        return decrypted;
                    }
                    else
                    {
                        Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader - ReadDecryptData() " + filename + " UNABLE_TO_DECRYPT"); }));
                        return "";
                    }
                }
            }
            catch (Exception ex)
            {
                Task.Run(new Action(() => { LogWriter.WriteErrorLog("FileReader - ReadDecryptData() " + filename + Environment.NewLine + ex.ToString()); }));
            }
            return "";
        }

        /// <summary>
        /// Tries the newer format first: decrypt with DecryptSharingData2024 and the data key, then
        /// decompress. If that decryption yields the sentinel, the file is read again and decrypted
        /// with the legacy StringCipher.Decrypt, and that result is returned as is, without
        /// decompression. If the newer path throws, including inside Decompress, the outer catch
        /// makes the same legacy attempt. A missing file, a blank file, or a failed legacy attempt
        /// ends with an empty string.
        /// </summary>
        private string ReadDecryptDecompressData(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    string encryptedText = File.ReadAllText(filename);
                    if (!string.IsNullOrWhiteSpace(encryptedText))
                    {
                        string decrypted = StringCipher.DecryptSharingData2024(encryptedText, JWSchedulerDataObject.Config.DATA_KEY);
                        if (decrypted != ProgramConstants.UNABLE_TO_DECRYPT)
                        {
                            return StringCompressor.Decompress(decrypted);
                        }
                        else
                        {
                            try
                            {
                                encryptedText = File.ReadAllText(filename);
                                decrypted = StringCipher.Decrypt(encryptedText, JWSchedulerDataObject.Config.DATA_KEY);
                                if (decrypted != ProgramConstants.UNABLE_TO_DECRYPT)
                                {
                                    return decrypted;
                                }
                                else
                                {
                                    LogWriter.WriteErrorLog("ReadDecryptDecompressData() " + filename + " " + ProgramConstants.UNABLE_TO_DECRYPT);
                                }
                            }
                            catch (Exception ex2)
                            {
                                LogWriter.WriteErrorLog("ReadDecryptDecompressData() " + filename + " " + ex2.ToString());
                                return "";
                            }
                        }
                    }

                }
                catch (Exception)
                {

                    try
                    {
                        string decrypted = StringCipher.Decrypt(File.ReadAllText(filename), JWSchedulerDataObject.Config.DATA_KEY);
                        if (decrypted != ProgramConstants.UNABLE_TO_DECRYPT)
                        {
                            return decrypted;
                        }
                        else
                        {
                            LogWriter.WriteErrorLog("ReadDecryptDecompressData() " + filename + " " + ProgramConstants.UNABLE_TO_DECRYPT);
                        }

                    }
                    catch (Exception ex2)
                    {
                        LogWriter.WriteErrorLog("ReadDecryptDecompressData() " + filename + " " + ex2.ToString());
                        return "";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Decrypts a shared persons file with the data key. It tries DecryptLocalData2024 first
        /// and, when that yields the sentinel, the legacy Decrypt. If anything in that sequence
        /// throws, including JSON parsing, the catch decrypts again with the legacy Decrypt alone
        /// and parses the result.
        /// </summary>
        public List<SharedPerson> LoadSharedPersons(string fileName)
        {
            List<SharedPerson> result = new List<SharedPerson>();
            try
            {
                var encrypted = File.ReadAllText(fileName);
                var decrypted = StringCipher.DecryptLocalData2024(encrypted, JWSchedulerDataObject.Config.DATA_KEY);
                if (decrypted == "UNABLE_TO_DECRYPT")
                {
                    decrypted = StringCipher.Decrypt(encrypted, JWSchedulerDataObject.Config.DATA_KEY);
                    result = JsonConvert.DeserializeObject<List<SharedPerson>>(decrypted);
                }
                else
                {
                    result = JsonConvert.DeserializeObject<List<SharedPerson>>(decrypted);
                }
            }
            catch { result = JsonConvert.DeserializeObject<List<SharedPerson>>(StringCipher.Decrypt(File.ReadAllText(fileName), JWSchedulerDataObject.Config.DATA_KEY)); }
            return result;
        }

        /// <summary>
        /// Rejects the whole archive if any entry would extract to a path outside the target
        /// folder. The check runs before extraction, so an archive with one such entry writes
        /// nothing.
        /// </summary>
        private static void EnsureEntriesWithinFolder(ZipFile zip, string folder)
        {
            // A null or empty folder is treated as the current directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops a sibling folder with the same prefix from passing:
            // without it, the base C:\Temp would accept C:\Temp2\a.txt.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            foreach (ZipEntry entry in zip)
            {
                // Path.Combine returns the entry name unchanged when it is rooted, and GetFullPath
                // resolves .. segments. So both an absolute entry name and ..\a.txt (from the base
                // C:\Temp\, it becomes C:\a.txt) end up outside the base and fail the prefix test.
                string target = Path.GetFullPath(Path.Combine(baseFull, entry.FileName));
                // Case-insensitive, to match how Windows compares paths.
                if (!target.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Zip entry points outside of the extraction folder: " + entry.FileName);
            }
        }

        /// <summary>
        /// Extracts a backup archive into the temp folder, either every entry or only the shared
        /// persons file. It returns nothing; the Load methods are then pointed at the temp folder
        /// with restoreBackupData set to true.
        /// </summary>
        public void ExtractBackupFile(string backupFilePath, bool onlySharedPersons = false)
        {
            try
            {
                // The temp folder is emptied first so that files from an earlier extraction cannot
                // mix with this backup's files.
                FileWriter.ClearTempFolder(true);
                using (var zip = ZipFile.Read(backupFilePath))
                {
                    // The archive password is the SHA-256 hash string of ZIP_KEY from
                    // HelperMethods, not ZIP_KEY itself. ExtractCongregationFromKHS is the only
                    // method here that uses a key directly as the password.
                    zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
                    EnsureEntriesWithinFolder(zip, ProgramConstants.TEMP_FOLDER);
                    if (onlySharedPersons)
                    {
                        // Only the shared persons entry, named with the same version segment as
                        // the data files, is extracted; all other entries stay in the archive.
                        string[] selected = { ProgramConstants.SHARED_PERSONS_FILENAME + "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION };
                        zip.ExtractSelectedEntries(selected[0], null, ProgramConstants.TEMP_FOLDER, ExtractExistingFileAction.OverwriteSilently);
                    }
                    else
                    {
                        zip.ExtractAll(ProgramConstants.TEMP_FOLDER, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported only through two modal dialogs on the UI thread: the
                // localized invalid-file message, then a crash view with the exception text.
                // Invoke blocks this method until both are closed, and the method then returns
                // normally, so the return alone does not show whether extraction succeeded.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    CustomErrorSmallView customErrorSmallView3 = new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.FileNotValidCongregation, "") { Owner = Application.Current.MainWindow, DataContext = this };
                    customErrorSmallView3.ShowDialog();
                    new CustomErrorCrashView("Error ProcessRestoreData() - " + ex.ToString()) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                }));
            }
        }

        /// <summary>
        /// Returns (message, congregations, speakers). On success the message is empty and both
        /// lists are filled. Otherwise the message is the localized invalid-file text when no entry
        /// name contains the congregations file name, the exception text on an error, or a fixed
        /// not-found message, and both lists are null.
        /// </summary>
        public (string, List<PublicSpeakerCongregation>, List<Person>) ImportNeighborCongregationsAndPublicSpeakers(string filename, JWSchedulerDataObject jWSchedulerDataObject)
        {


            if (File.Exists(filename))
            {
                try
                {
                    using (var zip = ZipFile.Read(filename))
                    {
                        // Entry names are matched as substrings before any password is set, since
                        // zip entry names can be read without it. An entry inside a subfolder
                        // whose path contains the file name also matches.
                        if (zip.Any(x => x.FileName.Contains(ProgramConstants.EXPORT_PUBLIC_SPEAKER_CONGREGATIONS_FILENAME)))
                        {
                            // The updates folder is emptied before extraction and again after
                            // reading, so on the success path no extracted files are left behind.
                            FileWriter.ClearUpdatesFolder(true);
                            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
                            EnsureEntriesWithinFolder(zip, ProgramConstants.UPDATES_FOLDER);
                            zip.ExtractAll(ProgramConstants.UPDATES_FOLDER, ExtractExistingFileAction.OverwriteSilently);

                            List<PublicSpeakerCongregation> neighborCongregations = new List<PublicSpeakerCongregation>();
                            List<Person> publicSpeakers = new List<Person>();
                            try
                            {
                                string encryptedText = File.ReadAllText(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_PUBLIC_SPEAKER_CONGREGATIONS_FILENAME);
                                // Each file is tried in the 2024 sharing format first and, if that
                                // yields the sentinel, with the legacy Decrypt; both use
                                // PUBLIC_SPEAKERS_TRANSFER_KEY.
                                string decryptedText = StringCipher.DecryptSharingData2024(encryptedText, JWSchedulerDataObject.Config.PUBLIC_SPEAKERS_TRANSFER_KEY);
                                if (decryptedText == "UNABLE_TO_DECRYPT")
                                {
                                    decryptedText = StringCipher.Decrypt(encryptedText, JWSchedulerDataObject.Config.PUBLIC_SPEAKERS_TRANSFER_KEY);
                                }
                                neighborCongregations = JsonConvert.DeserializeObject<List<PublicSpeakerCongregation>>(decryptedText);

                                encryptedText = File.ReadAllText(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_PUBLIC_SPEAKERS_FILENAME);
                                decryptedText = StringCipher.DecryptSharingData2024(encryptedText, JWSchedulerDataObject.Config.PUBLIC_SPEAKERS_TRANSFER_KEY);
                                if (decryptedText == "UNABLE_TO_DECRYPT")
                                {
                                    decryptedText = StringCipher.Decrypt(encryptedText, JWSchedulerDataObject.Config.PUBLIC_SPEAKERS_TRANSFER_KEY);
                                }
                                // Speakers are parsed with NullValueHandling.Ignore, as in
                                // LoadPublicSpeakers, so JSON nulls keep the Person defaults.
                                publicSpeakers = JsonConvert.DeserializeObject<List<Person>>(decryptedText, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                            }
                            catch
                            {
                                // If anything above throws, both files are decrypted again with
                                // the legacy Decrypt alone, and the congregations list is replaced
                                // even if its first pass had already worked.
                                neighborCongregations = JsonConvert.DeserializeObject<List<PublicSpeakerCongregation>>(StringCipher.Decrypt(File.ReadAllText(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_PUBLIC_SPEAKER_CONGREGATIONS_FILENAME), JWSchedulerDataObject.Config.PUBLIC_SPEAKERS_TRANSFER_KEY));
                                publicSpeakers = JsonConvert.DeserializeObject<List<Person>>(StringCipher.Decrypt(File.ReadAllText(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_PUBLIC_SPEAKERS_FILENAME), JWSchedulerDataObject.Config.PUBLIC_SPEAKERS_TRANSFER_KEY), new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                            }

                            FileWriter.ClearUpdatesFolder(true);

                            return ("", neighborCongregations, publicSpeakers);
                        }
                        else
                        {
                            // The invalid-file text comes from the ProgramUI of the
                            // jWSchedulerDataObject parameter, while the zip and transfer keys
                            // come from the field's Config.
                            return (jWSchedulerDataObject.ProgramUI.FileInvalidOrCorrupted, null, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    return (ex.ToString(), null, null);
                }
            }
            else { return ("File does not exist.", null, null); }
        }

        /// <summary>
        /// Has the same shape as the speaker import, but for a person transfer archive, and returns
        /// persons, publisher reports and emergency contacts. The archive must contain an entry
        /// whose name contains TRANSFER_PERSON_FILENAME. After extraction, each of the three files
        /// is read only if it is present, so a missing reports or contacts file gives an empty
        /// list, not null.
        /// </summary>
        public (string, List<Person>, List<PublisherReport>, List<EmergencyContact>) ImportNWSchedulerPerson(string filename, JWSchedulerDataObject jWSchedulerDataObject)
        {
            if (File.Exists(filename))
            {
                try
                {
                    using (var zip = ZipFile.Read(filename))
                    {
                        if (zip.Any(x => x.FileName.Contains(ProgramConstants.TRANSFER_PERSON_FILENAME)))
                        {
                            // Uses the temp folder rather than the updates folder, so this also
                            // clears anything an earlier ExtractBackupFile left there.
                            FileWriter.ClearTempFolder(true);
                            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
                            EnsureEntriesWithinFolder(zip, ProgramConstants.TEMP_FOLDER);
                            zip.ExtractAll(ProgramConstants.TEMP_FOLDER, ExtractExistingFileAction.OverwriteSilently);

                            List<Person> persons = new List<Person>();
                            List<PublisherReport> publisherReports = new List<PublisherReport>();
                            List<EmergencyContact> emergencyContacts = new List<EmergencyContact>();

                            try
                            {
                                if (File.Exists(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_PERSON_FILENAME))
                                {
                                    string encryptedText = File.ReadAllText(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_PERSON_FILENAME);
                                    // Each file uses PERSONS_TRANSFER_KEY, trying the 2024 sharing
                                    // format first and the legacy Decrypt when that yields the
                                    // sentinel.
                                    string decryptedText = StringCipher.DecryptSharingData2024(encryptedText, JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
                                    if (decryptedText == "UNABLE_TO_DECRYPT")
                                    {
                                        decryptedText = StringCipher.Decrypt(encryptedText, JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
                                    }
                                    persons = JsonConvert.DeserializeObject<List<Person>>(decryptedText, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                                }

                                if (File.Exists(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_PUBLISHER_REPORTS_FILENAME))
                                {
                                    string encryptedText = File.ReadAllText(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_PUBLISHER_REPORTS_FILENAME);
                                    string decryptedText = StringCipher.DecryptSharingData2024(encryptedText, JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
                                    if (decryptedText == "UNABLE_TO_DECRYPT")
                                    {
                                        decryptedText = StringCipher.Decrypt(encryptedText, JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
                                    }
                                    publisherReports = JsonConvert.DeserializeObject<List<PublisherReport>>(decryptedText, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                                }

                                if (File.Exists(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_EMERGENCY_CONTACTS_FILENAME))
                                {
                                    string encryptedText = File.ReadAllText(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_EMERGENCY_CONTACTS_FILENAME);
                                    string decryptedText = StringCipher.DecryptSharingData2024(encryptedText, JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
                                    if (decryptedText == "UNABLE_TO_DECRYPT")
                                    {
                                        decryptedText = StringCipher.Decrypt(encryptedText, JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
                                    }
                                    // Emergency contacts use default JSON settings here, unlike
                                    // persons and reports, which ignore nulls.
                                    emergencyContacts = JsonConvert.DeserializeObject<List<EmergencyContact>>(decryptedText);
                                }
                            }
                            catch (Exception)
                            {
                                // Fallback after any exception: each file that is present is
                                // decrypted with the legacy Decrypt alone, replacing whatever the
                                // first pass had already filled in.
                                if (File.Exists(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_PERSON_FILENAME))
                                {
                                    persons = JsonConvert.DeserializeObject<List<Person>>(StringCipher.Decrypt(File.ReadAllText(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_PERSON_FILENAME), JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY), new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                                }
                                if (File.Exists(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_PUBLISHER_REPORTS_FILENAME))
                                {
                                    publisherReports = JsonConvert.DeserializeObject<List<PublisherReport>>(StringCipher.Decrypt(File.ReadAllText(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_PUBLISHER_REPORTS_FILENAME), JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY), new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                                }
                                if (File.Exists(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_EMERGENCY_CONTACTS_FILENAME))
                                {
                                    emergencyContacts = JsonConvert.DeserializeObject<List<EmergencyContact>>(StringCipher.Decrypt(File.ReadAllText(ProgramConstants.TEMP_FOLDER + ProgramConstants.TRANSFER_EMERGENCY_CONTACTS_FILENAME), JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY));
                                }
                            }


                            // Temp folder cleanup runs on a background task that is not awaited,
                            // so the extracted files may still exist when this method returns; the
                            // returned lists already hold everything that was read.
                            Task.Run(new Action(() => { FileWriter.ClearTempFolder(true); }));

                            return ("", persons, publisherReports, emergencyContacts);
                        }
                        else
                        {
                            return (jWSchedulerDataObject.ProgramUI.FileInvalidOrCorrupted, null, null, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    return (ex.ToString(), null, null, null);
                }
            }
            else { return ("File does not exist.", null, null, null); }
        }

        /// <summary>
        /// Only extracts and checks; it parses nothing. On success it returns an empty string and
        /// leaves both the categories file and the tasks file in the updates folder for the caller
        /// to read, so nothing that empties that folder may run in between. Any other return value
        /// is an error message: the localized invalid-file text, the exception text, or a fixed
        /// not-found message.
        /// </summary>
        public string ExtractMaintenanceCategoriesAndTasks(string filename, JWSchedulerDataObject jWSchedulerDataObject)
        {
            if (File.Exists(filename))
            {
                try
                {
                    using (var zip = ZipFile.Read(filename))
                    {
                        if (zip.Any(x => x.FileName.Contains(ProgramConstants.EXPORT_MAINTENANCE_CATEGORIES_FILENAME)))
                        {
                            FileWriter.ClearUpdatesFolder(true);
                            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
                            EnsureEntriesWithinFolder(zip, ProgramConstants.UPDATES_FOLDER);
                            zip.ExtractAll(ProgramConstants.UPDATES_FOLDER, ExtractExistingFileAction.OverwriteSilently);

                            // Both files must be present after extraction. An archive with the
                            // categories file but no tasks file gets the invalid-file text.
                            if (File.Exists(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_MAINTENANCE_CATEGORIES_FILENAME) && File.Exists(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_MAINTENANCE_TASKS_FILENAME))
                            {
                                return "";
                            }
                            else
                                return jWSchedulerDataObject.ProgramUI.FileInvalidOrCorrupted;
                        }
                        else
                        {
                            return jWSchedulerDataObject.ProgramUI.FileInvalidOrCorrupted;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    return ex.ToString();
                }
            }
            else { return "File does not exist."; }
        }

        /// <summary>
        /// The assignment counterpart of ExtractMaintenanceCategoriesAndTasks: it extracts into the
        /// updates folder and returns an empty string when the assignments file is present, leaving
        /// it there for the caller. A non-empty return value is an error message.
        /// </summary>
        public string ExtractMaintenanceAssignments(string filename, JWSchedulerDataObject jWSchedulerDataObject)
        {
            if (File.Exists(filename))
            {
                try
                {
                    using (var zip = ZipFile.Read(filename))
                    {
                        if (zip.Any(x => x.FileName.Contains(ProgramConstants.EXPORT_MAINTENANCE_TASK_ASSIGNMENTS_FILENAME)))
                        {
                            FileWriter.ClearUpdatesFolder(true);
                            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
                            EnsureEntriesWithinFolder(zip, ProgramConstants.UPDATES_FOLDER);
                            zip.ExtractAll(ProgramConstants.UPDATES_FOLDER, ExtractExistingFileAction.OverwriteSilently);

                            if (File.Exists(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_MAINTENANCE_TASK_ASSIGNMENTS_FILENAME))
                            {
                                return "";
                            }
                        }
                        else
                        {
                            return jWSchedulerDataObject.ProgramUI.FileInvalidOrCorrupted;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    return ex.ToString();
                }
            }
            return "File does not exist.";
        }

        /// <summary>
        /// Returns (true, path) for a .json file found under the updates folder after extraction,
        /// or (false, message). No marker entry is checked, and IMPORT_FROM_KHS_KEY is used
        /// directly as the password, not hashed. The file is left in place for the caller to read.
        /// </summary>
        public (bool, string) ExtractCongregationFromKHS(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    using (var zip = ZipFile.Read(filename))
                    {
                        FileWriter.ClearUpdatesFolder(true);
                        zip.Password = JWSchedulerDataObject.Config.IMPORT_FROM_KHS_KEY;
                        EnsureEntriesWithinFolder(zip, ProgramConstants.UPDATES_FOLDER);
                        zip.ExtractAll(ProgramConstants.UPDATES_FOLDER, ExtractExistingFileAction.OverwriteSilently);

                        // The search is recursive, so a .json file inside a subfolder of the
                        // archive is found too. When there are several, the first in the order
                        // GetFiles returns them is chosen.
                        var files = Directory.GetFiles(ProgramConstants.UPDATES_FOLDER, "*.json", SearchOption.AllDirectories);
                        if (files.Length > 0)
                        {
                            return (true, files.First());
                        }
                        else
                        {
                            return (false, ".json file not found");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                    return (false, "Extract Congregation from KHS Error: " + ex.ToString());
                }
            }
            else { return (false, "Zip file not found"); }
        }

        #endregion

        #region Help Content

        /// <summary>
        /// Returns the whole per-language overview text, or an empty string when the file is
        /// missing or cannot be read.
        /// </summary>
        public string LoadVersionOverview(string languageCode)
        {
            var filename = ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.VERSION_OVERVIEW_FILENAME;
            if (File.Exists(filename))
            {
                try
                {
                    return File.ReadAllText(filename);
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the per-language release notes text, with the same empty-string fallback as
        /// LoadVersionOverview.
        /// </summary>
        public string LoadVersionReleaseNotes(string languageCode)
        {
            var filename = ProgramConstants.PROGRAM_DATA_FOLDER + languageCode + "\\" + ProgramConstants.VERSION_RELEASE_NOTES_FILENAME;
            if (File.Exists(filename))
            {
                try
                {
                    return File.ReadAllText(filename);
                }
                catch (Exception ex)
                {
                    LogWriter.WriteErrorLog(ex.ToString());
                }
            }
            return "";
        }

        #endregion

        /// <summary>
        /// Lists every file in the automatic backup folder, whatever its extension, as an
        /// AutomaticBackup with its full path and its name without extension. A missing folder
        /// gives an empty list, and an error partway through keeps the entries added before it.
        /// </summary>
        public List<AutomaticBackup> LoadAutomaticBackups()
        {
            List<AutomaticBackup> automaticBackups = new List<AutomaticBackup>();
            try
            {
                if (Directory.Exists(ProgramConstants.AUTOMATIC_BACKUP_FOLDER))
                {
                    var info = new DirectoryInfo(ProgramConstants.AUTOMATIC_BACKUP_FOLDER);
                    var fileInfo = info.GetFiles();
                    foreach (var file in fileInfo)
                    {
                        automaticBackups.Add(new AutomaticBackup() { FilePath = file.FullName, FileName = Path.GetFileNameWithoutExtension(file.Name) });
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog(ex.ToString());
            }
            // Reverses the order in which GetFiles returned the files; no sort by name or date is
            // done.
            automaticBackups.Reverse();
            return automaticBackups;
        }
    }
}
