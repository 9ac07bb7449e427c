//===RSG PROTO GEN BEGIN===
using System.Collections.Generic;
using System.Linq;

namespace Master
{
	/// <summary>
	/// StoryNodeInfo is one story node record: its fields are read and written through the
	/// tag-driven MergeFrom/WriteTo pair, and LoadInit then ties each loaded node to its parent
	/// StoryInfo and checks its actor lists.
	/// </summary>
	public sealed class StoryNodeInfo : Google.ProtocolBuffers.Message
	{
		/// <summary>
		/// String fields start as "" rather than null, because WriteTo and CalcSerializedSize
		/// compare them against "" and skip the field when equal; an empty Id or Title is therefore
		/// never written and reads back as "".
		/// </summary>
		public string Id = "";
		public string Title = "";
		public List<string> LockStories = new List<string>();
		public List<string> UnlockStories = new List<string>();
		public List<string> EndStories = new List<string>();
		public List<SituationActors> SituationActors = new List<SituationActors>();
		/// <summary>
		/// The enum is written only when its integer value is nonzero, so a zero value never
		/// reaches the output and a reader keeps whatever this initializer assigns.
		/// </summary>
		public Game.BoolParam ResetByHome = Game.BoolParam.NoneBoolParam;
		public List<NarrativeEvent> NarrativeEvents = new List<NarrativeEvent>();
		public StoryNodeInfo()
		{
		}
		/// <summary>
		/// CreateInstance calls Finish after construction, while CreateEmpty does not; both Init
		/// and Finish are empty here, so the two currently yield identical objects.
		/// </summary>
		public static StoryNodeInfo CreateInstance()
		{
			var instance = new StoryNodeInfo();
			instance.Finish();
			return instance;
		}
		public static StoryNodeInfo CreateEmpty()
		{
			return new StoryNodeInfo();
		}
		/// <summary>
		/// The shared default instance has public mutable fields and lists, so any change made
		/// through DefaultInstance is seen by every caller that reads it.
		/// </summary>
		public static StoryNodeInfo DefaultInstance => defaultInstance;
		public override void Init()
		{
		}
		public override void Finish()
		{
		}
		/// <summary>
		/// Each ParseFrom overload starts from a fresh CreateInstance and merges the input into it,
		/// so the result holds only what the input supplies on top of the field initializers.
		/// </summary>
		public static StoryNodeInfo ParseFrom(byte[] data)
		{
			var instance = CreateInstance();
			instance.MergeFrom(data);
			return instance;
		}
		public static StoryNodeInfo ParseFrom(System.IO.Stream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public static StoryNodeInfo ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		/// <summary>
		/// Each tag packs field number and wire type as (field &lt;&lt; 3) | type; for example, 10
		/// is field 1 with type 2 (length-delimited), and 56 is field 7 with type 0 (varint). The
		/// loop runs until ReadTag reports no further tag. Scalar fields are overwritten by the
		/// last occurrence, and each repeated field is passed its existing list to fill.
		/// </summary>
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			uint tag = 0;
			while(input.ReadTag(ref tag))
			{
				switch(tag)
				{
					// Field number 0 is not a legal tag, so a zero tag means corrupt input and
					// parsing aborts with an exception instead of looping.
					case 0:
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					case 10:
						input.ReadString(ref Id);
						break;
					case 18:
						input.ReadString(ref Title);
						break;
					// Tag 26 is field 3 with type 2; each string in the repeated field arrives
					// under its own tag, so this case can be reached many times for one list. The
					// null check only matters if a caller set the public list to null before
					// merging.
					case 26:
						if(LockStories == null) LockStories = new List<string>();
						input.ReadStringArray(tag, LockStories);
						break;
					case 34:
						if(UnlockStories == null) UnlockStories = new List<string>();
						input.ReadStringArray(tag, UnlockStories);
						break;
					case 42:
						if(EndStories == null) EndStories = new List<string>();
						input.ReadStringArray(tag, EndStories);
						break;
					case 50:
						if(SituationActors == null) SituationActors = new List<SituationActors>();
						// The factory delegate lets the reader build each nested element through
						// SituationActors.CreateInstance, so elements get the same Finish call as
						// top-level parses.
						input.ReadMessageArray<SituationActors>(tag, SituationActors, Master.SituationActors.CreateInstance);
						break;
					case 56:
						input.ReadEnum<Game.BoolParam>(ref ResetByHome);
						break;
					case 66:
						if(NarrativeEvents == null) NarrativeEvents = new List<NarrativeEvent>();
						input.ReadMessageArray<NarrativeEvent>(tag, NarrativeEvents, NarrativeEvent.CreateInstance);
						break;
					// An end-group tag ends this message when it is being read as a nested group,
					// so control returns to the caller; any other unknown tag is skipped, so
					// fields added later by a newer writer do not break older readers.
					default:
						if(Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
						{
							return;
						}
						input.SkipField();
						break;
				}
			}
		}
		/// <summary>
		/// Fields are written in ascending field-number order, and each is skipped at its default
		/// ("" , 0, false or null list). This must stay in step with CalcSerializedSize, which
		/// applies the same skip conditions.
		/// </summary>
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
		{
			if(Id != "")
			{
				output.WriteString(1, Id);
			}
			if(Title != "")
			{
				output.WriteString(2, Title);
			}
			// A null list writes nothing, while an empty list is handed to WriteStringArray; in
			// either case, no element of field 3 appears in the output.
			if(LockStories != null)
			{
				output.WriteStringArray(3, LockStories);
			}
			if(UnlockStories != null)
			{
				output.WriteStringArray(4, UnlockStories);
			}
			if(EndStories != null)
			{
				output.WriteStringArray(5, EndStories);
			}
			if(SituationActors != null)
			{
				output.WriteMessageArray<SituationActors>(6, SituationActors);
			}
			if((int)ResetByHome != 0)
			{
				output.WriteEnum(7, (int)ResetByHome, ResetByHome);
			}
			if(NarrativeEvents != null)
			{
				output.WriteMessageArray<NarrativeEvent>(8, NarrativeEvents);
			}
		}
		public override int SerializedSize => CalcSerializedSize();
		/// <summary>
		/// The size is the sum of the per-field sizes using the same conditions as WriteTo;
		/// repeated string and message fields add one tag-plus-payload size per element, so three
		/// LockStories entries add three ComputeStringSize(3, …) terms.
		/// </summary>
		private int CalcSerializedSize()
		{
			int size = 0;
			if(Id != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Id);
			}
			if(Title != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, Title);
			}
			if(LockStories != null)
			{
				foreach(var story in LockStories)
				{
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(3, story);
				}
			}
			if(UnlockStories != null)
			{
				foreach(var story in UnlockStories)
				{
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(4, story);
				}
			}
			if(EndStories != null)
			{
				foreach(var story in EndStories)
				{
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(5, story);
				}
			}
			if(SituationActors != null)
			{
				foreach(var situationActors in SituationActors)
				{
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(6, situationActors);
				}
			}
			if((int)ResetByHome != 0)
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(7, (int)ResetByHome);
			}
			if(NarrativeEvents != null)
			{
				foreach(var narrativeEvent in NarrativeEvents)
				{
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(8, narrativeEvent);
				}
			}
			return size;
		}
		/// <summary>
		/// StoryInfo is null until LoadInit runs; only LoadInit sets it, from the prefix of Id.
		/// </summary>
		public StoryInfo StoryInfo { get; private set; }
		/// <summary>
		/// LogHeader combines Id and Title for log output; for example, Id "s1_2" with Title
		/// "Intro" gives "s1_2(Intro)".
		/// </summary>
		public string LogHeader => $"{Id}({Title})";
		/// <summary>
		/// AfterLoad runs LoadInit on every entry in Game.G.StoryNodeInfos. It must run once after
		/// the node list and the story lookup used by LoadInit are both populated; a second run
		/// would add each node to its StoryInfo.AllNodes again.
		/// </summary>
		public static void AfterLoad()
		{
			foreach(var info in Game.G.StoryNodeInfos)
			{
				info.LoadInit();
			}
		}
		public void LoadInit()
		{
			// The owning story id is the text before the first underscore in Id; "s1_2" gives
			// "s1". An Id with no underscore uses the whole Id. If the lookup returns null, the
			// next line throws NullReferenceException.
			StoryInfo = Game.G.FindStoryInfoById(Id.Split('_')[0], true);
			StoryInfo.AllNodes.Add(this);
			// Every narrative event of type OnStorySetNode has its Param.Key overwritten with this
			// node's Id, so whatever key the data carried for those events is replaced.
			foreach(var ev in NarrativeEvents.Where(ev => ev.Type == NarrativeEvent.Types.Type.OnStorySetNode))
			{
				ev.Param.Key = Id;
			}
			foreach(var setActor in SituationActors)
			{
				// actorIdList is a lazy query over Actors, so each Count, Distinct and Any below
				// re-enumerates the actor list.
				var actorIdList = setActor.Actors.Select(actor => actor.ActorKey);
				// Duplicates are detected by comparing the plain count with the distinct count;
				// for keys "A","B","A", 3 ≠ 2, so isDuplicate is true.
				bool isDuplicate = actorIdList.Count() != actorIdList.Distinct().Count();
				// The exception is thrown only when there is a duplicate and no key in the whole
				// list parses as an int. Keys "A","A" throw; "A","A","5" do not, because "5"
				// parses; "1","1" do not. The message includes this node's Id.
				if(isDuplicate && !actorIdList.Any(actor => int.TryParse(actor, out _)))
				{
					throw new System.Exception("StoryNodeInfo " + Id + " に同じ役者が設定されている");
				}
			}
		}
		private static readonly StoryNodeInfo defaultInstance = new StoryNodeInfo();
	}
	/// <summary>
	/// SituationActors groups one Tmx string with an ordered list of Actor entries; StoryNodeInfo
	/// holds these under field 6, and LoadInit checks each group for repeated ActorKey values.
	/// </summary>
	public sealed class SituationActors : Google.ProtocolBuffers.Message
	{
		public string Tmx = "";
		/// <summary>
		/// Actors is read and written as repeated message field 2 (tag 18), one length-delimited
		/// entry per actor.
		/// </summary>
		public List<Types.Actor> Actors = new List<Types.Actor>();
		public SituationActors()
		{
		}
		public static SituationActors CreateInstance()
		{
			var instance = new SituationActors();
			instance.Finish();
			return instance;
		}
		public static SituationActors CreateEmpty()
		{
			return new SituationActors();
		}
		public static SituationActors DefaultInstance => defaultInstance;
		public override void Init()
		{
		}
		public override void Finish()
		{
		}
		public static SituationActors ParseFrom(byte[] data)
		{
			var instance = CreateInstance();
			instance.MergeFrom(data);
			return instance;
		}
		public static SituationActors ParseFrom(System.IO.Stream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public static SituationActors ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		/// <summary>
		/// Tag 10 carries Tmx and tag 18 carries one Actor per occurrence; other tags follow the
		/// same skip and end-group rules as the other messages here.
		/// </summary>
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			uint tag = 0;
			while(input.ReadTag(ref tag))
			{
				switch(tag)
				{
					case 0:
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					case 10:
						input.ReadString(ref Tmx);
						break;
					case 18:
						if(Actors == null) Actors = new List<Types.Actor>();
						input.ReadMessageArray<Types.Actor>(tag, Actors, Types.Actor.CreateInstance);
						break;
					default:
						if(Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
						{
							return;
						}
						input.SkipField();
						break;
				}
			}
		}
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
		{
			if(Tmx != "")
			{
				output.WriteString(1, Tmx);
			}
			if(Actors != null)
			{
				output.WriteMessageArray<Types.Actor>(2, Actors);
			}
		}
		public override int SerializedSize => CalcSerializedSize();
		private int CalcSerializedSize()
		{
			int size = 0;
			if(Tmx != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Tmx);
			}
			if(Actors != null)
			{
				foreach(var actor in Actors)
				{
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(2, actor);
				}
			}
			return size;
		}
		private static readonly SituationActors defaultInstance = new SituationActors();
		/// <summary>
		/// Types is a nested static class that holds Actor, so callers refer to it as
		/// SituationActors.Types.Actor.
		/// </summary>
		public static class Types
		{
			/// <summary>
			/// An Actor row holds nine fields, numbered 1 to 9 in declaration order; ActorKey is
			/// the value that StoryNodeInfo.LoadInit compares for duplicates within one
			/// SituationActors group.
			/// </summary>
			public sealed class Actor : Google.ProtocolBuffers.Message
			{
				public string ActorKey = "";
				public string ScLabel = "";
				public List<string> Tags = new List<string>();
				public string Turn = "";
				public int DropLott = 0;
				public int DropSet = 0;
				public bool IsDeath = false;
				public int DefaultHealthRate = 0;
				public int InventoryId = 0;
				public Actor()
				{
				}
				public static Actor CreateInstance()
				{
					var instance = new Actor();
					instance.Finish();
					return instance;
				}
				public static Actor CreateEmpty()
				{
					return new Actor();
				}
				public static Actor DefaultInstance => defaultInstance;
				public override void Init()
				{
				}
				public override void Finish()
				{
				}
				public static Actor ParseFrom(byte[] data)
				{
					var instance = CreateInstance();
					instance.MergeFrom(data);
					return instance;
				}
				public static Actor ParseFrom(System.IO.Stream input)
				{
					var instance = CreateInstance();
					instance.MergeFrom(input);
					return instance;
				}
				public static Actor ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
				{
					var instance = CreateInstance();
					instance.MergeFrom(input);
					return instance;
				}
				/// <summary>
				/// Int32 and bool fields use varint tags: 40 is field 5 (DropLott), 48 is field 6
				/// and 72 is field 9, each being the field number × 8 with wire type 0.
				/// </summary>
				public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
				{
					uint tag = 0;
					while(input.ReadTag(ref tag))
					{
						switch(tag)
						{
							case 0:
								throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
							case 10:
								input.ReadString(ref ActorKey);
								break;
							case 18:
								input.ReadString(ref ScLabel);
								break;
							case 26:
								if(Tags == null) Tags = new List<string>();
								input.ReadStringArray(tag, Tags);
								break;
							case 34:
								input.ReadString(ref Turn);
								break;
							case 40:
								input.ReadInt32(ref DropLott);
								break;
							case 48:
								input.ReadInt32(ref DropSet);
								break;
							// Tag 56 is field 7 with type 0; the bool is read as a varint.
							case 56:
								input.ReadBool(ref IsDeath);
								break;
							case 64:
								input.ReadInt32(ref DefaultHealthRate);
								break;
							case 72:
								input.ReadInt32(ref InventoryId);
								break;
							default:
								if(Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
								{
									return;
								}
								input.SkipField();
								break;
						}
					}
				}
				/// <summary>
				/// IsDeath is written only when true, and integer fields only when nonzero, so a
				/// false or 0 value and an absent field read back identically.
				/// </summary>
				public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
				{
					if(ActorKey != "")
					{
						output.WriteString(1, ActorKey);
					}
					if(ScLabel != "")
					{
						output.WriteString(2, ScLabel);
					}
					if(Tags != null)
					{
						output.WriteStringArray(3, Tags);
					}
					if(Turn != "")
					{
						output.WriteString(4, Turn);
					}
					if(DropLott != 0)
					{
						output.WriteInt32(5, DropLott);
					}
					if(DropSet != 0)
					{
						output.WriteInt32(6, DropSet);
					}
					if(IsDeath)
					{
						output.WriteBool(7, IsDeath);
					}
					if(DefaultHealthRate != 0)
					{
						output.WriteInt32(8, DefaultHealthRate);
					}
					if(InventoryId != 0)
					{
						output.WriteInt32(9, InventoryId);
					}
				}
				public override int SerializedSize => CalcSerializedSize();
				/// <summary>
				/// Tags (field 3) adds one string size per entry, while the other fields add a
				/// single term each when they are non-default, matching the conditions in WriteTo.
				/// </summary>
				private int CalcSerializedSize()
				{
					int size = 0;
					if(ActorKey != "")
					{
						size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, ActorKey);
					}
					if(ScLabel != "")
					{
						size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, ScLabel);
					}
					if(Tags != null)
					{
						foreach(var tagText in Tags)
						{
							size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(3, tagText);
						}
					}
					if(Turn != "")
					{
						size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(4, Turn);
					}
					if(DropLott != 0)
					{
						size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(5, DropLott);
					}
					if(DropSet != 0)
					{
						size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(6, DropSet);
					}
					if(IsDeath)
					{
						size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize(7, IsDeath);
					}
					if(DefaultHealthRate != 0)
					{
						size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(8, DefaultHealthRate);
					}
					if(InventoryId != 0)
					{
						size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(9, InventoryId);
					}
					return size;
				}
				private static readonly Actor defaultInstance = new Actor();
			}
		}
	}
	/// <summary>
	/// AnimMoveSpeed pairs a Key and a ParamId with one float Speed and is encoded with three
	/// fields.
	/// </summary>
	public sealed class AnimMoveSpeed : Google.ProtocolBuffers.Message
	{
		public string Key = "";
		public string ParamId = "";
		public float Speed = 0f;
		public AnimMoveSpeed()
		{
		}
		public static AnimMoveSpeed CreateInstance()
		{
			var instance = new AnimMoveSpeed();
			instance.Finish();
			return instance;
		}
		public static AnimMoveSpeed CreateEmpty()
		{
			return new AnimMoveSpeed();
		}
		public static AnimMoveSpeed DefaultInstance => defaultInstance;
		public override void Init()
		{
		}
		public override void Finish()
		{
		}
		public static AnimMoveSpeed ParseFrom(byte[] data)
		{
			var instance = CreateInstance();
			instance.MergeFrom(data);
			return instance;
		}
		public static AnimMoveSpeed ParseFrom(System.IO.Stream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public static AnimMoveSpeed ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			uint tag = 0;
			while(input.ReadTag(ref tag))
			{
				switch(tag)
				{
					case 0:
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					case 10:
						input.ReadString(ref Key);
						break;
					case 18:
						input.ReadString(ref ParamId);
						break;
					// Tag 29 is field 3 with wire type 5, which is a fixed 32-bit value, so a
					// float Speed always takes four bytes after its tag.
					case 29:
						input.ReadFloat(ref Speed);
						break;
					default:
						if(Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
						{
							return;
						}
						input.SkipField();
						break;
				}
			}
		}
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
		{
			if(Key != "")
			{
				output.WriteString(1, Key);
			}
			if(ParamId != "")
			{
				output.WriteString(2, ParamId);
			}
			// The float comparison treats -0f as equal to 0f, so negative zero is not written; NaN
			// compares unequal, so NaN is written.
			if(Speed != 0f)
			{
				output.WriteFloat(3, Speed);
			}
		}
		public override int SerializedSize => CalcSerializedSize();
		private int CalcSerializedSize()
		{
			int size = 0;
			if(Key != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Key);
			}
			if(ParamId != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, ParamId);
			}
			if(Speed != 0f)
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(3, Speed);
			}
			return size;
		}
		private static readonly AnimMoveSpeed defaultInstance = new AnimMoveSpeed();
	}
	/// <summary>
	/// KeyAmountDatabaseTemplate holds a Key with the reset condition and reset time taken from the
	/// KeyAmountRecord enum, stored as fields 1 to 3.
	/// </summary>
	public sealed class KeyAmountDatabaseTemplate : Google.ProtocolBuffers.Message
	{
		public string Key = "";
		/// <summary>
		/// The enum is written as field 2 only when its integer value is nonzero; tag 16 (field 2,
		/// varint) reads it back.
		/// </summary>
		public Game.KeyAmountRecord.Types.ResetCond ResetCond = Game.KeyAmountRecord.Types.ResetCond.None;
		public int ResetTime = 0;
		public KeyAmountDatabaseTemplate()
		{
		}
		public static KeyAmountDatabaseTemplate CreateInstance()
		{
			var instance = new KeyAmountDatabaseTemplate();
			instance.Finish();
			return instance;
		}
		public static KeyAmountDatabaseTemplate CreateEmpty()
		{
			return new KeyAmountDatabaseTemplate();
		}
		public static KeyAmountDatabaseTemplate DefaultInstance => defaultInstance;
		public override void Init()
		{
		}
		public override void Finish()
		{
		}
		public static KeyAmountDatabaseTemplate ParseFrom(byte[] data)
		{
			var instance = CreateInstance();
			instance.MergeFrom(data);
			return instance;
		}
		public static KeyAmountDatabaseTemplate ParseFrom(System.IO.Stream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public static KeyAmountDatabaseTemplate ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			uint tag = 0;
			while(input.ReadTag(ref tag))
			{
				switch(tag)
				{
					case 0:
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					case 10:
						input.ReadString(ref Key);
						break;
					case 16:
						input.ReadEnum<Game.KeyAmountRecord.Types.ResetCond>(ref ResetCond);
						break;
					case 24:
						input.ReadInt32(ref ResetTime);
						break;
					default:
						if(Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
						{
							return;
						}
						input.SkipField();
						break;
				}
			}
		}
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
		{
			if(Key != "")
			{
				output.WriteString(1, Key);
			}
			if((int)ResetCond != 0)
			{
				output.WriteEnum(2, (int)ResetCond, ResetCond);
			}
			if(ResetTime != 0)
			{
				output.WriteInt32(3, ResetTime);
			}
		}
		public override int SerializedSize => CalcSerializedSize();
		private int CalcSerializedSize()
		{
			int size = 0;
			if(Key != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Key);
			}
			if((int)ResetCond != 0)
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(2, (int)ResetCond);
			}
			if(ResetTime != 0)
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(3, ResetTime);
			}
			return size;
		}
		private static readonly KeyAmountDatabaseTemplate defaultInstance = new KeyAmountDatabaseTemplate();
	}
	/// <summary>
	/// PartyPlanInfo holds an int Id, two strings and two repeated int lists of plan task ids, in
	/// fields 1 to 5.
	/// </summary>
	public sealed class PartyPlanInfo : Google.ProtocolBuffers.Message
	{
		public int Id = 0;
		public string PlanKey = "";
		public string Name = "";
		public List<int> RequiredPlanTaskIds = new List<int>();
		public List<int> BonusPlanTaskIds = new List<int>();
		public PartyPlanInfo()
		{
		}
		public static PartyPlanInfo CreateInstance()
		{
			var instance = new PartyPlanInfo();
			instance.Finish();
			return instance;
		}
		public static PartyPlanInfo CreateEmpty()
		{
			return new PartyPlanInfo();
		}
		public static PartyPlanInfo DefaultInstance => defaultInstance;
		public override void Init()
		{
		}
		public override void Finish()
		{
		}
		public static PartyPlanInfo ParseFrom(byte[] data)
		{
			var instance = CreateInstance();
			instance.MergeFrom(data);
			return instance;
		}
		public static PartyPlanInfo ParseFrom(System.IO.Stream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public static PartyPlanInfo ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			uint tag = 0;
			while(input.ReadTag(ref tag))
			{
				switch(tag)
				{
					case 0:
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					case 8:
						input.ReadInt32(ref Id);
						break;
					case 18:
						input.ReadString(ref PlanKey);
						break;
					case 26:
						input.ReadString(ref Name);
						break;
					// Field 4 is accepted under both 32 (one varint per element) and 34
					// (length-delimited, packed), so the reader takes either encoding of the
					// repeated int field.
					case 32:
					case 34:
						if(RequiredPlanTaskIds == null) RequiredPlanTaskIds = new List<int>();
						input.ReadInt32Array(tag, RequiredPlanTaskIds);
						break;
					// Tags 40 and 42 play the same role for BonusPlanTaskIds (field 5): unpacked
					// varint or packed block.
					case 40:
					case 42:
						if(BonusPlanTaskIds == null) BonusPlanTaskIds = new List<int>();
						input.ReadInt32Array(tag, BonusPlanTaskIds);
						break;
					default:
						if(Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
						{
							return;
						}
						input.SkipField();
						break;
				}
			}
		}
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
		{
			if(Id != 0)
			{
				output.WriteInt32(1, Id);
			}
			if(PlanKey != "")
			{
				output.WriteString(2, PlanKey);
			}
			if(Name != "")
			{
				output.WriteString(3, Name);
			}
			// A null list writes nothing; a non-null list, even an empty one, is passed to
			// WriteInt32Array with field number 4.
			if(RequiredPlanTaskIds != null)
			{
				output.WriteInt32Array(4, RequiredPlanTaskIds);
			}
			if(BonusPlanTaskIds != null)
			{
				output.WriteInt32Array(5, BonusPlanTaskIds);
			}
		}
		public override int SerializedSize => CalcSerializedSize();
		private int CalcSerializedSize()
		{
			int size = 0;
			if(Id != 0)
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, Id);
			}
			if(PlanKey != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, PlanKey);
			}
			if(Name != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(3, Name);
			}
			// The size adds ComputeInt32Size(4, taskId) once per element, each term counting a tag
			// with its varint; for example, two ids give two such terms.
			if(RequiredPlanTaskIds != null)
			{
				foreach(var taskId in RequiredPlanTaskIds)
				{
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(4, taskId);
				}
			}
			if(BonusPlanTaskIds != null)
			{
				foreach(var taskId in BonusPlanTaskIds)
				{
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(5, taskId);
				}
			}
			return size;
		}
		private static readonly PartyPlanInfo defaultInstance = new PartyPlanInfo();
	}
	/// <summary>
	/// Emoticon holds six string fields, numbered 1 to 6 in declaration order, plus four string
	/// constants.
	/// </summary>
	public sealed class Emoticon : Google.ProtocolBuffers.Message
	{
		/// <summary>
		/// These constants are const members, so they are not fields of the message and are never
		/// written or read by WriteTo and MergeFrom.
		/// </summary>
		public const string INFIGHT = ":Infight";
		public const string UPDATE_TARGET_FOR_MONSTER = ":UpdateTargetForMonster";
		public const string DYING_STATUS = ":DyingStatus";
		public const string CAN_TALK_FOR_PARTY_MEMBER = ":CanTalkForPartyMember";
		public string Id = "";
		public string Name = "";
		public string Image = "";
		public string Background = "";
		public string ShowAnimation = "";
		public string EatingThoughts = "";
		public Emoticon()
		{
		}
		public static Emoticon CreateInstance()
		{
			var instance = new Emoticon();
			instance.Finish();
			return instance;
		}
		public static Emoticon CreateEmpty()
		{
			return new Emoticon();
		}
		public static Emoticon DefaultInstance => defaultInstance;
		public override void Init()
		{
		}
		public override void Finish()
		{
		}
		public static Emoticon ParseFrom(byte[] data)
		{
			var instance = CreateInstance();
			instance.MergeFrom(data);
			return instance;
		}
		public static Emoticon ParseFrom(System.IO.Stream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public static Emoticon ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
		{
			uint tag = 0;
			while(input.ReadTag(ref tag))
			{
				switch(tag)
				{
					case 0:
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					case 10:
						input.ReadString(ref Id);
						break;
					case 18:
						input.ReadString(ref Name);
						break;
					case 26:
						input.ReadString(ref Image);
						break;
					case 34:
						input.ReadString(ref Background);
						break;
					case 42:
						input.ReadString(ref ShowAnimation);
						break;
					case 50:
						input.ReadString(ref EatingThoughts);
						break;
					default:
						if(Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
						{
							return;
						}
						input.SkipField();
						break;
				}
			}
		}
		/// <summary>
		/// Each of the six strings is written only when it differs from "", in field-number order 1
		/// to 6.
		/// </summary>
		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
		{
			if(Id != "")
			{
				output.WriteString(1, Id);
			}
			if(Name != "")
			{
				output.WriteString(2, Name);
			}
			if(Image != "")
			{
				output.WriteString(3, Image);
			}
			if(Background != "")
			{
				output.WriteString(4, Background);
			}
			if(ShowAnimation != "")
			{
				output.WriteString(5, ShowAnimation);
			}
			if(EatingThoughts != "")
			{
				output.WriteString(6, EatingThoughts);
			}
		}
		public override int SerializedSize => CalcSerializedSize();
		private int CalcSerializedSize()
		{
			int size = 0;
			if(Id != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Id);
			}
			if(Name != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, Name);
			}
			if(Image != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(3, Image);
			}
			if(Background != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(4, Background);
			}
			if(ShowAnimation != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(5, ShowAnimation);
			}
			if(EatingThoughts != "")
			{
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(6, EatingThoughts);
			}
			return size;
		}
		/// <summary>
		/// Like the other defaultInstance fields here, this is one shared instance built with field
		/// initializers only, and it is what DefaultInstance returns.
		/// </summary>
		private static readonly Emoticon defaultInstance = new Emoticon();
	}
}
//===== RSG PROTO GEN  END =====
