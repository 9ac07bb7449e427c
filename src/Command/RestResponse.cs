/*
 * Carries two int32 lists, FigureIds and HealFigureIds, as repeated protocol buffer fields 1 and
 * 2. ParseFrom builds an instance with CreateInstance, and MergeFrom appends every id it reads to
 * the matching list. WriteTo writes each non-null list, and CalcSerializedSize adds a
 * tag-plus-varint size for each element to give SerializedSize.
 */
namespace Command {
	public sealed class RestResponse : Google.ProtocolBuffers.Message {
		public System.Collections.Generic.List<int> FigureIds = new System.Collections.Generic.List<int>();
		/// <summary>
		/// Independent of FigureIds; the code places no overlap or order rule between the two
		/// lists.
		/// </summary>
		public System.Collections.Generic.List<int> HealFigureIds = new System.Collections.Generic.List<int>();
		public RestResponse() {
		}
		
		public static RestResponse CreateInstance() {
			RestResponse def = new RestResponse();
			def.Finish();
			return def;
		}
		
		public static RestResponse CreateEmpty() {
			return new RestResponse();
		}
		
		public static RestResponse DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly RestResponse defaultInstance = new RestResponse();
		
		public static RestResponse ParseFrom(byte[] data)
		 {
			RestResponse def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static RestResponse ParseFrom(System.IO.Stream input) {
			RestResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static RestResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			RestResponse def = CreateInstance();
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
					// Field 1 is accepted unpacked (tag 8, one varint) or packed (tag 10, one
					// length-delimited run).
					case 8:
					case 10: {
						if (FigureIds == null) FigureIds = new System.Collections.Generic.List<int>();
						input.ReadInt32Array(tag, FigureIds);
						
						break;
					}
					// The same pair applies to field 2: tag 16 is unpacked and tag 18 is packed.
					case 16:
					case 18: {
						// Restores a list that a caller nulled out, so reading never appends to
						// null.
						if (HealFigureIds == null) HealFigureIds = new System.Collections.Generic.List<int>();
						input.ReadInt32Array(tag, HealFigureIds);
						
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (FigureIds != null)
			 {
				output.WriteInt32Array(1, FigureIds);
			}
			if (HealFigureIds != null)
			 {
				output.WriteInt32Array(2, HealFigureIds);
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
			if (FigureIds != null){
				foreach(int element in FigureIds) {
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, element);
				}
			}
			if (HealFigureIds != null){
				// Example: FigureIds [1, 2] and HealFigureIds [7] sum to 2 + 2 + 2 = 6 bytes.
				foreach(int element in HealFigureIds) {
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(2, element);
				}
			}
			return size;
		}
		
	}

}
