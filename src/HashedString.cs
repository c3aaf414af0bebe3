/*
 * Pairs a string with its DJB2 hash, which is recomputed whenever the string is set. Equality,
 * hashing and ordering use only that 32-bit value, so distinct strings with the same hash count as
 * equal. Null, empty and default instances all hash to 0. Strings convert implicitly to this type.
 */
using System;

namespace Bellanor.Core
{
    public sealed class HashedString :
        IComparable, IComparable<HashedString>, IEquatable<HashedString>
    {
        public uint AsUInt { get; private set; }

        private string asString;

        public string AsString
        {
            // A null value reads back as empty, and its AsUInt is 0.
            get { return asString ?? string.Empty; }
            set {
                asString = value;
                // Keeps AsUInt in step with the text, since AsUInt has a private setter.
                AsUInt = StringToUInt(asString);
            }
        }

        public HashedString()
        {
            AsUInt = 0;
            asString = string.Empty;
        }

        public HashedString(string str)
        {
            AsString = str;
        }

        public static implicit operator HashedString(string str)
        {
            return new HashedString {AsString = str};
        }

        public static bool operator==(HashedString lhs, HashedString rhs)
        {
            // The object casts avoid recursing into this operator, and this check also makes two
            // nulls equal.
            if ((object)lhs == (object)rhs) {
                return true;
            }
            // If one is null, but not both, return false.
            if ((object)lhs == null || (object)rhs == null) {
                return false;
            }
            return lhs.Equals(rhs);
        }
        public static bool operator!=(HashedString lhs, HashedString rhs)
        {
            return !(lhs == rhs);
        }

        public override string ToString()
        {
            return AsString;
        }
        #region implement IComparable & IEquatable
        public int CompareTo(System.Object other)
        {
            var otherEntry = other as HashedString;
            
            if (otherEntry != null) {
                // Orders by numeric hash, not alphabetically.
                return AsUInt.CompareTo(otherEntry.AsUInt);
            }

            throw new System.Exception("Wrong type");
        }

        public int CompareTo(HashedString other)
        {
            if (other != null) {
                return AsUInt.CompareTo(other.AsUInt);	
            }

            // A null argument also throws.
            throw new System.Exception("Wrong type");
        }

        public override bool Equals(System.Object obj)
        {
            var otherEntry = obj as HashedString;
            return otherEntry != null && AsUInt == otherEntry.AsUInt;
        }

        public bool Equals(HashedString otherHash)
        {
            return otherHash != null && AsUInt == otherHash.AsUInt;
        }

        public override int GetHashCode()
        {
            return (int)AsUInt;
        }
        #endregion

        #region DJB2 Hash
        //Hashes the string to this class
        public static uint StringToUInt(string str)
        {
            unchecked {
                var hash = 5381u;                    //DJB2

                if (!string.IsNullOrEmpty (str)) { //Preconditions
                    for (var i = 0; i < str.Length; i++) {
                        // Example: "a" gives 5381 * 33 + 97 = 177670, and unchecked lets long
                        // strings wrap modulo 2^32.
                        hash = ((hash << 5) + hash) + str[i]; //hash * 33 + c
                    }
                } else {
                    hash = 0;
                }

                return hash;
            }
        }
        #endregion
    }
}
