/*
 * Lists product preference modes Default, Append and Replace; Default is zero, and each carries
 * its prefixed protobuf name.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetProductPreferenceType
    {
        [OriginalName("WebSnippetProductPreferenceType_Default")] Default = 0,
        [OriginalName("WebSnippetProductPreferenceType_Append")] Append = 1,
        [OriginalName("WebSnippetProductPreferenceType_Replace")] Replace = 2
    }
}
