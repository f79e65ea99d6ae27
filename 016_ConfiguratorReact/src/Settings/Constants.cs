/*
 * Internal string constants: two upper-case key names and, per file category, the extensions
 * written with their leading dot; certificates include compound suffixes.
 */
namespace ConfiguratorReact.Settings;

internal static class Constants
{
    public const string SentryServerName = "SERVER_NAME";
    public const string DocumentRoot = "DOCUMENT_ROOT";

    public static class FileExtensions
    {
        public static readonly List<string> Csv = [".csv"];
        public static readonly List<string> Cfg = [".cfg", ".config"];
        public static readonly List<string> Certificate = [".pem", ".pem.crt", ".pem.key"];
    }
}
