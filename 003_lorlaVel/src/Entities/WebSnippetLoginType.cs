/*
 * Lists login handling for a web snippet: not required, a configured URL or snippet, or an
 * external query or element in URL and snippet forms; Undefined is zero, with prefixed protobuf
 * names.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetLoginType
    {
        [OriginalName("WebSnippetLoginType_Undefined")] Undefined = 0,
        [OriginalName("WebSnippetLoginType_NotRequired")] NotRequired = 1,
        [OriginalName("WebSnippetLoginType_ConfiguredUrl")] ConfiguredUrl = 2,
        [OriginalName("WebSnippetLoginType_ConfiguredSnippet")] ConfiguredSnippet = 3,
        [OriginalName("WebSnippetLoginType_ExternalQueryUrl")] ExternalQueryUrl = 4,
        [OriginalName("WebSnippetLoginType_ExternalQuerySnippet")] ExternalQuerySnippet = 5,
        [OriginalName("WebSnippetLoginType_ExternalElementUrl")] ExternalElementUrl = 6,
        [OriginalName("WebSnippetLoginType_ExternalElementSnippet")] ExternalElementSnippet = 7
    }
}
