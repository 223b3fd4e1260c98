/*
 * Lists allowed character classes; AlphaNumeric is zero, so it is the default value.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetCharacterType
    {
        [OriginalName("WebSnippetCharacterType_AlphaNumeric")] AlphaNumeric = 0,
        [OriginalName("WebSnippetCharacterType_Alpha")] Alpha = 1,
        [OriginalName("WebSnippetCharacterType_Numeric")] Numeric = 2
    }
}
