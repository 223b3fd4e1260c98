/*
 * Shared System.Text.Json settings for three uses: table storage, blob storage and the API. All
 * three keep C# property names unchanged (naming policy null), accept trailing commas and register
 * the same eight project converters; the API set adds one more for expandable entities. These are
 * static instances, so code that mutates one changes it for every caller, and System.Text.Json
 * rejects changes once an instance has been used.
 */
using lorlaVel.Entities;
using lorlaVel.Entities.Converters;
using System.Text.Json;
using System.Text.Json.Serialization;
using NumberHandling = System.Text.Json.Serialization.JsonNumberHandling;

namespace lorlaVel
{
    public static class DefaultSerializerOptions
    {
        /// <summary>
        /// Preserve writes $id/$ref metadata so shared and circular references survive a round
        /// trip; anything reading this data needs the same setting.
        /// </summary>
        public static readonly JsonSerializerOptions TableSerializationOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
             ReferenceHandler = ReferenceHandler.Preserve,
            AllowTrailingCommas = true,
            Converters =
            {
              new DateJsonConverter(),
              new NullableDateJsonConverter(),
              new TypeJsonConverter(),
              new StringEnumConverterFactory(),
              new NullableGuidConverter(),
              new ObjectJsonConverter(),
              new ByteArrayConverter(),
              new CreditCardExpirationConverter()
            }
        };

        /// <summary>
        /// Identical to TableSerializationOptions but a separate instance, so a change to one does
        /// not reach the other.
        /// </summary>
        public static readonly JsonSerializerOptions BlobSerializationOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            ReferenceHandler = ReferenceHandler.Preserve,
            AllowTrailingCommas = true,
            Converters =
                {
                    new DateJsonConverter(),
                    new NullableDateJsonConverter(),
                    new TypeJsonConverter(),
                    new StringEnumConverterFactory(),
                    new NullableGuidConverter(),
                    new ObjectJsonConverter(),
                    new ByteArrayConverter(),
                    new CreditCardExpirationConverter()
                }
        };

        /// <summary>
        /// Made for incoming requests: property names match case-insensitively, numbers may arrive
        /// as JSON strings, and no reference metadata is written or expected.
        /// </summary>
        public static readonly JsonSerializerOptions ApiSerializationOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            PropertyNamingPolicy = null,
            NumberHandling = NumberHandling.AllowReadingFromString,
            AllowTrailingCommas = true,
            Converters =
            {
                new DateJsonConverter(),
                new NullableDateJsonConverter(),
                new TypeJsonConverter(),
                new StringEnumConverterFactory(),
                new NullableGuidConverter(),
                new ObjectJsonConverter(),
                new ByteArrayConverter(),
                new CreditCardExpirationConverter(),
                new ExpandableEntitySystemTextJsonConverter()

            }
        };
    }
}
