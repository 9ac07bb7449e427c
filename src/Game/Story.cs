/*
 * Defines a story record as a protocol-buffer message with an identifier, a progress state and a
 * list of node identifiers. Parsing creates an instance and merges tagged fields into it. WriteTo
 * skips an empty Id and the Unstarted state, so those decode back as defaults. CalcSerializedSize
 * follows the same rules as WriteTo.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;

namespace Game {
	#region Messages
	
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	public sealed class Story : pb::Message, IReadOnlyStory
	{
		public Story() {}
		
		private static readonly Story defaultInstance = new Story();
		
		public static Story DefaultInstance {
			get { return defaultInstance; }
		}
		
		public static class Types {
			/// <summary>
			/// Unstarted is zero and is never written, so a story missing field 2 reads as
			/// Unstarted.
			/// </summary>
			public enum State {
				Unstarted = 0,
				InProgress = 1,
				Locked = 2,
				End = 3,
			}
		}
		
		
		public string Id = "";
		public Types.State State = Types.State.Unstarted;
		public System.Collections.Generic.List<string> NodeIds = new System.Collections.Generic.List<string>();
		string IReadOnlyStory.Id {
			get => Id;
		}
		Types.State IReadOnlyStory.State {
			get => State;
		}
		/// <summary>
		/// Returns the same list object as the field, so the interface still gives access to the
		/// mutable list.
		/// </summary>
		scg::List<string> IReadOnlyStory.NodeIds {
			get => NodeIds;
		}

		public static Story CreateInstance() {
			Story instance = new Story();
			instance.Finish();
			return instance;
		}
		
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		public static Story ParseFrom(byte[] data) {
			Story instance = CreateInstance();
			instance.MergeFrom(data);
			return instance;
		}
		
		public static Story ParseFrom(global::System.IO.Stream input) {
			Story instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		
		public static Story ParseFrom(pb::CodedInputStream input) {
			Story instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		
		/// <summary>
		/// Tag 10 is field 1 as a string, 16 is field 2 as a varint enum, and 26 is field 3 as a
		/// string. Repeated tag 26 entries add to NodeIds, so merging twice accumulates ids.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input) {
			uint tag = 0;
			while (input.ReadTag(ref tag)) {
				switch (tag) {
					case 0:
						throw pb::InvalidProtocolBufferException.InvalidTag();
					case 10:
						input.ReadString(ref Id);
						break;
					case 16:
						input.ReadEnum<Types.State>(ref State);
						break;
					case 26:
						if (NodeIds == null) NodeIds = new scg::List<string>();
						input.ReadStringArray(tag, NodeIds);
						break;
					default:
						if (pb::WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						input.SkipField();
						break;
				}
			}
		}
		
		public override void WriteTo(pb::CodedOutputStream output) {
			if (Id != "") output.WriteString(1, Id);
			if (State != Types.State.Unstarted) {
				output.WriteEnum(2, (int) State, State);
			}
			if (NodeIds != null) output.WriteStringArray(3, NodeIds);
		}
		
		public override int SerializedSize {
			get { return CalcSerializedSize(); }
		}
		
		/// <summary>
		/// For two node ids "a" and "bc", the list part is (1+1) + (1+2) data bytes plus 2 tag
		/// bytes, which is 7.
		/// </summary>
		private int CalcSerializedSize() {
			int size = 0;
			if (Id != "") size += pb::CodedOutputStream.ComputeStringSize(1, Id);
			if (State != Types.State.Unstarted) {
				size += pb::CodedOutputStream.ComputeEnumSize(2, (int) State);
			}
			if (NodeIds != null) {
				int dataSize = 0;
				foreach (string element in NodeIds) {
					dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
				}
				size += dataSize;
				size += 1 * NodeIds.Count;
			}
			return size;
		}

		public static Story CreateEmpty() { return new Story(); }

		
	}
	
	#endregion
	
}

#endregion Designer generated code
