namespace Configurator.Base.Functional;

/// <summary>
/// A value that may be missing. A null reference converts to the empty Maybe, so methods can
/// return null for "nothing".
/// </summary>
public readonly struct Maybe<T> : IEquatable<Maybe<T>> where T : class
{
    private readonly T _value;

    private Maybe(T value)
    {
        _value = value;
    }

    public static Maybe<T> Nothing => default;

    public bool HasValue => _value != null;

    public bool HasNoValue => !HasValue;

    /// <summary>
    /// Reading it from an empty Maybe throws.
    /// </summary>
    public T Value => _value ?? throw new InvalidOperationException($"Maybe<{typeof(T).Name}> has no value.");

    public static implicit operator Maybe<T>(T value) => new(value);

    public static bool operator ==(Maybe<T> left, Maybe<T> right) => left.Equals(right);

    public static bool operator !=(Maybe<T> left, Maybe<T> right) => !left.Equals(right);

    public bool Equals(Maybe<T> other) => Equals(_value, other._value);

    public override bool Equals(object obj) => obj is Maybe<T> other && Equals(other);

    public override int GetHashCode() => _value?.GetHashCode() ?? 0;
}
