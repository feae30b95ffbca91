// Stand-in for Unity.Collections: the fixed-size string that network variables carry.
using System;

namespace Unity.Collections
{
    public struct FixedString128Bytes : IEquatable<FixedString128Bytes>
    {
        private readonly string value;

        /// <summary>
        /// Keeps a string of any length; Unity's type caps it at 125 UTF-8 bytes.
        /// </summary>
        public FixedString128Bytes(string source)
        {
            value = source ?? "";
        }

        public static implicit operator FixedString128Bytes(string source)
        {
            return new FixedString128Bytes(source);
        }

        public bool Equals(FixedString128Bytes other)
        {
            return ToString() == other.ToString();
        }

        public override bool Equals(object obj)
        {
            return obj is FixedString128Bytes other && Equals(other);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return value ?? "";
        }
    }
}
