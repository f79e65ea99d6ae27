/*
 * Base for types compared by value: Equals accepts only instances of T and defers to EqualsCore,
 * and GetHashCode defers to GetHashCodeCore, so subclasses must keep the two consistent.
 */
namespace Configurator.Base.Functional;

public abstract class ValueObject<T> where T : ValueObject<T>
{
    public override bool Equals(object obj)
    {
        var valueObject = obj is T ? obj as T : default(T);
        return valueObject != null && this.EqualsCore(valueObject);
    }

    public override int GetHashCode() => this.GetHashCodeCore();

    protected abstract bool EqualsCore(T other);

    protected abstract int GetHashCodeCore();
}
