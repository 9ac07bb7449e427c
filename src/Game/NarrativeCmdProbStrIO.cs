// Generated from .proto file, do not edit
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using System;
using System.Collections.Generic;

namespace Game
{
#region Messages

public interface IReadOnlyNarrativeCmdCode
{
	NarrativeCmdCode.Types.Type Type { get; }
	String Key { get; }
	Int32 Id { get; }
	String Val { get; }
	Int32 Amount { get; }
	Int32 Frame { get; }
	System.Collections.Generic.List<String> Tags { get; }
	Boolean Flag { get; }
}

public sealed class NarrativeCmdCode : Message, IReadOnlyNarrativeCmdCode
{
	#region Static

	public static class Types
	{
		public enum Type
		{
			None = 0,
			StorySetNode = 1,
			StoryLock = 2,
			StoryUnlock = 3,
			StoryEnd = 4,
			MultiEnding = 5,
			ActorScOverwrite = 6,
			ActorCanTalk = 7,
			GameProgSet = 8,
			GameProgInc = 9,
			GameProgReset = 10,
			Combative = 11,
			PlayScenario = 12,
			GameProgSubtract = 13,
			
			Log = 99,
			
			OldUpdateTalkInfo = 100,
		}
	}

	private static readonly NarrativeCmdCode defaultInstance = new NarrativeCmdCode();

	#endregion

	public NarrativeCmdCode()
	{
	}

	public static NarrativeCmdCode CreateInstance()
	{
		NarrativeCmdCode loNarrativeCmdCode = new NarrativeCmdCode();
		loNarrativeCmdCode.Finish();
		return loNarrativeCmdCode;
	}

	public static NarrativeCmdCode CreateEmpty()
	{
		return new NarrativeCmdCode();
	}

	public static NarrativeCmdCode DefaultInstance
	{
		get => defaultInstance;
	}

	#region Fields

	public NarrativeCmdCode.Types.Type Type = NarrativeCmdCode.Types.Type.None;
	public String Key = "";
	public Int32 Id = 0;
	public String Val = "";
	public Int32 Amount = 0;
	public Int32 Frame = 0;
	public System.Collections.Generic.List<String> Tags = new System.Collections.Generic.List<String>();
	public Boolean Flag = false;
	#endregion

	#region Properties

	NarrativeCmdCode.Types.Type IReadOnlyNarrativeCmdCode.Type => Type;
	String IReadOnlyNarrativeCmdCode.Key => Key;
	Int32 IReadOnlyNarrativeCmdCode.Id => Id;
	String IReadOnlyNarrativeCmdCode.Val => Val;
	Int32 IReadOnlyNarrativeCmdCode.Amount => Amount;
	Int32 IReadOnlyNarrativeCmdCode.Frame => Frame;
	System.Collections.Generic.List<String> IReadOnlyNarrativeCmdCode.Tags => Tags;
	Boolean IReadOnlyNarrativeCmdCode.Flag => Flag;
	#endregion

	public override void Init()
	{
	}

	public override void Finish()
	{
	}

	public static NarrativeCmdCode ParseFrom(byte[] data)
	{
		NarrativeCmdCode result = CreateInstance();
		result.MergeFrom(data);
		return result;
	}

	public static NarrativeCmdCode ParseFrom(global::System.IO.Stream input)
	{
		NarrativeCmdCode result = CreateInstance();
		result.MergeFrom(input);
		return result;
	}

	public static NarrativeCmdCode ParseFrom(CodedInputStream input)
	{
		NarrativeCmdCode result = CreateInstance();
		result.MergeFrom(input);
		return result;
	}

	public override void MergeFrom(CodedInputStream input)
	{
		uint tag;
		int field_number;

		while (input.ReadTag(out tag))
		{
			switch (tag)
			{
				case 0:
					throw InvalidProtocolBufferException.InvalidTag();
				default:
					if (WireFormat.IsEndGroupTag(tag))
					{
						return;
					}

					input.SkipField();
					break;
				case 8:
					input.ReadEnum(ref Type);
					break;
				case 18:
					input.ReadString(ref Key);
					break;
				case 24:
					input.ReadInt32(ref Id);
					break;
				case 34:
					input.ReadString(ref Val);
					break;
				case 40:
					input.ReadInt32(ref Amount);
					break;
				case 48:
					input.ReadInt32(ref Frame);
					break;
				case 58:
					if (Tags == null) Tags = new System.Collections.Generic.List<String>();
					input.ReadStringArray(tag, Tags);
					break;
				case 64:
					input.ReadBool(ref Flag);
					break;
			}
		}
	}

	public override void WriteTo(CodedOutputStream output)
	{
		if (Type != NarrativeCmdCode.Types.Type.None)
		{
			output.WriteEnum(1, (int) Type, Type);
		}
		if (Key != "")
		{
			output.WriteString(2, Key);
		}
		if (Id != 0)
		{
			output.WriteInt32(3, Id);
		}
		if (Val != "")
		{
			output.WriteString(4, Val);
		}
		if (Amount != 0)
		{
			output.WriteInt32(5, Amount);
		}
		if (Frame != 0)
		{
			output.WriteInt32(6, Frame);
		}
		if (Tags != null)
		{
			output.WriteStringArray(7, Tags);
		}
		if (Flag != false)
		{
			output.WriteBool(8, Flag);
		}
	}

	public override int SerializedSize
	{
		get => CalcSerializedSize();
	}

	private int CalcSerializedSize()
	{
		int size = 0;
		if (Type != NarrativeCmdCode.Types.Type.None)
		{
			size += CodedOutputStream.ComputeEnumSize(1, (int) Type);
		}
		if (Key != "")
		{
			size += CodedOutputStream.ComputeStringSize(2, Key);
		}
		if (Id != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(3, Id);
		}
		if (Val != "")
		{
			size += CodedOutputStream.ComputeStringSize(4, Val);
		}
		if (Amount != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(5, Amount);
		}
		if (Frame != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(6, Frame);
		}
		if (Tags != null)
		{
			foreach(var i in Tags)
			{
				size += CodedOutputStream.ComputeStringSize(7, i);
			}
		}
		if (Flag != false)
		{
			size += CodedOutputStream.ComputeBoolSize(8, Flag);
		}
		return size;
	}
}

#endregion
}
