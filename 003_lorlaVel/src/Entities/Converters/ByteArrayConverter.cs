/*
 * Serialises byte arrays for System.Text.Json as Base64 JSON strings. Write encodes the whole
 * array into one string value, and Read decodes the current string token back into bytes.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace lorlaVel.Entities.Converters
{
    public class ByteArrayConverter : JsonConverter<byte[]>
    {
        public override byte[] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return Convert.FromBase64String(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, byte[] value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(Convert.ToBase64String(value));
        }
    }   
}
