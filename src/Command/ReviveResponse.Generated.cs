/*
 * Holds one figure id and moves it to and from protocol-buffer bytes, with the same field layout
 * as the death response: field 1 as a varint, written only when non-zero.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class ReviveResponse : pb::Message {
		public ReviveResponse() {}
		static readonly ReviveResponse defaultInstance = new ReviveResponse();
		/// <summary>
		/// CreateInstance calls Finish and CreateEmpty does not; Finish is empty here, so both give
		/// the same object state.
		/// </summary>
		public static ReviveResponse CreateInstance() { ReviveResponse result = new ReviveResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static ReviveResponse CreateEmpty() { return new ReviveResponse(); }
		/// <summary>
		/// Returns one shared static object; its public FigureId can be changed by any caller and
		/// the change is seen by all.
		/// </summary>
		public static ReviveResponse DefaultInstance { get { return defaultInstance; } }
		
		public int FigureId = 0;
		
		public override void Finish() {}

		public static ReviveResponse ParseFrom(byte[] data) { ReviveResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static ReviveResponse ParseFrom(global::System.IO.Stream input) { ReviveResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static ReviveResponse ParseFrom(pb::CodedInputStream input) { ReviveResponse result = CreateInstance(); result.MergeFrom(input); return result; }

		/// <summary>
		/// Repeated tags for field 1 overwrite one another, so the last value read wins.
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
			// For FigureId = 5 the size is 2: one tag byte and one varint byte.
			if (FigureId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, FigureId);
			}
			return size;
		}
	}
}
