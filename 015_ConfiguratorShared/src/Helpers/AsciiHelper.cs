namespace Configurator.Shared.Helpers;

public static class AsciiHelper
{
    /// <summary>
    /// True for the printable ASCII characters, space to tilde.
    /// </summary>
    public static bool IsPrintableCharacter(char c) => c is >= ' ' and <= '~';
}
