/*
 * Response envelope whose five properties carry both Newtonsoft and System.Text.Json name
 * attributes, so either serializer reads and writes the same hyphenated keys, such as
 * "context-key".
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace lorlaVel
{
    public class ApiResponse<TData>
    {
        [JsonProperty("context-key")]
        [JsonPropertyName("context-key")]
        public string ContextKey { get; set; }
        [JsonProperty("status")]
        [JsonPropertyName("status")]
        public string Status { get; set; }
        [JsonProperty("data")]
        [JsonPropertyName("data")]
        public TData Data { get; set; }
        [JsonProperty("message")]
        [JsonPropertyName("message")]
        public string Message { get; set; }
        [JsonProperty("code")]
        [JsonPropertyName("code")]
        public string Code { get; set; }
    }
    /// <summary>
    /// Fixes TData to object for responses whose data has no declared shape.
    /// </summary>
    public class ApiResponse : ApiResponse<object> { }
}
