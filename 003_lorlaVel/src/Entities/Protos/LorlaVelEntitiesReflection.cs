/*
 * Rebuilds, at type initialization, the Protocol Buffers file descriptor for one generated message
 * type, ServiceUrls, so that runtime reflection and parsing can describe its sixteen fields. The
 * static constructor decodes an embedded Base64 blob of serialized descriptor bytes, links it to
 * four dependency descriptors, and registers the CLR type, its parser and its property names.
 * After that, Descriptor exposes the result to callers.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace lorlaVel.Entities.Protos {

  /// <summary>Holder for reflection information generated from LorlaVelEntities.proto</summary>
  public static class LorlaVelEntitiesReflection {

    #region Descriptor
    /// <summary>
    /// Assigned once, by the static constructor; the runtime runs that constructor before any
    /// static member is first used, so readers of Descriptor see the built value.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// If the static constructor throws, for example on bad Base64 or descriptor bytes, reading
    /// this property raises TypeInitializationException instead of returning null.
    /// </summary>
    public static pbr::FileDescriptor Descriptor =>
        descriptor;

    /// <summary>
    /// Runs once per application domain; everything below must succeed for the class to be usable
    /// at all.
    /// </summary>
    static LorlaVelEntitiesReflection() {
      // The concatenated chunks form a single Base64 string of serialized descriptor bytes;
      // splitting it across lines has no effect on the decoded result.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
              "ChRiTG95YWxFbnRpdGllcy5wcm90bxIPYkxveWFsLkVudGl0aWVzGh9nb29n",
              "bGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3RvGhxnb29nbGUvcHJvdG9idWYv",
              "c3RydWN0LnByb3RvGhRWc2ZHbG9iYWxFbnVtcy5wcm90bxoRYkxveWFsVHlw",
              "ZXMucHJvdG8i1wYKC1NlcnZpY2VVcmxzEhAKA3VpZBgBIAEoDEgAiAEBEhkK",
              "DGxvZ2luX2RvbWFpbhgCIAEoCUgBiAEBEhkKDGRpcmVjdG9yX3VybBgDIAEo",
              "CUgCiAEBEh0KEHBvc19zbmlwcGV0c191cmwYBCABKAlIA4gBARIdChB3ZWJf",
              "c25pcHBldHNfdXJsGAUgASgJSASIAQESGwoObXlfcmV3YXJkc191cmwYBiAB",
              "KAlIBYgBARIZCgxncmlkX2FwaV91cmwYByABKAlIBogBARIjChZsb3lhbHR5",
              "X2VuZ2luZV9hcGlfdXJsGAggASgJSAeIAQESJgoZZW5nYWdlbWVudF9lbmdp",
              "bmVfYXBpX3VybBgJIAEoCUgIiAEBEiEKFG9yZGVyX2VuZ2luZV9hcGlfdXJs",
              "GAogASgJSAmIAQESLQogc2VydmljZV9wcm92aWRlcl9nYXRld2F5X2FwaV91",
              "cmwYCyABKAlICogBARIhChR3ZWJfc25pcHBldHNfYXBpX3VybBgMIAEoCUgL",
              "iAEBEhwKD3BheW1lbnRfYXBpX3VybBgNIAEoCUgMiAEBEhwKD2xvZ2dpbmdf",
              "YXBpX3VybBgOIAEoCUgNiAEBEh0KEGRpcmVjdG9yX2FwaV91cmwYDyABKAlI",
              "DogBARIYCgt2c2ZfYXBpX3VybBgQIAEoCUgPiAEBQgYKBF91aWRCDwoNX2xv",
              "Z2luX2RvbWFpbkIPCg1fZGlyZWN0b3JfdXJsQhMKEV9wb3Nfc25pcHBldHNf",
              "dXJsQhMKEV93ZWJfc25pcHBldHNfdXJsQhEKD19teV9yZXdhcmRzX3VybEIP",
              "Cg1fZ3JpZF9hcGlfdXJsQhkKF19sb3lhbHR5X2VuZ2luZV9hcGlfdXJsQhwK",
              "Gl9lbmdhZ2VtZW50X2VuZ2luZV9hcGlfdXJsQhcKFV9vcmRlcl9lbmdpbmVf",
              "YXBpX3VybEIjCiFfc2VydmljZV9wcm92aWRlcl9nYXRld2F5X2FwaV91cmxC",
              "FwoVX3dlYl9zbmlwcGV0c19hcGlfdXJsQhIKEF9wYXltZW50X2FwaV91cmxC",
              "EgoQX2xvZ2dpbmdfYXBpX3VybEITChFfZGlyZWN0b3JfYXBpX3VybEIOCgxf",
              "dnNmX2FwaV91cmxCGaoCFmJMb3lhbC5FbnRpdGllcy5Qcm90b3NiBnByb3Rv",
              "Mw=="));
      // Reading each dependency's Descriptor runs that class's own static constructor first, so
      // referenced files are built before this one. The property name list pairs each ServiceUrls
      // property with a descriptor field in declaration order, so its sixteen entries must stay
      // aligned with the message definition.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.StructReflection.Descriptor, global::lorlaVel.Entities.Protos.VsfGlobalEnumsReflection.Descriptor, global::lorlaVel.Entities.Protos.LorlaVelTypesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::lorlaVel.Entities.Protos.ServiceUrls), global::lorlaVel.Entities.Protos.ServiceUrls.Parser, new[]{ "Uid", "LoginDomain", "DirectorUrl", "PosSnippetsUrl", "WebSnippetsUrl", "MyRewardsUrl", "GridApiUrl", "LoyaltyEngineApiUrl", "EngagementEngineApiUrl", "OrderEngineApiUrl", "ServiceProviderGatewayApiUrl", "WebSnippetsApiUrl", "PaymentApiUrl", "LoggingApiUrl", "DirectorApiUrl", "VsfApiUrl" }, new[]{ "Uid", "LoginDomain", "DirectorUrl", "PosSnippetsUrl", "WebSnippetsUrl", "MyRewardsUrl", "GridApiUrl", "LoyaltyEngineApiUrl", "EngagementEngineApiUrl", "OrderEngineApiUrl", "ServiceProviderGatewayApiUrl", "WebSnippetsApiUrl", "PaymentApiUrl", "LoggingApiUrl", "DirectorApiUrl", "VsfApiUrl" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
