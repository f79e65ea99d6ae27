namespace Configurator.Shared.Constants
{
    /// <summary>
    /// Names of the HTTP clients the program registers for outside services.
    /// </summary>
    public static class ServiceClientNames
    {
        public const string CloudConfig = "CloudConfig";
        public const string FotaWeb = "FotaWeb";
        public const string FwMessageTables = "FwMessageTables";
    }
}
