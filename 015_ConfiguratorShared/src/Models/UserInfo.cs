/*
 * Carries the app version, the last chosen language and switches for desktop mode, crash
 * reporting, user key activation and the terminal. Strings start null and switches false.
 */
namespace Configurator.Shared.Models
{
    public class UserInfo
    {
        public string AppVersion { get; set; }
        public string LastSelectedLanguage { get; set; }
        public bool DesktopVersion { get; set; }
        public bool EnableSentryCrashReport { get; set; }
        public bool EnableActivateUserKeys { get; set; }
        public bool EnableTerminal { get; set; }
    }
}
