/*
 * Lists whether a custom field renders as radio buttons or a select; Radio is zero.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetCustomFieldDisplayType
    {
        [OriginalName("WebSnippetCustomFieldDisplayType_Radio")] Radio = 0,
        [OriginalName("WebSnippetCustomFieldDisplayType_Select")] Select = 1
    }
}
