// Generated from .proto file, do not edit
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using System;
using System.Collections.Generic;

namespace Game
{
#region Messages


public sealed class StatusData : Message, IReadOnlyStatusData, IRefreshMasterData
{
	#region Static

	public const string SYSTEM_PLAYER = "System:Player";
	public const string SYSTEM_PLAYER_PARTY_MEMBER = "System:PlayerPartyMember";
	public const string SYSTEM_BOSS = "System:Boss";
	public const string SYSTEM_ELITE = "System:Elite";
	public const string COLLABO_OWNER = "CollaboOwner";
	public const string COLLABO_PARTNER = "CollaboPartner";
	public const string CAN_TALK = "CanTalk";
	public const string GIMMICK_EVENT = "GimmickEvent";
	public const string INVINCIBLE = "Invincible";
	public const string NO_DAMAGE = "DamageInvalid";
	public const string LEAVE_FROM_WORLD_ON_DEATH = "LeaveFromWorldOnDeath";
	public const string NO_ITEM_DROP = "NoItemDrop";
	public const string DEATH = "Death";
	public const string DYING = "Dying";
	public const string RUN = "Run";
	public const string REACTION_INVALID = "ReactionInvalidForAction";
	public const string IMMOVABLE = "Immovable";
	public const string WALKING_ONLY = "WalkingOnly";
	public const string CHANCE = "Chance";

	public const string BURNING = "Burning";
	public const string FREEZING = "Freezing";
	public const string ELECTRIC_SHOCK = "ElectricShock";
	public const string POISON = "Poison";

	public static class Types
	{
		public enum Category
		{
			NoneCategory = 0,
			Normal = 1,
			Passive = 2,
		}
	}

	private static readonly StatusData defaultInstance = new StatusData();

	#endregion

	public StatusData()
	{
	}

	public static StatusData CreateInstance()
	{
		StatusData blStatusData = new StatusData();
		blStatusData.Finish();
		return blStatusData;
	}

	public static StatusData CreateEmpty()
	{
		return new StatusData();
	}

	public static StatusData DefaultInstance
	{
		get => defaultInstance;
	}

	#region Fields

	public String TemplateId = "";
	public Int32 Count = 0;
	public Int32 DelayFrame = 0;
	public Int32 ActiveFrame = 0;
	public Int32 CurrentFrame = 0;
	public String ActionSkillId = "";
	public Boolean Preactive = false;
	public StatusData.Types.Category Category = StatusData.Types.Category.NoneCategory;
	#endregion

	#region Properties

	String IReadOnlyStatusData.TemplateId => TemplateId;
	Int32 IReadOnlyStatusData.Count => Count;
	Int32 IReadOnlyStatusData.DelayFrame => DelayFrame;
	Int32 IReadOnlyStatusData.ActiveFrame => ActiveFrame;
	Int32 IReadOnlyStatusData.CurrentFrame => CurrentFrame;
	String IReadOnlyStatusData.ActionSkillId => ActionSkillId;
	Boolean IReadOnlyStatusData.Preactive => Preactive;
	StatusData.Types.Category IReadOnlyStatusData.Category => Category;
	#endregion

	public override void Init()
	{
	}

	public override void Finish()
	{
	}

	public static StatusData ParseFrom(byte[] data)
	{
		StatusData result = CreateInstance();
		result.MergeFrom(data);
		return result;
	}

	public static StatusData ParseFrom(global::System.IO.Stream input)
	{
		StatusData result = CreateInstance();
		result.MergeFrom(input);
		return result;
	}

	public static StatusData ParseFrom(CodedInputStream input)
	{
		StatusData result = CreateInstance();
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
					input.ReadString(ref TemplateId);
					break;
				case 16:
					input.ReadInt32(ref Count);
					break;
				case 24:
					input.ReadInt32(ref DelayFrame);
					break;
				case 32:
					input.ReadInt32(ref ActiveFrame);
					break;
				case 40:
					input.ReadInt32(ref CurrentFrame);
					break;
				case 50:
					input.ReadString(ref ActionSkillId);
					break;
				case 56:
					input.ReadBool(ref Preactive);
					break;
				case 64:
					input.ReadEnum(ref Category);
					break;
			}
		}
	}

	public override void WriteTo(CodedOutputStream output)
	{
		if (TemplateId != "")
		{
			output.WriteString(1, TemplateId);
		}
		if (Count != 0)
		{
			output.WriteInt32(2, Count);
		}
		if (DelayFrame != 0)
		{
			output.WriteInt32(3, DelayFrame);
		}
		if (ActiveFrame != 0)
		{
			output.WriteInt32(4, ActiveFrame);
		}
		if (CurrentFrame != 0)
		{
			output.WriteInt32(5, CurrentFrame);
		}
		if (ActionSkillId != "")
		{
			output.WriteString(6, ActionSkillId);
		}
		if (Preactive != false)
		{
			output.WriteBool(7, Preactive);
		}
		if (Category != StatusData.Types.Category.NoneCategory)
		{
			output.WriteEnum(8, (int) Category, Category);
		}
	}

	public override int SerializedSize
	{
		get => CalcSerializedSize();
	}

	private int CalcSerializedSize()
	{
		int size = 0;
		if (TemplateId != "")
		{
			size += CodedOutputStream.ComputeStringSize(1, TemplateId);
		}
		if (Count != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(2, Count);
		}
		if (DelayFrame != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(3, DelayFrame);
		}
		if (ActiveFrame != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(4, ActiveFrame);
		}
		if (CurrentFrame != 0)
		{
			size += CodedOutputStream.ComputeInt32Size(5, CurrentFrame);
		}
		if (ActionSkillId != "")
		{
			size += CodedOutputStream.ComputeStringSize(6, ActionSkillId);
		}
		if (Preactive != false)
		{
			size += CodedOutputStream.ComputeBoolSize(7, Preactive);
		}
		if (Category != StatusData.Types.Category.NoneCategory)
		{
			size += CodedOutputStream.ComputeEnumSize(8, (int) Category);
		}
		return size;
	}

	#region Private &  Property

	Master.StatusTemplate template_;

	bool canInactiveEvent_;
	bool canInactiveEventByFrame_;
	bool canActiveEvent_;

	#endregion

	public Master.StatusTemplate Template
	{
		get
		{
			if (template_ == null)
			{
				template_ = G.FindStatusById(TemplateId, true);
			}
			return template_;
		}
	}

	public bool IsSameTemplateId(string templateId)
	{
		return templateId == TemplateId;
	}

	public float Progress
	{
		get => (ActiveFrame == 0 ? 1 : ((float)ElapsedFrame / (float)ActiveFrame));
	}

	public int ElapsedFrame
	{
		get => Math.Max(0, CurrentFrame - DelayFrame);
	}

	bool delayFrameElapsed_
	{
		get => CurrentFrame - DelayFrame >= 0;
	}

	public bool Active
	{
		get
		{
			if (!Preactive)
			{
				return false;
			}

			if (DelayFrame > 0 && !delayFrameElapsed_)
			{
				return false;
			}

			var active = true;
			if (ActiveFrame > 0)
			{
				active &= ElapsedFrame < ActiveFrame;
			}

			if (Template.UseRequiredCount)
			{
				active &= Count >= Template.RequiredCount;
			}

			return active;
		}
	}

	bool canUpdateEvent
	{
		get => Template.UpdateFrame > 0 && delayFrameElapsed_ && ElapsedFrame % Template.UpdateFrame == 0;
	}

	public bool HasAboveCount(int count)
	{
		return count <= Count;
	}

	public bool HasSameCount(int count)
	{
		return count == Count;
	}

	public bool ContainsStatusType(StatusAttributeType type)
	{
		return Template.ContainsStatusType(type);
	}

	public bool ContainsCancelEvent(EventCondType type)
	{
		return Template.ContainsCancelEvent(type);
	}

	public bool ContainsPlayActionEvent(EventCondType type)
	{
		return Template.ContainsPlayActionEvent(type);
	}

	public bool HasStatusEvent(EventCondType type)
	{
		switch (type)
		{
			case EventCondType.OnUpdate:
			case EventCondType.OnMoving:
				return Active && canUpdateEvent;

			case EventCondType.OnActiveStatus:
				return Active && canActiveEvent_;

			case EventCondType.OnInactiveStatus:
            case EventCondType.OnInactiveStatusByReset:
                return canInactiveEvent_;

			case EventCondType.OnInactiveStatusByFrame:
				return canInactiveEventByFrame_;

			default:
				return Active;
		}
	}

	public void Setup()
	{
		if (!Active)
		{
			canActiveEvent_ = true;
		}

		Preactive = true;
	}

	public void SetActiveFrame(int frame = 0)
	{
		this.ActiveFrame = frame;
		this.CurrentFrame = 0;
	}

	public void AdvanceCurrentFrame(int frame)
	{
		this.CurrentFrame += frame;
	}

	public void Reset()
	{
		if (Active)
		{
			canInactiveEvent_ = true;
		}

		this.Count = 0;
		this.CurrentFrame = 0;
		this.ActiveFrame = 0;
		this.DelayFrame = 0;
		this.Preactive = false;
	}

	public void Update()
	{
		if (!Preactive)
		{
			return;
		}

		var active = Active;

		CurrentFrame++;

		if (active && !Active)
		{
			canInactiveEvent_ = true;
			canInactiveEventByFrame_ = true;
		}
	}

	public void UpdateForAfterEvent(EventCondType type)
	{
		switch (type)
		{
			case EventCondType.OnActiveStatus:
				if (Active)
				{
					canActiveEvent_ = false;
				}
				break;

            case EventCondType.OnInactiveStatusByReset:
				break;

            case EventCondType.OnInactiveStatus:
				canInactiveEvent_ = false;
				break;

			case EventCondType.OnInactiveStatusByFrame:
				canInactiveEventByFrame_ = false;
				break;
		}
	}

	public bool TryGetStatusEventCode(EventCondType type, out List<SkillEventCode> eventCodes)
	{
		eventCodes = null;
		foreach (var e in Template.Events)
		{
			if (e.Type == type)
			{
				eventCodes = e.Codes;
				return true;
			}
		}
		return false;
	}

	public string DisplayName
	{
		get
		{
			var displayName = Template.DisplayName;

			displayName = displayName.Replace("{count}", Count.ToString());
			
			return displayName;
		}
	}

	void IRefreshMasterData.Refresh()
	{
		template_ = null;
	}

	public StatusData DeepCopy()
	{
		var ret = new StatusData();
		ret.MergeFrom(this.Dump());
		return ret;
	}

	/// <summary>
	/// <para> SkillElement に対応したStatusを取得 </para>
	/// </summary>
	public static string GetStatusTemplateIdBySkillElement(SkillElement skillElement)
	{
		switch (skillElement)
		{
			case SkillElement.Fire:			return BURNING;
			case SkillElement.Frost:		return FREEZING;
			case SkillElement.Lightning:	return ELECTRIC_SHOCK;
			case SkillElement.Poison:		return POISON;
			default:
				throw new Exception($"No matching Status found for {nameof(SkillElement)}. {nameof(SkillElement)}: {skillElement}");
		}
	}
}
#endregion
}
