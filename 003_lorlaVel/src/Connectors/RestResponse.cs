/*
 * Envelope of an API reply with status, data, message, code and context-key fields. Each property
 * maps to the same JSON name for both Newtonsoft.Json and System.Text.Json. The non-generic form
 * holds Data as object, for replies checked only by status.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace lorlaVel.Connectors
{
    public class RestResponse<TData>
    {
        [JsonProperty(PropertyName = "context-key")]
        [JsonPropertyName("context-key")]
        public string Context { get; set; }

        [JsonProperty(PropertyName = "status")]
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "data")]
        [JsonPropertyName("data")]
        public TData Data { get; set; }

        [JsonProperty(PropertyName = "message")]
        [JsonPropertyName("message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "code")]
        [JsonPropertyName("code")]
        public string Code { get; set; }
    }
    
    public class RestResponse : RestResponse<object>
    {
    }
}
