using lorlaVel.Entities;
using lorlaVel.Reporting;
using lorlaVel.Utilities;
using HotChocolate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace lorlaVel.Entities
{
	/// <summary>
	/// NOTE: See ExpandableEntityConverter notes for serialization details
	/// </summary>
	[JsonConverter(typeof(ExpandableEntityConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(lorlaVel.Entities.ExpandableEntitySystemTextJsonConverter))]
    public class ExpandableEntity : ILoadEntity, ICloneable
	{
		private static readonly ConcurrentDictionary<Type, PropertyInfo> _singleCollectionPropertyCache =
			new ConcurrentDictionary<Type, PropertyInfo>();

		private static readonly ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>> _allPropertiesCache =
			new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();

		private static readonly ConcurrentDictionary<Type, TypeConverter> _typeConverterCache =
			new ConcurrentDictionary<Type, TypeConverter>();

		// Cache of compiled property getters and setters to avoid repeated reflection + boxing during ad-hoc mapping
		internal static readonly ConcurrentDictionary<(Type, string), Func<object, object>> _propertyGetterCache =
			new ConcurrentDictionary<(Type, string), Func<object, object>>();

		internal static readonly ConcurrentDictionary<(Type, string), Action<object, object>> _propertySetterCache =
			new ConcurrentDictionary<(Type, string), Action<object, object>>();

		// Cache of compiled parameterless constructors to avoid Activator.CreateInstance overhead in hot paths
		// (e.g. buckets loops that clone entity objects per value).
		internal static readonly ConcurrentDictionary<Type, Func<object>> _constructorCache =
			new ConcurrentDictionary<Type, Func<object>>();

		private static readonly HashSet<string> _excludedPropertyNames = 
			new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{
				"CustomFields", "CustomFieldList", "Item", "Protos", "Values",
				"ExtensionData", "NewtonsoftExtensionData"
			};

		private static readonly ConcurrentDictionary<Type, (PropertyInfo[] Properties, HashSet<string> Names)> 
			_standardPropertiesCache = new ConcurrentDictionary<Type, (PropertyInfo[], HashSet<string>)>();

		private static readonly ConcurrentDictionary<Type, Dictionary<string, (PropertyInfo Property, Type ElementType)>>
			_objectToArrayPropertiesCache = new ConcurrentDictionary<Type, Dictionary<string, (PropertyInfo, Type)>>();

		/// <summary>
		/// Rebuilt as a new list on every read. Setting it merges into CustomFields without
		/// clearing it, skips blank codes, and ignores null.
		/// </summary>
		[ReportColumn(Internal = true, Order = 5000)]
		[Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
		[NotMapped]
		public IReadOnlyList<CustomField> CustomFieldList
		{
			get
			{
				return CustomFields
					.Select(kvp => new CustomField { Code = kvp.Key, Value = kvp.Value })
					.ToList();
			}
			set
			{
				if (value == null) return;

				foreach (var field in value)
				{
					if (string.IsNullOrWhiteSpace(field.Code)) continue;
					CustomFields[field.Code] = field.Value;
				}
			}
		}

		[ReportColumn(Internal = true, Order = 5001)]
		[GraphQLIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		[Newtonsoft.Json.JsonIgnore]
		[NotMapped]
		public Dictionary<string, object> CustomFields { get; private set; }

		public ExpandableEntity()
		{
			// Keys ignore case, so "Email" and "email" name the same custom field.
			this.CustomFields = new Dictionary<string, object>(
				StringComparer.OrdinalIgnoreCase);
		}

		// Methods for managing custom fields
		public void AddCustomField(string fieldCode, object value)
		{
			CustomFields[fieldCode] = value;
		}

		public void RemoveCustomField(string fieldCode)
		{
			this.CustomFields.Remove(fieldCode);
		}

		public void ClearCustomFields()
		{
			this.CustomFields.Clear();
		}

		/// <summary>
		/// Copies standard and custom values through the indexer, so each value is converted to
		/// this type's matching property when one exists. Unmatched names become custom fields.
		/// </summary>
		public virtual void LoadFrom(ExpandableEntity source)
		{
			if (source == null) return;
			foreach (var kvp in source.GetProperties(includeStandardFields: true))
			{
				this[kvp.Key] = kvp.Value;
			}
		}

		public void MergeCustomFieldsFrom(ExpandableEntity entity)
		{
			MergePropertiesFrom(entity.CustomFields);
		}

		public void MergePropertiesFrom(IDictionary<string, object> properties)
		{
			if (properties == null) return;

			// Simple reference check - if same object, skip
			if (this.CustomFields == properties) return;

			foreach (var kvp in properties)
				this.CustomFields[kvp.Key] = kvp.Value;
		}

		// Cached instance type - avoids GetType() call on every property access
		private Type _instanceType;
		private Type InstanceType => _instanceType ?? (_instanceType = GetType());

		/// <summary>
		/// Standard properties are the public instance properties minus the excluded bag and
		/// indexer names ("Item" is the indexer), so custom-field containers are never treated as
		/// typed fields.
		/// </summary>
		private (PropertyInfo[] Properties, HashSet<string> Names) GetStandardPropertiesMetadata()
		{
			return _standardPropertiesCache.GetOrAdd(InstanceType, type =>
			{
				var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Where(f => !_excludedPropertyNames.Contains(f.Name))
					.ToArray();

				var names = new HashSet<string>(props.Select(p => p.Name), StringComparer.OrdinalIgnoreCase);
				return (props, names);
			});
		}

		/// <summary>
		/// Stored per instance after the first read, so later calls skip the static dictionary
		/// lookup. The array is shared from the static cache and must not be modified.
		/// </summary>
		private PropertyInfo[] _standardPropertyInfo;
		protected PropertyInfo[] StandardPropertyInfo
		{
			get
			{
				if (_standardPropertyInfo == null)
				{
					_standardPropertyInfo = GetStandardPropertiesMetadata().Properties;
				}
				return _standardPropertyInfo;
			}
		}

		// Core property access method that checks standard fields first
		[Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [GraphQLIgnore]
		public object this[string key]
		{
			get
			{
				if (GetStandardProperty(key, out var result))
				{
					return result;
				}
				return this.CustomFields.TryGetValue(key, out var value) ? value : null;
			}
			set
			{
				if (!SetStandardProperty(key, value))
				{
					this.CustomFields[key] = value;
				}
			}
		}

		public bool TryGetProperty(string key, out object value)
		{
			if (GetStandardProperty(key, out value))
			{
				return true;
			}
			return this.CustomFields.TryGetValue(key, out value);
		}

		[GraphQLIgnore]
		public IEnumerable<KeyValuePair<string, object>> GetProperties(bool includeStandardFields = false)
		{
			// Names already yielded from standard properties are tracked case-insensitively,
			// matching the CustomFields comparer, so a shadowing custom key is dropped rather than
			// emitted twice.
			HashSet<string> emittedNames = null;
			if (includeStandardFields)
			{
				// Track which names were emitted from StandardProperties so we never yield the
				// same key twice when CustomFields carries a value that shadows one of them.
				// Without this guard, a custom field whose Code collides with a strongly-typed
				// entity property (e.g. a stray CustomField "Email" alongside the Email property
				// on Customer) leaks into downstream merges that copy entities via GetProperties()
				// and end up stomping the typed property with stale CustomFields data.
				emittedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

				foreach (var prop in StandardPropertyInfo)
				{
					// The getter cache is keyed on the runtime type, so a derived type gets its
					// own compiled getter rather than sharing the base type's.
					var getter = GetCompiledGetter(InstanceType, prop);
					emittedNames.Add(prop.Name);
					yield return new KeyValuePair<string, object>(prop.Name, getter(this));
				}
			}

			if (this.CustomFields != null)
			{
				foreach (var customField in this.CustomFields)
				{
					if (emittedNames != null && emittedNames.Contains(customField.Key))
						continue;
					yield return customField;
				}
			}
		}

		[GraphQLIgnore]
		public bool Contains(KeyValuePair<string, object> item, bool includeStandardProperties = false)
		{
			if (this.CustomFields.ContainsKey(item.Key))
				return true;

			return includeStandardProperties && IsStandardProperty(item.Key);
		}

		public void LoadValueProperties(ExpandableEntity source)
		{
			foreach (var item in source.GetProperties(includeStandardFields: true))
			{
				if (string.IsNullOrWhiteSpace(item.Key)) continue;
				// Local entities don't have external Ids yet.
				if (item.Key == "ExternalIds") continue;
				var property = source.GetPropertyDescriptor(item.Key);

				if (property == null)
					throw new lorlaVelException("Property descriptor for '{0}' not found for entity type {1}", item.Key, this.GetType().Name);

				// Only value-type, enum, string and object properties are copied. Because the
				// descriptor's type comes from the runtime value, a null value reports object and
				// is copied as well.
				if (property.PropertyType.IsEnum || property.PropertyType.IsValueType)
				{
					this[item.Key] = item.Value;
				}
				else if (property.PropertyType.Equals(typeof(string)))
				{
					this[item.Key] = item.Value;
				}
				else if (property.PropertyType.Equals(typeof(object)))
				{
					this[item.Key] = item.Value;
				}
			}
		}

		public bool IsStandardProperty(string name)
		{
			return GetStandardPropertiesMetadata().Names.Contains(name);
		}

		/// <summary>
		/// Unlike the standard metadata, this lookup includes the excluded names, so the indexer
		/// can reach CustomFieldList and other container properties directly.
		/// </summary>
		private static PropertyInfo GetCachedPropertyInfo(Type type, string name)
		{
			var props = _allPropertiesCache.GetOrAdd(type, t =>
			{
				var dict = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
				// The indexer ("Item") is left out, so a custom field of that name stays a custom field.
				foreach (var prop in t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
				{
					dict[prop.Name] = prop;
				}
				return dict;
			});

			return props.TryGetValue(name, out var info) ? info : null;
		}

		/// <summary>
		/// Compiles obj =&gt; (object)((type)obj).Property once per (type, name) pair. Value-type
		/// results are boxed by the final Convert.
		/// </summary>
		internal static Func<object, object> GetCompiledGetter(Type type, PropertyInfo property)
		{
			var key = (type, property.Name);
			return _propertyGetterCache.GetOrAdd(key, k =>
			{
				var instance = Expression.Parameter(typeof(object), "obj");
				var castInstance = Expression.Convert(instance, type);
				var propertyAccess = Expression.Property(castInstance, property);
				var castResult = Expression.Convert(propertyAccess, typeof(object));
				var lambda = Expression.Lambda<Func<object, object>>(castResult, instance);
				return lambda.Compile();
			});
		}

		internal static Action<object, object> GetCompiledSetter(Type type, PropertyInfo property)
		{
			var key = (type, property.Name);
			return _propertySetterCache.GetOrAdd(key, k =>
			{
				var instance = Expression.Parameter(typeof(object), "obj");
				var value = Expression.Parameter(typeof(object), "value");
				var castInstance = Expression.Convert(instance, type);
				// Expression.Convert unboxes or casts the value, so an incompatible value throws
				// InvalidCastException when the setter runs, not when it is compiled.
				var castValue = Expression.Convert(value, property.PropertyType);
				var propertyAccess = Expression.Property(castInstance, property);
				var assign = Expression.Assign(propertyAccess, castValue);
				var lambda = Expression.Lambda<Action<object, object>>(assign, instance, value);
				return lambda.Compile();
			});
		}

		/// <summary>
		/// Requires a public parameterless constructor; Expression.New throws for types without
		/// one.
		/// </summary>
		internal static Func<object> GetCachedConstructor(Type type)
		{
			return _constructorCache.GetOrAdd(type, t =>
			{
				var newExpr = Expression.New(t);
				var castResult = Expression.Convert(newExpr, typeof(object));
				var lambda = Expression.Lambda<Func<object>>(castResult);
				return lambda.Compile();
			});
		}

		private static TypeConverter GetCachedTypeConverter(Type type)
		{
			return _typeConverterCache.GetOrAdd(type, t => TypeDescriptor.GetConverter(t));
		}

		protected bool GetStandardProperty(string name, out object result)
		{
			var property = GetCachedPropertyInfo(InstanceType, name);
			if (property != null && property.CanRead)
			{
				var getter = GetCompiledGetter(InstanceType, property);
				result = getter(this);
				return true;
			}
			result = null;
			return false;
		}

		/// <summary>
		/// Returns false only when no public instance property with this name (case-insensitive) is
		/// writable, and the indexer then stores the value as a custom field. Once a writable
		/// property is found, the value is always assigned to it, converting first if needed.
		/// </summary>
		protected bool SetStandardProperty(string name, object value)
		{
			var property = GetCachedPropertyInfo(InstanceType, name);
			if (property != null && property.CanWrite)
			{
				// Handle array properties
				if (property.PropertyType.IsArray)
				{
					var elementType = property.PropertyType.GetElementType();

					// If value is an IEnumerable, convert it to an array
					if (value is System.Collections.IEnumerable enumValue && !(value is string))
					{
						// Try direct JSON deserialization for JArray (handles complex arrays)
						if (value is JArray jArray)
						{
							try
							{
								var targetType = property.PropertyType;
								var arrayValue = jArray.ToObject(targetType);
								if (arrayValue != null)
								{
									var arraySetter = GetCompiledSetter(InstanceType, property);
									arraySetter(this, arrayValue);
									return true;
								}
							}
							catch
							{
								// Fall through to manual conversion
							}
						}

						// Manual conversion for non-JSON sources
						var sourceItems = enumValue.Cast<object>().ToArray();
						var typedArray = Array.CreateInstance(elementType, sourceItems.Length);

						for (int i = 0; i < sourceItems.Length; i++)
						{
							typedArray.SetValue(ConvertValue(sourceItems[i], elementType), i);
						}

						var compiledSetter = GetCompiledSetter(InstanceType, property);
						compiledSetter(this, typedArray);
						return true;
					}
				}
				// Handle list properties
				else if (property.PropertyType.IsGenericType &&
						 property.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
				{
					var elementType = property.PropertyType.GetGenericArguments()[0];

					// If value is an IEnumerable, convert it to a list
					if (value is System.Collections.IEnumerable enumValue && !(value is string))
					{
						var listType = property.PropertyType;
						// This list is created up front but is filled only by the manual path; a
						// successful JArray deserialization replaces it entirely.
						var typedList = (System.Collections.IList)Activator.CreateInstance(listType);

						// Try direct JSON deserialization for JArray (handles complex lists)
						if (value is JArray jArray)
						{
							try
							{
								var targetType = property.PropertyType;
								var listValue = jArray.ToObject(targetType);
								if (listValue != null)
								{
									var listSetter = GetCompiledSetter(InstanceType, property);
									listSetter(this, listValue);
									return true;
								}
							}
							catch
							{
								// Fall through to manual conversion
							}
						}

						// Manual conversion for non-JSON sources
						foreach (var item in enumValue)
						{
							typedList.Add(ConvertValue(item, elementType));
						}

						var compiledSetter = GetCompiledSetter(InstanceType, property);
						compiledSetter(this, typedList);
						return true;
					}
				}

				// Standard property handling; null sets a value type to its default.
				if (value == null && property.PropertyType.IsValueType)
				{
					value = Activator.CreateInstance(property.PropertyType);
				}
				if (value != null && !property.PropertyType.IsInstanceOfType(value))
				{
					var converter = GetCachedTypeConverter(property.PropertyType);
					if (converter != null && converter.CanConvertFrom(value.GetType()))
					{
						value = converter.ConvertFrom(value);
					}
					else
					{
						value = ConvertValue(value, property.PropertyType);
					}
				}
				var setter = GetCompiledSetter(InstanceType, property);
				setter(this, value);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Rewrites JSON so that an object-shaped value for a Code/Value collection property
		/// becomes an array of Code/Value items, recursing into nested objects and arrays of
		/// classes. Anything that is not a JObject, or a target that is not a class, passes through
		/// unchanged.
		/// </summary>
		private static JToken TransformForDeserialization(JToken token, Type targetType)
		{
			if (token == null || targetType == null)
				return token;

			if (!(token is JObject jObj) || !targetType.IsClass || targetType == typeof(string))
				return token;

			// A property qualifies only if it is writable, is a generic List, IList, ICollection
			// or IEnumerable, and its element type has public Code and Value properties, matched
			// case-insensitively.
			var propertiesMetadata = _objectToArrayPropertiesCache.GetOrAdd(targetType, t =>
			{
				var dict = new Dictionary<string, (PropertyInfo, Type)>(StringComparer.OrdinalIgnoreCase);
				foreach (var prop in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!prop.CanWrite) continue;
					
					var propType = prop.PropertyType;
					if (!propType.IsGenericType) continue;

					var genericDef = propType.GetGenericTypeDefinition();
					if (genericDef != typeof(ICollection<>) && 
						genericDef != typeof(IList<>) && 
						genericDef != typeof(List<>) && 
						genericDef != typeof(IEnumerable<>))
						continue;

					var elementType = propType.GetGenericArguments()[0];
					bool hasKey = elementType.GetProperty("Code", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null;
					bool hasValue = elementType.GetProperty("Value", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null;

					if (hasKey && hasValue)
					{
						dict[prop.Name] = (prop, elementType);
					}
				}
				return dict;
			});

			var result = new JObject(); 

			foreach (var prop in jObj.Properties())
			{
				var value = prop.Value;

				if (propertiesMetadata.TryGetValue(prop.Name, out var meta))
				{
					if (value is JObject objContainer)
					{
						// Convert { "Key": "Val" } to [ { "Code": "Key", "Value": "Val" } ]
						var newArray = new JArray();
						foreach (var innerProp in objContainer.Properties())
						{
							var newItem = new JObject
							{
								["Code"] = innerProp.Name,
								["Value"] = innerProp.Value
							};
							newArray.Add(newItem);
						}
						result[prop.Name] = newArray;
						continue; 
					}
				}

				// Recursion: transform nested JObjects
				if (value is JObject nestedObj)
				{
					var nestedProp = targetType.GetProperty(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (nestedProp != null)
					{
						result[prop.Name] = TransformForDeserialization(nestedObj, nestedProp.PropertyType);
					}
					else
					{
						result[prop.Name] = value;
					}
				}
				else if (value is JArray nestedArr)
				{
					var nestedProp = targetType.GetProperty(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (nestedProp != null && nestedProp.PropertyType.IsGenericType)
					{
						var elementType = nestedProp.PropertyType.GetGenericArguments().FirstOrDefault();
						if (elementType != null && elementType.IsClass && elementType != typeof(string))
						{
							var newArr = new JArray();
							foreach (var item in nestedArr)
							{
								newArr.Add(TransformForDeserialization(item, elementType));
							}
							result[prop.Name] = newArr;
						}
						else
						{
							result[prop.Name] = value;
						}
					}
					else
					{
						result[prop.Name] = value;
					}
				}
				else
				{
					result[prop.Name] = value;
				}
			}

			return result;
		}

		/// <summary>
		/// Converts a value to targetType by trying, in order, string formatting, the value as is,
		/// JSON text, enum and primitive conversion, a TypeConverter, JValue unwrapping, and
		/// finally a JSON round trip. Null always yields null, and only the final stage throws
		/// InvalidCastException.
		/// </summary>
		private object ConvertValue(object value, Type targetType)
		{
			if (value == null) return null;


			if (targetType == typeof(string))
			{
				return value.ToString();
			}

			if (targetType.IsInstanceOfType(value))
				return value;

			// Handle potential JSON string (e.g. Customer created from JSON row)
			if (value is string valStr && targetType.IsClass && targetType != typeof(string))
			{
				if (LooksLikeJson(valStr))
				{
					try
					{
						return JsonConvert.DeserializeObject(valStr, targetType);
					}
					catch
					{
						// Fall through
					}
				}
			}

			// Handle primitive conversions and Enums directly
			if (value is IConvertible)
			{
				var underlyingTarget = Nullable.GetUnderlyingType(targetType) ?? targetType;
				if (underlyingTarget.IsEnum)
				{
					// JSON strings flow through here for int-backed enums (e.g.
					// OrderLineType { None = 0, ... } serialized as "Kit"); Enum.ToObject
					// would throw 'Value was either too large or too small for an Int32.'
					// because the enum value isn't a numeric string. Route through
					// ParseLenient which matches the name case-insensitively.
					if (value is string enumStr)
						return EnumExtensions.ParseLenient(underlyingTarget, enumStr);
					return Enum.ToObject(underlyingTarget, value);
				}
				// Convert.ChangeType is tried only for primitives, decimal, DateTime and
				// DateTimeOffset. An InvalidCastException falls through to the TypeConverter,
				// while format or overflow errors propagate to the caller.
				if (IsConvertChangeTypeTarget(underlyingTarget))
				{
					try
					{
						return Convert.ChangeType(value, underlyingTarget);
					}
					catch (InvalidCastException)
					{
						// Fall through to other conversion methods
					}
				}
			}

			// Try type converter
			var converter = GetCachedTypeConverter(targetType);
			if (converter != null && converter.CanConvertFrom(value.GetType()))
			{
				return converter.ConvertFrom(value);
			}

			// Preserve array→IEnumerable coercion: targetType IEnumerable<T> → handled by
			// the upstream source.GetType()/IEnumerable path that preserves value=array.
			// Otherwise collapse single-element List<JProperty>-style values that the
			// hydration pipeline produces when it pre-collects scalar fields. JObject is
			// the only structured case — walk through and fall through to ChangeType.
			var isEnumerableTarget = targetType.IsArray
				|| (typeof(IEnumerable).IsAssignableFrom(targetType) && targetType != typeof(string));

			// A one-element list headed for a non-collection target collapses to its single item,
			// so a pre-collected scalar such as a List holding one JProperty can still convert.
			// JObject is excluded because it is itself a list of properties.
			if (!isEnumerableTarget && value is IList listValue && listValue.Count == 1 && !(value is JObject))
			{
				value = listValue[0];
			}

			if (value is JToken jToken)
			{
				if (jToken is JProperty prop)
				{
					value = prop.Value;
					jToken = prop.Value;
				}

				if (jToken is JValue jValue)
				{
					var innerValue = jValue.Value;
					// Raw-object fast path: inner value already matches targetType.
					// Returning it directly avoids the SerializeObject(innerValue) fallback
					// downstream, which would turn a Customer into its oneof {id}/{code}
					// JSON shape and then attempt to DeserializeObject that shape into the
					// Customer type — explaining `'a'/'{'` deserialization failures when
					// Protobuf-flavored submit args flow through Select<T>.
					if (innerValue != null && targetType.IsInstanceOfType(innerValue))
						return innerValue;
					if (innerValue is IConvertible)
					{
						try
						{
							var underlyingType = Nullable.GetUnderlyingType(targetType) ?? targetType;
							// Enum target with a string value → parse by name before the
							// generic Convert.ChangeType, which throws on non-numeric strings.
							if (underlyingType.IsEnum && innerValue is string innerEnumStr)
								return EnumExtensions.ParseLenient(underlyingType, innerEnumStr);
							return Convert.ChangeType(innerValue, underlyingType);
						}
						catch { }
					}

					// Fallback for complex inner values (e.g. JSON strings inside JValue with references/IDs)
					if (innerValue is string str && targetType.IsClass && targetType != typeof(string))
					{
						try
						{
							return JsonConvert.DeserializeObject(str, targetType);
						}
						catch { }
					}

					value = innerValue ?? value;
				}

				// JSON-style {"CollectionName": [...]} wrapper for a single-collection model —
				// our hydration pipeline collapses these into a bare JSON array. Coerce the
				// array back into the wrapper object so the target type's existing
				// Newtonsoft/System.Text.Json deserializer (which may have custom case-
				// insensitive property handling) can finish the job, rather than us
				// hand-rolling an element-by-element conversion that bypasses those rules.
				if (jToken is JArray rootArr && !isEnumerableTarget
					&& targetType.IsClass && targetType != typeof(string))
				{
					// A bare JSON array bound for a class is wrapped as {"Name": [...]} only when
					// the class has exactly one writable collection property. Take(2) is enough to
					// tell "one" from "more than one", and a null result is cached too, so
					// ambiguous types skip the wrapping every time.
					var singleCollProp = _singleCollectionPropertyCache.GetOrAdd(targetType, t =>
					{
						var candidates = t.GetProperties()
							.Where(p => p.CanWrite && typeof(System.Collections.IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string))
							.Take(2)
							.ToList();
						return candidates.Count == 1 ? candidates[0] : null;
					});

					if (singleCollProp != null)
					{
						var wrapper = new JObject { [singleCollProp.Name] = rootArr };
						value = wrapper;
						jToken = wrapper;
					}
				}
			}

			try
			{
				// Apply JSON transformation for object-to-array conversion
				if (value is JToken jt)
				{
					var transformed = TransformForDeserialization(jt, targetType);
					value = transformed;
				}

				// JTokens are written as compact JSON; any other value is serialized first, so the
				// final step is always a JSON deserialize into the target type.
				var valueJson = value is JToken jtok ? jtok.ToString(Formatting.None) : JsonConvert.SerializeObject(value);
				return JsonConvert.DeserializeObject(valueJson, targetType);
			}
			catch (Exception ex)
			{
				// The message quotes at most the first 100 characters of the value so that large
				// payloads stay out of the exception text.
				throw new InvalidCastException(
					$"Cannot convert value of type {value?.GetType()?.Name ?? "null"} to {targetType.Name}. Value: {value?.ToString()?.Substring(0, Math.Min(100, value?.ToString()?.Length ?? 0))}", ex);
			}
		}

		/// <summary>
		/// True when the first character that is not a space, tab, CR or LF is '{', '[' or '"'.
		/// Other Unicode whitespace is not skipped, and an all-whitespace string returns false.
		/// </summary>
		private static bool LooksLikeJson(string s)
		{
			if (string.IsNullOrEmpty(s)) return false;
			// Check first non-whitespace character
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != ' ' && c != '\t' && c != '\r' && c != '\n')
				{
					return c == '{' || c == '[' || c == '"';
				}
			}
			return false;
		}

		private static bool IsConvertChangeTypeTarget(Type type)
		{
			return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) ||
				   type == typeof(DateTime) || type == typeof(DateTimeOffset);
		}


		public object Clone()
		{
			// Standard properties are copied shallowly by MemberwiseClone. Only the custom-field
			// dictionary is rebuilt, and each value in it is cloned when it implements ICloneable.
			var clone = (ExpandableEntity)this.MemberwiseClone();
			var newCustomFields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (var kvp in this.CustomFields)
			{
				newCustomFields[kvp.Key] = kvp.Value is ICloneable cloneable ? cloneable.Clone() : kvp.Value;
			}
			clone.CustomFields = newCustomFields;
			return clone;
		}
		
		[GraphQLIgnore]
		public List<PropertyDescriptor> GetPropertyDescriptors()
		{
			var descriptors = new List<PropertyDescriptor>();
			var properties = GetProperties(includeStandardFields: true);
			if (properties != null)
			{
				foreach (var kvp in properties)
				{
					if (string.IsNullOrWhiteSpace(kvp.Key)) continue;
					descriptors.Add(new ExpandablePropertyDescriptor(this, kvp.Key));
				}
			}
			return descriptors;
		}

		[GraphQLIgnore]
		public PropertyDescriptor GetPropertyDescriptor(string propertyName)
		{
			return new ExpandablePropertyDescriptor(this, propertyName);
		}

		/// <summary>
		/// Every name is exposed as writable. Its type comes from the current value's runtime type,
		/// falling back to object when the value is null.
		/// </summary>
		private class ExpandablePropertyDescriptor : PropertyDescriptor
		{
			private readonly ExpandableEntity _entity;
			private readonly string _name;

			public ExpandablePropertyDescriptor(ExpandableEntity entity, string name)
				: base(name, null)
			{
				_entity = entity;
				_name = name;
			}

			public override Type PropertyType => _entity[_name]?.GetType() ?? typeof(object);
			public override void SetValue(object component, object value) => _entity[_name] = value;
			public override object GetValue(object component) => _entity[_name];
			public override bool IsReadOnly => false;
			public override Type ComponentType => null;
			public override bool CanResetValue(object component) => false;
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) => true;
			public override string Category => String.Empty;
			public override string Description => String.Empty;
		}
	}
}
