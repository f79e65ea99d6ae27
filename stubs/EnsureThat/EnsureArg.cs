// Stands in for the Ensure.That package (not served): the EnsureArg guards. Each returns the
// value it checked and throws the argument exception its name says.
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace EnsureThat;

public static class EnsureArg
{
    public static T IsNotNull<T>(T value, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        value is null ? throw new ArgumentNullException(paramName) : value;

    public static string IsNotNullOrEmpty(string value, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        IsNotNull(value, paramName).Length == 0 ? throw new ArgumentException("Empty string.", paramName) : value;

    /// <summary>
    /// Throws on null as well as on an empty string.
    /// </summary>
    public static string IsNotEmpty(string value, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        IsNotNullOrEmpty(value, paramName);

    public static string IsNotNullOrWhiteSpace(string value, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        string.IsNullOrWhiteSpace(IsNotNull(value, paramName)) ? throw new ArgumentException("Empty or white-space string.", paramName) : value;

    public static T IsGt<T>(T value, T limit, [CallerArgumentExpression(nameof(value))] string paramName = null) where T : IComparable<T> =>
        value.CompareTo(limit) > 0 ? value : throw new ArgumentOutOfRangeException(paramName, value, $"Must be greater than {limit}.");

    public static T IsGte<T>(T value, T limit, [CallerArgumentExpression(nameof(value))] string paramName = null) where T : IComparable<T> =>
        value.CompareTo(limit) >= 0 ? value : throw new ArgumentOutOfRangeException(paramName, value, $"Must be at least {limit}.");

    public static T IsEqualTo<T>(T value, T expected, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        EqualityComparer<T>.Default.Equals(value, expected) ? value : throw new ArgumentException("Not the expected value.", paramName);

    public static string Matches(string value, string pattern, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        Regex.IsMatch(IsNotNull(value, paramName), pattern) ? value : throw new ArgumentException($"Does not match {pattern}.", paramName);
}
