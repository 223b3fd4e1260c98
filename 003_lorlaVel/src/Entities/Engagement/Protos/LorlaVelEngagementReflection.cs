/*
 * Builds the protobuf reflection descriptor for the engagement proto file once, in a static
 * constructor, and exposes it through a read-only property. The descriptor is parsed from embedded
 * bytes. It is then linked to the descriptors it depends on: the well-known Timestamp and Struct
 * files plus three project files, whose reflection classes are initialized first. It also binds
 * the EngagementEvent message class and its parser to that descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace lorlaVel.Entities.Engagement.Protos {

  /// <summary>Holder for reflection information generated from LorlaVelEngagement.proto</summary>
  public static partial class LorlaVelEngagementReflection {

    #region Descriptor
    /// <summary>File descriptor for LorlaVelEngagement.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this runs the static constructor first, so callers get the built descriptor.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first use of any static member; if it throws, every later access fails
    /// with TypeInitializationException.
    /// </summary>
    static LorlaVelEngagementReflection() {
      // Concat rejoins the chunks into one Base64 string, which decodes to a serialized file
      // descriptor.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZiTG95YWxFbmdhZ2VtZW50LnByb3RvEhliTG95YWwuRW50aXRpZXMuQ3Vz",
            "dG9tZXJzGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3RvGhxnb29n",
            "bGUvcHJvdG9idWYvc3RydWN0LnByb3RvGhRWc2ZHbG9iYWxFbnVtcy5wcm90",
            "bxoRYkxveWFsVHlwZXMucHJvdG8aFWJMb3lhbEN1c3RvbWVycy5wcm90byKX",
            "BQoPRW5nYWdlbWVudEV2ZW50EhIKCmV2ZW50X3R5cGUYASABKAkSDwoHdmVy",
            "c2lvbhgCIAEoBRIQCgN1aWQYAyABKAxIAIgBARIYCgtleHRlcm5hbF9pZBgE",
            "IAEoCUgBiAEBEjAKB2NyZWF0ZWQYBSABKAsyGi5nb29nbGUucHJvdG9idWYu",
            "VGltZXN0YW1wSAKIAQESGgoNY3JlYXRlZF9sb2NhbBgGIAEoCUgDiAEBEkEK",
            "CGN1c3RvbWVyGAcgASgLMiouYkxveWFsLkVudGl0aWVzLkN1c3RvbWVycy5D",
            "dXN0b21lclN1bW1hcnlIBIgBARIVCghjYXJ0X3VpZBgIIAEoDEgFiAEBEhcK",
            "CmRldmljZV91aWQYCSABKAxIBogBARIXCgpzdG9yZV9jb2RlGAogASgJSAeI",
            "AQESGAoLZGV2aWNlX2NvZGUYCyABKAlICIgBARIZCgxjaGFubmVsX2NvZGUY",
            "DCABKAlICYgBARIZCgxjYXNoaWVyX2NvZGUYDSABKAlICogBARIbCg5zYWxl",
            "c19yZXBfY29kZRgOIAEoCUgLiAEBEjkKCmV4cGFuZGFibGUYWiABKAsyJS5i",
            "TG95YWwuRW50aXRpZXMuRXhwYW5kYWJsZUVudGl0eUJhc2VCBgoEX3VpZEIO",
            "CgxfZXh0ZXJuYWxfaWRCCgoIX2NyZWF0ZWRCEAoOX2NyZWF0ZWRfbG9jYWxC",
            "CwoJX2N1c3RvbWVyQgsKCV9jYXJ0X3VpZEINCgtfZGV2aWNlX3VpZEINCgtf",
            "c3RvcmVfY29kZUIOCgxfZGV2aWNlX2NvZGVCDwoNX2NoYW5uZWxfY29kZUIP",
            "Cg1fY2FzaGllcl9jb2RlQhEKD19zYWxlc19yZXBfY29kZUIkqgIhYkxveWFs",
            "LkVudGl0aWVzLkVuZ2FnZW1lbnQuUHJvdG9zYgZwcm90bzM="));
      // The type info maps EngagementEvent's 15 properties to its fields in declaration order. The
      // second array gives its oneof names, which repeat 12 of the property names, the fields
      // whose presence is tracked.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.StructReflection.Descriptor, global::VsfGlobalEnumsReflection.Descriptor, global::LorlaVelTypesReflection.Descriptor, global::lorlaVel.Entities.Customers.Protos.LorlaVelCustomersReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::lorlaVel.Entities.Engagement.Protos.EngagementEvent), global::lorlaVel.Entities.Engagement.Protos.EngagementEvent.Parser, new[]{ "EventType", "Version", "Uid", "ExternalId", "Created", "CreatedLocal", "Customer", "CartUid", "DeviceUid", "StoreCode", "DeviceCode", "ChannelCode", "CashierCode", "SalesRepCode", "Expandable" }, new[]{ "Uid", "ExternalId", "Created", "CreatedLocal", "Customer", "CartUid", "DeviceUid", "StoreCode", "DeviceCode", "ChannelCode", "CashierCode", "SalesRepCode" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
