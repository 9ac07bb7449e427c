/*
 * Records use of an active skill as a protocol-buffer message: the acting figure, its target
 * figure and which skill slot was used. MergeFrom fills the three fields from tags 8, 16 and 24,
 * WriteTo leaves out any field still at its default, and CalcSerializedSize applies the same tests
 * so the size matches.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class UseActiveSkillResponse : pb::Message {
		public UseActiveSkillResponse() {}
		static readonly UseActiveSkillResponse defaultInstance = new UseActiveSkillResponse();
		public static UseActiveSkillResponse CreateInstance() { UseActiveSkillResponse result = new UseActiveSkillResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static UseActiveSkillResponse CreateEmpty() { return new UseActiveSkillResponse(); }
		public static UseActiveSkillResponse DefaultInstance { get { return defaultInstance; } }
		
		public int FigureId = 0;
		public int TargetFigureId = 0;
		public global::Game.SkillSlotData.Types.SlotType SlotType = global::Game.SkillSlotData.Types.SlotType.None;
		
		public override void Finish() {}

		public static UseActiveSkillResponse ParseFrom(byte[] data) { UseActiveSkillResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static UseActiveSkillResponse ParseFrom(global::System.IO.Stream input) { UseActiveSkillResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static UseActiveSkillResponse ParseFrom(pb::CodedInputStream input) { UseActiveSkillResponse result = CreateInstance(); result.MergeFrom(input); return result; }

		public override void MergeFrom(pb::CodedInputStream input) {
			uint tag = 0;
			while (input.ReadTag(ref tag)) {
				switch(tag) {
					case 0: {
						throw pb::InvalidProtocolBufferException.InvalidTag();
					}
					default: {
						if (pb::WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						input.SkipField();
						break;
					}
					case 8: {
						input.ReadInt32(ref FigureId);
						break;
					}
					case 16: {
						input.ReadInt32(ref TargetFigureId);
						break;
					}
					// Tag 24 is field 3 with the varint wire type, which carries the slot enum as
					// an integer.
					case 24: {
						input.ReadEnum(ref SlotType);
						break;
					}
				}
			}
			
			
		}
		public override void WriteTo(pb::CodedOutputStream output) {
			if (FigureId != 0) {
				output.WriteInt32(1, FigureId);
			}
			if (TargetFigureId != 0) {
				output.WriteInt32(2, TargetFigureId);
			}
			// None is the initializer, so a reader that sees no field 3 keeps None; a None slot
			// and a missing slot look the same.
			if (SlotType != global::Game.SkillSlotData.Types.SlotType.None) {
				output.WriteEnum(3, (int) SlotType, SlotType);
			}
		}
		
		public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
		
		private int CalcSerializedSize() {
			int size = 0;
			if (FigureId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, FigureId);
			}
			if (TargetFigureId != 0) {
				// For TargetFigureId = 300 this adds a tag byte and a two-byte varint, 3 bytes.
				size += pb::CodedOutputStream.ComputeInt32Size(2, TargetFigureId);
			}
			if (SlotType != global::Game.SkillSlotData.Types.SlotType.None) {
				// The enum is sized by its integer value, so a value from 1 to 127 adds 2 bytes:
				// tag 24 and one varint byte.
				size += pb::CodedOutputStream.ComputeEnumSize(3, (int) SlotType);
			}
			return size;
		}
	}
}
