/*
 * Serializes a pair of int32 figure ids, owner and partner, as protocol buffer fields 1 and 2. The
 * ParseFrom overloads create an instance and fill it through MergeFrom. WriteTo drops zero ids,
 * and CalcSerializedSize uses the same checks, so SerializedSize and the written bytes agree.
 */
namespace Command {
	public sealed class CollaboEndEventResponse : Google.ProtocolBuffers.Message {
		public int OwnerFigureId = 0;
		public int PartnerFigureId = 0;
		public CollaboEndEventResponse() {
		}
		
		public static CollaboEndEventResponse CreateInstance() {
			CollaboEndEventResponse def = new CollaboEndEventResponse();
			def.Finish();
			return def;
		}
		
		public static CollaboEndEventResponse CreateEmpty() {
			return new CollaboEndEventResponse();
		}
		
		/// <summary>
		/// A single static instance shared by all callers; because its fields are public, altering
		/// them alters it for everyone.
		/// </summary>
		public static CollaboEndEventResponse DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly CollaboEndEventResponse defaultInstance = new CollaboEndEventResponse();
		
		public static CollaboEndEventResponse ParseFrom(byte[] data)
		 {
			CollaboEndEventResponse def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static CollaboEndEventResponse ParseFrom(System.IO.Stream input) {
			CollaboEndEventResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static CollaboEndEventResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			CollaboEndEventResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
			uint tag = 0;
			// Reading continues until ReadTag reports no more tags. When a field repeats, the last
			// value read wins because each read assigns the field.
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
					// Tag 8 is field 1 as a varint (1 << 3 | 0).
					case 8: {
						input.ReadInt32(ref OwnerFigureId);
						break;
					}
					case 16: {
						input.ReadInt32(ref PartnerFigureId);
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (OwnerFigureId != 0) {
				output.WriteInt32(1, OwnerFigureId);
			}
			if (PartnerFigureId != 0) {
				output.WriteInt32(2, PartnerFigureId);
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
			if (OwnerFigureId != 0) {
				// Example: OwnerFigureId = 200 needs 1 tag byte plus a 2-byte varint, while a
				// negative id costs a 10-byte varint.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, OwnerFigureId);
			}
			if (PartnerFigureId != 0) {
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(2, PartnerFigureId);
			}
			return size;
		}
		
	}

}
