/*
 * Marks the start of a skill event as a protocol-buffer message with no fields. Its MergeFrom
 * skips every field it meets, WriteTo emits nothing, and CalcSerializedSize returns 0, so a
 * serialized instance is zero bytes long.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {

	public sealed class StartSkillEventResponse : pb::Message {
		public StartSkillEventResponse() {}
		static readonly StartSkillEventResponse defaultInstance = new StartSkillEventResponse();
		public static StartSkillEventResponse CreateInstance() { StartSkillEventResponse result = new StartSkillEventResponse(); result.Finish(); return result; }
		public override void Init() { }
		public static StartSkillEventResponse CreateEmpty() { return new StartSkillEventResponse(); }
		public static StartSkillEventResponse DefaultInstance { get { return defaultInstance; } }
		
		
		public override void Finish() {}

		public static StartSkillEventResponse ParseFrom(byte[] data) { StartSkillEventResponse result = CreateInstance(); result.MergeFrom(data); return result; }
		public static StartSkillEventResponse ParseFrom(global::System.IO.Stream input) { StartSkillEventResponse result = CreateInstance(); result.MergeFrom(input); return result; }
		public static StartSkillEventResponse ParseFrom(pb::CodedInputStream input) { StartSkillEventResponse result = CreateInstance(); result.MergeFrom(input); return result; }

		/// <summary>
		/// Even with no fields, a zero tag still throws and an end-group tag still ends reading;
		/// any other content is skipped and discarded.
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
				}
			}
			
			
		}
		public override void WriteTo(pb::CodedOutputStream output) {
		}
		
		public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
		
		/// <summary>
		/// Returns 0 to match WriteTo writing no bytes; adding a field means updating both.
		/// </summary>
		private int CalcSerializedSize() {
			int size = 0;
			return size;
		}
	}
}
