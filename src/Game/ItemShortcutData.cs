// Generated from .proto file, do not edit
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using System;

namespace Game
{
#region Messages

public interface IReadOnlyItemShortcutData
{
	Int32 ItemId { get; }
	ItemShortcutData.Types.ShortcutType Type { get; }
}

public sealed class ItemShortcutData : Message, IReadOnlyItemShortcutData
{
	#region Static

	public static class Types
	{
		public enum ShortcutType
		{
			Main = 0,
			Sub = 1,
			Opt1 = 2,
			Opt2 = 3,
			None = 4,
		}
	}

	private static readonly ItemShortcutData defaultInstance = new ItemShortcutData();

	#endregion

	public ItemShortcutData()
	{
	}

	public static ItemShortcutData CreateInstance()
	{
		ItemShortcutData blItemShortcutData = new ItemShortcutData();
		blItemShortcutData.Finish();
		return blItemShortcutData;
	}

	public static ItemShortcutData CreateEmpty()
	{
		return new ItemShortcutData();
	}

	public static ItemShortcutData DefaultInstance
	{
		get => defaultInstance;
	}

	#region Fields

	public Int32 ItemId = 0;
	public ItemShortcutData.Types.ShortcutType Type = ItemShortcutData.Types.ShortcutType.Main;
	#endregion

	#region Properties

	Int32 IReadOnlyItemShortcutData.ItemId => ItemId;
	ItemShortcutData.Types.ShortcutType IReadOnlyItemShortcutData.Type => Type;
	#endregion

	public override void Init()
	{
	}

	public override void Finish()
	{
	}

	public static ItemShortcutData ParseFrom(byte[] data)
	{
		ItemShortcutData result = CreateInstance();
		result.MergeFrom(data);
		return result;
	}

	public static ItemShortcutData ParseFrom(global::System.IO.Stream input)
	{
		ItemShortcutData result = CreateInstance();
		result.MergeFrom(input);
		return result;
	}

	public static ItemShortcutData ParseFrom(CodedInputStream input)
	{
		ItemShortcutData result = CreateInstance();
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
					input.ReadInt32(ref ItemId);
					break;
				case 16:
					input.ReadEnum(ref Type);
					break;
			}
		}
	}

	public override void WriteTo(CodedOutputStream output)
	{
		if (ItemId != 0)
		{
			output.WriteInt32(1, ItemId);
		}
		if (Type != ItemShortcutData.Types.ShortcutType.Main)
		{
			output.WriteEnum(2, (int) Type, Type);
		}
	}

	public override int SerializedSize
	{
		get => CalcSerializedSize();
	}

	private int CalcSerializedSize()
	{
		int size = 0;
		if (ItemId != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(1, ItemId);
		}
		if (Type != ItemShortcutData.Types.ShortcutType.Main)
		{
			size += CodedOutputStream.ComputeEnumSize(2, (int) Type);
		}
		return size;
	}
}

#endregion
}
