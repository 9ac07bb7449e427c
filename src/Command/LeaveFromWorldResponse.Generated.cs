/*
 * Pairs a figure id with a performance key string and round-trips them through protocol-buffer
 * bytes. MergeFrom assigns only the fields it finds, WriteTo omits fields still at their defaults,
 * and CalcSerializedSize must apply the same tests so the computed length matches what WriteTo
 * emits.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class LeaveFromWorldResponse : pb::Message {
		public LeaveFromWorldResponse() {}
		static readonly LeaveFromWorldResponse defaultInstance = new LeaveFromWorldResponse();
		public static LeaveFromWorldResponse CreateInstance() { LeaveFromWorldResponse result = new LeaveFromWorldResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static LeaveFromWorldResponse CreateEmpty() { return new LeaveFromWorldResponse(); }
		public static LeaveFromWorldResponse DefaultInstance { get { return defaultInstance; } }
		
		public int FigureId = 0;
		public string PerformanceKey = "";
		
		public override void Finish() {}

		public static LeaveFromWorldResponse ParseFrom(byte[] data) { LeaveFromWorldResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static LeaveFromWorldResponse ParseFrom(global::System.IO.Stream input) { LeaveFromWorldResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static LeaveFromWorldResponse ParseFrom(pb::CodedInputStream input) { LeaveFromWorldResponse result = CreateInstance(); result.MergeFrom(input); return result; }

		/// <summary>
		/// Fields absent from the input keep their current values, so merging into an existing
		/// instance updates only what is present.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input) {
			uint tag = 0;
			while (input.ReadTag(ref tag)) {
				switch(tag) {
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
					// Tag 18 is field 2 with wire type 2, a length-prefixed string.
					case 18: {
						input.ReadString(ref PerformanceKey);
						break;
					}
				}
			}
			
			
		}
		public override void WriteTo(pb::CodedOutputStream output) {
			if (FigureId != 0) {
				output.WriteInt32(1, FigureId);
			}
			// Only "" is skipped, matching the initializer a reader starts from.
			if (PerformanceKey != "") {
				output.WriteString(2, PerformanceKey);
			}
		}
		
		public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
		
		private int CalcSerializedSize() {
			int size = 0;
			if (FigureId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, FigureId);
			}
			if (PerformanceKey != "") {
				// For PerformanceKey = "ab" this adds 1 tag byte, 1 length byte and 2 bytes of
				// UTF-8, 4 in all.
				size += pb::CodedOutputStream.ComputeStringSize(2, PerformanceKey);
			}
			return size;
		}
	}
}
