// Stand-in for the Microsoft.WindowsAPICodePack packages (not served by any registry): the
// common open dialog, handed on to WPF's own OpenFolderDialog / OpenFileDialog.
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// The library's CommonFileDialogResult also has None = 0, which this stub does not declare.
    /// </summary>
    public enum CommonFileDialogResult
    {
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            bool? picked;
            if (IsFolderPicker)
            {
                var dialog = new OpenFolderDialog();
                picked = dialog.ShowDialog();
                FileName = dialog.FolderName;
            }
            else
            {
                var dialog = new OpenFileDialog();
                picked = dialog.ShowDialog();
                FileName = dialog.FileName;
            }

            return picked == true ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }
    }
}

// Imported by source files that use nothing from them: they only have to exist.
namespace Microsoft.WindowsAPICodePack.Shell
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    internal static class NamespacePlaceholder
    {
    }
}
