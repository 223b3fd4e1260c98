/*
 * Lists how a web snippet shows an account indicator, as a value or a progress bar, with Undefined
 * as zero.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetAccountIndicatorType
    {
        [OriginalName("WebSnippetAccountIndicatorType_Undefined")] Undefined = 0,
        [OriginalName("WebSnippetAccountIndicatorType_Value")] Value = 1,
        [OriginalName("WebSnippetAccountIndicatorType_ProgressBar")] ProgressBar = 2
    }
}
