/*
 * Carries one int32 value, ChanceFrame, to and from protocol buffer bytes. Each ParseFrom builds a
 * fresh instance with CreateInstance and hands the input to MergeFrom. WriteTo and
 * CalcSerializedSize follow the same zero-skipping rule, so SerializedSize matches what WriteTo
 * emits.
 */
namespace Command {
	public sealed class ChanceStartResponse : Google.ProtocolBuffers.Message {
		public int ChanceFrame = 0;
		public ChanceStartResponse() {
		}
		
		public static ChanceStartResponse CreateInstance() {
			ChanceStartResponse def = new ChanceStartResponse();
			def.Finish();
			return def;
		}
		
		public static ChanceStartResponse CreateEmpty() {
			return new ChanceStartResponse();
		}
		
		/// <summary>
		/// Shared static instance with a public mutable field, so a change to it is seen by every
		/// caller.
		/// </summary>
		public static ChanceStartResponse DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly ChanceStartResponse defaultInstance = new ChanceStartResponse();
		
		public static ChanceStartResponse ParseFrom(byte[] data)
		 {
			ChanceStartResponse def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static ChanceStartResponse ParseFrom(System.IO.Stream input) {
			ChanceStartResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static ChanceStartResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			ChanceStartResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
			uint tag = 0;
			// Tag 8 means field 1 with varint wire type (1 << 3 | 0). Tags this class does not
			// know are passed over instead of failing the read.
			while (input.ReadTag(ref tag)) {
				switch(tag) {
					case 0: 
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					default: {
						if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						input.SkipField();
						break;
					}
					case 8: {
						input.ReadInt32(ref ChanceFrame);
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			// Zero is never written, so a zero value and an absent field parse alike.
			if (ChanceFrame != 0) {
				output.WriteInt32(1, ChanceFrame);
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
			if (ChanceFrame != 0) {
				// Example: ChanceFrame = 300 costs 1 tag byte plus a 2-byte varint, 3 bytes in
				// all.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, ChanceFrame);
			}
			return size;
		}
		
	}

}
