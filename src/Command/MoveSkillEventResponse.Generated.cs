/*
 * Describes a skill-driven movement as a protocol-buffer message: frame count, distance, a
 * direction vector held as a nested message, a curve, a height, an easing kind, a target figure
 * and four flags. MergeFrom switches on raw tags and writes each value into its field, and WriteTo
 * writes fields in ascending field-number order, leaving out any still at its default.
 * CalcSerializedSize mirrors WriteTo test for test, so a field added to one must be added to the
 * other with the same condition and field number.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class MoveSkillEventResponse : pb::Message {
		public MoveSkillEventResponse() {}
		static readonly MoveSkillEventResponse defaultInstance = new MoveSkillEventResponse();
		public static MoveSkillEventResponse CreateInstance() { MoveSkillEventResponse result = new MoveSkillEventResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static MoveSkillEventResponse CreateEmpty() { return new MoveSkillEventResponse(); }
		public static MoveSkillEventResponse DefaultInstance { get { return defaultInstance; } }
		
		public int MoveFrame = 0;
		public float MoveDistance = 0F;
		/// <summary>
		/// MoveDir starts as a non-null empty vector, so WriteTo sends it even when nothing set it.
		/// </summary>
		public global::Game.QuabetroVector3 MoveDir = new global::Game.QuabetroVector3 {};
		public global::Game.CurveType Curve = global::Game.CurveType.Straight;
		public float Height = 0F;
		public global::Game.Ease Ease = global::Game.Ease.NoneEase;
		public int TargetFigureId = 0;
		public bool IsClashToWall = false;
		public bool IsMoveInRotateDir = false;
		public bool IsMoveInMoveDir = false;
		public bool NoNavMesh = false;
		
		public override void Finish() {}

		public static MoveSkillEventResponse ParseFrom(byte[] data) { MoveSkillEventResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static MoveSkillEventResponse ParseFrom(global::System.IO.Stream input) { MoveSkillEventResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static MoveSkillEventResponse ParseFrom(pb::CodedInputStream input) { MoveSkillEventResponse result = CreateInstance(); result.MergeFrom(input); return result; }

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
						input.ReadInt32(ref MoveFrame);
						break;
					}
					// Tag 29 is field 3 with wire type 5, a fixed four-byte float ((3 << 3) | 5).
					case 29: {
						input.ReadFloat(ref MoveDistance);
						break;
					}
					// The nested message is read into the existing MoveDir object rather than a
					// new one being assigned.
					case 34: {
						input.ReadMessage(MoveDir);
						break;
					}
					case 40: {
						input.ReadEnum(ref Curve);
						break;
					}
					case 53: {
						input.ReadFloat(ref Height);
						break;
					}
					case 56: {
						input.ReadEnum(ref Ease);
						break;
					}
					case 64: {
						input.ReadInt32(ref TargetFigureId);
						break;
					}
					case 72: {
						input.ReadBool(ref IsClashToWall);
						break;
					}
					case 80: {
						input.ReadBool(ref IsMoveInRotateDir);
						break;
					}
					case 88: {
						input.ReadBool(ref IsMoveInMoveDir);
						break;
					}
					case 96: {
						input.ReadBool(ref NoNavMesh);
						break;
					}
				}
			}
			
			
		}
		public override void WriteTo(pb::CodedOutputStream output) {
			if (MoveFrame != 0) {
				output.WriteInt32(1, MoveFrame);
			}
			if (MoveDistance != 0F) {
				output.WriteFloat(3, MoveDistance);
			}
			// Unlike the scalar fields, this test is for null only, so an empty vector still costs
			// a tag byte and a length byte.
			if (MoveDir != null) {
				output.WriteMessage(4, MoveDir);
			}
			// Straight is the default curve and is not sent; a reader that gets no field 5 keeps
			// Straight.
			if (Curve != global::Game.CurveType.Straight) {
				output.WriteEnum(5, (int) Curve, Curve);
			}
			// Height is compared with 0F, and -0F compares equal, so a negative zero is skipped
			// and read back as 0.
			if (Height != 0F) {
				output.WriteFloat(6, Height);
			}
			if (Ease != global::Game.Ease.NoneEase) {
				output.WriteEnum(7, (int) Ease, Ease);
			}
			if (TargetFigureId != 0) {
				output.WriteInt32(8, TargetFigureId);
			}
			// Each flag is written only when true, and false is what a reader keeps when the field
			// is absent.
			if (IsClashToWall != false) {
				output.WriteBool(9, IsClashToWall);
			}
			if (IsMoveInRotateDir != false) {
				output.WriteBool(10, IsMoveInRotateDir);
			}
			if (IsMoveInMoveDir != false) {
				output.WriteBool(11, IsMoveInMoveDir);
			}
			if (NoNavMesh != false) {
				output.WriteBool(12, NoNavMesh);
			}
		}
		
		public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
		
		private int CalcSerializedSize() {
			int size = 0;
			if (MoveFrame != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, MoveFrame);
			}
			if (MoveDistance != 0F) {
				// A non-zero distance always adds 5 bytes here: a one-byte tag of 29 and four data
				// bytes.
				size += pb::CodedOutputStream.ComputeFloatSize(3, MoveDistance);
			}
			if (MoveDir != null) {
				size += pb::CodedOutputStream.ComputeMessageSize(4, MoveDir);
			}
			if (Curve != global::Game.CurveType.Straight) {
				size += pb::CodedOutputStream.ComputeEnumSize(5, (int) Curve);
			}
			if (Height != 0F) {
				size += pb::CodedOutputStream.ComputeFloatSize(6, Height);
			}
			if (Ease != global::Game.Ease.NoneEase) {
				size += pb::CodedOutputStream.ComputeEnumSize(7, (int) Ease);
			}
			if (TargetFigureId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(8, TargetFigureId);
			}
			if (IsClashToWall != false) {
				// A true flag costs 2 bytes: tag 72 and a single value byte.
				size += pb::CodedOutputStream.ComputeBoolSize(9, IsClashToWall);
			}
			if (IsMoveInRotateDir != false) {
				size += pb::CodedOutputStream.ComputeBoolSize(10, IsMoveInRotateDir);
			}
			if (IsMoveInMoveDir != false) {
				size += pb::CodedOutputStream.ComputeBoolSize(11, IsMoveInMoveDir);
			}
			if (NoNavMesh != false) {
				size += pb::CodedOutputStream.ComputeBoolSize(12, NoNavMesh);
			}
			return size;
		}
	}
}
