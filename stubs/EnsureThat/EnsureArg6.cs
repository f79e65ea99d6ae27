// Stands in for the Ensure.That package (not served): the EnsureArg6 guards, whose second argument
// is an optional exception message and whose third is the parameter name.
using System.Runtime.CompilerServices;

namespace EnsureThat;

public static class EnsureArg6
{
    public static T IsNotNull<T>(T value, string message = null, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        value is null ? throw new ArgumentNullException(paramName, message ?? "Value cannot be null.") : value;

    public static string IsNotNullOrEmpty(string value, string message = null, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        IsNotNull(value, message, paramName).Length == 0 ? throw new ArgumentException(message ?? "Empty string.", paramName) : value;

    public static string IsNotNullOrWhiteSpace(string value, string message = null, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        string.IsNullOrWhiteSpace(IsNotNull(value, message, paramName)) ? throw new ArgumentException(message ?? "Empty or white-space string.", paramName) : value;

    public static object IsNotOfType(object value, Type nonExpectedType, string message = null, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        value?.GetType() == nonExpectedType ? throw new ArgumentException(message ?? $"Must not be of type {nonExpectedType.Name}.", paramName) : value;
}
