using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace lorlaVel.Entities
{
	/// <summary>
	/// Writes an ExpandableEntity as one flat JSON object, its standard properties and its custom
	/// fields side by side, and reads it back through the entity's indexer: a name that matches a
	/// standard property is converted to that property's type, any other becomes a custom field.
	/// JSON nulls leave the property at its default.
	/// </summary>
	public class ExpandableEntityConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(ExpandableEntity).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null) return null;
			return Load(JObject.Load(reader), objectType, existingValue as ExpandableEntity);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			foreach (var property in ((ExpandableEntity)value).GetProperties(includeStandardFields: true))
			{
				writer.WritePropertyName(property.Key);
				serializer.Serialize(writer, property.Value);
			}
			writer.WriteEndObject();
		}

		internal static ExpandableEntity Load(JObject json, Type objectType, ExpandableEntity entity = null)
		{
			entity = entity ?? (ExpandableEntity)ExpandableEntity.GetCachedConstructor(objectType)();
			foreach (var property in json.Properties())
			{
				// A plain value goes in as its .NET value, which the indexer converts; objects and
				// arrays go in as JSON.
				if (property.Value.Type != JTokenType.Null)
					entity[property.Name] = property.Value is JValue value ? value.Value : property.Value;
			}
			return entity;
		}
	}
}
