/*
 * Returns the Electron app version when the app is ready and the version text matches the pattern;
 * otherwise returns an empty string.
 */
using ElectronNET.API;
using System.Text.RegularExpressions;

namespace ConfiguratorReact.ElectronNET
{
    public class VersionChecker
    {
        /// <summary>
        /// IsMatch is unanchored, so any version text containing a digit or an asterisk passes, for
        /// example "1.2.3".
        /// </summary>
        private static readonly string _pattern = "(\\d+\\.)?(\\d+\\.)?(\\*|\\d+)";

        public static async Task<string> GetVersion()
        {
            if (Electron.App.IsReady)
            {
                var version = await Electron.App.GetVersionAsync();

                var regex = new Regex(_pattern);

                if (regex.IsMatch(version))
                {
                    return version;
                }
            }

            return string.Empty;
        }
    }
}
