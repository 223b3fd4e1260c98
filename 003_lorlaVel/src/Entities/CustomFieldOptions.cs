/*
 * Holds, for each custom-field code, a list of values, and lets the whole collection round-trip as
 * one JSON string through Serialized.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using lorlaVel.Entities.Common;

namespace lorlaVel.Entities
{
    public class CustomFieldOption
    {
        public CustomFieldOption()
        {
        }

        public string CustomFieldCode { get; set; }
        public StringList CustomFieldValues { get; set; }
    }

    public class CustomFieldOptions : List<CustomFieldOption>
    {
        public CustomFieldOptions()
        {
        }

        public string Serialized
        {
            get { return JsonConvert.SerializeObject(this); }
            set
            {
                // A null or empty string leaves the list untouched, and JSON null clears it.
                // Malformed JSON throws before Clear, so the existing entries are kept.
                if (!string.IsNullOrEmpty(value))
                {
                    var results = JsonConvert.DeserializeObject<List<CustomFieldOption>>(value);
                    this.Clear();
                    if (results != null)
                    {
                        this.AddRange(results);
                    }
                }
            }
        }
    }
}
