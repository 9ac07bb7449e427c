/*
 * Describes a skill's area effect as a protocol-buffer message: the skill context id, a prefab
 * name, distance, range and scale, an active frame, a position figure, a direction, a room-center
 * flag and two angles. Reading and writing follow the same pattern as the other responses, with
 * fields absent on the wire left at their initializers and default-valued fields left out on
 * write. The SkillContext property turns the stored id into a skill context through
 * GetSkillContext each time it is read.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class RangeSkillEventResponse : pb::Message {
		public RangeSkillEventResponse() {}
		static readonly RangeSkillEventResponse defaultInstance = new RangeSkillEventResponse();
		public static RangeSkillEventResponse CreateInstance() { RangeSkillEventResponse result = new RangeSkillEventResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static RangeSkillEventResponse CreateEmpty() { return new RangeSkillEventResponse(); }
		public static RangeSkillEventResponse DefaultInstance { get { return defaultInstance; } }
		
		public int SkillContextId = 0;
		public string PrefabName = "";
		public float Distance = 0F;
		public float Range = 0F;
		public float Scale = 0F;
		public int ActiveFrame = 0;
		public int PositionFigureId = 0;
		public global::Game.Directions Direction = global::Game.Directions.Center;
		public bool RoomCenter = false;
		public float HorizontalAngle = 0F;
		public float VerticalAngle = 0F;
		
		public override void Finish() {}

		public static RangeSkillEventResponse ParseFrom(byte[] data) { RangeSkillEventResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static RangeSkillEventResponse ParseFrom(global::System.IO.Stream input) { RangeSkillEventResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static RangeSkillEventResponse ParseFrom(pb::CodedInputStream input) { RangeSkillEventResponse result = CreateInstance(); result.MergeFrom(input); return result; }

		/// <summary>
		/// The cases are matched against whole tags, so a field sent with an unexpected wire type
		/// falls to the default branch and is skipped instead of read.
		/// </summary>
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
						input.ReadInt32(ref SkillContextId);
						break;
					}
					case 18: {
						input.ReadString(ref PrefabName);
						break;
					}
					// Tags 29, 37, 45, 85 and 93 are fields 3, 4, 5, 10 and 11 with wire type 5,
					// the four-byte float encoding.
					case 29: {
						input.ReadFloat(ref Distance);
						break;
					}
					case 37: {
						input.ReadFloat(ref Range);
						break;
					}
					case 45: {
						input.ReadFloat(ref Scale);
						break;
					}
					// Tag 48 is field 6 as a varint ((6 << 3) | 0).
					case 48: {
						input.ReadInt32(ref ActiveFrame);
						break;
					}
					case 56: {
						input.ReadInt32(ref PositionFigureId);
						break;
					}
					case 64: {
						input.ReadEnum(ref Direction);
						break;
					}
					case 72: {
						input.ReadBool(ref RoomCenter);
						break;
					}
					case 85: {
						input.ReadFloat(ref HorizontalAngle);
						break;
					}
					case 93: {
						input.ReadFloat(ref VerticalAngle);
						break;
					}
				}
			}
			
			
		}
		public override void WriteTo(pb::CodedOutputStream output) {
			if (SkillContextId != 0) {
				output.WriteInt32(1, SkillContextId);
			}
			// An empty PrefabName is skipped, matching the "" a reader starts with.
			if (PrefabName != "") {
				output.WriteString(2, PrefabName);
			}
			if (Distance != 0F) {
				output.WriteFloat(3, Distance);
			}
			if (Range != 0F) {
				output.WriteFloat(4, Range);
			}
			if (Scale != 0F) {
				output.WriteFloat(5, Scale);
			}
			if (ActiveFrame != 0) {
				output.WriteInt32(6, ActiveFrame);
			}
			if (PositionFigureId != 0) {
				output.WriteInt32(7, PositionFigureId);
			}
			// Center is not written; a reader that gets no field 8 keeps Center.
			if (Direction != global::Game.Directions.Center) {
				output.WriteEnum(8, (int) Direction, Direction);
			}
			if (RoomCenter != false) {
				output.WriteBool(9, RoomCenter);
			}
			if (HorizontalAngle != 0F) {
				output.WriteFloat(10, HorizontalAngle);
			}
			if (VerticalAngle != 0F) {
				output.WriteFloat(11, VerticalAngle);
			}
		}
		
		public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
		
		private int CalcSerializedSize() {
			int size = 0;
			if (SkillContextId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, SkillContextId);
			}
			// For PrefabName = "ab" this adds 1 tag byte, 1 length byte and 2 data bytes, 4 in
			// all.
			if (PrefabName != "") {
				size += pb::CodedOutputStream.ComputeStringSize(2, PrefabName);
			}
			if (Distance != 0F) {
				size += pb::CodedOutputStream.ComputeFloatSize(3, Distance);
			}
			if (Range != 0F) {
				size += pb::CodedOutputStream.ComputeFloatSize(4, Range);
			}
			if (Scale != 0F) {
				size += pb::CodedOutputStream.ComputeFloatSize(5, Scale);
			}
			if (ActiveFrame != 0) {
				// For ActiveFrame = 300 this adds a tag byte and a two-byte varint, 3 in all.
				size += pb::CodedOutputStream.ComputeInt32Size(6, ActiveFrame);
			}
			if (PositionFigureId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(7, PositionFigureId);
			}
			if (Direction != global::Game.Directions.Center) {
				size += pb::CodedOutputStream.ComputeEnumSize(8, (int) Direction);
			}
			if (RoomCenter != false) {
				size += pb::CodedOutputStream.ComputeBoolSize(9, RoomCenter);
			}
			// Field 10's tag, 85, is below 128 and fits in one byte, so a non-zero angle adds 1 +
			// 4 = 5 bytes.
			if (HorizontalAngle != 0F) {
				size += pb::CodedOutputStream.ComputeFloatSize(10, HorizontalAngle);
			}
			if (VerticalAngle != 0F) {
				size += pb::CodedOutputStream.ComputeFloatSize(11, VerticalAngle);
			}
			return size;
		}
		public global::Game.IReadOnlySkillContext SkillContext
		{
			// Not cached: each read passes the current SkillContextId to GetSkillContext, so
			// changing the id changes what comes back.
			get { return global::Quabetro.Middleware.GameMaster.ReadField.GetSkillContext(SkillContextId); }
		}
	}
}
