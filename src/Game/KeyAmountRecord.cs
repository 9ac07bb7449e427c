// Generated from .proto file, do not edit
using System;
using System.Collections.Generic;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using UnityEngine;

namespace Game
{
#region Messages

public interface IReadOnlyKeyAmountRecord
{
	String Key { get; }
	Int32 Amount { get; }
}

public sealed class KeyAmountRecord : Message, IReadOnlyKeyAmountRecord
{
	#region Static
	public static Func<int> GetTime;
	public static class Types
	{
		public enum ResetCond
		{
			None = 0,
			OnPartyPlanStart = 1,
			OnMapStart = 2,
			OnEventBattleStart = 3,
		}
	}

	private static readonly KeyAmountRecord defaultInstance = new KeyAmountRecord();

	#endregion

	public KeyAmountRecord()
	{
	}

	public static KeyAmountRecord CreateInstance()
	{
		KeyAmountRecord loKeyAmountRecord = new KeyAmountRecord();
		loKeyAmountRecord.Finish();
		return loKeyAmountRecord;
	}

	public static KeyAmountRecord CreateEmpty()
	{
		return new KeyAmountRecord();
	}

	public static KeyAmountRecord DefaultInstance
	{
		get => defaultInstance;
	}

	#region Fields

	public String Key = "";
	public Int32 Amount = 0;
	int setTime_ = 0;
	#endregion

	#region Properties

	String IReadOnlyKeyAmountRecord.Key => Key;
	Int32 IReadOnlyKeyAmountRecord.Amount => Amount;

	public Master.KeyAmountDatabaseTemplate Info
	{
		get
		{
			Master.KeyAmountDatabaseTemplate d;
			if (G.TryGetKeyAmountDatabaseTemplateByKey(Key, out d)){return d;}

			if (G.TryGetKeyAmountDatabaseTemplateByKey("Default", out d))
			{
				return d;
			}
			throw new KeyNotFoundException(Key + " or Default NotFound");
		}
	}

	public bool IsSetTimeElapsed
	{
		get => GetTime.Invoke() > setTime_ + Info.ResetTime;
	}
	#endregion

	public override void Init()
	{
	}

	public override void Finish()
	{
	}

	public static KeyAmountRecord ParseFrom(byte[] data)
	{
		KeyAmountRecord result = CreateInstance();
		result.MergeFrom(data);
		return result;
	}

	public static KeyAmountRecord ParseFrom(global::System.IO.Stream input)
	{
		KeyAmountRecord result = CreateInstance();
		result.MergeFrom(input);
		return result;
	}

	public static KeyAmountRecord ParseFrom(CodedInputStream input)
	{
		KeyAmountRecord result = CreateInstance();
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
				case 10:
					input.ReadString(ref Key);
					break;
				case 16:
					input.ReadInt32(ref Amount);
					break;
				case 24:
					input.ReadInt32(ref setTime_);
					break;
			}
		}
	}

	public override void WriteTo(CodedOutputStream output)
	{
		if (Key != "")
		{
			output.WriteString(1, Key);
		}
		if (Amount != 0)
		{
			output.WriteInt32(2, Amount);
		}
		if (setTime_ != 0)
		{
			output.WriteInt32(3, setTime_);
		}
	}

	public override int SerializedSize
	{
		get => CalcSerializedSize();
	}

	private int CalcSerializedSize()
	{
		int size = 0;
		if (Key != "")
		{
			size += CodedOutputStream.ComputeStringSize(1, Key);
		}
		if (Amount != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(2, Amount);
		}
		if (setTime_ != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(3, setTime_);
		}
		return size;
	}

    public void Set(int amount)
	{
		log($"Set[{Key}]. Amount: {Amount} > {amount}");
		this.Amount = Math.Max(amount, 0);
		this.setTime_ = GetTime();
	}

	public void AddSub(int amount)
	{
		log($"AddSub[{Key}]. Amount: {Amount} > {Amount + amount}");
		this.Amount = Math.Max(Amount + amount, 0);
	}

	public void Reset()
	{
		log($"Reset[{Key}]. Amount: 0");
		this.Amount = 0;
	}

	public void Reset(Types.ResetCond resetCond)
	{
		if (resetCond != Info.ResetCond)
		{
			return;
		}
		log($"Reset[{Key}]. Amount: 0. ResetCond: {resetCond}");
		this.Amount = 0;
	}

	void log(string value)
	{
		Logger.Info($"[{nameof(KeyAmountRecord)}] {value}", "GameProgression");
	}
}
#endregion
}
