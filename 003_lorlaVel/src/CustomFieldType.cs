using System;
using System.Collections.Generic;

namespace lorlaVel
{
    /// <summary>
    /// Enum CustomFieldType
    /// </summary>
    public enum CustomFieldType
    {
        /// <summary>
        /// The unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The int
        /// </summary>
        Int = 1,
        /// <summary>
        /// The string
        /// </summary>
        String = 2,
        /// <summary>
        /// The decimal
        /// </summary>
        Decimal = 3,
        /// <summary>
        /// The money
        /// </summary>
        Money = 4,
        /// <summary>
        /// Values 11 to 14 are unassigned; the list types start at 15.
        /// </summary>
        Date = 5,
        Time = 6,
        DateTime = 7,
        Bool = 8,
        Byte = 9,
        /// <summary>
        /// Numbers are the stored form, so existing values must not be renumbered.
        /// </summary>
        Blob = 10,
        /// <summary>
        /// The list
        /// </summary>
        List = 15,
        /// <summary>
        /// The validated list
        /// </summary>
        ValidatedList = 16,
        /// <summary>
        /// The multi select validated list
        /// </summary>
        MultiSelectValidatedList = 17
    }
}
