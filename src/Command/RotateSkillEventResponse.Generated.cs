/*
 * Describes a skill-driven rotation as a protocol-buffer message: a frame count, a target figure,
 * a degree value, a fixed flag and a direction. MergeFrom and WriteTo use field numbers 1 to 5 in
 * order, CalcSerializedSize mirrors WriteTo's skip rules, and two read-only helpers derive checks
 * from the decoded fields.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class RotateSkillEventResponse : pb::Message {
		public RotateSkillEventResponse() {}
		static readonly RotateSkillEventResponse defaultInstance = new RotateSkillEventResponse();
		public static RotateSkillEventResponse CreateInstance() { RotateSkillEventResponse result = new RotateSkillEventResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static RotateSkillEventResponse CreateEmpty() { return new RotateSkillEventResponse(); }
		public static RotateSkillEventResponse DefaultInstance { get { return defaultInstance; } }
		
		public int RotateFrame = 0;
		public int TargetFigureId = 0;
		public float Degree = 0F;
		public bool IsFixed = false;
		public global::Game.Directions Direction = global::Game.Directions.Center;
		
		public override void Finish() {}

		public static RotateSkillEventResponse ParseFrom(byte[] data) { RotateSkillEventResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static RotateSkillEventResponse ParseFrom(global::System.IO.Stream input) { RotateSkillEventResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static RotateSkillEventResponse ParseFrom(pb::CodedInputStream input) { RotateSkillEventResponse result = CreateInstance(); result.MergeFrom(input); return result; }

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
						input.ReadInt32(ref RotateFrame);
						break;
					}
					// Tag 16 is field 2 as a varint; tag 32 below is field 4 as a varint and tag
					// 29 is field 3 as a four-byte float.
					case 16: {
						input.ReadInt32(ref TargetFigureId);
						break;
					}
					case 29: {
						input.ReadFloat(ref Degree);
						break;
					}
					case 32: {
						input.ReadBool(ref IsFixed);
						break;
					}
					case 40: {
						input.ReadEnum(ref Direction);
						break;
					}
				}
			}
			
			
		}
		/// <summary>
		/// Fields are written in ascending field-number order, 1 through 5.
		/// </summary>
		public override void WriteTo(pb::CodedOutputStream output) {
			if (RotateFrame != 0) {
				output.WriteInt32(1, RotateFrame);
			}
			if (TargetFigureId != 0) {
				output.WriteInt32(2, TargetFigureId);
			}
			// -0F compares equal to 0F, so a negative zero degree is not written and reads back as
			// 0.
			if (Degree != 0F) {
				output.WriteFloat(3, Degree);
			}
			if (IsFixed != false) {
				output.WriteBool(4, IsFixed);
			}
			// Center is the initializer, so a rotation with no direction on the wire keeps Center.
			if (Direction != global::Game.Directions.Center) {
				output.WriteEnum(5, (int) Direction, Direction);
			}
		}
		
		public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
		
		private int CalcSerializedSize() {
			int size = 0;
			if (RotateFrame != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, RotateFrame);
			}
			if (TargetFigureId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(2, TargetFigureId);
			}
			// A non-zero degree adds 5 bytes: tag 29 in one byte and a four-byte float.
			if (Degree != 0F) {
				size += pb::CodedOutputStream.ComputeFloatSize(3, Degree);
			}
			if (IsFixed != false) {
				size += pb::CodedOutputStream.ComputeBoolSize(4, IsFixed);
			}
			if (Direction != global::Game.Directions.Center) {
				size += pb::CodedOutputStream.ComputeEnumSize(5, (int) Direction);
			}
			return size;
		}
		/// <summary>
		/// True only for a positive frame count; 0, the value kept when field 1 is absent, and any
		/// negative count give false.
		/// </summary>
		public bool IsValidRotate { get { return RotateFrame > 0; } }
		//回転が移動方向固定の回転のみか
		public bool IsMoveRotate { get { return Direction == global::Game.Directions.MoveDir; } }
	}
}
