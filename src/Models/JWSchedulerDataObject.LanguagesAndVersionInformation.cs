/*
 * Partial view-model state that loads the language lists, interface texts, outlines, songs,
 * templates, tips and midweek meeting data through the file reader, and picks which version notes
 * to display. Each setter raises change notifications for its own name and, where another property
 * is computed from it, for that property too. LoadLanguages must run first because it sets
 * ProgramLanguage and ProgramLanguageCultureInfo, which LoadProgramUI reads. LoadCongregationUI
 * needs Languages filled and Congregation set. Every Load method returns a (success, message) pair
 * instead of throwing, with an empty message on success and exception details folded into the
 * message on failure.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// Notification fires only when a different list instance is assigned; Clear and AddRange
        /// on the existing list, as LoadMidweekMeetingData does, raise no change for this property.
        /// </summary>
        public List<MidweekMeetingData> MidweekMeetingDataList
        {
            get { return _midweekMeetingDataList; }
            set
            {
                if (_midweekMeetingDataList != value)
                {
                    _midweekMeetingDataList = value;
                    RaisePropertyChanged("MidweekMeetingDataList");
                }
            }
        }

        /// <summary>
        /// Refills the existing list in place with the meeting data of every language group whose
        /// HasMidweekMeeting is true, one file-reader call per group's LanguageCode. A null list or
        /// any reader exception lands in the catch and comes back as (false, message), not as a
        /// thrown exception.
        /// </summary>
        public (bool, string) LoadMidweekMeetingData()
        {
            try
            {
                // Raised before the groups are read so that bindings on both group properties
                // re-read their values.
                RaisePropertyChanged("LanguageGroupsAll");
                RaisePropertyChanged("LanguageGroupsMidweekMeeting");

                // Clearing first keeps data from an earlier call out of the result, so a second
                // call with two groups yields only those groups' rows, not duplicates.
                MidweekMeetingDataList.Clear();
                foreach (OtherGroup languageGroup in LanguageGroupsAll.Where(x => x.HasMidweekMeeting))
                {
                    MidweekMeetingDataList.AddRange(DataConnection.FileReader.LoadMidweekMeetingData(languageGroup.LanguageCode));
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                // The full exception text, including its stack trace, is concatenated into the
                // message rather than only ex.Message.
                return (false, "LoadMidweekMeetingDataList Error: " + ex);
            }
        }

        public UserInterface UI
        {
            get { return _ui; }
            set
            {
                if (_ui != value)
                {
                    _ui = value;
                    RaisePropertyChanged("UI");
                }
            }
        }

        public List<Language> Languages
        {
            get { return _languages; }
            set
            {
                if (_languages != value)
                {
                    _languages = value;
                    RaisePropertyChanged("Languages");
                }
            }
        }

        public List<Template> Templates
        {
            get { return _templates; }
            set
            {
                if (_templates != value)
                {
                    _templates = value;
                    RaisePropertyChanged("Templates");
                }
            }
        }

        public ProgramUI ProgramUI
        {
            get { return _programUI; }
            set
            {
                if (_programUI != value)
                {
                    _programUI = value;
                    RaisePropertyChanged("ProgramUI");
                }
            }
        }

        public ProgramUI CongregationLanguageUI
        {
            get { return _congregationLanguageUI; }
            set
            {
                if (_congregationLanguageUI != value)
                {
                    _congregationLanguageUI = value;
                    RaisePropertyChanged("CongregationLanguageUI");
                }
            }
        }

        public Language ProgramLanguage
        {
            get { return _programLanguage; }
            set
            {
                if (_programLanguage != value)
                {
                    _programLanguage = value;
                    RaisePropertyChanged("ProgramLanguage");
                }
            }
        }

        public System.Globalization.CultureInfo ProgramLanguageCultureInfo
        {
            get { return _programLanguageCultureInfo; }
            set
            {
                if (_programLanguageCultureInfo != value)
                {
                    _programLanguageCultureInfo = value;
                    RaisePropertyChanged("ProgramLanguageCultureInfo");
                }
            }
        }

        public Language CongregationLanguage
        {
            get { return _congregationLanguage; }
            set
            {
                if (_congregationLanguage != value)
                {
                    _congregationLanguage = value;
                    RaisePropertyChanged("CongregationLanguage");
                }
            }
        }

        public System.Globalization.CultureInfo CongregationLanguageCultureInfo
        {
            get { return _congregationLanguageCultureInfo; }
            set
            {
                if (_congregationLanguageCultureInfo != value)
                {
                    _congregationLanguageCultureInfo = value;
                    RaisePropertyChanged("CongregationLanguageCultureInfo");
                }
            }
        }

        /// <summary>
        /// Assigning a new outline list also notifies OutlineNumbers, because that property is
        /// computed from this one and has no field of its own.
        /// </summary>
        public List<Outline> ProgramLanguageOutlines
        {
            get { return _programLanguageOutlines; }
            set
            {
                if (_programLanguageOutlines != value)
                {
                    _programLanguageOutlines = value;
                    RaisePropertyChanged("ProgramLanguageOutlines");
                    RaisePropertyChanged("OutlineNumbers");
                }
            }
        }

        /// <summary>
        /// Rebuilt from ProgramLanguageOutlines on every read, so each get returns a fresh list of
        /// numbers in outline order; it throws while ProgramLanguageOutlines is still null.
        /// </summary>
        public List<int> OutlineNumbers
        {
            get { return ProgramLanguageOutlines.Select(x => x.Number).ToList(); }
        }

        public List<Outline> CongregationLanguageOutlines
        {
            get { return _congregationLanguageOutlines; }
            set
            {
                if (_congregationLanguageOutlines != value)
                {
                    _congregationLanguageOutlines = value;
                    RaisePropertyChanged("CongregationLanguageOutlines");
                }
            }
        }

        public List<Song> CongregationLanguageSongs
        {
            get { return _congregationLanguageSongs; }
            set
            {
                if (_congregationLanguageSongs != value)
                {
                    _congregationLanguageSongs = value;
                    RaisePropertyChanged("CongregationLanguageSongs");
                }
            }
        }

        /// <summary>
        /// Formats a song as "number - title" by looking the number up in languageSongs, or in
        /// CongregationLanguageSongs when none is passed. For example, 12 with a song numbered 12
        /// titled "X" gives "12 - X". A number with no matching song gives just "12", and a null
        /// number gives an empty string. Only the first song with that number is used.
        /// </summary>
        public string GetSongAndTitle(int? songNumber, List<Song> languageSongs = null)
        {
            if (songNumber != null)
            {
                // The default path needs CongregationLanguageSongs to be loaded, which
                // LoadCongregationUI does; with that list still null this lookup throws.
                if (languageSongs == null)
                {
                    Song song = CongregationLanguageSongs.FirstOrDefault(x => x.Number == songNumber.Value);
                    if (song != null)
                    {
                        return songNumber.Value.ToString() + " - " + song.Title;
                    }
                }
                else
                {
                    Song song = languageSongs.FirstOrDefault(x => x.Number == songNumber.Value);
                    if (song != null)
                    {
                        return songNumber.Value.ToString() + " - " + song.Title;
                    }
                }

                return songNumber.Value.ToString();
            }

            return "";
        }

        public Tip SelectedTip
        {
            get { return _selectedTip; }
            set
            {
                if (_selectedTip != value)
                {
                    _selectedTip = value;
                    RaisePropertyChanged("SelectedTip");
                }
            }
        }

        public bool PasswordValid
        {
            get { return _passwordValid; }
            set
            {
                if (_passwordValid != value)
                {
                    _passwordValid = value;
                    RaisePropertyChanged("PasswordValid");
                }
            }
        }

        public bool PasswordWaiting
        {
            get { return _passwordWaiting; }
            set
            {
                if (_passwordWaiting != value)
                {
                    _passwordWaiting = value;
                    RaisePropertyChanged("PasswordWaiting");
                }
            }
        }

        public bool PasswordIncorrect
        {
            get { return _passwordIncorrect; }
            set
            {
                if (_passwordIncorrect != value)
                {
                    _passwordIncorrect = value;
                    RaisePropertyChanged("PasswordIncorrect");
                }
            }
        }


        /// <summary>
        /// Reads all languages, then resolves the program language from
        /// Settings.ProgramLanguageCode and builds its CultureInfo, which LoadProgramUI later needs
        /// for day and month names.
        /// </summary>
        public (bool, string) LoadLanguages()
        {
            try
            {
                (bool success, string responseText, List<Language> languages) = FileReader.LoadLanguages();
                // Languages is assigned before the success flag is checked, so a failed read still
                // replaces the current list with whatever the reader returned.
                Languages = languages;
                if (!success)
                {
                    return (false, "LoadLanguages Error - " + responseText);
                }

                if (Languages == null)
                {
                    return (false, "LoadLanguages Error - Languages is null");
                }

                if (Settings != null)
                {

                    // Settings must already be set; without it the method reports failure even
                    // though Languages was just filled.
                    ProgramLanguage = Languages.FirstOrDefault(x => x.Code == Settings.ProgramLanguageCode);

                    //If the language doesn't have an UI defined use English
                    if (ProgramLanguage == null)
                    {
                        // If no language has the code "E" either, the next check returns failure
                        // and ProgramLanguage stays null.
                        ProgramLanguage = Languages.FirstOrDefault(x => x.Code == "E");
                    }
                    if (ProgramLanguage == null)
                    {
                        return (false, "LoadLanguages Error - ProgramLanguage is null. Language Code: " + Settings.ProgramLanguageCode);
                    }

                    // The CultureInfo constructor throws for an unknown culture name, and that
                    // exception is turned into a failure message by the catch below.
                    ProgramLanguageCultureInfo = new System.Globalization.CultureInfo(ProgramLanguage.CultureInfoCode);
                    if (ProgramLanguageCultureInfo == null)
                    {
                        return (false, "LoadLanguages Error - ProgramLanguageCultureInfo is null. ProgramLanguage.CultureInfoCode: " + ProgramLanguage.CultureInfoCode);
                    }
                }
                else
                {
                    return (false, "LoadLanguages Error - Settings is null");
                }

                return (true, "");
            }
            catch (Exception ex)
            {
                // Records which of the state values were already set when the exception occurred,
                // so the message shows how far loading got before it failed.
                string currentStatus = "";
                if (Languages != null) { currentStatus = currentStatus + "Languages is not null - "; }
                if (Settings != null) { currentStatus = currentStatus + "Settings is not null - "; }
                if (ProgramLanguage != null) { currentStatus = currentStatus + "ProgramLanguage is not null: " + ProgramLanguage.Name + " - "; }
                if (ProgramLanguageCultureInfo != null) { currentStatus = currentStatus + "ProgramLanguageCultureInfo is not null: " + ProgramLanguageCultureInfo.Name; }
                return (false, "LoadLanguages Error - currentStatus: " + (currentStatus + Environment.NewLine + ex) ?? "");
            }
        }

        /// <summary>
        /// Loads the interface texts for Settings.ProgramLanguageCode, then templates, calendar
        /// names, countries, regions, outlines, literature items and tips. Each null result stops
        /// the method with a failure message, leaving everything loaded before it assigned.
        /// ProgramLanguage and ProgramLanguageCultureInfo must be set by LoadLanguages beforehand,
        /// and UI must not be null.
        /// </summary>
        public (bool, string) LoadProgramUI()
        {
            try
            {
                if (Settings != null)
                {
                    string responseText = "";
                    (bool success, responseText, ProgramUI programUI) = DataConnection.FileReader.LoadProgramUI(Settings.ProgramLanguageCode);
                    // ProgramUI is assigned before success is checked, so the property is
                    // overwritten even when the read failed.
                    ProgramUI = programUI;
                    if (!success)
                    {
                        return (false, "LoadProgramUI Error (Settings.ProgramLanguageCode: " + Settings.ProgramLanguageCode + ") - " + responseText);
                    }
                    if (ProgramUI == null)
                    {
                        return (false, "LoadProgramUI Error (Settings.ProgramLanguageCode: " + Settings.ProgramLanguageCode + ") - ProgramUI is null.");
                    }

                    Templates = FileReader.LoadTemplates();
                    if (Templates == null)
                    {
                        return (false, "LoadProgramUI Error - Templates is null.");
                    }

                    // For languages that do not separate words with spaces, SPACECHAR is set to an
                    // empty string so text joined with it comes out without gaps.
                    if (!ProgramLanguage.UseSpaces)
                    {
                        ProgramUI.SPACECHAR = "";
                    }

                    //Set UI.DayNames
                    if (ProgramLanguageCultureInfo != null)
                    {
                        // Day names come from the culture's DateTimeFormat, so they follow the
                        // order of that array, which starts with Sunday.
                        UI.DayNames = ProgramLanguageCultureInfo.DateTimeFormat.DayNames;
                        // Builds month names keyed 1 to 12 by formatting the first day of each
                        // month in year 2000 with the "MMMM" pattern; the year plays no part
                        // beyond making a valid date. Key 1 holds the culture's name for the first
                        // month.
                        UI.MonthNames = Enumerable.Range(1, 12).Select(i => new KeyValuePair<int, string>(i, new System.DateTime(2000, i, 1).ToString("MMMM", ProgramLanguageCultureInfo))).ToDictionary(x => x.Key, x => x.Value);
                    }
                    else
                    {
                        return (false, "LoadProgramUI Error - ProgramLanguageCultureInfo is null.");
                    }

                    //Set UI.Countries and UI.CountriesPSS
                    (UI.Countries, UI.CountriesEnglish) = FileReader.LoadCountriesAll();
                    // Sorting on a bool in descending order puts true first, so US, CA, GB, DE, IT
                    // and BR come first in that order and all other countries follow
                    // alphabetically by display name. For example, keys FR, US and DE end up as
                    // US, DE, FR. ToDictionary rebuilds the map in this sorted order.
                    UI.Countries = UI.Countries.OrderByDescending(x => x.Key == "US").ThenByDescending(x => x.Key == "CA").ThenByDescending(x => x.Key == "GB").ThenByDescending(x => x.Key == "DE").ThenByDescending(x => x.Key == "IT").ThenByDescending(x => x.Key == "BR").ThenBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

                    (UI.CountriesPSS, _) = FileReader.LoadCountriesPSS();
                    // Same ordering as the full country list, except that "EU" is placed after GB.
                    UI.CountriesPSS = UI.CountriesPSS.OrderByDescending(x => x.Key == "US").ThenByDescending(x => x.Key == "CA").ThenByDescending(x => x.Key == "GB").ThenByDescending(x => x.Key == "EU").ThenByDescending(x => x.Key == "DE").ThenByDescending(x => x.Key == "IT").ThenByDescending(x => x.Key == "BR").ThenBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

                    //Set UI.Regions
                    UI.Regions = FileReader.LoadRegions().OrderBy(x => x.Name).ToList();

                    // Outlines are assigned through the property, which also raises the
                    // OutlineNumbers notification.
                    ProgramLanguageOutlines = DataConnection.FileReader.LoadOutlines(Settings.ProgramLanguageCode);
                    if (ProgramLanguageOutlines == null)
                    {
                        return (false, "LoadProgramUI Error - ProgramLanguageOutlines is null. Settings.ProgramLanguageCode: " + Settings.ProgramLanguageCode);
                    }

                    // The inbuilt literature items are converted to an observable collection so
                    // bound lists follow later additions and removals.
                    LiteratureItems = FileReader.LoadInbuiltLiteratureItems(Settings.ProgramLanguageCode).ToObservableCollection();
                    if (LiteratureItems == null)
                    {
                        return (false, "LoadProgramUI Error - LiteratureItems is null. Settings.ProgramLanguageCode: " + Settings.ProgramLanguageCode);
                    }

                    Tips = FileReader.LoadTips(Settings.ProgramLanguageCode);
                    if (Tips == null)
                    {
                        return (false, "LoadProgramUI Error - Tips is null. Settings.ProgramLanguageCode: " + Settings.ProgramLanguageCode);
                    }

                    return (true, "");
                }
                else
                {
                    return (false, "LoadProgramUI Error - Settings is null.");
                }
            }
            catch (Exception ex)
            {
                // Lists which values were set before the exception, so the message records the
                // loading stage; the same pattern is used in each Load method.
                string currentStatus = "";
                if (ProgramUI != null) { currentStatus = currentStatus + "Languages is not null - "; }
                if (Templates != null) { currentStatus = currentStatus + "Templates is not null - "; }
                if (Settings != null) { currentStatus = currentStatus + "Settings is not null - "; }
                if (ProgramLanguage != null) { currentStatus = currentStatus + "ProgramLanguage is not null: " + ProgramLanguage.Name + " - "; }
                if (ProgramLanguageCultureInfo != null) { currentStatus = currentStatus + "ProgramLanguageCultureInfo is not null: " + ProgramLanguageCultureInfo.Name; }
                return (false, "LoadProgramUI Error - currentStatus: " + (currentStatus + System.Environment.NewLine + ex) ?? "");
            }
        }

        /// <summary>
        /// Resolves the congregation's language and CultureInfo from Congregation.LanguageCode,
        /// then loads that language's interface texts, outlines and songs. Languages must already
        /// be loaded, since it is searched without a null check.
        /// </summary>
        public (bool, string) LoadCongregationUI()
        {
            try
            {
                if (Congregation != null)
                {
                    // A language code not present in Languages falls through to the "E" entry
                    // below.
                    CongregationLanguage = Languages.FirstOrDefault(x => x.Code == Congregation.LanguageCode);

                    //If the language doesn't have an UI defined use English
                    if (CongregationLanguage == null)
                    {
                        CongregationLanguage = Languages.FirstOrDefault(x => x.Code == "E");
                    }
                    if (CongregationLanguage == null)
                    {
                        return (false, "LoadCongregationUI Error - CongregationLanguage is null. Congregation.LanguageCode: " + Congregation.LanguageCode);
                    }

                    // As in LoadLanguages, an unrecognised CultureInfoCode throws and is reported
                    // through the catch block.
                    CongregationLanguageCultureInfo = new System.Globalization.CultureInfo(CongregationLanguage.CultureInfoCode);
                    if (CongregationLanguageCultureInfo == null)
                    {
                        return (false, "LoadCongregationUI Error - CongregationLanguageCultureInfo is null. CongregationLanguage.CultureInfoCode: " + CongregationLanguage.CultureInfoCode);
                    }

                    string responseText = "";
                    (bool success, responseText, ProgramUI programUI) = DataConnection.FileReader.LoadProgramUI(Congregation.LanguageCode);
                    // Assigned before the success check, so a failed read can leave the property
                    // null until the fallback below replaces it.
                    CongregationLanguageUI = programUI;
                    // On a failed read both CongregationLanguage and CongregationLanguageUI are
                    // switched to the "E" entries, and the method still returns false with the
                    // original reader message. Outlines and songs are then not loaded on this
                    // path.
                    if (!success)
                    {
                        CongregationLanguage = Languages.FirstOrDefault(x => x.Code == "E");
                        (success, responseText, programUI) = DataConnection.FileReader.LoadProgramUI("E");
                        CongregationLanguageUI = programUI;
                        //Since this is after it's been shown and this is where it loads the UI, I need to display an error message (for instance CongregationLanguageUI is null if the language doesn't have a UI txt
                        return (false, "LoadCongregationUI Error (Congregation.LanguageCode: " + Congregation.LanguageCode + ") - " + responseText + Environment.NewLine + Environment.NewLine + "Setting CongregationLanguage to English. Please restart PELDENOR Scheduler.");
                    }
                    // A successful read that still returns nothing is treated as failure, with no
                    // fallback.
                    if (CongregationLanguageUI == null)
                    {
                        return (false, "LoadCongregationUI Error - CongregationLanguageUI is null. Congregation.LanguageCode: " + Congregation.LanguageCode);
                    }
                    // Only sets SPACECHAR when the language uses spaces; when it does not, the
                    // value read from the file is left as it is.
                    if (CongregationLanguage.UseSpaces)
                    {
                        CongregationLanguageUI.SPACECHAR = " ";
                    }

                    // Outlines and songs are loaded for the congregation's own language code, not
                    // for the program language.
                    CongregationLanguageOutlines = DataConnection.FileReader.LoadOutlines(Congregation.LanguageCode);
                    if (CongregationLanguageOutlines == null)
                    {
                        return (false, "LoadCongregationUI Error - CongregationLanguageOutlines is null. Congregation.LanguageCode: " + Congregation.LanguageCode);
                    }

                    // Once this succeeds, GetSongAndTitle can format song numbers without an
                    // explicit song list.
                    CongregationLanguageSongs = DataConnection.FileReader.LoadSongs(Congregation.LanguageCode);
                    if (CongregationLanguageSongs == null)
                    {
                        return (false, "LoadCongregationUI Error - CongregationLanguageSongs is null. Congregation.LanguageCode: " + Congregation.LanguageCode);
                    }

                    return (true, "");
                }
                else
                {
                    return (false, "LoadCongregationUI Error - Congregation is null.");
                }
            }
            catch (Exception ex)
            {
                // Records which congregation values were set before the exception, so the message
                // shows how far loading had got.
                string currentStatus = "";
                if (CongregationLanguageUI != null) { currentStatus = currentStatus + "CongregationLanguageUI is not null - "; }
                if (Settings != null) { currentStatus = currentStatus + "Settings is not null - "; }
                if (Congregation != null) { currentStatus = currentStatus + "Congregation is not null - "; }
                if (CongregationLanguageUI != null) { currentStatus = currentStatus + "CongregationLanguageUI is not null: " + Congregation.LanguageCode + " - "; }
                if (CongregationLanguageCultureInfo != null) { currentStatus = currentStatus + "CongregationLanguageCultureInfo is not null: " + CongregationLanguageCultureInfo.Name; }
                return (false, "LoadCongregationUI Error - currentStatus: " + (currentStatus + System.Environment.NewLine + ex) ?? "");
            }
        }



        /// <summary>
        /// Switching between English and the program language notifies VersionOverview and
        /// VersionReleaseNotes, because both computed texts depend on this choice.
        /// </summary>
        public bool VersionInformationEnglishSelected
        {
            get { return _versionInformationEnglishSelected; }
            set
            {
                if (_versionInformationEnglishSelected != value)
                {
                    _versionInformationEnglishSelected = value;
                    RaisePropertyChanged("VersionInformationEnglishSelected");
                    RaisePropertyChanged("VersionOverview");
                    RaisePropertyChanged("VersionReleaseNotes");
                }
            }
        }

        /// <summary>
        /// Each overview text setter also notifies VersionOverview, so the displayed text follows
        /// whichever source changes.
        /// </summary>
        public string ExistingVersionOverviewEnglish
        {
            get { return _existingVersionOverviewEnglish; }
            set
            {
                if (_existingVersionOverviewEnglish != value)
                {
                    _existingVersionOverviewEnglish = value;
                    RaisePropertyChanged("ExistingVersionOverviewEnglish");
                    RaisePropertyChanged("VersionOverview");
                }
            }
        }

        public string OnlineNewVersionOverviewEnglish
        {
            get { return _onlineNewVersionOverviewEnglish; }
            set
            {
                if (_onlineNewVersionOverviewEnglish != value)
                {
                    _onlineNewVersionOverviewEnglish = value;
                    RaisePropertyChanged("OnlineNewVersionOverviewEnglish");
                    RaisePropertyChanged("VersionOverview");
                }
            }
        }

        public string ExistingVersionOverviewLanguage
        {
            get { return _existingVersionOverviewLanguage; }
            set
            {
                if (_existingVersionOverviewLanguage != value)
                {
                    _existingVersionOverviewLanguage = value;
                    RaisePropertyChanged("ExistingVersionOverviewLanguage");
                    RaisePropertyChanged("VersionOverview");
                }
            }
        }

        public string OnlineNewVersionOverviewLanguage
        {
            get { return _onlineNewVersionOverviewLanguage; }
            set
            {
                if (_onlineNewVersionOverviewLanguage != value)
                {
                    _onlineNewVersionOverviewLanguage = value;
                    RaisePropertyChanged("OnlineNewVersionOverviewLanguage");
                    RaisePropertyChanged("VersionOverview");
                }
            }
        }

        /// <summary>
        /// Picks the overview to display by falling back through the sources in order, treating
        /// null, empty or whitespace-only text as missing. With English selected, the online
        /// English text wins and the existing English text is the fallback. Otherwise the order is
        /// online language, online English, existing language, then existing English. For example,
        /// with only the existing language and online English texts filled, the non-English choice
        /// shows online English.
        /// </summary>
        public string VersionOverview
        {
            get
            {
                if (VersionInformationEnglishSelected)
                {
                    if (string.IsNullOrWhiteSpace(this.OnlineNewVersionOverviewEnglish))
                    {
                        return this.ExistingVersionOverviewEnglish;
                    }
                    else
                    {
                        return this.OnlineNewVersionOverviewEnglish;
                    }
                }
                else
                {
                    //If Language info is in the downloaded version file then return that
                    if (!string.IsNullOrWhiteSpace(this.OnlineNewVersionOverviewLanguage))
                    {
                        return this.OnlineNewVersionOverviewLanguage;
                    }
                    else
                    {
                        // Online English comes before the existing text in the program language,
                        // so newer downloaded notes take priority over translated older ones.
                        if (!string.IsNullOrWhiteSpace(this.OnlineNewVersionOverviewEnglish))
                        {
                            return this.OnlineNewVersionOverviewEnglish;
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(this.ExistingVersionOverviewLanguage))
                            {
                                return this.ExistingVersionOverviewLanguage;
                            }
                            else
                            {
                                // The last fallback is returned even when it is itself null or
                                // empty.
                                return this.ExistingVersionOverviewEnglish;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each release-notes setter notifies VersionReleaseNotes, which is computed from these
        /// four texts and the language choice.
        /// </summary>
        public string ExistingVersionReleaseNotesEnglish
        {
            get { return _existingVersionReleaseNotesEnglish; }
            set
            {
                if (_existingVersionReleaseNotesEnglish != value)
                {
                    _existingVersionReleaseNotesEnglish = value;
                    RaisePropertyChanged("ExistingVersionReleaseNotesEnglish");
                    RaisePropertyChanged("VersionReleaseNotes");
                }
            }
        }

        public string OnlineNewVersionReleaseNotesEnglish
        {
            get { return _onlineNewVersionReleaseNotesEnglish; }
            set
            {
                if (_onlineNewVersionReleaseNotesEnglish != value)
                {
                    _onlineNewVersionReleaseNotesEnglish = value;
                    RaisePropertyChanged("OnlineNewVersionReleaseNotesEnglish");
                    RaisePropertyChanged("VersionReleaseNotes");
                }
            }
        }

        public string ExistingVersionReleaseNotesLanguage
        {
            get { return _existingVersionReleaseNotesLanguage; }
            set
            {
                if (_existingVersionReleaseNotesLanguage != value)
                {
                    _existingVersionReleaseNotesLanguage = value;
                    RaisePropertyChanged("ExistingVersionReleaseNotesLanguage");
                    RaisePropertyChanged("VersionReleaseNotes");
                }
            }
        }

        public string OnlineNewVersionReleaseNotesLanguage
        {
            get { return _onlineNewVersionReleaseNotesLanguage; }
            set
            {
                if (_onlineNewVersionReleaseNotesLanguage != value)
                {
                    _onlineNewVersionReleaseNotesLanguage = value;
                    RaisePropertyChanged("OnlineNewVersionReleaseNotesLanguage");
                    RaisePropertyChanged("VersionReleaseNotes");
                }
            }
        }

        /// <summary>
        /// Unlike the other notes, this one notifies MinorVersionReleaseNotes instead of
        /// VersionReleaseNotes.
        /// </summary>
        public string OnlineMinorVersionReleaseNotesEnglish
        {
            get { return _onlineMinorVersionReleaseNotesEnglish; }
            set
            {
                if (_onlineMinorVersionReleaseNotesEnglish != value)
                {
                    _onlineMinorVersionReleaseNotesEnglish = value;
                    RaisePropertyChanged("OnlineMinorVersionReleaseNotesEnglish");
                    RaisePropertyChanged("MinorVersionReleaseNotes");
                }
            }
        }
    }
}
