/*
 * Lets an entity be read and written by name, merging its public instance properties with a
 * dynamic bag of custom fields held in an ExpandoObject. The string indexer, TryGetProperty and
 * GetProperties look for a standard property first through reflection and fall back to the
 * custom-field dictionary, so a writable property name never reaches the bag. LoadValueProperties
 * copies simple values between entity types that do not know each other by going through the same
 * indexer. The nested property descriptor exposes each name to component-model consumers in the
 * same way. The runtime type, the standard property list and the dictionary view of CustomFields
 * are cached per instance after first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using lorlaVel.Entities.Converters;
using lorlaVel.Reporting;

namespace lorlaVel.Entities
{
    public class ConnectorBaseEntity : ICloneable
    {
        /// <summary>
        /// Typed as object so serializers treat it as an open bag. If it is set to something that
        /// is not an IDictionary&lt;string, dynamic&gt;, CustomProperties returns null and every
        /// custom-field access throws.
        /// </summary>
        [ReportColumn(Internal = true, Order = 5000)]
        [JsonConverter(typeof(ExpandoObjectConverter))]
        public object CustomFields { get; set; }

        public ConnectorBaseEntity()
        {
            CustomFields = new ExpandoObject();
        }

        private IDictionary<string, dynamic> _customProperties;
        protected IDictionary<string, dynamic> CustomProperties
        {
            // ExpandoObject implements IDictionary<string, object>, and dynamic is object at
            // runtime, so this cast succeeds for the default bag. The first dictionary seen is
            // kept until RemoveAllCustomFields resets the cache.
            get { return _customProperties ?? (_customProperties = CustomFields as IDictionary<string, dynamic>); }
        }

        public void RemoveCustomField(string fieldName)
        {
            // Removing a name that is not present is a no-op, and standard properties are never
            // affected.
            CustomProperties.Remove(fieldName);
        }

        public void RemoveAllCustomFields()
        {
            CustomFields = new ExpandoObject();
            // Resetting the cache is required because CustomProperties keeps the first dictionary
            // it sees; without this, later reads and writes would still go to the discarded
            // ExpandoObject.
            _customProperties = null;
        }

        private Type _instanceType;

        private Type InstanceType
        {
            get { return _instanceType ?? (_instanceType = GetType()); }
        }

        private PropertyInfo[] _standardPropertyInfo;

        protected PropertyInfo[] StandardPropertyInfo
        {
            // Excludes the bag itself and the indexer, which reflection reports under the name
            // Item, so GetProperties(true) lists only plain data properties.
            get { return _standardPropertyInfo ?? (_standardPropertyInfo = InstanceType.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(f => f.Name != "CustomFields" && f.Name != "Item").ToArray()); }
        }

        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public dynamic this[string key]
        {
            get
            {
                dynamic ignore;
                // Lookup is case-sensitive. A name that is neither a standard property nor a
                // stored custom field makes the dictionary indexer throw.
                return GetStandardProperty(key, out ignore) ? ignore : CustomProperties[key];
            }
            set
            {
                // A value whose type does not fit the matched property makes SetValue throw; it
                // does not fall back to the custom fields.
                if (!SetStandardProperty(key, value))
                {
                    CustomProperties[key] = value;
                }
            }
        }

        public bool TryGetProperty(string key, out dynamic value)
        {
            if (GetStandardProperty(key, out value))
            {
                return true;
            }
            // Unlike the indexer, this does not throw for an unknown name; it returns false and
            // value is null.
            return CustomProperties.TryGetValue(key, out value);
        }

        /// <summary>
        /// Yields standard properties first when asked, then custom fields. A read-only standard
        /// property written through the indexer is stored as a custom field, so its name can appear
        /// twice.
        /// </summary>
        public IEnumerable<KeyValuePair<string, dynamic>> GetProperties(bool includeStandardProperties = false)
        {
            if (includeStandardProperties)
            {
                foreach (var prop in StandardPropertyInfo)
                {
                    yield return new KeyValuePair<string, dynamic>(prop.Name, prop.GetValue(this));
                }
            }

            foreach (var key in CustomProperties.Keys)
            {
                yield return new KeyValuePair<string, dynamic>(key, CustomProperties[key]);
            }
        }

        /// <summary>
        /// Matches on the key alone and ignores the value half of item.
        /// </summary>
        public bool Contains(KeyValuePair<string, dynamic> item, bool includeStandardProperties = false)
        {
            if (CustomProperties.ContainsKey(item.Key))
            {
                return true;
            }

            if (includeStandardProperties)
            {
                return StandardPropertyInfo.Any(prop => prop.Name == item.Key);
            }
            return false;
        }

        // this is to populate entities that may not have knowledge of each other but at runtime contain value properties (string, int etc).
        public void LoadValueProperties(ConnectorBaseEntity source)
        {
            // Example: a source with Name "A", Count 3 and a List property copies Name and Count,
            // skips the list, and copies a null value as null. Copying uses this[...] on the
            // target, so a matching target property of another type throws.
            foreach (var item in source.GetProperties(true))
            {
                if (!string.IsNullOrWhiteSpace(item.Key) && item.Key != "ExternalIds")
                {
                    var descriptor = source.GetPropertyDescriptor(item.Key);
                    if (descriptor == null)
                    {
                        throw new lorlaVelException("Property descriptor for '{0}' not found for entity type {1}", item.Key, GetType().Name);
                    }
                    // The descriptor's type is the runtime type of the current value, not the
                    // declared type, so only values that are currently value types, strings or
                    // null are copied.
                    if (descriptor.PropertyType.IsEnum || descriptor.PropertyType.IsValueType)
                    {
                        this[item.Key] = item.Value;
                    }
                    else if (descriptor.PropertyType == typeof(string))
                    {
                        this[item.Key] = item.Value;
                    }
                    else if (descriptor.PropertyType == typeof(object))
                    {
                        this[item.Key] = item.Value;
                    }
                }
            }
        }

        protected bool GetStandardProperty(string name, out dynamic result)
        {
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.Instance;
            // GetMember can also return fields or methods of that name; only the first match is
            // checked, and it must be a property without index parameters. This also matches
            // CustomFields, so this["CustomFields"] returns the bag itself.
            var members = InstanceType.GetMember(name, bindingFlags);
            if (members != null && members.Length > 0)
            {
                var member = members[0];
                if (member.MemberType == MemberTypes.Property && ((PropertyInfo)member).GetIndexParameters().Length == 0)
                {
                    result = ((PropertyInfo)member).GetValue(this, null);
                    return true;
                }
            }
            result = null;
            return false;
        }

        protected bool SetStandardProperty(string name, dynamic value)
        {
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.Instance;
            var members = InstanceType.GetMember(name, bindingFlags);
            if (members != null && members.Length > 0)
            {
                var member = members[0];
                // A read-only property or an indexer falls back to the custom fields.
                if (member.MemberType == MemberTypes.Property && ((PropertyInfo)member).CanWrite && ((PropertyInfo)member).GetIndexParameters().Length == 0)
                {
                    ((PropertyInfo)member).SetValue(this, value, null);
                    return true;
                }
            }
            return false;
        }

        public object Clone()
        {
            // The copy is shallow: it shares the same ExpandoObject and cached dictionary, so
            // custom-field changes on one show on the other.
            return MemberwiseClone();
        }



        public List<PropertyDescriptor> GetPropertyDescriptors()
        {
            List<PropertyDescriptor> result = new List<PropertyDescriptor>();

            IEnumerable<KeyValuePair<string, dynamic>> properties = GetProperties(true);
            if (properties != null)
            {
                foreach (var item in properties)
                {
                    if (!string.IsNullOrWhiteSpace(item.Key))
                    {
                        // One descriptor is created per non-blank name, standard properties first;
                        // a duplicated name gets two descriptors.
                        result.Add(new ConnectorPropertyDescriptor(this, item.Key));
                    }
                }
            }

            return result;
        }

        public PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            // A descriptor is built even for a name that does not exist; the failure only appears
            // when it is read.
            return new ConnectorPropertyDescriptor(this, propertyName);
        }

        /// <summary>
        /// Bound to a single entity when constructed. The component argument of each override is
        /// ignored, and every call goes through that entity's indexer.
        /// </summary>
        private class ConnectorPropertyDescriptor : PropertyDescriptor
        {
            private readonly ConnectorBaseEntity _entity;
            private readonly string _name;

            public ConnectorPropertyDescriptor(ConnectorBaseEntity entity, string name) :
                base(name, null)
            {
                _entity = entity;
                _name = name;
            }

            public override Type PropertyType
            {
                // Example: an int? property holding 5 reports Int32, and the same property holding
                // null reports object.
                get { return _entity[_name] == null ? typeof(object) : _entity[_name].GetType(); }
            }

            public override void SetValue(object component, object value)
            {
                _entity[_name] = value;
            }

            public override object GetValue(object component)
            {
                return _entity[_name];
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type ComponentType
            {
                get { return null; }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
                // not used
            }

            public override bool ShouldSerializeValue(object component)
            {
                return true;
            }

            public override string Category
            {
                get { return String.Empty; }
            }

            public override string Description
            {
                get { return String.Empty; }
            }
        }
    }
}
