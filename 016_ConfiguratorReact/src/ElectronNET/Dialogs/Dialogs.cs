/*
 * Wraps Electron native dialogs and a modal browser window, each anchored to the first open
 * browser window. Open and Save translate the context objects into Electron option types and
 * return the chosen paths. The privacy-policy method opens a fixed page in a fixed-size modal
 * child window titled like its parent.
 */
using ElectronNET.API;
using ElectronNET.API.Entities;
using System.Linq;
using System.Threading.Tasks;

namespace ConfiguratorReact.ElectronNET.Dialogs
{
    public static class Dialogs
    {
        private const string PrivacyPolicyUrl = "https://www.vendor.example/about-us/policies-certificates/privacy-policy";

        public static async Task<string[]> Open(OpenDialogContext context)
        {
            // First() throws if no browser window exists, so these calls need the main window to
            // be open.
            var browserWindow = Electron.WindowManager.BrowserWindows.First();
            var dialogOptions = new OpenDialogOptions
            {
                Title = context.Title,
                Filters = context.Filters,
                Properties = new OpenDialogProperty[]
                {
                    context.IsDirectory ? OpenDialogProperty.openDirectory : OpenDialogProperty.openFile,
                }
            };

            return await Electron.Dialog.ShowOpenDialogAsync(browserWindow, dialogOptions);
        }

        public static async Task<string> Save(SaveDialogContext context)
        {
            var browserWindow = Electron.WindowManager.BrowserWindows.First();
            var dialogOptions = new SaveDialogOptions
            {
                Title = context.Title,
                Filters = context.Filters,
                DefaultPath = context.DefaultPath,
            };

            return await Electron.Dialog.ShowSaveDialogAsync(browserWindow, dialogOptions);
        }

        public static async Task OpenPrivacyPolicyWindow()
        {
            var parentWindow = Electron.WindowManager.BrowserWindows.First();

            var window = Electron.WindowManager;
            var options = new BrowserWindowOptions
            {
                Resizable = false,
                Fullscreenable = false,
                Minimizable = false,
                Maximizable = false,
                Movable = false,
                Modal = true,

                // common size for all new windows
                Width = 1156,
                Height = 936,
                Title = await parentWindow.GetTitleAsync(),
            };

            // The window loads the constant page; removing the menu and attaching the parent
            // happen after creation, and only then does Show display it.
            var browserWindow = await window.CreateWindowAsync(options, PrivacyPolicyUrl);

            browserWindow.RemoveMenu();
            browserWindow.SetParentWindow(parentWindow);
            browserWindow.Show();
        }
    }
}
