/*
 * Holds an optional value-type value, like Nullable<T>, in a struct whose state is the two private
 * fields that Json.NET serializes, while the public properties are skipped. Implicit conversions
 * both ways let it stand in for T? in code.
 */
using System;
using Newtonsoft.Json;

namespace Bellanor.Core
{
    /// <summary>
    /// new KoNullable&lt;T&gt;() and default(KoNullable&lt;T&gt;) both give an empty instance,
    /// since hasValue starts false.
    /// </summary>
    public struct KoNullable<T> where T : struct
    {
        /// <summary>
        /// The named variable used by the default constructor in Nullable<T>, we use the same name
        /// </summary>
        [JsonProperty]
        private T value;

        /// <summary>
        /// The named variable used by the default constructor in Nullable<T>, we use the same name
        /// </summary>
        [JsonProperty]
        private bool hasValue;

        [JsonIgnore]
        public bool HasValue => hasValue;

        [JsonIgnore]
        public T Value
        {
            get
            {
                // Reading Value on an empty instance throws, as it does for Nullable<T>.
                if (!HasValue)
                {
                    throw new InvalidOperationException("Value is null");
                }
                return value;
            }
        }

        public KoNullable(Nullable<T> value)
        {
            this.value = value.GetValueOrDefault();
            hasValue = value.HasValue;
        }

        public KoNullable(T other)
        {
            value = other;
            hasValue = true;
        }

        /// <summary>
        /// When it holds a value it compares equal to a plain T as well, so new
        /// KoNullable&lt;int&gt;(5).Equals(5) is true.
        /// </summary>
        public override bool Equals(object obj)
        {
            var equals = false;
            // An empty instance equals only null or another empty KoNullable<T>.
            if (!HasValue && (obj == null || (obj is KoNullable<T> && !((KoNullable<T>)obj).HasValue)))
            {
                equals = true;
            }
            else if (HasValue && obj != null)
            {
                if (obj is Nullable<T>) //nullable<T>
                {
                    Nullable<T> otherNullable = (Nullable<T>)obj;
                    equals = hasValue == otherNullable.HasValue && value.Equals(otherNullable.Value);
                }
                else if (obj is KoNullable<T>) //KoNullable<T>
                {
                    KoNullable<T> otherStructNullable = (KoNullable<T>)obj;
                    equals = hasValue == otherStructNullable.HasValue && value.Equals(otherStructNullable.Value);

                }
                else // t
                {
                    equals = value.Equals(obj);
                }
            }

            return equals;
        }

        /// <summary>
        /// Empty instances hash to 0, matching the rule that all empty instances are equal to each
        /// other.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 0;
            if (HasValue)
            {
                hashCode = value.GetHashCode();
            }
            return hashCode;
        }

        /// <summary>
        /// Empty prints the text "null" rather than an empty string.
        /// </summary>
        public override string ToString()
        {
            var val = "null";
            if (HasValue)
            {
                val = value.ToString();
            }
            return val;
        }

        public static implicit operator KoNullable<T>(T other)
        {
            return new KoNullable<T>(other)
            {
                hasValue = true,
                value = other
            };
        }

        /// <summary>
        /// A null T? gives an empty instance with value reset to default(T).
        /// </summary>
        public static implicit operator KoNullable<T>(Nullable<T> other)
        {
            var nullable = new KoNullable<T>();
            if (other.HasValue)
            {
                nullable.hasValue = true;
                nullable.value = other.Value;
            }
            else
            {
                nullable.hasValue = false;
                nullable.value = default(T);
            }
            return nullable;
        }

        /// <summary>
        /// An empty instance converts to a null T?.
        /// </summary>
        public static implicit operator Nullable<T>(KoNullable<T> other)
        {
            if (other.HasValue)
            {
                return new Nullable<T>(other.value);
            }

            return null;
        }

        /// <summary>
        /// Unlike Value, this conversion does not check HasValue. An empty instance yields
        /// default(T) instead of throwing.
        /// </summary>
        public static explicit operator T(KoNullable<T> other)
        {
            return other.value;
        }
    }
}
