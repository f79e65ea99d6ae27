// Stands in for the Ensure.That package (not served): Ensure.That(value, name) and its checks.
using System.Runtime.CompilerServices;

namespace EnsureThat;

public static class Ensure
{
    public static Param<T> That<T>(T value, [CallerArgumentExpression(nameof(value))] string paramName = null) =>
        new(paramName, value);
}

public readonly struct Param<T>(string name, T value)
{
    public string Name { get; } = name;

    public T Value { get; } = value;
}

public static class ParamExtensions
{
    public static Param<T> IsNotNull<T>(this Param<T> param) where T : class =>
        param.Value is null ? throw new ArgumentNullException(param.Name) : param;

    public static Param<bool> IsTrue(this Param<bool> param) =>
        param.Value ? param : throw new ArgumentException("Expected true.", param.Name);
}
