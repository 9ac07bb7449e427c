/*
 * Carries two int32 figure ids, owner and partner, as protocol buffer fields 1 and 2. ParseFrom
 * creates an instance via CreateInstance and fills it with MergeFrom, which reads tags until the
 * input runs out. WriteTo writes each id only when it is non-zero, and CalcSerializedSize applies
 * the same test, so SerializedSize equals the written byte count.
 */
namespace Command {
	public sealed class CollaboConstraintEndEventResponse : Google.ProtocolBuffers.Message {
		public int OwnerFigureId = 0;
		public int PartnerFigureId = 0;
		public CollaboConstraintEndEventResponse() {
		}
		
		public static CollaboConstraintEndEventResponse CreateInstance() {
			CollaboConstraintEndEventResponse def = new CollaboConstraintEndEventResponse();
			def.Finish();
			return def;
		}
		
		public static CollaboConstraintEndEventResponse CreateEmpty() {
			return new CollaboConstraintEndEventResponse();
		}
		
		/// <summary>
		/// Returns one shared static instance; its public fields can be changed, and the change
		/// affects every caller that reads it.
		/// </summary>
		public static CollaboConstraintEndEventResponse DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly CollaboConstraintEndEventResponse defaultInstance = new CollaboConstraintEndEventResponse();
		
		public static CollaboConstraintEndEventResponse ParseFrom(byte[] data)
		 {
			CollaboConstraintEndEventResponse def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static CollaboConstraintEndEventResponse ParseFrom(System.IO.Stream input) {
			CollaboConstraintEndEventResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static CollaboConstraintEndEventResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			CollaboConstraintEndEventResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
			uint tag = 0;
			while (input.ReadTag(ref tag)) {
				switch(tag) {
					case 0: 
						// A zero tag is never valid on the wire, so parsing aborts with an
						// exception.
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					default: {
						// An end-group tag ends this message when it is being read as a group; any
						// other unknown tag is skipped.
						if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						input.SkipField();
						break;
					}
					case 8: {
						input.ReadInt32(ref OwnerFigureId);
						break;
					}
					// Tag 16 is field 2 with varint wire type (2 << 3 | 0).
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
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, OwnerFigureId);
			}
			if (PartnerFigureId != 0) {
				// Example: OwnerFigureId = 5 and PartnerFigureId = 0 give 2 bytes, one tag byte
				// and one varint byte, because the zero partner is left out.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(2, PartnerFigureId);
			}
			return size;
		}
		
	}

}
