/*
 * Carries a list of int32 figure ids and one int32 dish history id as protocol buffer fields 1 and
 * 2. ParseFrom creates an instance and lets MergeFrom read tags until the input ends, appending
 * list entries and overwriting the scalar. WriteTo emits the list whenever it is non-null and the
 * id only when it is non-zero, and SerializedSize comes from CalcSerializedSize.
 */
namespace Command {
	public sealed class CookingResponse : Google.ProtocolBuffers.Message {
		/// <summary>
		/// Starts empty and is only appended to during MergeFrom, so merging twice into one
		/// instance accumulates entries.
		/// </summary>
		public System.Collections.Generic.List<int> FigureHids = new System.Collections.Generic.List<int>();
		public int DishHistoryId = 0;
		public CookingResponse() {
		}
		
		public static CookingResponse CreateInstance() {
			CookingResponse def = new CookingResponse();
			def.Finish();
			return def;
		}
		
		public static CookingResponse CreateEmpty() {
			return new CookingResponse();
		}
		
		public static CookingResponse DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly CookingResponse defaultInstance = new CookingResponse();
		
		public static CookingResponse ParseFrom(byte[] data)
		 {
			CookingResponse def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static CookingResponse ParseFrom(System.IO.Stream input) {
			CookingResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static CookingResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			CookingResponse def = CreateInstance();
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
					// Field 1 may arrive unpacked, one varint per tag 8, or packed, one
					// length-delimited block under tag 10; ReadInt32Array receives the tag to tell
					// them apart.
					case 8:
					case 10: {
						// Recreates the list if a caller set it to null before merging.
						if (FigureHids == null) FigureHids = new System.Collections.Generic.List<int>();
						input.ReadInt32Array(tag, FigureHids);
						
						break;
					}
					case 16: {
						input.ReadInt32(ref DishHistoryId);
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (FigureHids != null)
			 {
				output.WriteInt32Array(1, FigureHids);
			}
			if (DishHistoryId != 0) {
				output.WriteInt32(2, DishHistoryId);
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
			if (FigureHids != null){
				foreach(int element in FigureHids) {
					// Adds a tag-plus-value size for each element; for ids 1, 2 and 3 that is 3 ×
					// 2 = 6 bytes.
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, element);
				}
			}
			if (DishHistoryId != 0) {
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(2, DishHistoryId);
			}
			return size;
		}
		
	}

}
