/*
 * Lists provider file formats; OriginalName gives the protobuf names, and Custom is 10, leaving
 * 3–9 unnamed.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum ProviderFileFormat
    {
        [OriginalName("ProviderFileFormat_CSV")] Csv = 0,
        [OriginalName("ProviderFileFormat_Tab")] Tab = 1,
        [OriginalName("ProviderFileFormat_Excel")] Excel = 2,
        [OriginalName("ProviderFileFormat_Custom")] Custom = 10
    }
}
