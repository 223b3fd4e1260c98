/*
 * Represents a card expiry as a month and year, stored as a Date fixed to the first of the month,
 * so day and time never affect equality, ordering or hashing. Values come in through the
 * constructors, casts from Date, DateTime and strings, and Parse or TryParse. Parse and TryParse
 * accept mmyy or mmyyyy with an optional '/', '-' or '.' after the month. Values go out as text
 * through the format methods or back to Date and DateTime through implicit casts.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Runtime.Serialization;
namespace lorlaVel.Entities
{
	public struct CreditCardExpiration : IComparable, IFormattable, ISerializable, IComparable<CreditCardExpiration>, IEquatable<CreditCardExpiration>
	{
		/// <summary>
		/// Built from DateTime.MinValue, so it holds month 1 of year 1; NullOnUndefined compares
		/// against this value.
		/// </summary>
		public static readonly CreditCardExpiration Undefined = new CreditCardExpiration(DateTime.MinValue);
		readonly Date _date;
		public int Year { get { return _date.Year; } }
		public int Month { get { return _date.Month; } }
		[JsonConstructor]
		public CreditCardExpiration(int year, int month)
		{
			_date = new Date(year, month, 1);
		}
		/// <exception cref="T:System.ArgumentException">Thrown when <paramref name="info" /> is null.</exception>
		public CreditCardExpiration(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentException("info");
			// The keys "year" and "month" must match the ones GetObjectData writes.
			_date = new Date(info.GetInt32("year"),
				info.GetInt32("month"),
				1
			);
		}
		public CreditCardExpiration(Date date)
		{
			_date = new Date(date.Year, date.Month, 1);
		}
		public CreditCardExpiration(DateTime date)
		{
			_date = new Date(date.Year, date.Month, 1);
		}
		public static implicit operator Date(CreditCardExpiration expiration)
		{
			return expiration._date;
		}
		public static implicit operator DateTime(CreditCardExpiration expiration)
		{
			return (DateTime)expiration._date;
		}
		public static explicit operator CreditCardExpiration(Date date)
		{
			return new CreditCardExpiration(date.Year, date.Month);
		}
		public static explicit operator CreditCardExpiration(DateTime date)
		{
			return new CreditCardExpiration(date.Year, date.Month);
		}
		/// <exception cref="T:System.IO.InvalidDataException">Thrown when the expiration could not be parsed as mm/yy.</exception>
		public static implicit operator CreditCardExpiration(string value)
		{
			// A null or blank string gives the default struct value rather than throwing.
			if (string.IsNullOrWhiteSpace(value))
				return new CreditCardExpiration();
			CreditCardExpiration? parsed = TryParse(value);
			if (!parsed.HasValue)
				throw new InvalidDataException("CreditCardExpiration should be MM/yyyy as a string.");
			return parsed.Value;
		}
		/// <exception cref="T:System.ArgumentException">Thrown when unable to compare to the provided object.</exception>
		public int CompareTo(object obj)
		{
			if (obj is CreditCardExpiration)
				return CompareTo((CreditCardExpiration)obj);
			if (obj is Date)
				return _date.CompareTo(new Date(((Date)obj).Year, ((Date)obj).Month, 1));
			if (obj is DateTime)
				return _date.CompareTo(new Date(((DateTime)obj).Year, ((DateTime)obj).Month, 1));
			throw new ArgumentException("Cannot compare to object of type " + obj.GetType().FullName + ".");
		}
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("year", _date.Year);
			info.AddValue("month", _date.Month);
		}
		public int CompareTo(CreditCardExpiration other)
		{
			return _date.CompareTo(other._date);
		}
		public bool Equals(CreditCardExpiration other)
		{
			return _date.Equals(other._date);
		}
		public static bool Equals(CreditCardExpiration x, CreditCardExpiration y)
		{
			return x._date.Equals(y._date);
		}
		public override bool Equals(object obj)
		{
			if (obj is CreditCardExpiration)
			{
				CreditCardExpiration date = (CreditCardExpiration)obj;
				return this.Equals(date);
			}
			return false;
		}
		public static bool operator ==(CreditCardExpiration left, CreditCardExpiration right)
		{
			return left.Equals(right);
		}
		public static bool operator !=(CreditCardExpiration left, CreditCardExpiration right)
		{
			return !(left.Equals(right));
		}
		public override int GetHashCode()
		{
			return _date.GetHashCode();
		}
		public override string ToString()
		{
			return ToShortString();
		}
		public string ToShortString()
		{
			// Passes the format to Date.ToString; ToString() and ToShortString give the
			// two-digit-year form, ToLongString the four-digit one.
			return _date.ToString("MMyy");
		}
		public string ToLongString()
		{
			return _date.ToString("MMyyyy");
		}
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return _date.ToString(format, formatProvider);
		}
		/// <exception cref="T:System.ArgumentException">Thrown in the expiration is not in the right format.</exception>
		public static CreditCardExpiration Parse(string s)
		{
			CreditCardExpiration? parsed = TryParse(s);
			if (!parsed.HasValue)
				throw new ArgumentException("Expiration string must be in format mmyy or mmyyyy. Separator ('/', '.', or '-') may be present between month and year.");
			return parsed.Value;
		}
		public static CreditCardExpiration? TryParse(string s, CreditCardExpiration? @default = null)
		{
			bool separated = false;
			// Only lengths 4 to 7 are accepted, and an odd length means a separator must sit at
			// index 2. For example, "12/25" has length 5 and separator '/', so it reads month 12
			// and year 25. "122025" reads month 12 and year 2025. "1/2025" has an even length, so
			// the month text "1/" fails and the default is returned.
			if (s == null || s.Length < 4 || s.Length > 7)
			{
				return @default;
			}
			if (s.Length % 2 == 1)
			{
				if (s[2] != '/' && s[2] != '-' && s[2] != '.')
				{
					return @default;
				}
				separated = true;
			}
			int month, year;
			if (!int.TryParse(s.Substring(0, 2), out month))
			{
				return @default;
			}
			if (month < 1 || month > 12)
			{
				return @default;
			}
			if (!int.TryParse(s.Substring(2 + (separated ? 1 : 0)), out year))
			{
				return @default;
			}
			if (year < 100)
			{
				// add the century
				year = year + DateTime.Today.Year / 100 * 100;
			}
			return new CreditCardExpiration(year, month);
		}
		public CreditCardExpiration AddMonths(int value)
		{
			// The result is rebuilt through the Date constructor, so it stays pinned to the first
			// of the month.
			return new CreditCardExpiration(_date.AddMonths(value));
		}
		public CreditCardExpiration AddYears(int value)
		{
			return new CreditCardExpiration(_date.AddYears(value));
		}
		public CreditCardExpiration? NullOnUndefined()
		{
			return this == CreditCardExpiration.Undefined ? null : (CreditCardExpiration?)this;
		}
	}
}
