/*
 * Builds the protobuf file descriptor for the customer messages once, in the static constructor,
 * from an embedded Base64 descriptor. The descriptor is linked to the Timestamp, Struct,
 * VsfGlobalEnums and LorlaVelTypes descriptors it depends on. The CustomerSummary message is
 * registered with its parser and property names, so protobuf reflection can map descriptor fields
 * to C# properties. Callers only read Descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace lorlaVel.Entities.Customers.Protos {

  /// <summary>Holder for reflection information of the customer messages.</summary>
  public static class LorlaVelCustomersReflection {

    #region Descriptor
    /// <summary>File descriptor of the customer messages.</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once by the static constructor, which the runtime runs before the first access to
    /// Descriptor, so readers never see it unset unless that constructor throws.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static LorlaVelCustomersReflection() {
      // The Base64 text is the serialized descriptor. Its fields must stay in step with the name
      // arrays below, so change both together.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChViTG95YWxDdXN0b21lcnMucHJvdG8SGWJMb3lhbC5FbnRpdGllcy5DdXN0",
            "b21lcnMaH2dvb2dsZS9wcm90b2J1Zi90aW1lc3RhbXAucHJvdG8aHGdvb2ds",
            "ZS9wcm90b2J1Zi9zdHJ1Y3QucHJvdG8aFFZzZkdsb2JhbEVudW1zLnByb3Rv",
            "GhFiTG95YWxUeXBlcy5wcm90byK5BQoPQ3VzdG9tZXJTdW1tYXJ5EhAKA3Vp",
            "ZBgBIAEoDEgAiAEBEhgKC2V4dGVybmFsX2lkGAIgASgJSAGIAQESEQoEY29k",
            "ZRgDIAEoCUgCiAEBEhcKCmZpcnN0X25hbWUYBCABKAlIA4gBARIWCglsYXN0",
            "X25hbWUYBSABKAlIBIgBARIZCgxjb21wYW55X25hbWUYBiABKAlIBYgBARIg",
            "ChNsb3lhbHR5X2NhcmRfbnVtYmVyGAcgASgJSAaIAQESGgoNZW1haWxfYWRk",
            "cmVzcxgIIAEoCUgHiAEBEhsKDmVtYWlsX2FkZHJlc3MyGAkgASgJSAiIAQES",
            "GQoMbW9iaWxlX3Bob25lGAogASgJSAmIAQESEwoGcGhvbmUxGAsgASgJSAqI",
            "AQESEwoGcGhvbmUyGAwgASgJSAuIAQESFwoKZmF4X251bWJlchgNIAEoCUgM",
            "iAEBEhwKD3JlZ2lzdGVyZWRfY2FyZBgOIAEoCUgNiAEBEh0KEG1vYmlsZV9k",
            "ZXZpY2VfaWQYDyABKAlIDogBARI6CgpleHBhbmRhYmxlGN4HIAEoCzIlLmJM",
            "b3lhbC5FbnRpdGllcy5FeHBhbmRhYmxlRW50aXR5QmFzZUIGCgRfdWlkQg4K",
            "DF9leHRlcm5hbF9pZEIHCgVfY29kZUINCgtfZmlyc3RfbmFtZUIMCgpfbGFz",
            "dF9uYW1lQg8KDV9jb21wYW55X25hbWVCFgoUX2xveWFsdHlfY2FyZF9udW1i",
            "ZXJCEAoOX2VtYWlsX2FkZHJlc3NCEQoPX2VtYWlsX2FkZHJlc3MyQg8KDV9t",
            "b2JpbGVfcGhvbmVCCQoHX3Bob25lMUIJCgdfcGhvbmUyQg0KC19mYXhfbnVt",
            "YmVyQhIKEF9yZWdpc3RlcmVkX2NhcmRCEwoRX21vYmlsZV9kZXZpY2VfaWRC",
            "I6oCIGJMb3lhbC5FbnRpdGllcy5DdXN0b21lcnMuUHJvdG9zYgZwcm90bzM="));
      // Reading each dependency's Descriptor property runs that type's static initialization
      // first, so every dependency exists before this descriptor is linked to it.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.StructReflection.Descriptor, VsfGlobalEnumsReflection.Descriptor, LorlaVelTypesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(CustomerSummary), CustomerSummary.Parser, new[]{ "Uid", "ExternalId", "Code", "FirstName", "LastName", "CompanyName", "LoyaltyCardNumber", "EmailAddress", "EmailAddress2", "MobilePhone", "Phone1", "Phone2", "FaxNumber", "RegisteredCard", "MobileDeviceId", "Expandable" }, new[]{ "Uid", "ExternalId", "Code", "FirstName", "LastName", "CompanyName", "LoyaltyCardNumber", "EmailAddress", "EmailAddress2", "MobilePhone", "Phone1", "Phone2", "FaxNumber", "RegisteredCard", "MobileDeviceId" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
