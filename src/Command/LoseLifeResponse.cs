/*
 * Sends one int32 count, LoseLifeNum, as protocol buffer field 1. Each ParseFrom overload builds
 * an instance through CreateInstance and reads into it with MergeFrom. WriteTo omits a zero count,
 * and CalcSerializedSize uses the same condition, so SerializedSize equals the bytes written.
 */
namespace Command {
	public sealed class LoseLifeResponse : Google.ProtocolBuffers.Message {
		public int LoseLifeNum = 0;
		public LoseLifeResponse() {
		}
		
		/// <summary>
		/// Unlike CreateEmpty, this runs Finish, which is empty here, before returning the
		/// instance.
		/// </summary>
		public static LoseLifeResponse CreateInstance() {
			LoseLifeResponse def = new LoseLifeResponse();
			def.Finish();
			return def;
		}
		
		public static LoseLifeResponse CreateEmpty() {
			return new LoseLifeResponse();
		}
		
		public static LoseLifeResponse DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly LoseLifeResponse defaultInstance = new LoseLifeResponse();
		
		public static LoseLifeResponse ParseFrom(byte[] data)
		 {
			LoseLifeResponse def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static LoseLifeResponse ParseFrom(System.IO.Stream input) {
			LoseLifeResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static LoseLifeResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			LoseLifeResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
			uint tag = 0;
			while (input.ReadTag(ref tag)) {
				switch(tag) {
					// A zero tag is invalid on the wire and aborts parsing with an exception.
					case 0: 
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					default: {
						if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						input.SkipField();
						break;
					}
					// Tag 8 = field 1 (1 << 3) with varint type 0; a later occurrence overwrites
					// an earlier one.
					case 8: {
						input.ReadInt32(ref LoseLifeNum);
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (LoseLifeNum != 0) {
				output.WriteInt32(1, LoseLifeNum);
			}
		}
		
		public override int SerializedSize {
			get {
				int size = 0;
				size = CalcSerializedSize();
				return size;
			} 
		}
		
		private int CalcSerializedSize() {
			int size = 0;
			if (LoseLifeNum != 0) {
				// Example: LoseLifeNum = 1 gives 2 bytes, and LoseLifeNum = -1 gives 1 + 10 = 11
				// bytes, because negative int32 values are sign-extended to a 10-byte varint.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, LoseLifeNum);
			}
			return size;
		}
		
	}

}
