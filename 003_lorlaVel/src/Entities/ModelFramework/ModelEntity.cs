/*
 * Base entity class with reflection-driven property access by name, validation, lifecycle hooks
 * and concurrency merging. The indexer, TryGetProperty and the property descriptors all go through
 * GetStandardProperty and SetStandardProperty, which look up public instance members on the
 * runtime type. BeforeInsert and BeforeUpdate stamp dates and run Validate through GetBrokenRules.
 * They throw BusinessRuleException if any rule was added, and only then call the subclass hook.
 * HandleConcurrencyException compares this instance with a database copy through
 * GetValueProperties and copies database values into unset fields as it goes.
 */
using lorlaVel.Commands;
using lorlaVel.Extensions;
using HotChocolate;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Threading;

namespace lorlaVel.Entities.ModelFramework
{
    /// <summary>
    /// This is the base class for all cross-platform business objects
    /// </summary>
    public abstract class ModelEntity : IEntityMaster
	{
        /// <summary>
        /// Settings are built on first use. With PublicationOnly, racing threads may each build
        /// settings, but only one result is kept and shared.
        /// </summary>
        private static readonly Lazy<JsonSerializerSettings> _lazySettings =
			new Lazy<JsonSerializerSettings>(BuildSettings, LazyThreadSafetyMode.PublicationOnly);

		private Type _instanceType;
		private PropertyInfo[] _standardPropertyInfo;

        /// <summary>
        /// GetBrokenRules refills this list on each call and returns the same object, so a list a
        /// caller holds is cleared by the next call.
        /// </summary>
        private IList<BusinessRule> _brokenRules = new List<BusinessRule>();

        public ModelEntity()
        {

        }

        /// <summary>
        /// This is set but what you call BeforeInsert() is the entity has a valid unique guid or it gets a new one
        /// </summary>
        public Guid Uid { get; set; }


		public abstract int Id { get; set; }

		public virtual DateTime Updated { get; set; }

		/// <summary>
		/// This isn't saved to the database. It is just convenience wrapper to work on
		/// the byte[] RowVersion.
		/// </summary>
		[NotMapped]
		public long? Revision
		{
			get
			{
				// Reads the first eight bytes of RowVersion as a big-endian 64-bit number. Bytes
				// 00 00 00 00 00 00 07 D1 give 2001; a null RowVersion gives 0.
				if (RowVersion == null)
					return 0;
				else
					return IPAddress.NetworkToHostOrder(BitConverter.ToInt64(RowVersion, 0));
			}
			// The setter discards its value, so Revision only changes through RowVersion.
			set { }
		}

		/// <summary>
		/// Timestamp marks RowVersion as the row-version concurrency token for the data layer.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Timestamp]
		public byte[] RowVersion { get; set; }

		public DateTime? Created { get; set; }
        public DateTime? CreatedLocal { get; set; }

		public DateTime Datestamp { get; set; }

		private Type InstanceType
		{
			get
			{
				if (_instanceType == null)
				{
					_instanceType = this.GetType();
				}

				return _instanceType;
			}
		}

		protected PropertyInfo[] StandardPropertyInfo
		{
			get
			{
				if (_standardPropertyInfo == null)
				{
					// Computed once per instance. It leaves out CustomFields and the indexer,
					// which reflection reports under the name Item, so enumeration never calls the
					// indexer.
					_standardPropertyInfo = this.InstanceType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
						.Where(f => f.Name != "CustomFields" && f.Name != "Item").ToArray();
				}
				return _standardPropertyInfo;
			}
		}

		private static JsonSerializerSettings Settings => _lazySettings.Value;

        [Newtonsoft.Json.JsonIgnore]
		[NotMapped]
		public object this[string key]
		{
			get
			{
				object value = null;
				// An unknown name returns null, the same result as a real property whose value is
				// null.
				if (this.GetStandardProperty(key, out value))
					return value;

				return null;
			}
			set
			{
				// Names that are not public properties are ignored without error, as are
				// properties with no setter.
				this.SetStandardProperty(key, value);
			}
		}

		public bool TryGetProperty(string key, out object value)
		{
			if (this.GetStandardProperty(key, out value))
				return true;

			return false;
		}

		public virtual bool GetStandardProperty(string name, out object result)
		{
			// The name match is case-sensitive on the runtime type. If several members share the
			// name only the first is used, and a non-property member gives false.
			MemberInfo[] m = this.InstanceType.GetMember(name, BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
			if (m != null && m.Length > 0)
			{
				if (m[0].MemberType == MemberTypes.Property)
				{
					result = ((PropertyInfo)m[0]).GetValue(this, null);
					return true;
				}
			}
			result = null;
			return false;
		}

        public bool IsValueProperty(string propertyName)
        {
            // The descriptor takes PropertyType from the current value's runtime type. A null
            // value therefore counts as object and is treated as a value property.
            var propDescriptor = this.GetPropertyDescriptor(propertyName);
            if (propDescriptor == null)
                throw new lorlaVelException("Property descriptor for '{0}' not found for entity type {1}", propertyName, this.GetType().Name);

            return this.IsValueProperty(propDescriptor);
        }

        [GraphQLIgnore]
        protected bool IsValueProperty(PropertyDescriptor property)
		{
			// Enums, value types, string and object count. Any other reference type, such as a
			// list or a nested entity, does not.
			if (property.PropertyType.IsEnum || property.PropertyType.IsValueType || property.PropertyType == typeof(string) || property.PropertyType == typeof(object))
				return true;

			return false;
		}

		public IEnumerable<KeyValuePair<string, object>> GetProperties()
		{
			foreach (PropertyInfo p in this.StandardPropertyInfo)
			{
				// Values are read lazily, one per step, as the caller enumerates.
				yield return new KeyValuePair<string, object>(p.Name, p.GetValue(this));
			}
		}

		public IEnumerable<KeyValuePair<string, object>> GetValueProperties()
		{
			foreach (PropertyInfo p in this.StandardPropertyInfo)
			{
				// The test uses each property's current value. A reference-typed property holding
				// null is still yielded, while one holding a list is skipped.
				if (this.IsValueProperty(p.Name))
					yield return new KeyValuePair<string, object>(p.Name, p.GetValue(this));
			}
		}

		public bool Contains(string propertyName)
		{
			foreach (PropertyInfo p in this.StandardPropertyInfo)
			{
				// Ordinal, case-sensitive match against the cached list, so CustomFields and Item
				// never match.
				if (p.Name == propertyName)
					return true;
			}

			return false;
		}

		protected bool SetStandardProperty(string name, object value)
		{
			MemberInfo[] m = this.InstanceType.GetMember(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty);
			if (m != null && m.Length > 0)
			{
				if (m[0].MemberType == MemberTypes.Property) // can't set arbitrary static fields. silly!
				{
					PropertyInfo p = m[0] as PropertyInfo;
					if (p != null && p.CanWrite)
					{
						p.SetValue(this, value, null);
					}
					// Returns true even for a read-only property where nothing was written.
					return true;
				}

			}

			return false;
        }

        [GraphQLIgnore]
        public List<PropertyDescriptor> GetPropertyDescriptors()
        {
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();

            var properties = this.GetProperties();
            if (properties != null)
            {
                foreach (var prop in properties)
                {
				    if (!string.IsNullOrWhiteSpace(prop.Key))
					    list.Add(new ModelPropertyDescriptor(this, prop.Key));
                }
            }

            return list;
        }

        [GraphQLIgnore]
        public PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            return new ModelPropertyDescriptor(this, propertyName);
        }

		/// <summary>
		/// Returns true when no compared field differs, and false when at least one does, with
		/// every differing name in fieldsChanged. It returns false at once if the database copy is
		/// not a ModelEntity, and true for any type whose name contains Revision, without comparing
		/// fields.
		/// </summary>
		public virtual bool HandleConcurrencyException(IEntityMaster databaseEntity, IEntityMaster originalEntity, out ICollection<string> fieldsChanged)
		{
			// Starts true and turns false on the first difference. The loop keeps going so every
			// differing field is collected.
			bool foundDifferences = true;

			fieldsChanged = new List<string>();

			var entityDbMaster = databaseEntity as ModelEntity;
			if (entityDbMaster == null)
				return false;

			if (this.GetType().Name.Contains("Revision"))
				return true;

			// Only database-side value properties whose value is non-null are examined.
			foreach (var value in entityDbMaster.GetValueProperties())
			{
				if (value.Value != null)
				{
					object achievedValue = this[value.Key];
					// Since the client value (what is about to be saved) may not have the value for this
					// property set, the test below will fail because the value is null.  If this is the case
					// we will set the value to what the database has. Then we let it go through the rest of
					// this method. 
					if (achievedValue == null)
						this[value.Key] = value.Value;
					// Not testing the revision changes, counter changes or updated dates
					if (value.Key != "Revision" && value.Key != "RowVersion" && !value.Key.StartsWith("Updated") && !value.Key.EndsWith("Cnt") && !value.Key.EndsWith("ActivityLog"))
					{
						// We won't test the created dates because of local device clock issues
						if (value.Key.StartsWith("Created") || value.Key == "Datestamp")
						{
							// set the current device's value to the database value
							// and get on with it.
							this[value.Key] = value.Value;
						}
						else
						{
							// If either side is not IComparable, the field is skipped. For
							// example, database 5 and local 7, both int, compare nonzero, so that
							// key is recorded.
							if (value.Value is IComparable && achievedValue is IComparable)
							{
								try
								{
									// CompareTo throws when the runtime types differ, such as an
									// int against a long, which sends control to the catch below.
									if (((IComparable)achievedValue).CompareTo((IComparable)value.Value) != 0)
									{
										fieldsChanged.Add(value.Key);
										foundDifferences = false;
									}
								}
								catch
								{
									// in the case of the Enum dates, it comes back as a string
									if (value.Value.GetType() == achievedValue.GetType())
									{
										if (value.Value.ToString() != achievedValue.ToString())
										{
											fieldsChanged.Add(value.Key);
											foundDifferences = false;
										}
									}
									else
									{
										// Values of different runtime types always count as a
										// change.
										fieldsChanged.Add(value.Key);
										foundDifferences = false;
									}
								}
							}
						}
					}
				}
			}

			return foundDifferences;
		}

        public IList<BusinessRule> GetBrokenRules()
        {
            // Clearing before Validate means the result holds only rules added by this run.
            this._brokenRules.Clear();

            this.Validate();

            return this._brokenRules;
        }

        public void AddBrokenRule(BusinessRule businessRule)
        {
            this._brokenRules.Add(businessRule);
        }

        protected virtual void Validate()
        {
            this.OnValidate();
        }

        /// <summary>
        /// Override this method to create subclasses of Model object with custom validation.
        /// </summary>
        protected virtual void OnValidate()
        {
        }


        // We use this to create a new Uid if one doesn't exist,
        // set the created date if it is missing and update the updated date and datestamp.
        public void BeforeInsert()
        {
            if (Uid == Guid.Empty)
                Uid = Guid.NewGuid();

            // A null Created and one equal to DateTime.MinValue are both treated as unset and
            // replaced.
            if ((Created ?? DateTime.MinValue) == DateTime.MinValue)
                Created = DateTime.UtcNow;

            // Updated and Datestamp come from separate clock reads, so they can differ by a few
            // ticks.
            Updated = DateTime.UtcNow;
            Datestamp = DateTime.UtcNow;

            // Validation runs after stamping, so rules see the final Uid and dates; OnBeforeInsert
            // runs only when no rule broke.
            var brokenRules = GetBrokenRules();
            if (brokenRules.Count > 0)
                throw new BusinessRuleException(brokenRules);

            OnBeforeInsert();
        }

        protected virtual void OnBeforeInsert()
        {
        }

        // Update the updated date and datestamp
        public void BeforeUpdate(bool fDoNotChangeUpdatedDate = false)
        {
            // Passing true keeps the existing Updated value; Datestamp is refreshed either way.
            if (!fDoNotChangeUpdatedDate)
                Updated = DateTime.UtcNow;
            Datestamp = DateTime.UtcNow;

            var brokenRules = GetBrokenRules();
            if (brokenRules.Count > 0)
                throw new BusinessRuleException(brokenRules);

            OnBeforeUpdate();
        }

        protected virtual void OnBeforeUpdate()
        {

        }

        public void BeforeDelete()
        {
            OnBeforeDelete();
        }

        protected virtual void OnBeforeDelete()
        {
        }


        /// <summary>
        /// The one setting makes properties with null values be left out of the JSON.
        /// </summary>
        private static JsonSerializerSettings BuildSettings()
		{
			var result = new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore
			};

			return result;
		}

		protected string SerializeJson<TProfile>(TProfile profile) where TProfile : class
		{
			// A null object gives a null string rather than the JSON text null.
			if (profile == null)
			{
				return null;
			}

			return JsonConvert.SerializeObject(profile, Settings);
		}

		protected TProfile DeserializeJson<TProfile>(string json) where TProfile : class
		{
			// Text that IsNullOrWhiteSpace accepts gives null without calling the deserializer.
			if (json.IsNullOrWhiteSpace())
			{
				return null;
			}

			var profile = JsonConvert.DeserializeObject<TProfile>(json, Settings);

			return profile;
		}


        /// <summary>
        /// Reads and writes through the owning entity's indexer, ignoring the component argument,
        /// so it always acts on the entity it was built with.
        /// </summary>
        class ModelPropertyDescriptor : PropertyDescriptor
		{
			private readonly ModelEntity _entity;

			private readonly string _name;

			public ModelPropertyDescriptor(ModelEntity entity, string name) : base(name, null)
			{
				_entity = entity;
				_name = name;
			}

			public override Type PropertyType
			{
                // The type comes from the current value, so it can change as the value changes;
                // null reports object.
                get { return _entity[_name]?.GetType() ?? typeof(object); }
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
				get
				{
					// Always reports writable; a write to a property with no setter is dropped by
					// SetStandardProperty.
					return false;
				}
			}

			public override Type ComponentType
			{
				get
				{
					return null;
				}
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			public override bool ShouldSerializeValue(object component)
			{
				return true;
			}

			public override string Category
			{
				get { return string.Empty; }
			}

			public override string Description
			{
				get { return string.Empty; }
			}
		}
	}
}
