using System;

namespace lorlaVel.Utilities
{
    /// <summary>
    /// Class GuidExtensions for extension methods on System.Guid
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// Convenience extension method returns <c>true</c> if the <paramref name="guid"/> equals <see cref="Guid.Empty"/>
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns><c>true</c> if the <paramref name="guid"/> equals <see cref="Guid.Empty"/>, <c>false</c> otherwise.</returns>
        public static bool IsEmpty(this Guid guid)
        {
            // Guid is a value type, so this tests only for the all-zero value; there is no null
            // case here.
            return Guid.Empty.Equals(guid);
        }

        /// <summary>
        /// Determines whether the specified value is not empty.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns><c>true</c> if [is not empty] [the specified value]; otherwise, <c>false</c>.</returns>
        public static bool IsNotEmpty(this Guid guid)
        {
            // Exact negation of IsEmpty; any non-zero Guid returns true.
            return !Guid.Empty.Equals(guid);
        }

        /// <summary>
        /// Extension method returns <c>true</c> if the <paramref name="guid"/> is null or equals <see cref="Guid.Empty"/>
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns><c>true</c> if the <paramref name="guid"/> is null or equals <see cref="Guid.Empty"/>, <c>false</c> otherwise.</returns>
        public static bool IsNullOrEmpty(this Guid? guid)
        {
            // Short-circuit order matters: guid.Value is read only after null is ruled out,
            // otherwise it would throw.
            return (guid == null || guid.Value.IsEmpty());
        }

        /// <summary>
        /// Extension method returns <c>false</c> if the <paramref name="guid"/> is null or equals <see cref="Guid.Empty"/>
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns><c>false</c> if the <paramref name="guid"/> is null or equals <see cref="Guid.Empty"/>, <c>true</c> otherwise.</returns>
        public static bool IsNotNullOrEmpty(this Guid? guid)
        {
            // Mirror of IsNullOrEmpty; the null check must come first so guid.Value is never read
            // on null.
            return (guid != null && guid.Value.IsNotEmpty());
        }
    }
}
