/*
 * Converts between CLR values and protobuf types: Guids to and from ByteString, DateTime to and
 * from UTC Timestamp, nullable int and bool through set and clear callbacks, and an entity's
 * custom field dictionary to a map of protobuf Value. The Value conversion is recursive:
 * ToProtoValue dispatches on runtime type and calls ToProtoStruct, ToProtoList or TryPocoToStruct,
 * each of which calls back into ToProtoValue for every nested item. Nothing is cached or shared
 * between calls.
 */
using lorlaVel.Entities;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace lorlaVel.Utilities
{
    public static class ProtoMapUtils
    {
        #region GUID <-> BYTES

        /// <summary>
        /// Guid.Empty is sent as an empty ByteString and any other Guid as its 16 bytes;
        /// BytesToGuid turns empty back into Guid.Empty, so the pair round-trips.
        /// </summary>
        public static ByteString GuidToBytes(Guid g)
            => g == Guid.Empty ? ByteString.Empty : ByteString.CopyFrom(g.ToByteArray());

        /// <summary>
        /// new Guid(byte[]) throws ArgumentException unless given exactly 16 bytes, so a non-empty
        /// ByteString of any other length throws here.
        /// </summary>
        public static Guid BytesToGuid(ByteString bs)
            => bs == null || bs.IsEmpty ? Guid.Empty : new Guid(bs.ToByteArray());

        public static ByteString GuidToBytes(Guid? g)
            => g.HasValue ? GuidToBytes(g.Value) : ByteString.Empty;

        /// <summary>
        /// Unlike BytesToGuid, null or empty input gives null rather than Guid.Empty.
        /// </summary>
        public static Guid? BytesToNullableGuid(ByteString bs)
            => bs == null || bs.IsEmpty ? (Guid?)null : new Guid(bs.ToByteArray());


        /// <summary>
        /// Entries that decode to Guid.Empty are dropped, so [empty, g] yields [g]; a null sequence
        /// yields an empty list.
        /// </summary>
        public static List<Guid> BytesToGuidList(IEnumerable<ByteString> items)
            => items?.Select(BytesToGuid).Where(g => g != Guid.Empty).ToList() ?? new List<Guid>();

        /// <summary>
        /// Evaluated lazily; each Guid.Empty becomes an empty ByteString, and a null input yields
        /// an empty sequence.
        /// </summary>
        public static IEnumerable<ByteString> GuidListToBytes(IEnumerable<Guid> items)
            => items?.Select(GuidToBytes) ?? Enumerable.Empty<ByteString>();

        #endregion

        #region DATETIME <-> TIMESTAMP (UTC)

        /// <summary>
        /// Timestamp.FromDateTime throws unless Kind is Utc, so Local is converted, while
        /// Unspecified is relabelled as UTC with its clock value unchanged.
        /// </summary>
        public static DateTime EnsureUtc(DateTime dt)
        {
            return dt.Kind switch
            {
                DateTimeKind.Utc => dt,
                DateTimeKind.Local => dt.ToUniversalTime(),
                DateTimeKind.Unspecified => DateTime.SpecifyKind(dt, DateTimeKind.Utc),
                _ => dt
            };
        }

        public static Timestamp? ToTimestamp(DateTime? dt)
            => dt.HasValue ? Timestamp.FromDateTime(EnsureUtc(dt.Value)) : null;

        /// <summary>
        /// ToDateTime already returns a UTC-kind value, so ToUniversalTime leaves it unchanged.
        /// </summary>
        public static DateTime? FromTimestamp(Timestamp? ts)
            => ts is null ? (DateTime?)null : ts.ToDateTime().ToUniversalTime();

        #endregion

        #region OPTIONAL SCALAR HELPERS (int, bool)

        /// <summary>
        /// Calls set with the value when present and clear otherwise, so a null int clears the
        /// target rather than writing 0.
        /// </summary>
        public static void MapOptionalInt(int? value, Action<int> set, Action clear)
        {
            if (value.HasValue) set(value.Value);
            else clear();
        }

        public static int? ReadOptionalInt(bool hasValue, int value)
            => hasValue ? value : (int?)null;

        public static void MapOptionalBool(bool? value, Action<bool> set, Action clear)
        {
            if (value.HasValue) set(value.Value);
            else clear();
        }

        public static bool? ReadOptionalBool(bool hasValue, bool value)
            => hasValue ? value : (bool?)null;

        #endregion

        #region ExpandableEntityBase

        /// <summary>
        /// Null in gives null out; keys that are null, empty or whitespace are skipped, and each
        /// value goes through ToProtoValue.
        /// </summary>
        public static ExpandableEntityBase MapExpandableBaseToDto(ExpandableEntity src)
        {
            if (src == null) return null;
            var dto = new ExpandableEntityBase();

            if (src.CustomFields != null)
            {
                foreach (var kv in src.CustomFields)
                {
                    if (string.IsNullOrWhiteSpace(kv.Key)) continue;
                    dto.CustomFields[kv.Key] = ToProtoValue(kv.Value);
                }
            }
            return dto;
        }

        private static Google.Protobuf.WellKnownTypes.Value ToProtoValue(object? value)
        {
            if (value is null) return Google.Protobuf.WellKnownTypes.Value.ForNull();

            // Arm order matters: string comes before IEnumerable, and the generic string-keyed
            // dictionary before the non-generic one. A Dictionary<string, int> misses
            // IDictionary<string, object?> because that interface is invariant, so it takes the
            // IDictionary arm. Numbers become double, so a long above 2^53 can come back changed.
            // DateTime uses ToUniversalTime, which treats Unspecified as local, unlike EnsureUtc.
            // An enum matches no typed arm and has no public instance properties, so it ends as
            // its ToString name.
            return value switch
            {
                Google.Protobuf.WellKnownTypes.Value v => v,
                string s => Google.Protobuf.WellKnownTypes.Value.ForString(s),
                bool b => Google.Protobuf.WellKnownTypes.Value.ForBool(b),

                byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal
                    => Google.Protobuf.WellKnownTypes.Value.ForNumber(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture)),

                DateTime dt => Google.Protobuf.WellKnownTypes.Value.ForString(dt.ToUniversalTime().ToString("o", System.Globalization.CultureInfo.InvariantCulture)),
                DateTimeOffset dto => Google.Protobuf.WellKnownTypes.Value.ForString(dto.ToUniversalTime().ToString("o", System.Globalization.CultureInfo.InvariantCulture)),
                Guid g => Google.Protobuf.WellKnownTypes.Value.ForString(g.ToString("D")),

                IDictionary<string, object?> dict => Google.Protobuf.WellKnownTypes.Value.ForStruct(ToProtoStruct(dict)),
                IDictionary nonGenericDict => Google.Protobuf.WellKnownTypes.Value.ForStruct(ToProtoStruct(nonGenericDict)),

                IEnumerable en and not string => new Google.Protobuf.WellKnownTypes.Value
                {
                    ListValue = ToProtoList(en)
                },

                _ => TryPocoToStruct(value) is { } asStruct
                        ? Google.Protobuf.WellKnownTypes.Value.ForStruct(asStruct)
                        : Google.Protobuf.WellKnownTypes.Value.ForString(value.ToString() ?? "")
            };
        }

        private static Google.Protobuf.WellKnownTypes.Struct ToProtoStruct(IDictionary<string, object?> dict)
        {
            var s = new Google.Protobuf.WellKnownTypes.Struct();
            foreach (var kv in dict)
            {
                if (string.IsNullOrWhiteSpace(kv.Key)) continue;
                s.Fields[kv.Key] = ToProtoValue(kv.Value);
            }
            return s;
        }

        /// <summary>
        /// Keys are turned into strings; null or blank ones are skipped, and two keys with the same
        /// text leave the later value in the Struct.
        /// </summary>
        private static Google.Protobuf.WellKnownTypes.Struct ToProtoStruct(IDictionary dict)
        {
            var s = new Google.Protobuf.WellKnownTypes.Struct();
            foreach (System.Collections.DictionaryEntry kv in dict)
            {
                var key = kv.Key?.ToString();
                if (string.IsNullOrWhiteSpace(key)) continue;
                s.Fields[key] = ToProtoValue(kv.Value);
            }
            return s;
        }

        /// <summary>
        /// Items are converted in order, and a null item becomes Value.ForNull.
        /// </summary>
        private static Google.Protobuf.WellKnownTypes.ListValue ToProtoList(IEnumerable enumerable)
        {
            var lv = new Google.Protobuf.WellKnownTypes.ListValue();
            foreach (var item in enumerable)
                lv.Values.Add(ToProtoValue(item));
            return lv;
        }

        /// <summary>
        /// Protobuf messages are left out and handled by the ToString fallback instead of being
        /// walked by reflection. Indexers are skipped, as GetValue cannot read them without an
        /// index.
        /// </summary>
        private static Google.Protobuf.WellKnownTypes.Struct? TryPocoToStruct(object poco)
        {
            var t = poco.GetType();
            if (poco is IMessage) return null;

            var props = t.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            if (props.Length == 0) return null;

            var s = new Google.Protobuf.WellKnownTypes.Struct();
            bool any = false;
            foreach (var p in props)
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                var val = p.GetValue(poco);
                s.Fields[p.Name] = ToProtoValue(val);
                any = true;
            }
            // If every property was skipped, as with a type that has only indexers or write-only
            // properties, null sends the caller to its ToString fallback.
            return any ? s : null;
        }

        #endregion
    }
}
