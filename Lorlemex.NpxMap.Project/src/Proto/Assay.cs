/*
 * Defines two Protocol Buffers message classes and converts them to and from the protobuf binary
 * wire format. Assay holds an optional AssayMetadata, four repeated numeric lists (three float,
 * one int) and two scalars, and AssayMetadata holds six strings. Each class deep-copies through
 * its copy constructor, compares field by field, and merges either from another instance or from
 * an input stream. It writes itself through InternalWriteTo, and CalculateSize must predict
 * exactly the bytes that method writes. Both classes read and write through their IBufferMessage
 * methods, which dispatch on wire tags of the form (field number << 3) | wire type.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Lorlemex.NpxMap.Project.Proto {
#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class Assay : pb::IMessage<Assay>
    , pb::IBufferMessage
{
  /// <summary>
  /// One parser is shared per type. Its factory lambda supplies a fresh, empty Assay for each parse
  /// to fill.
  /// </summary>
  private static readonly pb::MessageParser<Assay> _parser = new pb::MessageParser<Assay>(() => new Assay());
  /// <summary>
  /// Keeps fields whose tags this class does not recognise, so they survive a read-then-write round
  /// trip. It stays null until such a field is read.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  /// <summary>
  /// Presence bits for fields with explicit presence. Bit value 1 records whether IntraCv was
  /// assigned, which lets a stored 0 be told apart from an unset field.
  /// </summary>
  private int _hasBits0;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)] public static pb::MessageParser<Assay> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 2 selects this message's descriptor from the message types of the RunUnitReflection
    // file descriptor, so it must match the declaration order there.
    get { return global::Lorlemex.NpxMap.Project.Proto.RunUnitReflection.Descriptor.MessageTypes[2]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Assay() {
    // OnConstruction is a partial method, so if no other part of this partial class gives it a
    // body, this call does nothing.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Assay(Assay other) : this() {
    // Copying the presence bits keeps HasIntraCv the same on the copy, including a set value of 0.
    _hasBits0 = other._hasBits0;
    metadata_ = other.metadata_ != null ? other.metadata_.Clone() : null;
    npxPcNorm_ = other.npxPcNorm_.Clone();
    npxIntNorm_ = other.npxIntNorm_.Clone();
    extNpx_ = other.extNpx_.Clone();
    counts_ = other.counts_.Clone();
    systematicEffects_ = other.systematicEffects_;
    intraCv_ = other.intraCv_;
    // Unknown fields are cloned too, so the copy writes the same bytes as the source.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Assay Clone() {
    return new Assay(this);
  }

  /// <summary>Field number for the "metadata" field.</summary>
  public const int MetadataFieldNumber = 1;
  /// <summary>
  /// Null means field 1 is absent. Absent metadata is not written, hashed or counted in the size.
  /// </summary>
  private global::Lorlemex.NpxMap.Project.Proto.AssayMetadata metadata_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Lorlemex.NpxMap.Project.Proto.AssayMetadata Metadata {
    get { return metadata_; }
    set {
      // Assigning null is accepted and clears the field, unlike the AssayMetadata string setters,
      // which reject null.
      metadata_ = value;
    }
  }

  /// <summary>Field number for the "npx_pc_norm" field.</summary>
  public const int NpxPcNormFieldNumber = 2;
  /// <summary>
  /// 18 is (2 &lt;&lt; 3) | 2: field 2 with the length-delimited wire type. The floats are
  /// therefore written packed, as one tag, one length, then 4 bytes per value.
  /// </summary>
  private static readonly pb::FieldCodec<float> _repeated_npxPcNorm_codec
      = pb::FieldCodec.ForFloat(18);
  /// <summary>
  /// The list is readonly, so callers can change its contents through NpxPcNorm but cannot replace
  /// it, and it is never null.
  /// </summary>
  private readonly pbc::RepeatedField<float> npxPcNorm_ = new pbc::RepeatedField<float>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<float> NpxPcNorm {
    get { return npxPcNorm_; }
  }

  /// <summary>Field number for the "npx_int_norm" field.</summary>
  public const int NpxIntNormFieldNumber = 3;
  /// <summary>
  /// 26 is (3 &lt;&lt; 3) | 2: field 3, packed length-delimited floats.
  /// </summary>
  private static readonly pb::FieldCodec<float> _repeated_npxIntNorm_codec
      = pb::FieldCodec.ForFloat(26);
  private readonly pbc::RepeatedField<float> npxIntNorm_ = new pbc::RepeatedField<float>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<float> NpxIntNorm {
    get { return npxIntNorm_; }
  }

  /// <summary>Field number for the "ext_npx" field.</summary>
  public const int ExtNpxFieldNumber = 4;
  /// <summary>
  /// 34 is (4 &lt;&lt; 3) | 2: field 4, packed length-delimited floats.
  /// </summary>
  private static readonly pb::FieldCodec<float> _repeated_extNpx_codec
      = pb::FieldCodec.ForFloat(34);
  private readonly pbc::RepeatedField<float> extNpx_ = new pbc::RepeatedField<float>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<float> ExtNpx {
    get { return extNpx_; }
  }

  /// <summary>Field number for the "counts" field.</summary>
  public const int CountsFieldNumber = 5;
  /// <summary>
  /// 42 is (5 &lt;&lt; 3) | 2: field 5, packed. Each int is a varint, so small non-negative values
  /// take fewer bytes than large or negative ones.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_counts_codec
      = pb::FieldCodec.ForInt32(42);
  private readonly pbc::RepeatedField<int> counts_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<int> Counts {
    get { return counts_; }
  }

  /// <summary>Field number for the "systematic_effects" field.</summary>
  public const int SystematicEffectsFieldNumber = 6;
  /// <summary>
  /// A scalar with no presence bit: 0 counts as unset and is skipped when writing, sizing, hashing
  /// and merging.
  /// </summary>
  private int systematicEffects_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int SystematicEffects {
    get { return systematicEffects_; }
    set {
      systematicEffects_ = value;
    }
  }

  /// <summary>Field number for the "intra_cv" field.</summary>
  public const int IntraCvFieldNumber = 7;
  /// <summary>
  /// The value the getter reports while the presence bit is clear.
  /// </summary>
  private readonly static float IntraCvDefaultValue = 0F;

  private float intraCv_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public float IntraCv {
    // While bit 1 is clear, the getter returns IntraCvDefaultValue even if intraCv_ still holds an
    // older number. This lets ClearIntraCv work by touching only the bit.
    get { if ((_hasBits0 & 1) != 0) { return intraCv_; } else { return IntraCvDefaultValue; } }
    set {
      // Any assignment, including 0, marks the field present, so the value will be written and
      // merged.
      _hasBits0 |= 1;
      intraCv_ = value;
    }
  }
  /// <summary>Gets whether the "intra_cv" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool HasIntraCv {
    // True after any assignment or read of field 7, and false after ClearIntraCv.
    get { return (_hasBits0 & 1) != 0; }
  }
  /// <summary>Clears the value of the "intra_cv" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void ClearIntraCv() {
    // Clears only the presence bit. intraCv_ keeps its old value, but the getter hides it and the
    // writer skips it.
    _hasBits0 &= ~1;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    // A null or non-Assay argument becomes null through the as cast and then compares unequal.
    return Equals(other as Assay);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(Assay other) {
    // A null comparand is never equal.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // The same reference is equal without checking any fields.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals treats two null metadata as equal and otherwise defers to
    // AssayMetadata.Equals.
    if (!object.Equals(Metadata, other.Metadata)) return false;
    // The lists compare by count and element by element in order, so the same values in a
    // different order are unequal.
    if(!npxPcNorm_.Equals(other.npxPcNorm_)) return false;
    if(!npxIntNorm_.Equals(other.npxIntNorm_)) return false;
    if(!extNpx_.Equals(other.extNpx_)) return false;
    if(!counts_.Equals(other.counts_)) return false;
    if (SystematicEffects != other.SystematicEffects) return false;
    // Compares by bit pattern rather than with ==, so NaN equals an identical NaN while 0.0 and
    // -0.0 differ. It compares the getter results, so an unset value reads as IntraCvDefaultValue.
    if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(IntraCv, other.IntraCv)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in each present field. Fields at their unset value are skipped,
    // following the same presence rules the writer uses.
    int hash = 1;
    if (metadata_ != null) hash ^= Metadata.GetHashCode();
    hash ^= npxPcNorm_.GetHashCode();
    hash ^= npxIntNorm_.GetHashCode();
    hash ^= extNpx_.GetHashCode();
    hash ^= counts_.GetHashCode();
    if (SystematicEffects != 0) hash ^= SystematicEffects.GetHashCode();
    // The float is hashed by its bits, matching the bitwise comparison in Equals.
    if (HasIntraCv) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(IntraCv);
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    // Renders the message as JSON for diagnostics. The DebuggerDisplay attribute on the class
    // shows this text.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // Hands off to the library, which calls back into InternalWriteTo through IBufferMessage.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Fields are written in field-number order. Tag 10 is (1 << 3) | 2, so the nested message is
    // written as its length followed by its bytes.
    if (metadata_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(Metadata);
    }
    // An empty repeated field writes nothing. A non-empty one writes its tag once, then a byte
    // length, then the packed values.
    npxPcNorm_.WriteTo(ref output, _repeated_npxPcNorm_codec);
    npxIntNorm_.WriteTo(ref output, _repeated_npxIntNorm_codec);
    extNpx_.WriteTo(ref output, _repeated_extNpx_codec);
    counts_.WriteTo(ref output, _repeated_counts_codec);
    if (SystematicEffects != 0) {
      // 48 is (6 << 3) | 0: field 6 as a varint.
      output.WriteRawTag(48);
      output.WriteInt32(SystematicEffects);
    }
    if (HasIntraCv) {
      // 61 is (7 << 3) | 5: field 7 as a fixed 32-bit value. It is written whenever the presence
      // bit is set, even for 0.
      output.WriteRawTag(61);
      output.WriteFloat(IntraCv);
    }
    // Unknown fields go last, so bytes this class cannot interpret are passed through unchanged.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Must match InternalWriteTo byte for byte, because length prefixes for this message nested
    // inside another are computed from this result.
    int size = 0;
    if (metadata_ != null) {
      // One byte for tag 10, plus the nested message's length prefix and body.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Metadata);
    }
    size += npxPcNorm_.CalculateSize(_repeated_npxPcNorm_codec);
    size += npxIntNorm_.CalculateSize(_repeated_npxIntNorm_codec);
    size += extNpx_.CalculateSize(_repeated_extNpx_codec);
    size += counts_.CalculateSize(_repeated_counts_codec);
    if (SystematicEffects != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SystematicEffects);
    }
    if (HasIntraCv) {
      // One tag byte plus 4 bytes of fixed-width float, whatever the value.
      size += 1 + 4;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(Assay other) {
    // Merging from null leaves this instance unchanged.
    if (other == null) {
      return;
    }
    // Metadata is merged into the existing instance rather than replaced, and an empty one is
    // created first if needed. For example, if this one has AssayName set and other has only
    // UniprotId, both values survive.
    if (other.metadata_ != null) {
      if (metadata_ == null) {
        Metadata = new global::Lorlemex.NpxMap.Project.Proto.AssayMetadata();
      }
      Metadata.MergeFrom(other.Metadata);
    }
    // Repeated fields are appended, not replaced: merging lists of 3 and 2 values leaves 5.
    npxPcNorm_.Add(other.npxPcNorm_);
    npxIntNorm_.Add(other.npxIntNorm_);
    extNpx_.Add(other.extNpx_);
    counts_.Add(other.counts_);
    // Only a non-zero value overwrites, so merging from an instance whose SystematicEffects is 0
    // keeps this one's value.
    if (other.SystematicEffects != 0) {
      SystematicEffects = other.SystematicEffects;
    }
    // Checks presence rather than value, so an explicitly set 0 does overwrite.
    if (other.HasIntraCv) {
      IntraCv = other.IntraCv;
    }
    // Unknown fields from both sides are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Hands off to the library, which calls InternalMergeFrom below. Fields already set here are
    // merged with the input, not reset.
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, or at the end of the current nested message's
    // length, and that ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognised tags are kept, not dropped, so a later write can emit them again.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Repeated occurrences of field 1 merge into the same metadata instance instead of
            // replacing it.
            if (metadata_ == null) {
              Metadata = new global::Lorlemex.NpxMap.Project.Proto.AssayMetadata();
            }
            input.ReadMessage(Metadata);
            break;
          }
          // 18 is the packed form and 21 is (2 << 3) | 5, a single unpacked float. AddEntriesFrom
          // reads either form into the same list.
          case 18:
          case 21: {
            npxPcNorm_.AddEntriesFrom(ref input, _repeated_npxPcNorm_codec);
            break;
          }
          // 29 is the unpacked single-float form of field 3, accepted alongside packed tag 26.
          case 26:
          case 29: {
            npxIntNorm_.AddEntriesFrom(ref input, _repeated_npxIntNorm_codec);
            break;
          }
          // 37 is the unpacked single-float form of field 4, accepted alongside packed tag 34.
          case 34:
          case 37: {
            extNpx_.AddEntriesFrom(ref input, _repeated_extNpx_codec);
            break;
          }
          // 40 is (5 << 3) | 0, one unpacked varint, while 42 is the packed form. Both add to the
          // same list.
          case 42:
          case 40: {
            counts_.AddEntriesFrom(ref input, _repeated_counts_codec);
            break;
          }
          case 48: {
            // If field 6 appears more than once, the last value read wins.
            SystematicEffects = input.ReadInt32();
            break;
          }
          case 61: {
            // Going through the setter also sets the presence bit, so a read 0 still counts as
            // present.
            IntraCv = input.ReadFloat();
            break;
          }
        }
    }
  }

}

[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class AssayMetadata : pb::IMessage<AssayMetadata>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser whose factory supplies an empty AssayMetadata to fill.
  /// </summary>
  private static readonly pb::MessageParser<AssayMetadata> _parser = new pb::MessageParser<AssayMetadata>(() => new AssayMetadata());
  /// <summary>
  /// Keeps unrecognised fields across a read-then-write round trip. It stays null until one is
  /// read.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)] public static pb::MessageParser<AssayMetadata> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 3 selects this message's descriptor from the RunUnitReflection message types. It must
    // match the declaration order there.
    get { return global::Lorlemex.NpxMap.Project.Proto.RunUnitReflection.Descriptor.MessageTypes[3]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AssayMetadata() {
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AssayMetadata(AssayMetadata other) : this() {
    // Strings are immutable, so copying the references already gives an independent copy.
    forwardBarcode_ = other.forwardBarcode_;
    lorlemexId_ = other.lorlemexId_;
    assayName_ = other.assayName_;
    assayType_ = other.assayType_;
    assayCategory_ = other.assayCategory_;
    uniprotId_ = other.uniprotId_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AssayMetadata Clone() {
    return new AssayMetadata(this);
  }

  /// <summary>Field number for the "forwardBarcode" field.</summary>
  public const int ForwardBarcodeFieldNumber = 1;
  /// <summary>
  /// Each string starts empty, never null. Empty counts as unset and is not written, hashed or
  /// merged.
  /// </summary>
  private string forwardBarcode_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ForwardBarcode {
    get { return forwardBarcode_; }
    set {
      // CheckNotNull throws ArgumentNullException for null, which upholds the never-null rule the
      // Length checks below rely on.
      forwardBarcode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "lorlemexId" field.</summary>
  public const int LorlemexIdFieldNumber = 2;
  private string lorlemexId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string LorlemexId {
    get { return lorlemexId_; }
    set {
      lorlemexId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "assayName" field.</summary>
  public const int AssayNameFieldNumber = 3;
  private string assayName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string AssayName {
    get { return assayName_; }
    set {
      assayName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "assayType" field.</summary>
  public const int AssayTypeFieldNumber = 4;
  private string assayType_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string AssayType {
    get { return assayType_; }
    set {
      assayType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "assayCategory" field.</summary>
  public const int AssayCategoryFieldNumber = 5;
  private string assayCategory_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string AssayCategory {
    get { return assayCategory_; }
    set {
      assayCategory_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "uniprotId" field.</summary>
  public const int UniprotIdFieldNumber = 6;
  private string uniprotId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string UniprotId {
    get { return uniprotId_; }
    set {
      uniprotId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as AssayMetadata);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(AssayMetadata other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Strings compare by value. An empty string and an unset field are the same state.
    if (ForwardBarcode != other.ForwardBarcode) return false;
    if (LorlemexId != other.LorlemexId) return false;
    if (AssayName != other.AssayName) return false;
    if (AssayType != other.AssayType) return false;
    if (AssayCategory != other.AssayCategory) return false;
    if (UniprotId != other.UniprotId) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Each non-empty string is XORed in, and empty ones are skipped.
    if (ForwardBarcode.Length != 0) hash ^= ForwardBarcode.GetHashCode();
    if (LorlemexId.Length != 0) hash ^= LorlemexId.GetHashCode();
    if (AssayName.Length != 0) hash ^= AssayName.GetHashCode();
    if (AssayType.Length != 0) hash ^= AssayType.GetHashCode();
    if (AssayCategory.Length != 0) hash ^= AssayCategory.GetHashCode();
    if (UniprotId.Length != 0) hash ^= UniprotId.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Tags 10, 18, 26, 34, 42 and 50 are (n << 3) | 2 for fields 1 to 6, all length-delimited
    // strings. Empty strings are skipped.
    if (ForwardBarcode.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(ForwardBarcode);
    }
    if (LorlemexId.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(LorlemexId);
    }
    if (AssayName.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(AssayName);
    }
    if (AssayType.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(AssayType);
    }
    if (AssayCategory.Length != 0) {
      output.WriteRawTag(42);
      output.WriteString(AssayCategory);
    }
    if (UniprotId.Length != 0) {
      output.WriteRawTag(50);
      output.WriteString(UniprotId);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (ForwardBarcode.Length != 0) {
      // One tag byte plus the UTF-8 byte count as a varint, plus the bytes themselves.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ForwardBarcode);
    }
    if (LorlemexId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(LorlemexId);
    }
    if (AssayName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(AssayName);
    }
    if (AssayType.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(AssayType);
    }
    if (AssayCategory.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(AssayCategory);
    }
    if (UniprotId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(UniprotId);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(AssayMetadata other) {
    if (other == null) {
      return;
    }
    // Only non-empty strings overwrite, so an empty string in other cannot clear a value here.
    if (other.ForwardBarcode.Length != 0) {
      ForwardBarcode = other.ForwardBarcode;
    }
    if (other.LorlemexId.Length != 0) {
      LorlemexId = other.LorlemexId;
    }
    if (other.AssayName.Length != 0) {
      AssayName = other.AssayName;
    }
    if (other.AssayType.Length != 0) {
      AssayType = other.AssayType;
    }
    if (other.AssayCategory.Length != 0) {
      AssayCategory = other.AssayCategory;
    }
    if (other.UniprotId.Length != 0) {
      UniprotId = other.UniprotId;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognised tags are kept for re-emission rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A repeated tag overwrites the earlier value, so the last occurrence in the input
            // wins.
            ForwardBarcode = input.ReadString();
            break;
          }
          case 18: {
            LorlemexId = input.ReadString();
            break;
          }
          case 26: {
            AssayName = input.ReadString();
            break;
          }
          case 34: {
            AssayType = input.ReadString();
            break;
          }
          case 42: {
            AssayCategory = input.ReadString();
            break;
          }
          case 50: {
            UniprotId = input.ReadString();
            break;
          }
        }
    }
  }

}
#endregion
}
#endregion
#pragma warning restore 1591, 0612, 3021
