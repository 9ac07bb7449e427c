/*
 * Holds one party as a protocol-buffer message with an id, a group id and member figure ids as
 * fields 1 to 3, read by MergeFrom and written by WriteTo and CalcSerializedSize. Init(id,
 * groupId) must run before Members, ContainsPlayer or the annihilation checks are used, because it
 * builds the lazy member queries that resolve ids through Field.Instance.GetFigure. StartPartyPlan
 * sets the plan state, and EndPartyPlan and FinishPartyPlan then each flip one flag.
 * UpdateChangeParamsNeededMembers is a per-member flag table that
 * RequestUpdateChangeParamsForMembers fills and that is cleared one id at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.ProtocolBuffers;
using Master;


namespace Game
{
	public sealed class PartyModel : Message, IReadOnlyPartyModel
	{
		public const int PlayerGroupId = 1;

		public int Id = 0;
		public int GroupId = 0;
		public List<int> MemberFigureIds = new List<int>();

		/// <summary>
		/// Maps figure id to whether that member still needs its change parameters updated.
		/// RequestUpdateChangeParamsForMembers rebuilds it whole, and afterwards entries are only
		/// set to false.
		/// </summary>
		public Dictionary<int, bool> UpdateChangeParamsNeededMembers { get; private set; } = new Dictionary<int, bool>();

		private static readonly PartyModel defaultInstance = new PartyModel();

		public PartyModel()
		{
		}

		public static PartyModel CreateInstance()
		{
			var model = new PartyModel();
			model.Finish();
			return model;
		}

		public static PartyModel CreateEmpty() => new PartyModel();

		public static PartyModel DefaultInstance => defaultInstance;

		public override void Init()
		{
		}

		public override void Finish()
		{
		}

		public static PartyModel ParseFrom(byte[] data)
		{
			var model = CreateInstance();
			model.MergeFrom(data);
			return model;
		}

		public static PartyModel ParseFrom(Stream input)
		{
			var model = CreateInstance();
			model.MergeFrom(input);
			return model;
		}

		public static PartyModel ParseFrom(CodedInputStream input)
		{
			var model = CreateInstance();
			model.MergeFrom(input);
			return model;
		}

		/// <summary>
		/// Tags 8 and 16 are fields 1 and 2 as varints, and tags 24 and 26 are field 3 in unpacked
		/// and packed form. Field 3 is read into the existing MemberFigureIds, which is not cleared
		/// first. Other field numbers are skipped and not kept.
		/// </summary>
		public override void MergeFrom(CodedInputStream input)
		{
			uint tag = 0;
			while (input.ReadTag(ref tag))
			{
				switch (tag)
				{
					case 0:
						throw InvalidProtocolBufferException.InvalidTag();
					case 8:
						input.ReadInt32(ref Id);
						break;
					case 16:
						input.ReadInt32(ref GroupId);
						break;
					case 24:
					case 26:
						if (MemberFigureIds == null) MemberFigureIds = new List<int>();
						input.ReadInt32Array(tag, MemberFigureIds);
						break;
					default:
						if (WireFormat.IsEndGroupTag(tag)) return;
						input.SkipField();
						break;
				}
			}
		}

		/// <summary>
		/// Zero ids are left out, so a reader that finds no field 1 or 2 keeps the default 0.
		/// </summary>
		public override void WriteTo(CodedOutputStream output)
		{
			if (Id != 0)
			{
				output.WriteInt32(1, Id);
			}
			if (GroupId != 0)
			{
				output.WriteInt32(2, GroupId);
			}
			if (MemberFigureIds != null)
			{
				output.WriteInt32Array(3, MemberFigureIds);
			}
		}

		public override int SerializedSize => CalcSerializedSize();

		private int CalcSerializedSize()
		{
			var size = 0;
			if (Id != 0)
			{
				size += CodedOutputStream.ComputeInt32Size(1, Id);
			}
			if (GroupId != 0)
			{
				size += CodedOutputStream.ComputeInt32Size(2, GroupId);
			}
			if (MemberFigureIds != null)
			{
				foreach (var figureId in MemberFigureIds)
				{
					size += CodedOutputStream.ComputeInt32Size(3, figureId);
				}
			}
			return size;
		}

		int IReadOnlyPartyModel.Id => Id;

		int IReadOnlyPartyModel.GroupId => GroupId;

		/// <summary>
		/// Hands out the live list, so readers through the interface see later AddMember and
		/// RemoveMember changes.
		/// </summary>
		List<int> IReadOnlyPartyModel.MemberFigureIds => MemberFigureIds;

		public static bool ValidGroupId(int groupId) => groupId > 0;

		/// <summary>
		/// Enumerates Members, so this needs Init(id, groupId) to have run. An empty party yields
		/// false.
		/// </summary>
		public bool ContainsPlayer
		{
			get
			{
				foreach (var each in Members)
				{
					if (each.IsPlayer) return true;
				}
				return false;
			}
		}

		public int PartyPlanInfoId { get; private set; }

		public bool Annihilated { get; private set; } = false;
		public bool AnnihilatedByKeyEnemy { get; private set; } = false;

		//=====================================================
		// 便利
		//=====================================================

		public bool IsValid => ValidGroupId(GroupId);

		public PartyPlanInfo PlanInfo => G.FindPartyPlanInfoById(PartyPlanInfoId);

		public PlanTaskData[] RequiredPartyPlanTasks { get; private set; }
		public PlanTaskData[] BonusPartyPlanTasks { get; private set; }
		public bool PartyPlanCompleted => RequiredPartyPlanTasks.Valid() && RequiredPartyPlanTasks.All(task => task.Completed);
		public bool PartyPlanInProgress { get; private set; }
		public bool PartyPlanFinished { get; private set; }

		public int MemberCount => MemberFigureIds.Count;
		public IEnumerable<IReadOnlyFigureModel> Members { get; private set; }
		public IEnumerable<IReadOnlyFigureModel> MembersWithAlive { get; private set; }
		public IEnumerable<IReadOnlyFigureModel> MembersWithDeath { get; private set; }

		//=====================================================
		// インスタンス生成時に１回だけ外部から呼ばれるメソッド
		//=====================================================

		public void Init(int id, int groupId)
		{
			Id = id;
			GroupId = groupId;
			// Select takes the list instance held now, not the field. AddMember and RemoveMember
			// show up on the next enumeration, but assigning a new list later does not. Each
			// enumeration calls GetFigure again and re-reads IsAlive and IsDeath.
			Members = MemberFigureIds.Select(figureId => Field.Instance.GetFigure(figureId));
			MembersWithAlive = Members.Where(f => f.IsAlive);
			MembersWithDeath = Members.Where(f => f.IsDeath);
		}

		//=====================================================
		// メンバー
		//=====================================================

		public IReadOnlyFigureModel GetMember(int index, int excludeFigureId = 0)
		{
			// The full list is indexed first, so index must be in range of it even when an
			// exclusion applies. For example, ids [5, 7, 9] with index 1 and exclude 7 filter to
			// [5, 9] and return figure 9.
			var _figureId = MemberFigureIds[index];

			if(excludeFigureId.IsValid())
			{
				_figureId = MemberFigureIds.Where(fid => fid != excludeFigureId).ElementAt(index);
			}

			return Field.Instance.GetFigure(_figureId);
		}

		public void AddMember(int figureId)
		{
			// Ignoring duplicates keeps the Dictionary.Add in RequestUpdateChangeParamsForMembers
			// from meeting a repeated key.
			if (MemberFigureIds.Contains(figureId)) return;
			MemberFigureIds.Add(figureId);
		}

		public void RemoveMember(int figureId) => MemberFigureIds.Remove(figureId);

		public bool HasPartyMember(int figureId)
		{
			foreach (var each in MemberFigureIds)
			{
				if (each == figureId)
				{
					return true;
				}
			}
			return false;
		}

		public void RequestUpdateChangeParamsForMembers()
		{
			UpdateChangeParamsNeededMembers.Clear();
			foreach (var memberFigureId in MemberFigureIds)
			{
				UpdateChangeParamsNeededMembers.Add(memberFigureId, true);
			}
		}

		public void UpdateChangeParamsRequestHandled(int figureId)
		{
			// The indexer also creates an entry for an id that was never requested.
			UpdateChangeParamsNeededMembers[figureId] = false;
		}

		//=====================================================
		// パーティープラン
		//=====================================================

		public void StartPartyPlan(int partyPlanInfoId)
		{
			PartyPlanFinished = false;
			PartyPlanInProgress = true;
			// This must be set before PlanInfo is read below, since PlanInfo looks the info up by
			// this id. Both task arrays are rebuilt from scratch.
			PartyPlanInfoId = partyPlanInfoId;
			RequiredPartyPlanTasks = PlanInfo.RequiredPlanTaskIds.Select(id => new PlanTaskData( Home.Info.GameProgression.BattleProgression, id)).ToArray();
			BonusPartyPlanTasks = PlanInfo.BonusPlanTaskIds.Select(id => new PlanTaskData( Home.Info.GameProgression.BattleProgression, id)).ToArray();
		}

		/// <summary>
		/// Only clears PartyPlanInProgress. PartyPlanFinished is set only by FinishPartyPlan and
		/// cleared only by StartPartyPlan.
		/// </summary>
		public void EndPartyPlan()
		{
			PartyPlanInProgress = false;
		}

		public void FinishPartyPlan()
		{
			PartyPlanFinished = true;
		}

		//=====================================================
		// 全滅してるか
		//=====================================================

		public bool UpdateAnnihilated()
		{
			// Returns true only on the step from not annihilated to annihilated, so a caller
			// reacts once. An invalid group leaves the flag unchanged and returns false. All is
			// true for no members, so a valid empty party counts as annihilated.
			var beforeAnnihilated = Annihilated;
			if (IsValid)
			{
				Annihilated = Members.All(f => f.IsDeath);
			}
			return !beforeAnnihilated && Annihilated;
		}

		public bool UpdateAnnihilatedByKeyMonster()
		{
			var beforeAnnihilated = AnnihilatedByKeyEnemy;
			if (IsValid)
			{
				// Any member that is not a key monster keeps this false, even when dead. For
				// example, two dead members of which one is a key monster give false.
				AnnihilatedByKeyEnemy = Members.All(f => f.IsKeyMonster && f.IsDeath);
			}
			return !beforeAnnihilated && AnnihilatedByKeyEnemy;
		}

	}
}
