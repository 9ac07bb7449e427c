/*
 * Describes a figure id, a nested Game.QuabetroVector3 position and a fade flag as protocol buffer
 * fields 1 to 3. ParseFrom creates an instance and lets MergeFrom fill it tag by tag. WriteTo
 * emits the id if non-zero, the position if non-null and the flag if true, and CalcSerializedSize
 * mirrors those tests for SerializedSize.
 */
namespace Command {
	public sealed class PositionWarpResponse : Google.ProtocolBuffers.Message {
		public int FigureId = 0;
		/// <summary>
		/// Created up front, so WriteTo includes the position even when it was never assigned,
		/// unless a caller sets it to null.
		/// </summary>
		public Game.QuabetroVector3 Position = new Game.QuabetroVector3();
		public bool UseVisibleFade = false;
		public PositionWarpResponse() {
		}
		
		public static PositionWarpResponse CreateInstance() {
			PositionWarpResponse def = new PositionWarpResponse();
			def.Finish();
			return def;
		}
		
		public static PositionWarpResponse CreateEmpty() {
			return new PositionWarpResponse();
		}
		
		public static PositionWarpResponse DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly PositionWarpResponse defaultInstance = new PositionWarpResponse();
		
		public static PositionWarpResponse ParseFrom(byte[] data)
		 {
			PositionWarpResponse def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static PositionWarpResponse ParseFrom(System.IO.Stream input) {
			PositionWarpResponse def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static PositionWarpResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			PositionWarpResponse def = CreateInstance();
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
					// Tag 18 is field 2, length-delimited; ReadMessage reads into the existing
					// Position object, and the field reference is not replaced.
					case 18: {
						input.ReadMessage(Position);
						break;
					}
					// Tag 24 is field 3 as a varint (3 << 3 | 0).
					case 24: {
						input.ReadBool(ref UseVisibleFade);
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (FigureId != 0) {
				output.WriteInt32(1, FigureId);
			}
			if (Position != null) {
				output.WriteMessage(2, Position);
			}
			// Only true is written, so false and absent read back the same.
			if (UseVisibleFade != false) {
				output.WriteBool(3, UseVisibleFade);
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
			if (Position != null) {
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(2, Position);
			}
			if (UseVisibleFade != false) {
				// A true flag costs 2 bytes: 1 tag byte and 1 value byte.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize(3, UseVisibleFade);
			}
			return size;
		}
		
	}

}
