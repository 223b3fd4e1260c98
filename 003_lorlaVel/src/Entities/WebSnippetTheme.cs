/*
 * Lists snippet themes; Default is zero, and MaterialUi's protobuf name is MaterialUI.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetTheme
    {
        [OriginalName("WebSnippetTheme_Default")] Default = 0,
        [OriginalName("WebSnippetTheme_MaterialUI")] MaterialUi = 1
    }
}
