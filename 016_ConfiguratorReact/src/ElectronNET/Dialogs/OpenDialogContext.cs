/*
 * Carries the title, file filters and file-or-directory choice for an open dialog.
 */
using ElectronNET.API.Entities;

namespace ConfiguratorReact.ElectronNET.Dialogs
{
    public class OpenDialogContext
    {
        public string Title { get; set; }

        public bool IsDirectory { get; set; }

        public FileFilter[] Filters { get; set; }
    }
}
