/*
 * Converts DateTime, nullable DateTime and strings to the project's Date type; null and unparsable
 * strings become null.
 */
using lorlaVel.Entities;
using System;

namespace lorlaVel.Utilities
{
    public static class DateExtensions
    {
        public static Date AsDate(this DateTime dt)
        {
            // Relies on an implicit conversion from DateTime to Date.
            return dt;
        } 

        public static Date? AsDate(this DateTime? dt)
        {
            if (dt == null) return null; 
            return dt.GetValueOrDefault().AsDate();
        }

        public static Date? AsDate(this string dt)
        {
            if (dt == null) return null;
            if (Date.TryParse(dt, out Date result)) return result; 
            return null;
        }
    }
}
