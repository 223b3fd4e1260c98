/*
 * Extension helpers that treat Guid.Empty like a missing value: tests for empty or null, fall-back
 * substitutes, and conversion of empty to null.
 */
using System;

namespace lorlaVel
{
    public static class GuidExtensions
    {
        public static bool IsEmpty(this Guid guid)
        {
            return Guid.Empty.Equals(guid);
        }

        public static bool IsNotEmpty(this Guid guid)
        {
            return !Guid.Empty.Equals(guid);
        }

        public static bool IsNullOrEmpty(this Guid? guid)
        {
            if (!guid.HasValue) return true;

            return guid.Value.IsEmpty();
        }

        public static bool IsNotNullOrEmpty(this Guid? guid)
        {
            if (!guid.HasValue) return false;

            return guid.Value.IsNotEmpty();
        }

        public static Guid OnEmpty(this Guid guid, Guid value)
        {
            if (guid.Equals(Guid.Empty))
            {
                return value;
            }
            return guid;
        }

        /// <summary>
        /// A null guid returns value as given; an empty guid returns value, or Guid.Empty itself
        /// when value is null. The result is therefore null only when both guid and value are null.
        /// </summary>
        public static Guid? OnNullOrEmpty(this Guid? guid, Guid? value)
        {
            if (!guid.HasValue)
            {
                return value;
            }

            if (guid.Value.Equals(Guid.Empty))
            {
                return value ?? guid.Value;
            }

            return guid;
        }

        /// <summary>
        /// Unlike the overload above, this one always returns a non-null Guid: null and empty both
        /// give value.
        /// </summary>
        public static Guid OnNullOrEmpty(this Guid? guid, Guid value)
        {
            if (!guid.HasValue) return value;
            if (guid.Value.Equals(Guid.Empty))
            {
                return value;
            }
            return guid.Value;
        }

        public static Guid? NullOnEmpty(this Guid guid)
        {
            if (guid.Equals(Guid.Empty)) return null;
            return guid;
        }

        /// <summary>
        /// Comparing the nullable against Guid.Empty uses lifted equality, so a held empty Guid
        /// also maps to null.
        /// </summary>
        public static Guid? NullOnEmpty(this Guid? guid)
        {
            if (!guid.HasValue) return null;
            if (guid.Equals(Guid.Empty)) return null;
            return guid;
        }
    }
}
