/*
 * Describes one automatic backup file and derives a readable label from its file name.
 */
using MicroMvvm;
using System.Linq;

namespace JW_Scheduler.Models
{
    public class AutomaticBackup : ObservableObject
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string DisplayName
        {
            get
            {
                // Splitting on underscores turns "a-b_c-d" into "a/b c:d"; a name without an
                // underscore is shown unchanged.
                var fileNameParts = FileName.Split('_');
                return fileNameParts.Count() >= 2 ? fileNameParts[0].Replace('-', '/') + " " + fileNameParts[1].Replace('-', ':') : FileName;
            }
        }
    }
}
