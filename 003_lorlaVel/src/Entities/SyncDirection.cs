/*
 * Lists sync directions; Both is 3, the bitwise OR of Import 1 and Export 2, though the enum has
 * no Flags attribute.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum SyncDirection
    {
        [OriginalName("SyncDirection_None")] None = 0,
        [OriginalName("SyncDirection_Import")] Import = 1,
        [OriginalName("SyncDirection_Export")] Export = 2,
        [OriginalName("SyncDirection_Both")] Both = 3
    }
}
