using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using System;
using System.Linq;
using System.Net.Http;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Checks for a newer program version. The versions file (ProgramConstants.VERSIONS_URL) holds, one per line,
    /// the newest program version (e.g. 7.9), its build number and, optionally, the newest beta build number.
    /// The result is set on the data object (ProgramUpdateAvailable, MinorUpdateAvailable, BetaUpdateAvailable,
    /// OnlineNewMajorUpdateNumber, OnlineNewMinorUpdateNumber); ProgramUpdateAvailableTrigger turns true when any update is
    /// available, and MainViewModel then opens the updates view.
    /// </summary>
    public class UpdateConnector : ObservableObject
    {
        private bool _programUpdateAvailableTrigger;

        public UpdateConnector(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public bool ProgramUpdateAvailableTrigger
        {
            get { return _programUpdateAvailableTrigger; }
            set
            {
                if (_programUpdateAvailableTrigger != value)
                {
                    _programUpdateAvailableTrigger = value;
                    RaisePropertyChanged("ProgramUpdateAvailableTrigger");
                }
            }
        }

        /// <summary>
        /// Downloads the versions file and sets what it says. Blocks while downloading: the callers run it in Task.Run.
        /// </summary>
        public void CheckForUpdatesExecute()
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                {
                    SetUpdateAvailable(client.GetStringAsync(ProgramConstants.VERSIONS_URL).GetAwaiter().GetResult());
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog("UpdateConnector.CheckForUpdatesExecute() - Error: " + ex);
            }
        }

        /// <summary>
        /// Compares the versions file's text with this program's version (ProgramConstants.PROGRAM_VERSION, BUILD_VERSION):
        /// a newer version is a program (major) update, a newer build of this version a minor update, a newer beta build a beta
        /// update (beta versions only). Returns false when the text is not a versions file.
        /// </summary>
        public bool SetUpdateAvailable(string versionsText)
        {
            var lines = (versionsText ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                                           .Select(x => x.Trim()).Where(x => x != "").ToList();

            if (lines.Count < 2 || !Version.TryParse(lines[0], out var onlineVersion) || !int.TryParse(lines[1], out var onlineBuild))
            {
                LogWriter.WriteErrorLog("UpdateConnector: not a versions file: " + versionsText);
                return false;
            }

            var programVersion = Version.Parse(ProgramConstants.PROGRAM_VERSION);

            JWSchedulerDataObject.OnlineNewMajorUpdateNumber = lines[0];
            JWSchedulerDataObject.OnlineNewMinorUpdateNumber = lines[1];
            JWSchedulerDataObject.ProgramUpdateAvailable = onlineVersion > programVersion;
            JWSchedulerDataObject.MinorUpdateAvailable = onlineVersion == programVersion && onlineBuild > ProgramConstants.BUILD_VERSION;
            JWSchedulerDataObject.BetaUpdateAvailable = ProgramConstants.IS_BETA && lines.Count > 2 && int.TryParse(lines[2], out var betaBuild)
                                                        && betaBuild > ProgramConstants.BUILD_VERSION;

            ProgramUpdateAvailableTrigger = JWSchedulerDataObject.AnyUpdateAvailable;
            return true;
        }
    }
}
