/*
 * Holds one figure id and converts it to and from protocol-buffer bytes: ParseFrom fills a new
 * instance through MergeFrom, and WriteTo emits field 1 only when the id is non-zero, the same
 * test CalcSerializedSize uses.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class DeathResponse : pb::Message {
		public DeathResponse() {}
		static readonly DeathResponse defaultInstance = new DeathResponse();
		public static DeathResponse CreateInstance() { DeathResponse result = new DeathResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static DeathResponse CreateEmpty() { return new DeathResponse(); }
		public static DeathResponse DefaultInstance { get { return defaultInstance; } }
		
		public int FigureId = 0;
		
		public override void Finish() {}

		public static DeathResponse ParseFrom(byte[] data) { DeathResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static DeathResponse ParseFrom(global::System.IO.Stream input) { DeathResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static DeathResponse ParseFrom(pb::CodedInputStream input) { DeathResponse result = CreateInstance(); result.MergeFrom(input); return result; }

		public override void MergeFrom(pb::CodedInputStream input) {
			uint tag = 0;
			// Reads tags until ReadTag returns false or an end-group tag appears; unknown fields
			// are skipped and not kept, so they are lost if the message is written back.
			while (input.ReadTag(ref tag)) {
				switch(tag) {
					// Field number 0 is not allowed by the wire format, so a zero tag means
					// corrupt input and throws.
					case 0: {
						throw pb::InvalidProtocolBufferException.InvalidTag();
					}
					default: {
						if (pb::WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						input.SkipField();
						break;
					}
					case 8: {
						input.ReadInt32(ref FigureId);
						break;
					}
				}
			}
			
			
		}
		public override void WriteTo(pb::CodedOutputStream output) {
			if (FigureId != 0) {
				output.WriteInt32(1, FigureId);
			}
		}
		
		public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
		
		private int CalcSerializedSize() {
			int size = 0;
			// For FigureId = 300 this is one tag byte plus a two-byte varint, so 3.
			if (FigureId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, FigureId);
			}
			return size;
		}
	}
}
