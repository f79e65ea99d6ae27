/*
 * Carries the title, file filters and default path for a save dialog.
 */
using ElectronNET.API.Entities;

namespace ConfiguratorReact.ElectronNET.Dialogs
{
    public class SaveDialogContext
    {
        public string Title { get; set; }

        public FileFilter[] Filters { get; set; }

        public string DefaultPath { get; set; }
    }
}
