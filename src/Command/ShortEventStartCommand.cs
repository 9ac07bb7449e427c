/*
 * Encodes a string key, a string asset name and two int32 figure ids, owner and partner, as
 * protocol buffer fields 1 to 4. ParseFrom creates an instance with CreateInstance and fills it
 * through MergeFrom. WriteTo writes the fields in number order and skips empty strings and zero
 * ids, and CalcSerializedSize repeats those tests so SerializedSize matches the output.
 */
namespace Command {
	public sealed class ShortEventStartCommand : Google.ProtocolBuffers.Message {
		/// <summary>
		/// Empty strings are the defaults and are left off the wire.
		/// </summary>
		public string Key = "";
		public string AssetName = "";
		public int OwnerFigureId = 0;
		public int PartnerFigureId = 0;
		public ShortEventStartCommand() {
		}
		
		public static ShortEventStartCommand CreateInstance() {
			ShortEventStartCommand def = new ShortEventStartCommand();
			def.Finish();
			return def;
		}
		
		public static ShortEventStartCommand CreateEmpty() {
			return new ShortEventStartCommand();
		}
		
		public static ShortEventStartCommand DefaultInstance { 
			get {
				return defaultInstance;
			}
		}
				
		public override void Init() {
		}
		
		public override void Finish() {
		}
		
		private static readonly ShortEventStartCommand defaultInstance = new ShortEventStartCommand();
		
		public static ShortEventStartCommand ParseFrom(byte[] data)
		 {
			ShortEventStartCommand def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		
        public static ShortEventStartCommand ParseFrom(System.IO.Stream input) {
			ShortEventStartCommand def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public static ShortEventStartCommand ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			ShortEventStartCommand def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}
		
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
			uint tag = 0;
			while (input.ReadTag(ref tag)) {
				// The default branch is listed first, but C# still routes a tag with a matching
				// case label to that case; only unmatched tags reach the default.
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
					// Tag 10 is field 1, length-delimited (1 << 3 | 2); tag 18 below is field 2,
					// encoded the same way.
					case 10: {
						input.ReadString(ref Key);
						break;
					}
					case 18: {
						input.ReadString(ref AssetName);
						break;
					}
					// Tags 24 and 32 are fields 3 and 4 as varints.
					case 24: {
						input.ReadInt32(ref OwnerFigureId);
						break;
					}
					case 32: {
						input.ReadInt32(ref PartnerFigureId);
						break;
					}
				}
			}
		}
		
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			if (Key != "") {
				output.WriteString(1, Key);
			}
			if (AssetName != "") {
				output.WriteString(2, AssetName);
			}
			if (OwnerFigureId != 0) {
				output.WriteInt32(3, OwnerFigureId);
			}
			if (PartnerFigureId != 0) {
				output.WriteInt32(4, PartnerFigureId);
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
			if (Key != "") {
				// Example: Key = "ab" costs 1 tag byte + 1 length byte + 2 data bytes = 4 bytes.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Key);
			}
			if (AssetName != "") {
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, AssetName);
			}
			if (OwnerFigureId != 0) {
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(3, OwnerFigureId);
			}
			if (PartnerFigureId != 0) {
				// With every field at its default the total is 0, and WriteTo writes nothing.
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(4, PartnerFigureId);
			}
			return size;
		}
		
	}

}
