namespace ConfiguratorReact.ExtensionMethods;

public static class StringExtensions
{
    /// <summary>
    /// "my" gives "My"; the other characters stay as they are, and an empty text stays empty.
    /// </summary>
    public static string FirstCharToUpper(this string text) =>
        string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text[1..];
}
