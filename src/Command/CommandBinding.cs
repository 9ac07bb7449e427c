/*
 * Defines protocol-buffer message classes for game command responses. Each class has a few public
 * fields and reads and writes them with the Google.ProtocolBuffers coded streams. Every class
 * follows one pattern: static factories give a fresh or shared instance, and ParseFrom builds a
 * fresh one and lets MergeFrom fill it tag by tag. WriteTo emits the fields in field-number order,
 * and CalcSerializedSize must skip exactly the fields WriteTo skips. The only state shared across
 * calls is each class's static default instance.
 */
using System.Collections.Generic;
using Google.ProtocolBuffers;
using pb = global::Google.ProtocolBuffers;

namespace Command {
  #region CameraShakeResponse
  /// <summary>
  /// Wire layout: field 1 is DurationFrame as a varint int32 and field 2 is ShakePower as a 4-byte
  /// float; fields holding zero are left off the wire.
  /// </summary>
  public sealed class CameraShakeResponse : pb::Message {
    /// <summary>
    /// Built once per class when the type initializes. Its fields are public and writable, so
    /// assigning to them changes what every reader of DefaultInstance sees.
    /// </summary>
    private static readonly CameraShakeResponse defaultInstance = new CameraShakeResponse();

    public int DurationFrame = 0;

    public float ShakePower = 0F;

    public CameraShakeResponse() {
    }

    /// <summary>
    /// Calls Finish on the new object before returning it. Finish is empty here, so the result
    /// matches CreateEmpty, but every ParseFrom overload goes through this path.
    /// </summary>
    public static CameraShakeResponse CreateInstance() {
      CameraShakeResponse result = new CameraShakeResponse();
      result.Finish();
      return result;
    }

    /// <summary>
    /// Returns a plain new instance without calling Finish; its fields hold their declared defaults
    /// (0, 0F).
    /// </summary>
    public static CameraShakeResponse CreateEmpty() {
      return new CameraShakeResponse();
    }

    public static CameraShakeResponse DefaultInstance {
      get { return defaultInstance; }
    }

    /// <summary>
    /// Init and Finish are empty overrides, so neither hook does any work for this message.
    /// </summary>
    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Creates the instance through CreateInstance, then fills it with the inherited byte-array
    /// MergeFrom; bytes carrying no known tag leave every field at its default.
    /// </summary>
    public static CameraShakeResponse ParseFrom(byte[] data)
{
      CameraShakeResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    /// <summary>
    /// Same flow as the byte-array overload, but the fields are read from the stream.
    /// </summary>
    public static CameraShakeResponse ParseFrom(global::System.IO.Stream input) {
      CameraShakeResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static CameraShakeResponse ParseFrom(pb::CodedInputStream input) {
      CameraShakeResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Loops until ReadTag reports no more input. Each tag is (field number &lt;&lt; 3) | wire
    /// type, and the switch matches whole tags, so a known field number sent with an unexpected
    /// wire type falls to default and is skipped.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        // Tag 0 names no valid field, so it is rejected as invalid protocol buffer data.
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          // An end-group tag means this message was read as a group inside another message, so
          // parsing stops here and control returns to the enclosing reader.
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          // Unknown fields are skipped rather than kept, so re-serializing this object drops them.
          input.SkipField();
          break;
        }
        // 8 = (1 << 3) | 0: field 1 as a varint. If the field repeats, the later value is the one
        // left in DurationFrame.
        case 8: {
          input.ReadInt32(ref DurationFrame);
          break;
        }
        // 21 = (2 << 3) | 5: field 2 as a fixed 4-byte value, which is how floats are encoded.
        case 21: {
          input.ReadFloat(ref ShakePower);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      // Zero is the default, so it is omitted; a reader that finds no field 1 keeps DurationFrame
      // at 0 and the round trip still matches.
      if (DurationFrame != 0)
{
        output.WriteInt32(1, DurationFrame);
      }
      // -0F compares equal to 0F, so negative zero is dropped and reads back as +0. NaN is unequal
      // to 0F, so NaN is written.
      if (ShakePower != 0F)
{
        output.WriteFloat(2, ShakePower);
      }
    }

    /// <summary>
    /// Computed again on every get with no cache, so the value reflects the current field contents.
    /// </summary>
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Example: DurationFrame 30 and ShakePower 0.5 give 1 tag byte + 1 varint byte = 2, plus 1 tag
    /// byte + 4 float bytes = 5, for a total of 7.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (DurationFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, DurationFrame);
      }
      if (ShakePower != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(2, ShakePower);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region CameraFocusResponse
  /// <summary>
  /// Wire layout: fields 1, 2 and 3 are all varint int32s (FocusFigureId, DurationFrame,
  /// DelayFrame), each left off when zero.
  /// </summary>
  public sealed class CameraFocusResponse : pb::Message {
    /// <summary>
    /// Shared and mutable like every other default instance in this namespace.
    /// </summary>
    private static readonly CameraFocusResponse defaultInstance = new CameraFocusResponse();

    public int FocusFigureId = 0;

    public int DurationFrame = 0;

    public int DelayFrame = 0;

    public CameraFocusResponse() {
    }

    public static CameraFocusResponse CreateInstance() {
      CameraFocusResponse result = new CameraFocusResponse();
      result.Finish();
      return result;
    }

    public static CameraFocusResponse CreateEmpty() {
      return new CameraFocusResponse();
    }

    public static CameraFocusResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Parses into a fresh instance, so values from an earlier message never leak into the result.
    /// </summary>
    public static CameraFocusResponse ParseFrom(byte[] data)
{
      CameraFocusResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static CameraFocusResponse ParseFrom(global::System.IO.Stream input) {
      CameraFocusResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static CameraFocusResponse ParseFrom(pb::CodedInputStream input) {
      CameraFocusResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Fields may arrive in any order; each case assigns its own field independently, and unmatched
    /// tags fall through to SkipField.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // 8 = field 1 varint.
        case 8: {
          input.ReadInt32(ref FocusFigureId);
          break;
        }
        // 16 = (2 << 3) | 0: field 2 varint.
        case 16: {
          input.ReadInt32(ref DurationFrame);
          break;
        }
        // 24 = (3 << 3) | 0: field 3 varint.
        case 24: {
          input.ReadInt32(ref DelayFrame);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      // Each field is written only when nonzero, in ascending field order, matching the checks in
      // CalcSerializedSize.
      if (FocusFigureId != 0)
{
        output.WriteInt32(1, FocusFigureId);
      }
      if (DurationFrame != 0)
{
        output.WriteInt32(2, DurationFrame);
      }
      if (DelayFrame != 0)
{
        output.WriteInt32(3, DelayFrame);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Example: FocusFigureId 200, DurationFrame -1 and DelayFrame 0. 200 needs a 2-byte varint, so
    /// 1 + 2 = 3. A negative int32 is sign-extended to a 10-byte varint, so 1 + 10 = 11. DelayFrame
    /// adds nothing, for a total of 14.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (FocusFigureId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, FocusFigureId);
      }
      if (DurationFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, DurationFrame);
      }
      if (DelayFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, DelayFrame);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region OpenMenuResponse
  /// <summary>
  /// Wire layout: a single length-delimited string in field 1 (PagePath).
  /// </summary>
  public sealed class OpenMenuResponse : pb::Message {
    private static readonly OpenMenuResponse defaultInstance = new OpenMenuResponse();

    /// <summary>
    /// Starts as "" so an unset path is not written, and it reads back as "".
    /// </summary>
    public string PagePath = "";

    public OpenMenuResponse() {
    }

    public static OpenMenuResponse CreateInstance() {
      OpenMenuResponse result = new OpenMenuResponse();
      result.Finish();
      return result;
    }

    public static OpenMenuResponse CreateEmpty() {
      return new OpenMenuResponse();
    }

    public static OpenMenuResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// An empty byte array yields an instance whose PagePath is still "".
    /// </summary>
    public static OpenMenuResponse ParseFrom(byte[] data)
{
      OpenMenuResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static OpenMenuResponse ParseFrom(global::System.IO.Stream input) {
      OpenMenuResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static OpenMenuResponse ParseFrom(pb::CodedInputStream input) {
      OpenMenuResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Only tag 10 is recognised. Field 1 sent as any other wire type is skipped, which leaves
    /// PagePath unchanged.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // 10 = (1 << 3) | 2: field 1, length-delimited. The payload is a byte-length prefix
        // followed by the UTF-8 text.
        case 10: {
          input.ReadString(ref PagePath);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      // An empty path is omitted, so an empty message serializes to zero bytes.
      if (PagePath != "")
{
        output.WriteString(1, PagePath);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Example: "abc" gives 1 tag byte + 1 length byte + 3 text bytes = 5. The length counts UTF-8
    /// bytes, not characters, so non-ASCII text takes more than one byte per character.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (PagePath != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, PagePath);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region OpenScreenOverlayResponse
  /// <summary>
  /// Same single-string layout as OpenMenuResponse, carrying Key in field 1.
  /// </summary>
  public sealed class OpenScreenOverlayResponse : pb::Message {
    private static readonly OpenScreenOverlayResponse defaultInstance = new OpenScreenOverlayResponse();

    /// <summary>
    /// Defaults to "", which is also the value that WriteTo leaves off the wire.
    /// </summary>
    public string Key = "";

    public OpenScreenOverlayResponse() {
    }

    public static OpenScreenOverlayResponse CreateInstance() {
      OpenScreenOverlayResponse result = new OpenScreenOverlayResponse();
      result.Finish();
      return result;
    }

    public static OpenScreenOverlayResponse CreateEmpty() {
      return new OpenScreenOverlayResponse();
    }

    public static OpenScreenOverlayResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Goes through CreateInstance like every ParseFrom overload, so a parsed Key starts from ""
    /// before any bytes are read.
    /// </summary>
    public static OpenScreenOverlayResponse ParseFrom(byte[] data)
{
      OpenScreenOverlayResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static OpenScreenOverlayResponse ParseFrom(global::System.IO.Stream input) {
      OpenScreenOverlayResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static OpenScreenOverlayResponse ParseFrom(pb::CodedInputStream input) {
      OpenScreenOverlayResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// A repeated field 1 overwrites Key each time, so the last occurrence wins.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // 10 = field 1, length-delimited string.
        case 10: {
          input.ReadString(ref Key);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      // Written only when non-empty, mirroring the check in CalcSerializedSize.
      if (Key != "")
{
        output.WriteString(1, Key);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// A 200-byte key needs a 2-byte length prefix, so the total is 1 + 2 + 200 = 203.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Key != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Key);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region EmoticonResponse
  /// <summary>
  /// Wire layout: field 1 is a repeated int32 list (FigureIds) and field 2 is a string (Key).
  /// </summary>
  public sealed class EmoticonResponse : pb::Message {
    private static readonly EmoticonResponse defaultInstance = new EmoticonResponse();

    /// <summary>
    /// Starts as an empty list, not null, so WriteTo always reaches WriteInt32Array unless a caller
    /// sets the field to null.
    /// </summary>
    public List<int> FigureIds = new List<int>();

    public string Key = "";

    public EmoticonResponse() {
    }

    public static EmoticonResponse CreateInstance() {
      EmoticonResponse result = new EmoticonResponse();
      result.Finish();
      return result;
    }

    public static EmoticonResponse CreateEmpty() {
      return new EmoticonResponse();
    }

    public static EmoticonResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static EmoticonResponse ParseFrom(byte[] data)
{
      EmoticonResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static EmoticonResponse ParseFrom(global::System.IO.Stream input) {
      EmoticonResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static EmoticonResponse ParseFrom(pb::CodedInputStream input) {
      EmoticonResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// The list is filled in place, so any values already in FigureIds are still there when reading
    /// begins; a fresh instance from ParseFrom starts empty.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // Tag 8 is field 1 as a single varint and tag 10 is field 1 as a length-delimited run.
        // Protobuf allows a repeated scalar in either form, so both lead to the same reader.
        case 8:
        case 10: {
          // Restores a list if a caller has set the field to null, so ReadInt32Array always has a
          // target.
          if (FigureIds == null) FigureIds = new List<int>();
          // Passes the tag it just read together with the list that receives the values.
          input.ReadInt32Array(tag, FigureIds);
          break;
        }
        // 18 = (2 << 3) | 2: field 2, length-delimited string.
        case 18: {
          input.ReadString(ref Key);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      // A non-null list is handed to the writer even when it is empty; how elements are laid out
      // is decided inside WriteInt32Array.
      if (FigureIds != null) {
        output.WriteInt32Array(1, FigureIds);
      }
      if (Key != "")
{
        output.WriteString(2, Key);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Counts a tag and a varint for each element, e.g. [1, 300] gives (1 + 1) + (1 + 2) = 5, and
    /// an empty list adds 0.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (FigureIds != null) {
        foreach (int element in FigureIds)
{
          size += pb::CodedOutputStream.ComputeInt32Size(1, element);
        }
      }
      if (Key != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Key);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region MoveMapResponse
  /// <summary>
  /// Wire layout: one varint int32 in field 1 (MapId).
  /// </summary>
  public sealed class MoveMapResponse : pb::Message {
    private static readonly MoveMapResponse defaultInstance = new MoveMapResponse();

    /// <summary>
    /// A MapId of 0 is indistinguishable on the wire from an absent one.
    /// </summary>
    public int MapId = 0;

    public MoveMapResponse() {
    }

    public static MoveMapResponse CreateInstance() {
      MoveMapResponse result = new MoveMapResponse();
      result.Finish();
      return result;
    }

    public static MoveMapResponse CreateEmpty() {
      return new MoveMapResponse();
    }

    public static MoveMapResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static MoveMapResponse ParseFrom(byte[] data)
{
      MoveMapResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static MoveMapResponse ParseFrom(global::System.IO.Stream input) {
      MoveMapResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static MoveMapResponse ParseFrom(pb::CodedInputStream input) {
      MoveMapResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Only tag 8 sets MapId; every other tag is skipped or ends the read.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // 8 = field 1 varint.
        case 8: {
          input.ReadInt32(ref MapId);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      // Skipped at zero, so a message with MapId 0 serializes to zero bytes.
      if (MapId != 0)
{
        output.WriteInt32(1, MapId);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Example: MapId 5 gives 1 tag byte + 1 varint byte = 2; MapId 1000 gives 1 + 2 = 3.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (MapId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, MapId);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region BehaviorSignalResponse
  /// <summary>
  /// Wire layout: field 1 is a repeated int32 list, field 2 is a string and field 3 is an embedded
  /// Game.QuabetroVector3 message.
  /// </summary>
  public sealed class BehaviorSignalResponse : pb::Message {
    private static readonly BehaviorSignalResponse defaultInstance = new BehaviorSignalResponse();

    public List<int> FigureIds = new List<int>();

    public string SignalKey = "";
    /// <summary>
    /// Starts as a new vector instead of null, so field 3 is written even when the vector holds
    /// only defaults.
    /// </summary>
    public Game.QuabetroVector3 Position = new Game.QuabetroVector3();

    public BehaviorSignalResponse() {
    }

    public static BehaviorSignalResponse CreateInstance() {
      BehaviorSignalResponse result = new BehaviorSignalResponse();
      result.Finish();
      return result;
    }

    public static BehaviorSignalResponse CreateEmpty() {
      return new BehaviorSignalResponse();
    }

    public static BehaviorSignalResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static BehaviorSignalResponse ParseFrom(byte[] data)
{
      BehaviorSignalResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static BehaviorSignalResponse ParseFrom(global::System.IO.Stream input) {
      BehaviorSignalResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static BehaviorSignalResponse ParseFrom(pb::CodedInputStream input) {
      BehaviorSignalResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Reads the three fields in any order; unmatched tags are skipped.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // Accepts field 1 as either a single varint (8) or a length-delimited run (10).
        case 8:
        case 10: {
          // Re-creates the list only when a caller has nulled it, so values already present are
          // kept.
          if (FigureIds == null) FigureIds = new List<int>();
          input.ReadInt32Array(tag, FigureIds);
          break;
        }
        // 18 = field 2, length-delimited string.
        case 18: {
          input.ReadString(ref SignalKey);
          break;
        }
        // 26 = (3 << 3) | 2: field 3 as a length-delimited embedded message. The existing Position
        // object is handed to ReadMessage, and there is no null guard as there is for FigureIds,
        // so Position must be non-null when tag 26 arrives.
        case 26: {
          input.ReadMessage(Position);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      if (FigureIds != null) {
        output.WriteInt32Array(1, FigureIds);
      }
      if (SignalKey != "")
{
        output.WriteString(2, SignalKey);
      }
      // With the default non-null Position, this branch always runs; only setting Position to null
      // suppresses field 3.
      if (Position != null) {
        output.WriteMessage(3, Position);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Must match WriteTo field for field: list elements, then the key when non-empty, then
    /// Position when non-null.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (FigureIds != null) {
        foreach (int element in FigureIds)
{
          size += pb::CodedOutputStream.ComputeInt32Size(1, element);
        }
      }
      if (SignalKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, SignalKey);
      }
      if (Position != null) {
        // Adds the tag, the length prefix and the nested message's own encoded size.
        size += pb::CodedOutputStream.ComputeMessageSize(3, Position);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region StartPartyPlanResponse
  /// <summary>
  /// Wire layout: field 1 is a repeated int32 list, field 2 is an int32 (PartyPlanInfoId) and field
  /// 3 is a string (PartyPlanKey).
  /// </summary>
  public sealed class StartPartyPlanResponse : pb::Message {
    private static readonly StartPartyPlanResponse defaultInstance = new StartPartyPlanResponse();

    /// <summary>
    /// Empty, not null, by default; reads add into this list.
    /// </summary>
    public List<int> FigureIds = new List<int>();

    public int PartyPlanInfoId = 0;

    public string PartyPlanKey = "";

    public StartPartyPlanResponse() {
    }

    public static StartPartyPlanResponse CreateInstance() {
      StartPartyPlanResponse result = new StartPartyPlanResponse();
      result.Finish();
      return result;
    }

    public static StartPartyPlanResponse CreateEmpty() {
      return new StartPartyPlanResponse();
    }

    public static StartPartyPlanResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static StartPartyPlanResponse ParseFrom(byte[] data)
{
      StartPartyPlanResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static StartPartyPlanResponse ParseFrom(global::System.IO.Stream input) {
      StartPartyPlanResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static StartPartyPlanResponse ParseFrom(pb::CodedInputStream input) {
      StartPartyPlanResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Field numbers 1 to 3 map to tags 8/10, 16 and 26; anything else is skipped or ends a group.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // Both encodings of the repeated field 1 lead to the same list.
        case 8:
        case 10: {
          if (FigureIds == null) FigureIds = new List<int>();
          input.ReadInt32Array(tag, FigureIds);
          break;
        }
        // 16 = field 2 varint; a repeat overwrites the earlier value.
        case 16: {
          input.ReadInt32(ref PartyPlanInfoId);
          break;
        }
        // 26 = (3 << 3) | 2: field 3 string. The wire type is 2 because the value is a string, not
        // because it is an embedded message.
        case 26: {
          input.ReadString(ref PartyPlanKey);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      if (FigureIds != null) {
        output.WriteInt32Array(1, FigureIds);
      }
      // Omitted at zero, so an id of 0 reads back as 0 with no bytes spent.
      if (PartyPlanInfoId != 0)
{
        output.WriteInt32(2, PartyPlanInfoId);
      }
      if (PartyPlanKey != "")
{
        output.WriteString(3, PartyPlanKey);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Example: FigureIds [7], PartyPlanInfoId 12 and PartyPlanKey "ab" give 2 + 2 + (1 + 1 + 2) =
    /// 8.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (FigureIds != null) {
        foreach (int element in FigureIds)
{
          size += pb::CodedOutputStream.ComputeInt32Size(1, element);
        }
      }
      if (PartyPlanInfoId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, PartyPlanInfoId);
      }
      if (PartyPlanKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, PartyPlanKey);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region FinishPartyPlanResponse
  /// <summary>
  /// Same wire layout and tags as StartPartyPlanResponse, so bytes written by either class parse
  /// into the other.
  /// </summary>
  public sealed class FinishPartyPlanResponse : pb::Message {
    private static readonly FinishPartyPlanResponse defaultInstance = new FinishPartyPlanResponse();

    /// <summary>
    /// Starts as an empty list; MergeFrom fills it in place.
    /// </summary>
    public List<int> FigureIds = new List<int>();

    public int PartyPlanInfoId = 0;

    public string PartyPlanKey = "";

    public FinishPartyPlanResponse() {
    }

    public static FinishPartyPlanResponse CreateInstance() {
      FinishPartyPlanResponse result = new FinishPartyPlanResponse();
      result.Finish();
      return result;
    }

    public static FinishPartyPlanResponse CreateEmpty() {
      return new FinishPartyPlanResponse();
    }

    public static FinishPartyPlanResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static FinishPartyPlanResponse ParseFrom(byte[] data)
{
      FinishPartyPlanResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static FinishPartyPlanResponse ParseFrom(global::System.IO.Stream input) {
      FinishPartyPlanResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static FinishPartyPlanResponse ParseFrom(pb::CodedInputStream input) {
      FinishPartyPlanResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tag handling is identical to StartPartyPlanResponse: 8/10 for the list, 16 for the id, 26
    /// for the key.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // Either encoding of field 1 is accepted.
        case 8:
        case 10: {
          if (FigureIds == null) FigureIds = new List<int>();
          input.ReadInt32Array(tag, FigureIds);
          break;
        }
        // 16 = field 2 varint.
        case 16: {
          input.ReadInt32(ref PartyPlanInfoId);
          break;
        }
        // 26 = field 3 length-delimited string.
        case 26: {
          input.ReadString(ref PartyPlanKey);
          break;
        }
      }
      }
    }

    /// <summary>
    /// Writes the list whenever it is non-null, then the id and the key only when they differ from
    /// their defaults.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output)
{
      if (FigureIds != null) {
        output.WriteInt32Array(1, FigureIds);
      }
      if (PartyPlanInfoId != 0)
{
        output.WriteInt32(2, PartyPlanInfoId);
      }
      if (PartyPlanKey != "")
{
        output.WriteString(3, PartyPlanKey);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// An empty list, a zero id and an empty key together give a size of 0.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (FigureIds != null) {
        foreach (int element in FigureIds)
{
          size += pb::CodedOutputStream.ComputeInt32Size(1, element);
        }
      }
      if (PartyPlanInfoId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, PartyPlanInfoId);
      }
      if (PartyPlanKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, PartyPlanKey);
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region EndPartyPlanResponse
  /// <summary>
  /// Wire layout: only the repeated int32 list in field 1.
  /// </summary>
  public sealed class EndPartyPlanResponse : pb::Message {
    private static readonly EndPartyPlanResponse defaultInstance = new EndPartyPlanResponse();

    /// <summary>
    /// The only field; a new instance starts with an empty list.
    /// </summary>
    public List<int> FigureIds = new List<int>();

    public EndPartyPlanResponse() {
    }

    public static EndPartyPlanResponse CreateInstance() {
      EndPartyPlanResponse result = new EndPartyPlanResponse();
      result.Finish();
      return result;
    }

    public static EndPartyPlanResponse CreateEmpty() {
      return new EndPartyPlanResponse();
    }

    public static EndPartyPlanResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static EndPartyPlanResponse ParseFrom(byte[] data)
{
      EndPartyPlanResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static EndPartyPlanResponse ParseFrom(global::System.IO.Stream input) {
      EndPartyPlanResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static EndPartyPlanResponse ParseFrom(pb::CodedInputStream input) {
      EndPartyPlanResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tags 8 and 10 both feed FigureIds; end-group returns and other tags are skipped.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        case 8:
        case 10: {
          // Guards against a list that a caller has set to null before merging.
          if (FigureIds == null) FigureIds = new List<int>();
          input.ReadInt32Array(tag, FigureIds);
          break;
        }
      }
      }
    }

    /// <summary>
    /// This is the only field, so the whole encoding is whatever WriteInt32Array emits for the
    /// list.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output)
{
      if (FigureIds != null) {
        output.WriteInt32Array(1, FigureIds);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Example: [1, 2, 3] gives 3 × (1 + 1) = 6; a negative element costs 1 + 10 = 11.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (FigureIds != null) {
        foreach (int element in FigureIds)
{
          size += pb::CodedOutputStream.ComputeInt32Size(1, element);
        }
      }
      return size;
    }
  }
  #endregion
}

namespace Command {
  #region ChangePlanResponse
  /// <summary>
  /// Wire layout: field 1 is an int32 (FigureId) and field 2 is a string (PlanKey).
  /// </summary>
  public sealed class ChangePlanResponse : pb::Message {
    private static readonly ChangePlanResponse defaultInstance = new ChangePlanResponse();

    /// <summary>
    /// A FigureId of 0 is not written and reads back as 0.
    /// </summary>
    public int FigureId = 0;

    public string PlanKey = "";

    public ChangePlanResponse() {
    }

    public static ChangePlanResponse CreateInstance() {
      ChangePlanResponse result = new ChangePlanResponse();
      result.Finish();
      return result;
    }

    public static ChangePlanResponse CreateEmpty() {
      return new ChangePlanResponse();
    }

    public static ChangePlanResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static ChangePlanResponse ParseFrom(byte[] data)
{
      ChangePlanResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static ChangePlanResponse ParseFrom(global::System.IO.Stream input) {
      ChangePlanResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static ChangePlanResponse ParseFrom(pb::CodedInputStream input) {
      ChangePlanResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Only tags 8 and 18 set fields; any other non-zero tag is skipped unless it ends a group.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
{
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
        case 0:
          throw pb::InvalidProtocolBufferException.InvalidTag();
        default: {
          if (pb::WireFormat.IsEndGroupTag(tag))
{
            return ;
          }
          input.SkipField();
          break;
        }
        // 8 = field 1 varint.
        case 8: {
          input.ReadInt32(ref FigureId);
          break;
        }
        // 18 = (2 << 3) | 2: field 2, length-delimited string.
        case 18: {
          input.ReadString(ref PlanKey);
          break;
        }
      }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
{
      // Each field is written only when it differs from its default, in field order.
      if (FigureId != 0)
{
        output.WriteInt32(1, FigureId);
      }
      if (PlanKey != "")
{
        output.WriteString(2, PlanKey);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Example: FigureId 3 and PlanKey "run" give (1 + 1) + (1 + 1 + 3) = 7.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (FigureId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, FigureId);
      }
      if (PlanKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, PlanKey);
      }
      return size;
    }
  }
  #endregion
}
