/*
 * Carries one skill context id in protocol-buffer wire format and resolves it to a read-only skill
 * context when asked. ParseFrom creates an instance and lets MergeFrom fill it, while WriteTo and
 * CalcSerializedSize share the same skip-if-zero rule so the size matches the bytes written.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class ActionSkillResponse : pb::Message {
		public ActionSkillResponse() {}
		static readonly ActionSkillResponse defaultInstance = new ActionSkillResponse();
		public static ActionSkillResponse CreateInstance() { ActionSkillResponse result = new ActionSkillResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static ActionSkillResponse CreateEmpty() { return new ActionSkillResponse(); }
		/// <summary>
		/// The same static object is returned on every call, so writing its public field changes it
		/// for every caller.
		/// </summary>
		public static ActionSkillResponse DefaultInstance { get { return defaultInstance; } }
		
		public int SkillContextId = 0;
		
		public override void Finish() {}

		public static ActionSkillResponse ParseFrom(byte[] data) { ActionSkillResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static ActionSkillResponse ParseFrom(global::System.IO.Stream input) { ActionSkillResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static ActionSkillResponse ParseFrom(pb::CodedInputStream input) { ActionSkillResponse result = CreateInstance(); result.MergeFrom(input); return result; }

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
					// Tag 8 is field 1 sent as a varint, since a tag is (field number << 3) | wire
					// type.
					case 8: {
						input.ReadInt32(ref SkillContextId);
						break;
					}
				}
			}
			
			
		}
		public override void WriteTo(pb::CodedOutputStream output) {
			// A zero id is omitted, and a reader then keeps its initializer of 0.
			if (SkillContextId != 0) {
				output.WriteInt32(1, SkillContextId);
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
			return size;
		}
		public global::Game.IReadOnlySkillContext SkillContext
		{
			// Nothing is cached: each get passes the current SkillContextId to GetSkillContext.
			get { return global::Quabetro.Middleware.GameMaster.ReadField.GetSkillContext(SkillContextId); }
		}
	}
}
