/*
 * Defines map-generation master data as protocol buffer messages on the Google.ProtocolBuffers
 * runtime. Each class pairs public fields with a hand-written tag-switch decoder and an encoder
 * that skips defaults. Data comes in through a static ParseFrom, which makes a fresh instance with
 * CreateInstance and hands the input to MergeFrom. It goes out through WriteTo, and SerializedSize
 * computes the byte count with a parallel set of checks. Each class keeps one shared static
 * DefaultInstance and has empty Init and Finish hooks. MapCorridor and Connectable add helpers
 * that call into the dungeon code for a random width and for direction numbers.
 */
using System;
using System.Collections.Generic;
using Game;
using Google.ProtocolBuffers;
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {
	#region Messages
	public sealed partial class SectionLot : pb::Message {
		/// <summary>
		/// Built once when the type loads and shared by every caller of DefaultInstance. Its fields
		/// are public and mutable, so writing to it changes what every other reader of
		/// DefaultInstance sees.
		/// </summary>
		private static readonly SectionLot defaultInstance = new SectionLot();
		public SectionLot() {
		}

		/// <summary>
		/// Calls Finish even though Finish does no work, so the result equals what CreateEmpty
		/// returns. Every ParseFrom overload starts from this method.
		/// </summary>
		public static SectionLot CreateInstance()
		{
			var result = new SectionLot();
			result.Finish();
			return result;
		}

		/// <summary>
		/// Differs from CreateInstance only by not calling the empty Finish hook.
		/// </summary>
		public static SectionLot CreateEmpty()
		{
			return new SectionLot();
		}
		public static SectionLot DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}

		#region Fields
		/// <summary>
		/// These initial values are the same zero values that WriteTo leaves out, so an untouched
		/// instance serializes to zero bytes and parses back unchanged.
		/// </summary>
		public string Name = "";
		public int Weight = 0;
		public int Food = 0;
		#endregion

		#region Parse from binary
		/// <summary>
		/// Each ParseFrom overload merges into a freshly created instance through the inherited
		/// MergeFrom overloads, so the result never shares field values or lists with an earlier
		/// parse.
		/// </summary>
		public static SectionLot ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static SectionLot ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static SectionLot ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		/// <summary>
		/// Reads tags until the stream reports none left. A tag packs the field number and wire
		/// type as (field &lt;&lt; 3) | type, so 10 is field 1 length-delimited, 16 is field 2
		/// varint and 24 is field 3 varint. A scalar that appears twice is overwritten, so the last
		/// occurrence wins.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				// Tag 0 would mean field number 0, which protobuf does not allow, so reading stops
				// with an exception instead of skipping it.
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				// An end-group tag means this message was read as an embedded group and its end
				// has been reached. Any other unknown tag is skipped, so data carrying extra
				// fields still parses.
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 10:
					{
						input.ReadString(ref Name);
						break;
					}
				case 16:
					{
						input.ReadInt32(ref Weight);
						break;
					}
				case 24:
					{
						input.ReadInt32(ref Food);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		/// <summary>
		/// Writes fields in field-number order and omits any field equal to its initial value. A
		/// reader then keeps that initial value, so zero and absent round-trip the same way.
		/// </summary>
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (Name != "") {
				output.WriteString(1, Name);
			}
			if (Weight != 0) {
				output.WriteInt32(2, Weight);
			}
			if (Food != 0) {
				output.WriteInt32(3, Food);
			}
		}

		/// <summary>
		/// Recomputed on every read and never cached, so it always follows the current field
		/// values.
		/// </summary>
		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		/// <summary>
		/// Mirrors WriteTo check for check, adding tag bytes plus payload for each field. For
		/// example, Weight = 5 costs 1 tag byte plus 1 varint byte, 2 in all. A negative Weight is
		/// sign-extended to a 10-byte varint and costs 11.
		/// </summary>
		private int CalcSerializedSize() {
			int size = 0;
			if (Name != "") {
				size += pb::CodedOutputStream.ComputeStringSize(1, Name);
			}
			if (Weight != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(2, Weight);
			}
			if (Food != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(3, Food);
			}
			return size;
		}
		#endregion

		/// <summary>
		/// Prints only Name and Weight, so a lot named Hall with weight 3 gives "Hall, 3". Food is
		/// not shown.
		/// </summary>
		public override string ToString()
		{
			return $"{Name}, {Weight}";
		}
	}

	public sealed partial class AttachRoom : pb::Message {
		/// <summary>
		/// Shared the same way as the other classes' default instances. Its mutable public fields
		/// make it a poor place to store per-room changes.
		/// </summary>
		private static readonly AttachRoom defaultInstance = new AttachRoom();
		public AttachRoom() {
		}

		public static AttachRoom CreateInstance()
		{
			var result = new AttachRoom();
			result.Finish();
			return result;
		}

		public static AttachRoom CreateEmpty()
		{
			return new AttachRoom();
		}
		public static AttachRoom DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}

		#region Fields
		/// <summary>
		/// Eight fields, numbered 1 to 8 in declaration order. Food is a 32-bit float and the only
		/// fixed-width field in these messages.
		/// </summary>
		public string Id = "";
		public string Name = "";
		public string Story = "";
		public int Weight = 0;
		public bool Once = false;
		public int Ratio = 0;
		public string Type = "";
		public float Food = 0F;
		#endregion

		#region Parse from binary
		public static AttachRoom ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static AttachRoom ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static AttachRoom ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		/// <summary>
		/// Tags 10, 18, 26 and 58 are strings for fields 1, 2, 3 and 7. Tags 32, 40 and 48 are
		/// varints for fields 4 to 6. Tag 69 is field 8 with wire type 5, a 4-byte fixed value read
		/// as a float.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 10:
					{
						input.ReadString(ref Id);
						break;
					}
				case 18:
					{
						input.ReadString(ref Name);
						break;
					}
				case 26:
					{
						input.ReadString(ref Story);
						break;
					}
				case 32:
					{
						input.ReadInt32(ref Weight);
						break;
					}
				case 40:
					{
						input.ReadBool(ref Once);
						break;
					}
				case 48:
					{
						input.ReadInt32(ref Ratio);
						break;
					}
				case 58:
					{
						input.ReadString(ref Type);
						break;
					}
				case 69:
					{
						input.ReadFloat(ref Food);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (Id != "") {
				output.WriteString(1, Id);
			}
			if (Name != "") {
				output.WriteString(2, Name);
			}
			if (Story != "") {
				output.WriteString(3, Story);
			}
			if (Weight != 0) {
				output.WriteInt32(4, Weight);
			}
			// Once is written only when true, so false and absent are the same on the wire.
			if (Once != false) {
				output.WriteBool(5, Once);
			}
			if (Ratio != 0) {
				output.WriteInt32(6, Ratio);
			}
			if (Type != "") {
				output.WriteString(7, Type);
			}
			// The comparison with 0F treats both 0.0 and -0.0 as default and leaves them out. A
			// NaN compares unequal to zero, so it is written.
			if (Food != 0F) {
				output.WriteFloat(8, Food);
			}
		}

		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		/// <summary>
		/// Each string counts its tag, length prefix and UTF-8 bytes. A nonzero Food always adds 5
		/// bytes (1 tag plus 4 data), and a true Once adds 2.
		/// </summary>
		private int CalcSerializedSize() {
			int size = 0;
			if (Id != "") {
				size += pb::CodedOutputStream.ComputeStringSize(1, Id);
			}
			if (Name != "") {
				size += pb::CodedOutputStream.ComputeStringSize(2, Name);
			}
			if (Story != "") {
				size += pb::CodedOutputStream.ComputeStringSize(3, Story);
			}
			if (Weight != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(4, Weight);
			}
			if (Once != false) {
				size += pb::CodedOutputStream.ComputeBoolSize(5, Once);
			}
			if (Ratio != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(6, Ratio);
			}
			if (Type != "") {
				size += pb::CodedOutputStream.ComputeStringSize(7, Type);
			}
			if (Food != 0F) {
				size += pb::CodedOutputStream.ComputeFloatSize(8, Food);
			}
			return size;
		}
		#endregion

	}

	public sealed partial class AreaLots : pb::Message {
		private static readonly AreaLots defaultInstance = new AreaLots();
		public AreaLots() {
		}

		public static AreaLots CreateInstance()
		{
			var result = new AreaLots();
			result.Finish();
			return result;
		}

		public static AreaLots CreateEmpty()
		{
			return new AreaLots();
		}
		public static AreaLots DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}

		#region Fields
		/// <summary>
		/// Num is varint field 1. Area is repeated field 2 and starts as an empty list rather than
		/// null.
		/// </summary>
		public int Num = 0;
		public scg::List<int> Area = new scg::List<int>();
		#endregion

		#region Parse from binary
		public static AreaLots ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static AreaLots ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static AreaLots ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		/// <summary>
		/// Area accepts both tag 16, a single unpacked varint element, and tag 18, a
		/// length-delimited packed run, because ReadInt32Array receives the tag that was read.
		/// Elements are appended, so merging twice into one instance concatenates the lists.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 8:
					{
						input.ReadInt32(ref Num);
						break;
					}
				case 16:
				case 18:
					{
						// Restores a list if a caller set the public field to null before merging.
						if (Area == null) { Area = new scg::List<int>(); }
						input.ReadInt32Array(tag, Area);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (Num != 0) {
				output.WriteInt32(1, Num);
			}
			// Null is the only case skipped here. An empty list is passed to WriteInt32Array as
			// is.
			if (Area != null) {
				output.WriteInt32Array(2, Area);
			}
		}

		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		private int CalcSerializedSize() {
			int size = 0;
			if (Num != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, Num);
			}
			// Counts a tag byte plus a varint for each element. For example, Area [3, 300] gives
			// (1+1) + (1+2) = 5 bytes, and Num adds nothing while it is 0.
			if (Area != null) {
				foreach (int element in Area) {
					size += pb::CodedOutputStream.ComputeInt32Size(2, element);
				}
			}
			return size;
		}
		#endregion

	}

	public sealed partial class MapArea : pb::Message {
		private static readonly MapArea defaultInstance = new MapArea();
		public MapArea() {
		}

		public static MapArea CreateInstance()
		{
			var result = new MapArea();
			result.Finish();
			return result;
		}

		public static MapArea CreateEmpty()
		{
			return new MapArea();
		}
		public static MapArea DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}

		#region Fields
		public int AreaId = 0;
		public string Tmx = "";
		public int Weight = 0;
		#endregion

		#region Parse from binary
		public static MapArea ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static MapArea ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static MapArea ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		/// <summary>
		/// Tag 18 is field 2 length-delimited and fills Tmx. Tags 8 and 24 are the two varints. An
		/// AreaId of 0 cannot be told apart from a missing one, since WriteTo never emits zeros.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 8:
					{
						input.ReadInt32(ref AreaId);
						break;
					}
				case 18:
					{
						input.ReadString(ref Tmx);
						break;
					}
				case 24:
					{
						input.ReadInt32(ref Weight);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (AreaId != 0) {
				output.WriteInt32(1, AreaId);
			}
			if (Tmx != "") {
				output.WriteString(2, Tmx);
			}
			if (Weight != 0) {
				output.WriteInt32(3, Weight);
			}
		}

		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		/// <summary>
		/// Sums to 0 for an instance with AreaId 0, an empty Tmx and Weight 0. AreaId 12 with Tmx
		/// "a" costs 2 + 3 = 5 bytes.
		/// </summary>
		private int CalcSerializedSize() {
			int size = 0;
			if (AreaId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, AreaId);
			}
			if (Tmx != "") {
				size += pb::CodedOutputStream.ComputeStringSize(2, Tmx);
			}
			if (Weight != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(3, Weight);
			}
			return size;
		}
		#endregion

	}

	public sealed partial class MapCorridor : pb::Message {
		private static readonly MapCorridor defaultInstance = new MapCorridor();
		public MapCorridor() {
		}

		public static MapCorridor CreateInstance()
		{
			var result = new MapCorridor();
			result.Finish();
			return result;
		}

		public static MapCorridor CreateEmpty()
		{
			return new MapCorridor();
		}
		public static MapCorridor DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}
		#region Enums
		/// <summary>
		/// Horizontal has value 0, so it is also the value of any AxisType variable left at its
		/// default.
		/// </summary>
		public enum AxisType {
			Horizontal = 0,
			Vertical = 1,
		}

		#endregion
		#region Fields
		/// <summary>
		/// From and To are varints 1 and 2. Width, Length and DirectProb are repeated fields 3 to
		/// 5, and each accepts an unpacked or packed tag (24/26, 32/34, 40/42).
		/// </summary>
		public int From = 0;
		public int To = 0;
		public scg::List<int> Width = new scg::List<int>();
		public scg::List<int> Length = new scg::List<int>();
		public scg::List<int> DirectProb = new scg::List<int>();
		/// <summary>
		/// IsLoser and FixedWidth do not appear in MergeFrom, WriteTo or the size count. They live
		/// only in memory and are false and 0 on every freshly parsed corridor until code sets
		/// them.
		/// </summary>
		public bool IsLoser;
		public int FixedWidth;
		#endregion

		#region Parse from binary
		public static MapCorridor ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static MapCorridor ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static MapCorridor ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 8:
					{
						input.ReadInt32(ref From);
						break;
					}
				case 16:
					{
						input.ReadInt32(ref To);
						break;
					}
				case 24:
				case 26:
					{
						// Each list is appended to. A corridor merged from two inputs holds the
						// elements of both, in read order.
						if (Width == null) { Width = new scg::List<int>(); }
						input.ReadInt32Array(tag, Width);
						break;
					}
				case 32:
				case 34:
					{
						if (Length == null) { Length = new scg::List<int>(); }
						input.ReadInt32Array(tag, Length);
						break;
					}
				case 40:
				case 42:
					{
						if (DirectProb == null) { DirectProb = new scg::List<int>(); }
						input.ReadInt32Array(tag, DirectProb);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (From != 0) {
				output.WriteInt32(1, From);
			}
			if (To != 0) {
				output.WriteInt32(2, To);
			}
			if (Width != null) {
				output.WriteInt32Array(3, Width);
			}
			if (Length != null) {
				output.WriteInt32Array(4, Length);
			}
			if (DirectProb != null) {
				output.WriteInt32Array(5, DirectProb);
			}
		}

		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		private int CalcSerializedSize() {
			int size = 0;
			if (From != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, From);
			}
			if (To != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(2, To);
			}
			// Every Width, Length and DirectProb element adds its own tag byte plus varint. For
			// example, Width [3, 5] with Length [10] adds 2 + 2 + 2 = 6 bytes.
			if (Width != null) {
				foreach (int element in Width) {
					size += pb::CodedOutputStream.ComputeInt32Size(3, element);
				}
			}
			if (Length != null) {
				foreach (int element in Length) {
					size += pb::CodedOutputStream.ComputeInt32Size(4, element);
				}
			}
			if (DirectProb != null) {
				foreach (int element in DirectProb) {
					size += pb::CodedOutputStream.ComputeInt32Size(5, element);
				}
			}
			return size;
		}
		#endregion

		/// <summary>
		/// Picks the corridor width from the Width list through
		/// Quabetro.Dungeon.Randomizer.GetOrRandomRange. The result is cached in FixedWidth, so
		/// later reads of FixedWidth see the same width until this is called again.
		/// </summary>
		public int FixWidth()
		{
			FixedWidth = Quabetro.Randomizer.GetOrRandomRange(Width);
			return FixedWidth;
		}

		/// <summary>
		/// Puts From, To, Width and Length on separate lines, passing each list to
		/// CSharpExtensions.ToText with a comma separator. DirectProb, IsLoser and FixedWidth are
		/// not printed.
		/// </summary>
		public override string ToString()
		{
			return $"{nameof(From)}: {From}\n{nameof(To)}: {To}\n{nameof(Width)}: {CSharpExtensions.ToText(Width, ",")}\n{nameof(Length)}: {CSharpExtensions.ToText(Length, ",")}";
		}
	}

	public sealed partial class Connectable : pb::Message {
		private static readonly Connectable defaultInstance = new Connectable();
		public Connectable() {
		}

		public static Connectable CreateInstance()
		{
			var result = new Connectable();
			result.Finish();
			return result;
		}

		public static Connectable CreateEmpty()
		{
			return new Connectable();
		}
		public static Connectable DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}

		#region Fields
		/// <summary>
		/// Dirs holds MapStage.Types.Dir values as repeated enum field 2. From is varint field 1.
		/// </summary>
		public int From = 0;
		public scg::List<MapStage.Types.Dir> Dirs = new scg::List<MapStage.Types.Dir>();
		#endregion

		#region Parse from binary
		public static Connectable ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static Connectable ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static Connectable ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		/// <summary>
		/// Tag 16 carries one direction as a varint and tag 18 a packed run of them. ReadEnumArray
		/// appends each decoded value to Dirs, so earlier entries are kept.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 8:
					{
						input.ReadInt32(ref From);
						break;
					}
				case 16:
				case 18:
					{
						if (Dirs == null) { Dirs = new scg::List<MapStage.Types.Dir>(); }
						input.ReadEnumArray(tag, Dirs);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (From != 0) {
				output.WriteInt32(1, From);
			}
			// Enum lists are written through the ProtocolBuffersPatch helper. The size count below
			// converts each element to its int value and charges a tag plus a varint, so a Dir
			// whose value is 8 costs 2 bytes.
			if (Dirs != null) {
				ProtocolBuffersPatch.WriteEnumArray(output, 2, Dirs);
			}
		}

		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		private int CalcSerializedSize() {
			int size = 0;
			if (From != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, From);
			}
			if (Dirs != null) {
				foreach (MapStage.Types.Dir element in Dirs) {
					size += pb::CodedOutputStream.ComputeEnumSize(2, (int)element);
				}
			}
			return size;
		}
		#endregion


		/// <summary>
		/// Maps South, West, East and North to 2, 4, 6 and 8. Any other Direction value, including
		/// an out-of-range integer cast to the enum, throws NotImplementedException. Its message,
		/// built through Game.Marker.D and read from Text, says the direction is undefined and
		/// includes the value.
		/// </summary>
		public static int ToDir(Quabetro.Dungeon.Tiled.Enums.Direction dir)
		{
			return dir switch {
				global::Quabetro.Dungeon.Tiled.Enums.Direction.South => 2,
				global::Quabetro.Dungeon.Tiled.Enums.Direction.West => 4,
				global::Quabetro.Dungeon.Tiled.Enums.Direction.East => 6,
				global::Quabetro.Dungeon.Tiled.Enums.Direction.North => 8,
				_ => throw new NotImplementedException(Game.Marker.D($"未定義の方向: {dir}").Text),
			};
		}

		/// <summary>
		/// Prints From on one line and Dirs joined by commas on the next.
		/// </summary>
		public override string ToString()
		{
			return $"{nameof(From)}: {From}\n{nameof(Dirs)}: {CSharpExtensions.ToText(Dirs, ",")}";
		}
	}

	public sealed partial class TmxMeta : pb::Message {
		private static readonly TmxMeta defaultInstance = new TmxMeta();
		public TmxMeta() {
		}

		public static TmxMeta CreateInstance()
		{
			var result = new TmxMeta();
			result.Finish();
			return result;
		}

		public static TmxMeta CreateEmpty()
		{
			return new TmxMeta();
		}
		public static TmxMeta DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}

		#region Fields
		/// <summary>
		/// SectionId is varint field 1 and Next is repeated int field 2, read from tag 8 and from
		/// tags 16 or 18.
		/// </summary>
		public int SectionId = 0;
		public scg::List<int> Next = new scg::List<int>();
		#endregion

		#region Parse from binary
		public static TmxMeta ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static TmxMeta ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static TmxMeta ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 8:
					{
						input.ReadInt32(ref SectionId);
						break;
					}
				case 16:
				case 18:
					{
						if (Next == null) { Next = new scg::List<int>(); }
						input.ReadInt32Array(tag, Next);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		/// <summary>
		/// SectionId 0 is omitted on write, so a reader gets 0 either way and cannot tell section 0
		/// from an unset one.
		/// </summary>
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (SectionId != 0) {
				output.WriteInt32(1, SectionId);
			}
			if (Next != null) {
				output.WriteInt32Array(2, Next);
			}
		}

		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		private int CalcSerializedSize() {
			int size = 0;
			if (SectionId != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, SectionId);
			}
			// For example, SectionId 7 adds 2 bytes and Next [1, 2, 3] adds 3 × 2 = 6, for 8 in
			// all.
			if (Next != null) {
				foreach (int element in Next) {
					size += pb::CodedOutputStream.ComputeInt32Size(2, element);
				}
			}
			return size;
		}
		#endregion

	}

	public sealed partial class MapEnemy : pb::Message {
		private static readonly MapEnemy defaultInstance = new MapEnemy();
		public MapEnemy() {
		}

		public static MapEnemy CreateInstance()
		{
			var result = new MapEnemy();
			result.Finish();
			return result;
		}

		public static MapEnemy CreateEmpty()
		{
			return new MapEnemy();
		}
		public static MapEnemy DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}

		#region Fields
		/// <summary>
		/// Id, Table and AddProb are fields 1 to 3. ItemIds and ItemProbs are repeated ints 4 and
		/// 5, filled separately, so nothing here keeps their lengths equal.
		/// </summary>
		public int Id = 0;
		public string Table = "";
		public int AddProb = 0;
		public scg::List<int> ItemIds = new scg::List<int>();
		public scg::List<int> ItemProbs = new scg::List<int>();
		#endregion

		#region Parse from binary
		public static MapEnemy ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static MapEnemy ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static MapEnemy ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		/// <summary>
		/// Tag 18 reads Table as a string. Tag pairs 32/34 and 40/42 each take the unpacked or
		/// packed form of their list.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 8:
					{
						input.ReadInt32(ref Id);
						break;
					}
				case 18:
					{
						input.ReadString(ref Table);
						break;
					}
				case 24:
					{
						input.ReadInt32(ref AddProb);
						break;
					}
				case 32:
				case 34:
					{
						if (ItemIds == null) { ItemIds = new scg::List<int>(); }
						input.ReadInt32Array(tag, ItemIds);
						break;
					}
				case 40:
				case 42:
					{
						if (ItemProbs == null) { ItemProbs = new scg::List<int>(); }
						input.ReadInt32Array(tag, ItemProbs);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (Id != 0) {
				output.WriteInt32(1, Id);
			}
			if (Table != "") {
				output.WriteString(2, Table);
			}
			if (AddProb != 0) {
				output.WriteInt32(3, AddProb);
			}
			if (ItemIds != null) {
				output.WriteInt32Array(4, ItemIds);
			}
			if (ItemProbs != null) {
				output.WriteInt32Array(5, ItemProbs);
			}
		}

		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		/// <summary>
		/// An empty Table, a zero Id and a zero AddProb add nothing, and each list element adds its
		/// own tag and varint. For example, Id 1 with ItemIds [5] and ItemProbs [50] gives 2 + 2 +
		/// 2 = 6 bytes.
		/// </summary>
		private int CalcSerializedSize() {
			int size = 0;
			if (Id != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
			}
			if (Table != "") {
				size += pb::CodedOutputStream.ComputeStringSize(2, Table);
			}
			if (AddProb != 0) {
				size += pb::CodedOutputStream.ComputeInt32Size(3, AddProb);
			}
			if (ItemIds != null) {
				foreach (int element in ItemIds) {
					size += pb::CodedOutputStream.ComputeInt32Size(4, element);
				}
			}
			if (ItemProbs != null) {
				foreach (int element in ItemProbs) {
					size += pb::CodedOutputStream.ComputeInt32Size(5, element);
				}
			}
			return size;
		}
		#endregion

	}

	public sealed partial class MapTmxSection : pb::Message {
		private static readonly MapTmxSection defaultInstance = new MapTmxSection();
		public MapTmxSection() {
		}

		public static MapTmxSection CreateInstance()
		{
			var result = new MapTmxSection();
			result.Finish();
			return result;
		}

		public static MapTmxSection CreateEmpty()
		{
			return new MapTmxSection();
		}
		public static MapTmxSection DefaultInstance {
			get { return defaultInstance; }
		}

		public override void Init()
		{
		}
		public override void Finish()
		{
		}

		#region Fields
		/// <summary>
		/// IsStart and IsGoal are bool fields 1 and 2 and are stored independently of each other.
		/// Path is repeated int field 3.
		/// </summary>
		public bool IsStart = false;
		public bool IsGoal = false;
		public scg::List<int> Path = new scg::List<int>();
		#endregion

		#region Parse from binary
		public static MapTmxSection ParseFrom(byte[] data)
		{
			var def = CreateInstance();
			def.MergeFrom(data);
			return def;
		}

		public static MapTmxSection ParseFrom(System.IO.Stream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		public static MapTmxSection ParseFrom(pb::CodedInputStream input)
		{
			var def = CreateInstance();
			def.MergeFrom(input);
			return def;
		}

		/// <summary>
		/// Tags 8 and 16 are the two bools. Tags 24 and 26 are Path as single or packed elements,
		/// appended in the order they appear in the data.
		/// </summary>
		public override void MergeFrom(pb::CodedInputStream input)
		{
			uint tag;
			
			while(input.ReadTag(out tag))
			{
				switch(tag)
				{
				case 0:
					throw pb::InvalidProtocolBufferException.InvalidTag();
				default:
					if(pb::WireFormat.IsEndGroupTag(tag))
					{
						return;
					}
					input.SkipField();
					break;
				case 8:
					{
						input.ReadBool(ref IsStart);
						break;
					}
				case 16:
					{
						input.ReadBool(ref IsGoal);
						break;
					}
				case 24:
				case 26:
					{
						if (Path == null) { Path = new scg::List<int>(); }
						input.ReadInt32Array(tag, Path);
						break;
					}
				}
			}
		}
		#endregion

		#region Serialize
		/// <summary>
		/// Each flag is written only when true. Path is passed on whenever it is not null, even if
		/// it is empty.
		/// </summary>
		public override void WriteTo(pb::CodedOutputStream output)
		{
			if (IsStart != false) {
				output.WriteBool(1, IsStart);
			}
			if (IsGoal != false) {
				output.WriteBool(2, IsGoal);
			}
			if (Path != null) {
				output.WriteInt32Array(3, Path);
			}
		}

		public override int SerializedSize {
			get {
				return CalcSerializedSize();
			}
		}
		/// <summary>
		/// Each true flag costs 2 bytes. For example, IsStart true with Path [4, 5] gives 2 + 2 + 2
		/// = 6 bytes.
		/// </summary>
		private int CalcSerializedSize() {
			int size = 0;
			if (IsStart != false) {
				size += pb::CodedOutputStream.ComputeBoolSize(1, IsStart);
			}
			if (IsGoal != false) {
				size += pb::CodedOutputStream.ComputeBoolSize(2, IsGoal);
			}
			if (Path != null) {
				foreach (int element in Path) {
					size += pb::CodedOutputStream.ComputeInt32Size(3, element);
				}
			}
			return size;
		}
		#endregion

	}

	#endregion
}
