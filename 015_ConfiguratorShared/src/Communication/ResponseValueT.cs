/*
 * Immutable key/value pair compared by value, using the default equality comparers for both parts.
 */
using System;
using System.Collections.Generic;

namespace Configurator.Shared.Communication
{
    public readonly struct ResponseValueT<TKey, TValue> : IEquatable<ResponseValueT<TKey, TValue>>
    {
        public readonly TKey Key;

        public readonly TValue Value;

        public ResponseValueT(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public bool Equals(ResponseValueT<TKey, TValue> other)
        {
            return EqualityComparer<TKey>.Default.Equals(Key, other.Key) &&
                EqualityComparer<TValue>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ResponseValueT<TKey, TValue> t && Equals(t);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the key hash by 397 before the XOR makes swapped key and value
                // usually hash differently. Unchecked lets the product wrap instead of throwing on
                // overflow.
                return (EqualityComparer<TKey>.Default.GetHashCode(Key) * 397) ^
                       EqualityComparer<TValue>.Default.GetHashCode(Value);
            }
        }

        public static bool operator ==(ResponseValueT<TKey, TValue> left, ResponseValueT<TKey, TValue> right)
        {
            // Goes through Equals, so two pairs with equal key and value compare equal even though
            // they are separate struct copies.
            return left.Equals(right);
        }

        public static bool operator !=(ResponseValueT<TKey, TValue> left, ResponseValueT<TKey, TValue> right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return $"{Key}: {Value}";
        }
    }
}
