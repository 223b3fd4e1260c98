/*
 * Lets Json.NET serialize Date and Date? values by converting them to DateTime and reusing the
 * IsoDateTimeConverter text format, then converting parsed DateTime values back into Date on
 * reading. CanConvert restricts it to those two types, the private helpers test for nullability
 * and for Date, and any other type throws NotSupportedException in either direction.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace lorlaVel.Entities
{
    public class DateAsDateTimeConverter : IsoDateTimeConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var type = value.GetType();
            if (IsNullableDate(type))
                base.WriteJson(writer, ((Date?) value).ConvertToNullable<DateTime>(), serializer);
            else if (IsDateType(type))
                base.WriteJson(writer, (DateTime) (Date) value, serializer);
            else
                throw new NotSupportedException("Only supports conversion of Date and Date? types.");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Base parsing yields a DateTime or null, which the branches below recast to the
            // requested Date form.
            var inner = base.ReadJson(reader, objectType, existingValue, serializer);
            if (IsNullableType(objectType) && Nullable.GetUnderlyingType(objectType) == typeof(Date))
            {
                var dateTime = (DateTime?) inner;
                // A null token becomes a null Date?, not a default Date.
                return dateTime.HasValue ? (Date?) (Date) dateTime.Value : null;
            }
            if (objectType == typeof(Date))
                return (Date) (DateTime) inner;
            throw new NotSupportedException("DateConverter only supports Date and Date? types.");
        }

        private bool IsNullableDate(Type type)
        {
            return IsNullableType(type) && IsDateType(Nullable.GetUnderlyingType(type));
        }

        private bool IsNullableType(Type type)
        {
            // True only for closed Nullable<T> types such as Date?, so other generic types fail
            // the definition check.
            return (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Nullable<>)));
        }

        private bool IsDateType(Type type)
        {
            return (type == typeof(Date));
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(Date) || objectType == typeof(Date?));
        }
    }
}
