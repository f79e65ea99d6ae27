namespace Configurator.Shared.Helpers.Enums
{
    /// <summary>
    /// Explicit values, so order can change without renumbering.
    /// </summary>
    public enum SensorType
    {
        LlsFuel = 0,
        DallasTemperature = 1,

        // The names other parts read for the same values.
        LLS = LlsFuel,
    }
}
