/*
 * Lets System.Text.Json read and write any ExpandableEntity type. The factory accepts every type
 * assignable to ExpandableEntity and builds an EntityConverter closed over that exact type.
 * Reading buffers the whole JSON value, parses its raw text again as a Newtonsoft JObject, and
 * passes it to ExpandableEntityConverter.Load. Writing emits one object with a property for each
 * entry from GetProperties, standard fields included.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Newtonsoft.Json.Linq;

namespace lorlaVel.Entities
{
	/// <summary>
	/// The System.Text.Json side of ExpandableEntityConverter: the same flat JSON object, read
	/// through the entity's indexer.
	/// </summary>
	public class ExpandableEntitySystemTextJsonConverter : JsonConverterFactory
	{
		public override bool CanConvert(Type typeToConvert)
		{
			return typeof(ExpandableEntity).IsAssignableFrom(typeToConvert);
		}

		public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
		{
			return (JsonConverter)Activator.CreateInstance(typeof(EntityConverter<>).MakeGenericType(typeToConvert));
		}

		private class EntityConverter<TEntity> : JsonConverter<TEntity> where TEntity : ExpandableEntity
		{
			public override TEntity Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				using (var document = JsonDocument.ParseValue(ref reader))
				{
					return (TEntity)ExpandableEntityConverter.Load(JObject.Parse(document.RootElement.GetRawText()), typeToConvert);
				}
			}

			public override void Write(Utf8JsonWriter writer, TEntity value, JsonSerializerOptions options)
			{
				writer.WriteStartObject();
				foreach (var property in value.GetProperties(includeStandardFields: true))
				{
					writer.WritePropertyName(property.Key);
					// Serializes each value by its runtime type, so a derived value keeps its own
					// members; a null value falls back to typeof(object) and is written as null.
					JsonSerializer.Serialize(writer, property.Value, property.Value?.GetType() ?? typeof(object), options);
				}
				writer.WriteEndObject();
			}
		}
	}
}
