#pragma warning disable 1591, 0612, 3021
#region Designer generated code
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace lorlaVel.Entities.Customers.Protos {

  #region Messages
  /// <summary>
  /// A summary view of a Customer
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class CustomerSummary : pb::IMessage<CustomerSummary>, pb::IBufferMessage {
    /// <summary>
    /// Shared by every parse: the factory builds a fresh empty message each time, and the parser
    /// then fills it through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<CustomerSummary> _parser = new pb::MessageParser<CustomerSummary>(() => new CustomerSummary());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in. It is written after all known
    /// fields, so a parse followed by a write keeps data this type does not define.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Entry point for parsing, for example CustomerSummary.Parser.ParseFrom(bytes), which returns
    /// a new instance rather than changing an existing one.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<CustomerSummary> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 picks the first message type declared in the LorlaVelCustomersReflection file
      // descriptor, so this depends on the order of messages in that descriptor.
      get { return global::lorlaVel.Entities.Customers.Protos.LorlaVelCustomersReflection.Descriptor.MessageTypes[0]; }
    }

    /// <summary>
    /// Explicit interface implementation, so code that holds the message only as IMessage gets the
    /// same static descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every backing field null, so every Has* property starts false and every getter
    /// returns its default.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public CustomerSummary() {
    }

    /// <summary>
    /// Copy constructor used by Clone. Field values are shared by reference because strings and
    /// ByteString are immutable, while the nested message and the unknown fields are copied.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public CustomerSummary(CustomerSummary other) : this() {
      // Copies the raw backing fields rather than the properties, so unset fields stay unset in
      // the copy instead of turning into set defaults.
      uid_ = other.uid_;
      externalId_ = other.externalId_;
      code_ = other.code_;
      firstName_ = other.firstName_;
      lastName_ = other.lastName_;
      companyName_ = other.companyName_;
      loyaltyCardNumber_ = other.loyaltyCardNumber_;
      emailAddress_ = other.emailAddress_;
      emailAddress2_ = other.emailAddress2_;
      mobilePhone_ = other.mobilePhone_;
      phone1_ = other.phone1_;
      phone2_ = other.phone2_;
      faxNumber_ = other.faxNumber_;
      registeredCard_ = other.registeredCard_;
      mobileDeviceId_ = other.mobileDeviceId_;
      // Deep-copies the nested message, so changing the copy's Expandable does not reach the
      // source. A null source stays null.
      expandable_ = other.expandable_ != null ? other.expandable_.Clone() : null;
      // Copies the unknown-field set so the two instances do not share mutable state.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public CustomerSummary Clone() {
      // Deep copy. Nested and unknown data are independent of this instance, and scalar fields are
      // immutable values.
      return new CustomerSummary(this);
    }

    /// <summary>Field number for the "Uid" field.</summary>
    public const int UidFieldNumber = 1;
    /// <summary>
    /// Returned by Uid while the field is unset, so callers never receive null.
    /// </summary>
    private static readonly pb::ByteString UidDefaultValue = pb::ByteString.Empty;

    /// <summary>
    /// Null here means Uid is absent. This is the only presence flag for the field, and it is read
    /// by HasUid, serialisation and hashing.
    /// </summary>
    private pb::ByteString uid_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString Uid {
      // An unset field reads as an empty ByteString, so reading alone cannot tell unset from
      // empty. Use HasUid to tell them apart.
      get { return uid_ ?? UidDefaultValue; }
      set {
        // Assigning null throws ArgumentNullException. To unset the field, call ClearUid instead.
        uid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "Uid" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasUid {
      // True even when an empty ByteString was assigned. An explicitly empty value is therefore
      // still written to the wire and still hashed.
      get { return uid_ != null; }
    }
    /// <summary>Clears the value of the "Uid" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearUid() {
      // Restores the absent state, so the field is skipped by WriteTo, CalculateSize and
      // MergeFrom.
      uid_ = null;
    }

    /// <summary>Field number for the "ExternalId" field.</summary>
    public const int ExternalIdFieldNumber = 2;
    /// <summary>
    /// String fallback for ExternalId. Like the other string defaults, it only affects what the
    /// getter returns and is never written to the wire.
    /// </summary>
    private static readonly string ExternalIdDefaultValue = "";

    /// <summary>
    /// Null means ExternalId is absent. On the wire it uses tag 18, which is field number 2 shifted
    /// left three bits (16) plus wire type 2 for length-delimited data.
    /// </summary>
    private string externalId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string ExternalId {
      // Never returns null, so callers can use the value without a null check even when
      // HasExternalId is false.
      get { return externalId_ ?? ExternalIdDefaultValue; }
      set {
        // Same rule as the other string setters: null is rejected rather than treated as clearing
        // the field.
        externalId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "ExternalId" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasExternalId {
      // Presence is tracked per field, so ExternalId can be set to an empty string and still be
      // serialised.
      get { return externalId_ != null; }
    }
    /// <summary>Clears the value of the "ExternalId" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearExternalId() {
      externalId_ = null;
    }

    /// <summary>Field number for the "Code" field.</summary>
    public const int CodeFieldNumber = 3;
    private static readonly string CodeDefaultValue = "";

    /// <summary>
    /// Null means Code is absent. Its tag is 26, which is 3 shifted left three bits (24) plus wire
    /// type 2.
    /// </summary>
    private string code_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string Code {
      get { return code_ ?? CodeDefaultValue; }
      set {
        // Any non-null value, including an empty string, marks Code as present.
        code_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "Code" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasCode {
      get { return code_ != null; }
    }
    /// <summary>Clears the value of the "Code" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearCode() {
      code_ = null;
    }

    /// <summary>Field number for the "FirstName" field.</summary>
    public const int FirstNameFieldNumber = 4;
    private static readonly string FirstNameDefaultValue = "";

    /// <summary>
    /// Null means FirstName is absent. Its tag is 34, which is 4 times 8 (32) plus wire type 2.
    /// </summary>
    private string firstName_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string FirstName {
      get { return firstName_ ?? FirstNameDefaultValue; }
      set {
        // Setting an empty string still makes HasFirstName true, which differs from calling
        // ClearFirstName.
        firstName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "FirstName" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasFirstName {
      get { return firstName_ != null; }
    }
    /// <summary>Clears the value of the "FirstName" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearFirstName() {
      firstName_ = null;
    }

    /// <summary>Field number for the "LastName" field.</summary>
    public const int LastNameFieldNumber = 5;
    private static readonly string LastNameDefaultValue = "";

    /// <summary>
    /// Null means LastName is absent. Its tag is 42, which is 5 times 8 (40) plus 2.
    /// </summary>
    private string lastName_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string LastName {
      get { return lastName_ ?? LastNameDefaultValue; }
      set {
        lastName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "LastName" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasLastName {
      get { return lastName_ != null; }
    }
    /// <summary>Clears the value of the "LastName" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearLastName() {
      lastName_ = null;
    }

    /// <summary>Field number for the "CompanyName" field.</summary>
    public const int CompanyNameFieldNumber = 6;
    private static readonly string CompanyNameDefaultValue = "";

    /// <summary>
    /// Null means CompanyName is absent. Its tag is 50, which is 6 times 8 (48) plus 2.
    /// </summary>
    private string companyName_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string CompanyName {
      get { return companyName_ ?? CompanyNameDefaultValue; }
      set {
        companyName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "CompanyName" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasCompanyName {
      get { return companyName_ != null; }
    }
    /// <summary>Clears the value of the "CompanyName" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearCompanyName() {
      companyName_ = null;
    }

    /// <summary>Field number for the "LoyaltyCardNumber" field.</summary>
    public const int LoyaltyCardNumberFieldNumber = 7;
    private static readonly string LoyaltyCardNumberDefaultValue = "";

    /// <summary>
    /// Null means LoyaltyCardNumber is absent. Its tag is 58, which is 7 times 8 (56) plus 2.
    /// </summary>
    private string loyaltyCardNumber_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string LoyaltyCardNumber {
      get { return loyaltyCardNumber_ ?? LoyaltyCardNumberDefaultValue; }
      set {
        loyaltyCardNumber_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "LoyaltyCardNumber" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasLoyaltyCardNumber {
      get { return loyaltyCardNumber_ != null; }
    }
    /// <summary>Clears the value of the "LoyaltyCardNumber" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearLoyaltyCardNumber() {
      loyaltyCardNumber_ = null;
    }

    /// <summary>Field number for the "EmailAddress" field.</summary>
    public const int EmailAddressFieldNumber = 8;
    private static readonly string EmailAddressDefaultValue = "";

    /// <summary>
    /// Null means EmailAddress is absent. Its tag is 66, which is 8 times 8 (64) plus 2.
    /// </summary>
    private string emailAddress_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string EmailAddress {
      get { return emailAddress_ ?? EmailAddressDefaultValue; }
      set {
        emailAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "EmailAddress" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasEmailAddress {
      get { return emailAddress_ != null; }
    }
    /// <summary>Clears the value of the "EmailAddress" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearEmailAddress() {
      emailAddress_ = null;
    }

    /// <summary>Field number for the "EmailAddress2" field.</summary>
    public const int EmailAddress2FieldNumber = 9;
    private static readonly string EmailAddress2DefaultValue = "";

    /// <summary>
    /// Null means EmailAddress2 is absent. Its tag is 74, which is 9 times 8 (72) plus 2.
    /// </summary>
    private string emailAddress2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string EmailAddress2 {
      get { return emailAddress2_ ?? EmailAddress2DefaultValue; }
      set {
        emailAddress2_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "EmailAddress2" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasEmailAddress2 {
      get { return emailAddress2_ != null; }
    }
    /// <summary>Clears the value of the "EmailAddress2" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearEmailAddress2() {
      emailAddress2_ = null;
    }

    /// <summary>Field number for the "MobilePhone" field.</summary>
    public const int MobilePhoneFieldNumber = 10;
    private static readonly string MobilePhoneDefaultValue = "";

    /// <summary>
    /// Null means MobilePhone is absent. Its tag is 82, which is 10 times 8 (80) plus 2.
    /// </summary>
    private string mobilePhone_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string MobilePhone {
      get { return mobilePhone_ ?? MobilePhoneDefaultValue; }
      set {
        mobilePhone_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "MobilePhone" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasMobilePhone {
      get { return mobilePhone_ != null; }
    }
    /// <summary>Clears the value of the "MobilePhone" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearMobilePhone() {
      mobilePhone_ = null;
    }

    /// <summary>Field number for the "Phone1" field.</summary>
    public const int Phone1FieldNumber = 11;
    private static readonly string Phone1DefaultValue = "";

    /// <summary>
    /// Null means Phone1 is absent. Its tag is 90, which is 11 times 8 (88) plus 2.
    /// </summary>
    private string phone1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string Phone1 {
      get { return phone1_ ?? Phone1DefaultValue; }
      set {
        phone1_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "Phone1" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasPhone1 {
      get { return phone1_ != null; }
    }
    /// <summary>Clears the value of the "Phone1" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearPhone1() {
      phone1_ = null;
    }

    /// <summary>Field number for the "Phone2" field.</summary>
    public const int Phone2FieldNumber = 12;
    private static readonly string Phone2DefaultValue = "";

    /// <summary>
    /// Null means Phone2 is absent. Its tag is 98, which is 12 times 8 (96) plus 2.
    /// </summary>
    private string phone2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string Phone2 {
      get { return phone2_ ?? Phone2DefaultValue; }
      set {
        phone2_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "Phone2" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasPhone2 {
      get { return phone2_ != null; }
    }
    /// <summary>Clears the value of the "Phone2" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearPhone2() {
      phone2_ = null;
    }

    /// <summary>Field number for the "FaxNumber" field.</summary>
    public const int FaxNumberFieldNumber = 13;
    private static readonly string FaxNumberDefaultValue = "";

    /// <summary>
    /// Null means FaxNumber is absent. Its tag is 106, which is 13 times 8 (104) plus 2.
    /// </summary>
    private string faxNumber_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string FaxNumber {
      get { return faxNumber_ ?? FaxNumberDefaultValue; }
      set {
        faxNumber_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "FaxNumber" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasFaxNumber {
      get { return faxNumber_ != null; }
    }
    /// <summary>Clears the value of the "FaxNumber" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearFaxNumber() {
      faxNumber_ = null;
    }

    /// <summary>Field number for the "RegisteredCard" field.</summary>
    public const int RegisteredCardFieldNumber = 14;
    private static readonly string RegisteredCardDefaultValue = "";

    /// <summary>
    /// Null means RegisteredCard is absent. Its tag is 114, which is 14 times 8 (112) plus 2.
    /// </summary>
    private string registeredCard_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string RegisteredCard {
      get { return registeredCard_ ?? RegisteredCardDefaultValue; }
      set {
        registeredCard_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "RegisteredCard" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRegisteredCard {
      get { return registeredCard_ != null; }
    }
    /// <summary>Clears the value of the "RegisteredCard" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRegisteredCard() {
      registeredCard_ = null;
    }

    /// <summary>Field number for the "MobileDeviceId" field.</summary>
    public const int MobileDeviceIdFieldNumber = 15;
    private static readonly string MobileDeviceIdDefaultValue = "";

    /// <summary>
    /// Null means MobileDeviceId is absent. Its tag is 122, which is 15 times 8 (120) plus 2. This
    /// is the highest field here whose tag fits in one byte.
    /// </summary>
    private string mobileDeviceId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string MobileDeviceId {
      get { return mobileDeviceId_ ?? MobileDeviceIdDefaultValue; }
      set {
        mobileDeviceId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "MobileDeviceId" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasMobileDeviceId {
      get { return mobileDeviceId_ != null; }
    }
    /// <summary>Clears the value of the "MobileDeviceId" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearMobileDeviceId() {
      mobileDeviceId_ = null;
    }

    /// <summary>Field number for the "_expandable" field.</summary>
    public const int ExpandableFieldNumber = 990;
    /// <summary>
    /// The nested message has no Has or Clear members. Here non-null means present, and assigning
    /// null removes it.
    /// </summary>
    private global::lorlaVel.Entities.Customers.Protos.ExpandableEntityBase expandable_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::lorlaVel.Entities.Customers.Protos.ExpandableEntityBase Expandable {
      // Returns null when unset rather than an empty instance, so callers must check before using
      // it.
      get { return expandable_; }
      set {
        // Unlike the scalar setters, this accepts null, and the assigned instance is stored
        // without being copied.
        expandable_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // The as-cast turns a value of any other type into null, which the typed overload treats as
      // not equal.
      return Equals(other as CustomerSummary);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(CustomerSummary other) {
      // Null is never equal. The same-reference shortcut that follows skips the field-by-field
      // comparison.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares through the getters, so an unset Uid and an explicitly empty one compare equal.
      // ByteString equality compares contents, not references.
      if (Uid != other.Uid) return false;
      // String fields compare by value with ordinal string equality. As with Uid, an unset field
      // matches an empty one.
      if (ExternalId != other.ExternalId) return false;
      if (Code != other.Code) return false;
      if (FirstName != other.FirstName) return false;
      if (LastName != other.LastName) return false;
      if (CompanyName != other.CompanyName) return false;
      if (LoyaltyCardNumber != other.LoyaltyCardNumber) return false;
      if (EmailAddress != other.EmailAddress) return false;
      if (EmailAddress2 != other.EmailAddress2) return false;
      if (MobilePhone != other.MobilePhone) return false;
      if (Phone1 != other.Phone1) return false;
      if (Phone2 != other.Phone2) return false;
      if (FaxNumber != other.FaxNumber) return false;
      if (RegisteredCard != other.RegisteredCard) return false;
      if (MobileDeviceId != other.MobileDeviceId) return false;
      // The static object.Equals handles a null on either side and otherwise uses
      // ExpandableEntityBase equality.
      if (!object.Equals(Expandable, other.Expandable)) return false;
      // Resolves to the static object.Equals, so two null unknown-field sets compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // XORs in the hash of each present field only. Unset fields add nothing, and XOR makes the
      // result independent of the order of the steps.
      int hash = 1;
      if (HasUid) hash ^= Uid.GetHashCode();
      if (HasExternalId) hash ^= ExternalId.GetHashCode();
      if (HasCode) hash ^= Code.GetHashCode();
      if (HasFirstName) hash ^= FirstName.GetHashCode();
      if (HasLastName) hash ^= LastName.GetHashCode();
      if (HasCompanyName) hash ^= CompanyName.GetHashCode();
      if (HasLoyaltyCardNumber) hash ^= LoyaltyCardNumber.GetHashCode();
      if (HasEmailAddress) hash ^= EmailAddress.GetHashCode();
      if (HasEmailAddress2) hash ^= EmailAddress2.GetHashCode();
      if (HasMobilePhone) hash ^= MobilePhone.GetHashCode();
      if (HasPhone1) hash ^= Phone1.GetHashCode();
      if (HasPhone2) hash ^= Phone2.GetHashCode();
      if (HasFaxNumber) hash ^= FaxNumber.GetHashCode();
      if (HasRegisteredCard) hash ^= RegisteredCard.GetHashCode();
      if (HasMobileDeviceId) hash ^= MobileDeviceId.GetHashCode();
      // Hashes the nested message through its own GetHashCode, and only when it is present.
      if (expandable_ != null) hash ^= Expandable.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // Renders the message as diagnostic JSON for debugging and logs. The debugger display
      // attribute on the class also shows this string.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the stream to the buffer-based writer, which calls InternalWriteTo. CalculateSize
      // must agree byte for byte with what that method emits.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in ascending field-number order and only when present. For example, a
      // message with only FirstName "Ann" becomes tag 34, length 3, then the three bytes.
      if (HasUid) {
        // Tag 10 is field 1 shifted left three bits (8) plus wire type 2, because bytes are
        // length-delimited.
        output.WriteRawTag(10);
        output.WriteBytes(Uid);
      }
      if (HasExternalId) {
        output.WriteRawTag(18);
        output.WriteString(ExternalId);
      }
      if (HasCode) {
        output.WriteRawTag(26);
        output.WriteString(Code);
      }
      if (HasFirstName) {
        output.WriteRawTag(34);
        output.WriteString(FirstName);
      }
      if (HasLastName) {
        output.WriteRawTag(42);
        output.WriteString(LastName);
      }
      if (HasCompanyName) {
        output.WriteRawTag(50);
        output.WriteString(CompanyName);
      }
      if (HasLoyaltyCardNumber) {
        output.WriteRawTag(58);
        output.WriteString(LoyaltyCardNumber);
      }
      if (HasEmailAddress) {
        output.WriteRawTag(66);
        output.WriteString(EmailAddress);
      }
      if (HasEmailAddress2) {
        output.WriteRawTag(74);
        output.WriteString(EmailAddress2);
      }
      if (HasMobilePhone) {
        output.WriteRawTag(82);
        output.WriteString(MobilePhone);
      }
      if (HasPhone1) {
        output.WriteRawTag(90);
        output.WriteString(Phone1);
      }
      if (HasPhone2) {
        output.WriteRawTag(98);
        output.WriteString(Phone2);
      }
      if (HasFaxNumber) {
        output.WriteRawTag(106);
        output.WriteString(FaxNumber);
      }
      if (HasRegisteredCard) {
        output.WriteRawTag(114);
        output.WriteString(RegisteredCard);
      }
      if (HasMobileDeviceId) {
        output.WriteRawTag(122);
        output.WriteString(MobileDeviceId);
      }
      if (expandable_ != null) {
        // Field 990 with wire type 2 gives tag 990*8+2 = 7922. As a varint that is 7922 mod 128 =
        // 114, with the continuation bit set giving 242, followed by 7922/128 = 61.
        output.WriteRawTag(242, 61);
        output.WriteMessage(Expandable);
      }
      // Unknown fields go last, after every known field, with their original tags and payloads.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Each present field adds its tag length plus its length-prefixed payload. For example,
      // FirstName "Ann" adds 1 + (1 + 3) = 5 bytes.
      int size = 0;
      if (HasUid) {
        // The 1 counts the single tag byte. All tags from 10 to 122 are below 128, so each fits in
        // one varint byte.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Uid);
      }
      if (HasExternalId) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ExternalId);
      }
      if (HasCode) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Code);
      }
      if (HasFirstName) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(FirstName);
      }
      if (HasLastName) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(LastName);
      }
      if (HasCompanyName) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(CompanyName);
      }
      if (HasLoyaltyCardNumber) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(LoyaltyCardNumber);
      }
      if (HasEmailAddress) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(EmailAddress);
      }
      if (HasEmailAddress2) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(EmailAddress2);
      }
      if (HasMobilePhone) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MobilePhone);
      }
      if (HasPhone1) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Phone1);
      }
      if (HasPhone2) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Phone2);
      }
      if (HasFaxNumber) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(FaxNumber);
      }
      if (HasRegisteredCard) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(RegisteredCard);
      }
      if (HasMobileDeviceId) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MobileDeviceId);
      }
      if (expandable_ != null) {
        // The 2 counts the two-byte tag 242, 61, and ComputeMessageSize adds the nested length
        // prefix plus the nested body.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Expandable);
      }
      if (_unknownFields != null) {
        // Adds the exact bytes that _unknownFields.WriteTo will emit, so the total matches
        // InternalWriteTo.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(CustomerSummary other) {
      // A null source leaves this instance unchanged instead of throwing.
      if (other == null) {
        return;
      }
      // Only fields present in the source overwrite this instance. Fields the source lacks keep
      // their current values, and a set-but-empty source value does overwrite.
      if (other.HasUid) {
        Uid = other.Uid;
      }
      if (other.HasExternalId) {
        ExternalId = other.ExternalId;
      }
      if (other.HasCode) {
        Code = other.Code;
      }
      if (other.HasFirstName) {
        FirstName = other.FirstName;
      }
      if (other.HasLastName) {
        LastName = other.LastName;
      }
      if (other.HasCompanyName) {
        CompanyName = other.CompanyName;
      }
      if (other.HasLoyaltyCardNumber) {
        LoyaltyCardNumber = other.LoyaltyCardNumber;
      }
      if (other.HasEmailAddress) {
        EmailAddress = other.EmailAddress;
      }
      if (other.HasEmailAddress2) {
        EmailAddress2 = other.EmailAddress2;
      }
      if (other.HasMobilePhone) {
        MobilePhone = other.MobilePhone;
      }
      if (other.HasPhone1) {
        Phone1 = other.Phone1;
      }
      if (other.HasPhone2) {
        Phone2 = other.Phone2;
      }
      if (other.HasFaxNumber) {
        FaxNumber = other.FaxNumber;
      }
      if (other.HasRegisteredCard) {
        RegisteredCard = other.RegisteredCard;
      }
      if (other.HasMobileDeviceId) {
        MobileDeviceId = other.MobileDeviceId;
      }
      // The nested message is merged field by field rather than replaced. An empty instance is
      // created first if this side has none.
      if (other.expandable_ != null) {
        if (expandable_ == null) {
          Expandable = new global::lorlaVel.Entities.Customers.Protos.ExpandableEntityBase();
        }
        // Reads other.Expandable directly, which is non-null here because of the check above.
        Expandable.MergeFrom(other.Expandable);
      }
      // Appends the source's unknown fields to this instance's set, creating the set if this side
      // had none.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Hands the stream to the buffer-based reader, which calls InternalMergeFrom. Parsing merges
      // into the existing values rather than resetting them first.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop normally.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag hold the wire type. Returning here leaves the group-end tag
      // for the caller that is reading the enclosing group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      // Matches on the full tag, not just the field number. A known field arriving with an
      // unexpected wire type produces a different tag and falls to default.
      switch(tag) {
          default:
            // Stores any unmatched tag together with its payload, so the data survives and is
            // written back out by InternalWriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If a field appears more than once in the input, each read overwrites the previous
            // one, so the last value wins.
            Uid = input.ReadBytes();
            break;
          }
          case 18: {
            ExternalId = input.ReadString();
            break;
          }
          case 26: {
            Code = input.ReadString();
            break;
          }
          case 34: {
            FirstName = input.ReadString();
            break;
          }
          case 42: {
            LastName = input.ReadString();
            break;
          }
          case 50: {
            CompanyName = input.ReadString();
            break;
          }
          case 58: {
            LoyaltyCardNumber = input.ReadString();
            break;
          }
          case 66: {
            EmailAddress = input.ReadString();
            break;
          }
          case 74: {
            EmailAddress2 = input.ReadString();
            break;
          }
          case 82: {
            MobilePhone = input.ReadString();
            break;
          }
          case 90: {
            Phone1 = input.ReadString();
            break;
          }
          case 98: {
            Phone2 = input.ReadString();
            break;
          }
          case 106: {
            FaxNumber = input.ReadString();
            break;
          }
          case 114: {
            RegisteredCard = input.ReadString();
            break;
          }
          case 122: {
            MobileDeviceId = input.ReadString();
            break;
          }
          // 7922 is field 990 with wire type 2, the same tag that InternalWriteTo emits as bytes
          // 242, 61.
          case 7922: {
            // Repeated occurrences of the nested message merge into one instance instead of
            // replacing it, so fields from earlier occurrences remain unless later ones set them.
            if (expandable_ == null) {
              Expandable = new global::lorlaVel.Entities.Customers.Protos.ExpandableEntityBase();
            }
            input.ReadMessage(Expandable);
            break;
          }
        }
      }
    }
  }
  #endregion
}
#endregion Designer generated code
