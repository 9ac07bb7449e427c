/*
 * Sends one int32 figure id as protocol buffer field 1. ParseFrom obtains an instance from
 * CreateInstance and fills it via MergeFrom. WriteTo skips a zero id, and CalcSerializedSize
 * applies the same check, so SerializedSize agrees with WriteTo.
 */
namespace Command {
	public sealed class ShortEventEndCommand : Google.ProtocolBuffers.Message {
		public int FigureId = 0;
		public ShortEventEndCommand() {
		}
		
		public static ShortEventEndCommand CreateInstance() {
			ShortEventEndCommand def = new ShortEventEndCommand();
			def.Finish();
			return def;
		}
		
		public static ShortEventEndCommand CreateEmpty() {
			return new ShortEventEndCommand();
		}
		
		/// <summary>
		/// One shared static instance; since FigureId is public, writing to it changes the value
		/// every caller sees.
		/// </summary>
		public static ShortEventEndCommand DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly ShortEventEndCommand defaultInstance = new ShortEventEndCommand();
		
		public static ShortEventEndCommand ParseFrom(byte[] data)
		 {
			ShortEventEndCommand def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static ShortEventEndCommand ParseFrom(System.IO.Stream input) {
			ShortEventEndCommand def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static ShortEventEndCommand ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			ShortEventEndCommand def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
			uint tag = 0;
			while (input.ReadTag(ref tag)) {
				switch(tag) {
					case 0: 
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					default: {
						// An end-group tag stops reading here and leaves the rest of the stream to
						// the enclosing reader.
						if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						// Unknown fields are skipped, not stored, so WriteTo will not reproduce
						// them.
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
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (FigureId != 0) {
				output.WriteInt32(1, FigureId);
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
			if (FigureId != 0) {
				// Example: FigureId = 127 takes 2 bytes and FigureId = 128 takes 3, since a varint
				// holds 7 bits per byte.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, FigureId);
			}
			return size;
		}
		
	}

}
