/*
 * Maps an int32 figure id and a string parts name onto protocol buffer fields 1 and 2. ParseFrom
 * builds an instance with CreateInstance and fills it through MergeFrom. WriteTo leaves out a zero
 * id and an empty name, and CalcSerializedSize applies the same tests, so SerializedSize matches
 * WriteTo.
 */
namespace Command {
	public sealed class CollaboStartEventResponse : Google.ProtocolBuffers.Message {
		public int FigureId = 0;
		/// <summary>
		/// An empty string is the default and is never written, so an empty name and an absent one
		/// parse the same.
		/// </summary>
		public string PartsName = "";
		public CollaboStartEventResponse() {
		}
		
		public static CollaboStartEventResponse CreateInstance() {
			CollaboStartEventResponse def = new CollaboStartEventResponse();
			def.Finish();
			return def;
		}
		
		public static CollaboStartEventResponse CreateEmpty() {
			return new CollaboStartEventResponse();
		}
		
		public static CollaboStartEventResponse DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly CollaboStartEventResponse defaultInstance = new CollaboStartEventResponse();
		
		public static CollaboStartEventResponse ParseFrom(byte[] data)
		 {
			CollaboStartEventResponse def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static CollaboStartEventResponse ParseFrom(System.IO.Stream input) {
			CollaboStartEventResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static CollaboStartEventResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			CollaboStartEventResponse def = CreateInstance();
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
						if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						input.SkipField();
						break;
					}
					case 8: {
						input.ReadInt32(ref FigureId);
						break;
					}
					// Tag 18 is field 2 with length-delimited wire type (2 << 3 | 2), the encoding
					// strings use.
					case 18: {
						input.ReadString(ref PartsName);
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (FigureId != 0) {
				output.WriteInt32(1, FigureId);
			}
			// C# string != compares values, so any non-empty name is written.
			if (PartsName != "") {
				output.WriteString(2, PartsName);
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
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, FigureId);
			}
			if (PartsName != "") {
				// Example: PartsName = "abc" costs 1 tag byte, 1 length byte and 3 data bytes, 5
				// in all.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, PartsName);
			}
			return size;
		}
		
	}

}
