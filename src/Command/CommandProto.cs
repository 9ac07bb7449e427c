/*
 * Four message types carry small payloads as protocol buffer data, each holding public fields that
 * map to numbered proto3 fields. Parsing goes through a static ParseFrom, which builds an instance
 * with CreateInstance and then fills it through MergeFrom, reading tags until the input ends.
 * Writing goes the other way: WriteTo emits only fields that differ from their defaults, and
 * SerializedSize totals the same fields under the same numbers, so the two must be changed
 * together when a field is added or renumbered. Apart from each type's static default instance, no
 * state is shared between instances.
 */
namespace Command {
    /// <summary>
    /// Holds two strings, Message as field 1 and Se as field 2, both length-delimited on the wire.
    /// </summary>
    public sealed class ShowAnimationMessageResponse : Google.ProtocolBuffers.Message {
        public string Message = ""; // proto3
        public string Se = ""; // proto3
        public ShowAnimationMessageResponse() {
        }

        /// <summary>
        /// Finish has an empty body in this class, so the object returned here matches what
        /// CreateEmpty returns; every ParseFrom overload starts from it.
        /// </summary>
        public static ShowAnimationMessageResponse CreateInstance() {
            var result = new ShowAnimationMessageResponse();
            result.Finish();
            return result;
        }

        public static ShowAnimationMessageResponse CreateEmpty() {
            return new ShowAnimationMessageResponse();
        }

        /// <summary>
        /// Built once when the type is initialized and handed to every caller of DefaultInstance,
        /// so all of them see the same object.
        /// </summary>
        private static readonly ShowAnimationMessageResponse defaultInstance = new ShowAnimationMessageResponse();

        public static ShowAnimationMessageResponse DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }
        public override void Finish() {
        }

        /// <summary>
        /// Hands the bytes to the inherited MergeFrom overload for byte arrays and returns the
        /// filled instance.
        /// </summary>
        public static ShowAnimationMessageResponse ParseFrom(byte[] data) {
            var result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static ShowAnimationMessageResponse ParseFrom(global::System.IO.Stream input) {
            var result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Reads straight from the caller's coded stream, so whatever the stream has consumed stays
        /// consumed when this returns.
        /// </summary>
        public static ShowAnimationMessageResponse ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            var result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Reads tag after tag until ReadTag reports the end of input. A field seen twice is read
        /// again into the same field, so the last occurrence wins. Fields absent from the input
        /// keep whatever value the object already had.
        /// </summary>
        public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch (tag) {
                    // A tag of 0 is never valid in the wire format, so it stops parsing with an
                    // exception rather than being skipped.
                    case 0:
                        throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
                    default:
                        // An end-group tag ends this message early, which lets it be read inside a
                        // group; any other unrecognized tag is skipped and parsing goes on.
                        if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    // Tag 10 is field 1 with wire type 2 (1 << 3 | 2); tag 18 below is field 2
                    // with the same type.
                    case 10: {
                        input.ReadString(ref Message);
                        break;
                    }
                    case 18: {
                        input.ReadString(ref Se);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Empty strings are left out, as proto3 does for defaults, so a message with both fields
        /// empty writes zero bytes and parses back to empty strings.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output) {
            if (Message != "") {
                output.WriteString(1, Message);
            }
            if (Se != "") {
                output.WriteString(2, Se);
            }
        }

        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        /// <summary>
        /// Must count exactly what WriteTo writes. For Message "hi" and Se empty, one tag byte, one
        /// length byte and two bytes of text give 4.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if (Message != "") {
                size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Message);
            }
            if (Se != "") {
                size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, Se);
            }
            return size;
        }
    }
    /// <summary>
    /// Holds Name as field 1 and Message as field 2. Message is field 2 here but field 1 in
    /// ShowAnimationMessageResponse, so bytes written by one type do not read back correctly as the
    /// other.
    /// </summary>
    public sealed class ShowTalkMessageResponse : Google.ProtocolBuffers.Message {
        public string Name = ""; // proto3
        public string Message = ""; // proto3
        public ShowTalkMessageResponse() {
        }

        public static ShowTalkMessageResponse CreateInstance() {
            var result = new ShowTalkMessageResponse();
            result.Finish();
            return result;
        }

        public static ShowTalkMessageResponse CreateEmpty() {
            return new ShowTalkMessageResponse();
        }

        private static readonly ShowTalkMessageResponse defaultInstance = new ShowTalkMessageResponse();

        public static ShowTalkMessageResponse DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }
        public override void Finish() {
        }

        public static ShowTalkMessageResponse ParseFrom(byte[] data) {
            var result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static ShowTalkMessageResponse ParseFrom(global::System.IO.Stream input) {
            var result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static ShowTalkMessageResponse ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            var result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Uses the same loop rules as the other types: tag 0 throws, an end-group tag returns,
        /// unknown tags are skipped, and the last occurrence of a field wins.
        /// </summary>
        public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch (tag) {
                    case 0:
                        throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
                    default:
                        if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    // Tag 10 fills Name and tag 18 fills Message, so a payload written by the
                    // animation type would put its Message text into Name here.
                    case 10: {
                        input.ReadString(ref Name);
                        break;
                    }
                    case 18: {
                        input.ReadString(ref Message);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Name and Message are each written only when non-empty, in field-number order.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output) {
            if (Name != "") {
                output.WriteString(1, Name);
            }
            if (Message != "") {
                output.WriteString(2, Message);
            }
        }

        /// <summary>
        /// Recomputed on every read with nothing cached, so changing a field between reading
        /// SerializedSize and calling WriteTo makes the two disagree.
        /// </summary>
        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        private int CalcSerializedSize() {
            int size = 0;
            if (Name != "") {
                size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Name);
            }
            if (Message != "") {
                size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, Message);
            }
            return size;
        }
    }
    /// <summary>
    /// Holds one integer, ItemTemplateId, as field 1 in varint form.
    /// </summary>
    public sealed class ShowHugeItemMessageResponse : Google.ProtocolBuffers.Message {
        public int ItemTemplateId = 0; // proto3
        public ShowHugeItemMessageResponse() {
        }

        public static ShowHugeItemMessageResponse CreateInstance() {
            var result = new ShowHugeItemMessageResponse();
            result.Finish();
            return result;
        }

        public static ShowHugeItemMessageResponse CreateEmpty() {
            return new ShowHugeItemMessageResponse();
        }

        private static readonly ShowHugeItemMessageResponse defaultInstance = new ShowHugeItemMessageResponse();

        public static ShowHugeItemMessageResponse DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }
        public override void Finish() {
        }

        public static ShowHugeItemMessageResponse ParseFrom(byte[] data) {
            var result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static ShowHugeItemMessageResponse ParseFrom(global::System.IO.Stream input) {
            var result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static ShowHugeItemMessageResponse ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            var result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Only tag 8 is recognized; a string or other wire type sent as field 1 arrives under a
        /// different tag and is skipped, leaving ItemTemplateId unchanged.
        /// </summary>
        public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch (tag) {
                    case 0:
                        throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
                    default:
                        if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    // Tag 8 is field 1 with wire type 0 (1 << 3 | 0), the varint form that
                    // ReadInt32 expects.
                    case 8: {
                        input.ReadInt32(ref ItemTemplateId);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Zero is the default and is not written, so after a round trip a value of 0 cannot be
        /// told apart from an absent field.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output) {
            if (ItemTemplateId != 0) {
                output.WriteInt32(1, ItemTemplateId);
            }
        }

        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        /// <summary>
        /// For ItemTemplateId 5 the size is 2: one tag byte and one varint byte. A negative value
        /// is sign-extended to 64 bits in the varint, taking 10 bytes plus the tag, 11 in all.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if (ItemTemplateId != 0) {
                size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, ItemTemplateId);
            }
            return size;
        }
    }
    /// <summary>
    /// Holds SpecifyView as string field 1 and Active as bool field 2.
    /// </summary>
    public sealed class DebugSetUiActiveResponse : Google.ProtocolBuffers.Message {
        public string SpecifyView = ""; // proto3
        public bool Active = false; // proto3
        public DebugSetUiActiveResponse() {
        }

        public static DebugSetUiActiveResponse CreateInstance() {
            var result = new DebugSetUiActiveResponse();
            result.Finish();
            return result;
        }

        public static DebugSetUiActiveResponse CreateEmpty() {
            return new DebugSetUiActiveResponse();
        }

        private static readonly DebugSetUiActiveResponse defaultInstance = new DebugSetUiActiveResponse();

        public static DebugSetUiActiveResponse DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }
        public override void Finish() {
        }

        public static DebugSetUiActiveResponse ParseFrom(byte[] data) {
            var result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static DebugSetUiActiveResponse ParseFrom(global::System.IO.Stream input) {
            var result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static DebugSetUiActiveResponse ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            var result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// SpecifyView comes from tag 10 and Active from tag 16; a message carrying neither leaves
        /// both at their current values.
        /// </summary>
        public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch (tag) {
                    case 0:
                        throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
                    default:
                        if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    case 10: {
                        input.ReadString(ref SpecifyView);
                        break;
                    }
                    // Tag 16 is field 2 with wire type 0, the varint form used for bools.
                    case 16: {
                        input.ReadBool(ref Active);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Active is written only when true, so false and absent read back the same.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output) {
            if (SpecifyView != "") {
                output.WriteString(1, SpecifyView);
            }
            if (Active != false) {
                output.WriteBool(2, Active);
            }
        }

        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        /// <summary>
        /// With SpecifyView empty and Active true the size is 2: tag byte 16 plus one byte for the
        /// bool. A non-empty SpecifyView adds its tag, length prefix and UTF-8 bytes.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if (SpecifyView != "") {
                size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, SpecifyView);
            }
            if (Active != false) {
                size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize(2, Active);
            }
            return size;
        }
    }
}
