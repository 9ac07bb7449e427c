/*
 * Packs a list of int32 figure ids and a string map event key into protocol buffer fields 1 and 2.
 * The ParseFrom overloads start from CreateInstance and let MergeFrom consume the input tag by
 * tag. WriteTo writes the list when it is non-null and the key when it is non-empty, and
 * CalcSerializedSize follows the same conditions for SerializedSize.
 */
namespace Command {
	public sealed class ExecuteMapEventCommand : Google.ProtocolBuffers.Message {
		/// <summary>
		/// Each merge appends to this list rather than replacing it.
		/// </summary>
		public System.Collections.Generic.List<int> FigureId = new System.Collections.Generic.List<int>();
		public string MapEventKey = "";
		public ExecuteMapEventCommand() {
		}
		
		public static ExecuteMapEventCommand CreateInstance() {
			ExecuteMapEventCommand def = new ExecuteMapEventCommand();
			def.Finish();
			return def;
		}
		
		public static ExecuteMapEventCommand CreateEmpty() {
			return new ExecuteMapEventCommand();
		}
		
		public static ExecuteMapEventCommand DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly ExecuteMapEventCommand defaultInstance = new ExecuteMapEventCommand();
		
		public static ExecuteMapEventCommand ParseFrom(byte[] data)
		 {
			ExecuteMapEventCommand def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static ExecuteMapEventCommand ParseFrom(System.IO.Stream input) {
			ExecuteMapEventCommand def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static ExecuteMapEventCommand ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			ExecuteMapEventCommand def = CreateInstance();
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
					// Tag 8 carries one unpacked varint and tag 10 a packed length-delimited run;
					// both feed the same list.
					case 8:
					case 10: {
						if (FigureId == null) FigureId = new System.Collections.Generic.List<int>();
						input.ReadInt32Array(tag, FigureId);
						
						break;
					}
					// Tag 18 is field 2, length-delimited; a repeated key overwrites the earlier
					// one.
					case 18: {
						input.ReadString(ref MapEventKey);
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (FigureId != null)
			 {
				output.WriteInt32Array(1, FigureId);
			}
			if (MapEventKey != "") {
				output.WriteString(2, MapEventKey);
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
			if (FigureId != null){
				foreach(int element in FigureId) {
					// Each element costs 1 tag byte plus its varint; for example, id 300 costs 3
					// bytes.
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, element);
				}
			}
			if (MapEventKey != "") {
				// For an empty list and key "k", only this term counts: 1 tag byte + 1 length byte
				// + 1 data byte = 3.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, MapEventKey);
			}
			return size;
		}
		
	}

}
