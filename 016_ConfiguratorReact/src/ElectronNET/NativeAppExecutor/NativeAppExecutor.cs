/*
 * Opens a file or folder path with the operating system's default handler through Electron's
 * shell.
 */
using ElectronNET.API;
using System.Threading.Tasks;

namespace ConfiguratorReact.ElectronNET.NativeAppExecutor
{
    public static class NativeAppExecutor
    {
        public static async Task OpenPathAsync(string path)
        {
            await Electron.Shell.OpenPathAsync(path);
        }
    }
}
