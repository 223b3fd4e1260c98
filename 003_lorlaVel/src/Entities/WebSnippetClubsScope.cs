/*
 * Lists whether clubs are all shown or scoped; All is zero.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetClubsScope
    {
        [OriginalName("WebSnippetClubsScope_All")] All = 0,
        [OriginalName("WebSnippetClubsScope_Scoped")] Scoped = 1
    }
}
