/*
 * Stores saved field state as protocol-buffer messages. SavedField nests map, figures, cooking and
 * respawn info as fields 1 to 4, and CookingModel holds dish history, the next dish id and
 * starting nutrition as fields 1 to 3. In both, ParseFrom builds an instance and merges input into
 * it, MergeFrom reads tags until the input ends, and WriteTo and CalcSerializedSize skip the same
 * null or zero fields. CookingModel also draws its starting nutrition, hands out rising dish ids,
 * and sums nutrition and per-figure stat rises over the dish history.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.ProtocolBuffers;
using Master;


namespace Game
{
	public sealed class SavedField : Message, IReadOnlySavedField
	{
		public MapModel Map = new MapModel();
		public List<FigureModel> Figures = new List<FigureModel>();
		public CookingModel Cooking = new CookingModel();
		public RespawnPointInfo RespawnPointInfo = new RespawnPointInfo();

		private static readonly SavedField defaultInstance = new SavedField();

		public SavedField()
		{
		}

		public static SavedField CreateInstance()
		{
			var field = new SavedField();
			field.Finish();
			return field;
		}

		public static SavedField CreateEmpty() => new SavedField();

		public static SavedField DefaultInstance => defaultInstance;

		public override void Init()
		{
		}

		public override void Finish()
		{
		}

		public static SavedField ParseFrom(byte[] data)
		{
			var field = CreateInstance();
			field.MergeFrom(data);
			return field;
		}

		public static SavedField ParseFrom(Stream input)
		{
			var field = CreateInstance();
			field.MergeFrom(input);
			return field;
		}

		public static SavedField ParseFrom(CodedInputStream input)
		{
			var field = CreateInstance();
			field.MergeFrom(input);
			return field;
		}

		/// <summary>
		/// Map, Cooking and RespawnPointInfo are read into the existing objects. Each tag 18
		/// appends one figure made by FigureModel.CreateInstance, so parsing into a used instance
		/// adds to what it holds.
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
					case 10:
						input.ReadMessage(Map);
						break;
					case 18:
						if (Figures == null) Figures = new List<FigureModel>();
						input.ReadMessageArray(tag, Figures, FigureModel.CreateInstance);
						break;
					case 26:
						input.ReadMessage(Cooking);
						break;
					case 34:
						input.ReadMessage(RespawnPointInfo);
						break;
					default:
						// An end-group tag ends a message nested as a group. Unknown fields are
						// skipped and not kept, so writing again drops them.
						if (WireFormat.IsEndGroupTag(tag)) return;
						input.SkipField();
						break;
				}
			}
		}

		/// <summary>
		/// Nested messages are written whenever non-null, even if empty.
		/// </summary>
		public override void WriteTo(CodedOutputStream output)
		{
			if (Map != null)
			{
				output.WriteMessage(1, Map);
			}
			if (Figures != null)
			{
				output.WriteMessageArray(2, Figures);
			}
			if (Cooking != null)
			{
				output.WriteMessage(3, Cooking);
			}
			if (RespawnPointInfo != null)
			{
				output.WriteMessage(4, RespawnPointInfo);
			}
		}

		public override int SerializedSize => CalcSerializedSize();

		private int CalcSerializedSize()
		{
			var size = 0;
			if (Map != null)
			{
				size += CodedOutputStream.ComputeMessageSize(1, Map);
			}
			if (Figures != null)
			{
				foreach (var figure in Figures)
				{
					size += CodedOutputStream.ComputeMessageSize(2, figure);
				}
			}
			if (Cooking != null)
			{
				size += CodedOutputStream.ComputeMessageSize(3, Cooking);
			}
			if (RespawnPointInfo != null)
			{
				size += CodedOutputStream.ComputeMessageSize(4, RespawnPointInfo);
			}
			return size;
		}

		IReadOnlyMapModel IReadOnlySavedField.Map => Map;

		/// <summary>
		/// Builds a new list on each read, so adding to it leaves Figures unchanged, though the
		/// figure objects are shared.
		/// </summary>
		List<IReadOnlyFigureModel> IReadOnlySavedField.Figures => Figures.Select(x => (IReadOnlyFigureModel)x).ToList();

		IReadOnlyCookingModel IReadOnlySavedField.Cooking => Cooking;

		IReadOnlyRespawnPointInfo IReadOnlySavedField.RespawnPointInfo => RespawnPointInfo;
	}

	public sealed class CookingModel : Message, IReadOnlyCookingModel
	{
		public List<DishInfo> DishHistory = new List<DishInfo>();
		/// <summary>
		/// Written only when nonzero. AddDishHistory pre-increments it, so it holds the last id
		/// handed out.
		/// </summary>
		public int NextDishHistoryId = 0;
		public NutritionData InitialNutrition = new NutritionData();

		private static readonly CookingModel defaultInstance = new CookingModel();

		public CookingModel()
		{
		}

		public static CookingModel CreateInstance()
		{
			var model = new CookingModel();
			model.Finish();
			return model;
		}

		public static CookingModel CreateEmpty() => new CookingModel();

		public static CookingModel DefaultInstance => defaultInstance;

		public override void Init()
		{
		}

		public override void Finish()
		{
		}

		public static CookingModel ParseFrom(byte[] data)
		{
			var model = CreateInstance();
			model.MergeFrom(data);
			return model;
		}

		public static CookingModel ParseFrom(Stream input)
		{
			var model = CreateInstance();
			model.MergeFrom(input);
			return model;
		}

		public static CookingModel ParseFrom(CodedInputStream input)
		{
			var model = CreateInstance();
			model.MergeFrom(input);
			return model;
		}

		/// <summary>
		/// Dishes are appended to DishHistory, and InitialNutrition is read into the existing
		/// object.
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
					case 10:
						if (DishHistory == null) DishHistory = new List<DishInfo>();
						input.ReadMessageArray(tag, DishHistory, DishInfo.CreateInstance);
						break;
					case 16:
						input.ReadInt32(ref NextDishHistoryId);
						break;
					case 26:
						input.ReadMessage(InitialNutrition);
						break;
					default:
						if (WireFormat.IsEndGroupTag(tag)) return;
						input.SkipField();
						break;
				}
			}
		}

		public override void WriteTo(CodedOutputStream output)
		{
			if (DishHistory != null)
			{
				output.WriteMessageArray(1, DishHistory);
			}
			if (NextDishHistoryId != 0)
			{
				output.WriteInt32(2, NextDishHistoryId);
			}
			if (InitialNutrition != null)
			{
				output.WriteMessage(3, InitialNutrition);
			}
		}

		public override int SerializedSize => CalcSerializedSize();

		private int CalcSerializedSize()
		{
			var size = 0;
			if (DishHistory != null)
			{
				foreach (var dish in DishHistory)
				{
					size += CodedOutputStream.ComputeMessageSize(1, dish);
				}
			}
			if (NextDishHistoryId != 0)
			{
				size += CodedOutputStream.ComputeInt32Size(2, NextDishHistoryId);
			}
			if (InitialNutrition != null)
			{
				size += CodedOutputStream.ComputeMessageSize(3, InitialNutrition);
			}
			return size;
		}

		List<IReadOnlyDishInfo> IReadOnlyCookingModel.DishHistory => DishHistory.Select(x => (IReadOnlyDishInfo)x).ToList();

		int IReadOnlyCookingModel.NextDishHistoryId => NextDishHistoryId;

		IReadOnlyNutritionData IReadOnlyCookingModel.InitialNutrition => InitialNutrition;

		public void Initialize()
		{
			// The seed comes from a fresh System.Random in the range 100000000 to 999999999, so
			// results can differ between calls. The five nutrient values are then copied into a
			// new NutritionData instead of keeping the returned object.
			var random = new System.Random();
			var seed = random.Next(100000000, 1000000000);
			var cookingLotNutritionRandom = new RandomXS(seed: seed);
			var initialNutritions = G.InitialNutritions_.ToList();
			var lotInitialNutrition = cookingLotNutritionRandom.Lots(ref initialNutritions);
			InitialNutrition = new NutritionData
			{
				Carbohydrates = lotInitialNutrition.Carbohydrates,
				Vitamin = lotInitialNutrition.Vitamin,
				Fat = lotInitialNutrition.Fat,
				Protein = lotInitialNutrition.Protein,
				Mineral = lotInitialNutrition.Mineral,
			};
		}

		/// <summary>
		/// For each figure template id, sums the seven stat rises of every dish not listed in
		/// excludeDishId. Figures seen only in excluded dishes still get an entry with zero rises,
		/// and FigureHid comes from the first dish naming the template. For example, dishes 1 and 2
		/// giving template 10 Vigour 3 and 4, with dish 2 excluded, yield Vigour 3.
		/// </summary>
		public CookingTotalResult CalcTotalRiseParameters(params int[] excludeDishId)
		{
			var result = new CookingTotalResult
			{
				TotalNutrition = new NutritionData(),
			};
			var sumRiseParams = new Dictionary<int, DishInfo.Types.GrowingParameter>();
			foreach (var dish in DishHistory)
			{
				foreach (var partyGrowingParameter in dish.PartyGrowingParameter)
				{
					if (!sumRiseParams.ContainsKey(partyGrowingParameter.FigureTemplateId))
					{
						sumRiseParams.Add(partyGrowingParameter.FigureTemplateId, new DishInfo.Types.GrowingParameter
						{
							FigureTemplateId = partyGrowingParameter.FigureTemplateId,
							FigureHid = partyGrowingParameter.FigureHid,
						});
					}
					if (!excludeDishId.Contains(dish.Id))
					{
						sumRiseParams[partyGrowingParameter.FigureTemplateId].Vigour += partyGrowingParameter.Vigour;
						sumRiseParams[partyGrowingParameter.FigureTemplateId].Endurance += partyGrowingParameter.Endurance;
						sumRiseParams[partyGrowingParameter.FigureTemplateId].Strength += partyGrowingParameter.Strength;
						sumRiseParams[partyGrowingParameter.FigureTemplateId].Dexterity += partyGrowingParameter.Dexterity;
						sumRiseParams[partyGrowingParameter.FigureTemplateId].Agility += partyGrowingParameter.Agility;
						sumRiseParams[partyGrowingParameter.FigureTemplateId].Intelligence += partyGrowingParameter.Intelligence;
						sumRiseParams[partyGrowingParameter.FigureTemplateId].Wisdom += partyGrowingParameter.Wisdom;
					}
				}

				// First throws when a dish has no GrowingNutrition entry, even for a dish that is
				// then excluded.
				var growingNutrition = dish.GrowingNutrition.First();
				if (!excludeDishId.Contains(dish.Id))
				{
					result.TotalNutrition += growingNutrition.Nutrition;
				}
			}
			// Added even when every dish is excluded, so the total then equals the starting
			// nutrition.
			result.TotalNutrition += InitialNutrition;

			result.FigureRiseParameters = sumRiseParams.Values.ToList();

			return result;
		}

		/// <summary>
		/// Adds the first nutrition entry of the newest count dishes to InitialNutrition, walking
		/// back from the end of DishHistory. With 5 dishes and count 2 it uses indices 4 and 3. A
		/// count of 0 or less returns only the starting nutrition.
		/// </summary>
		public NutritionData GetNewestNutritionValue(int count)
		{
			NutritionData result = new NutritionData();
			var totCount = 0;
			result += InitialNutrition;
			for (int i = DishHistory.Count - 1; i >= 0; i--)
			{
				if (totCount >= count) break;
				var dish = DishHistory[i];
				var nutrition = dish.GrowingNutrition.First().Nutrition;
				result += nutrition;
				totCount++;
			}
			return result;
		}

		public DishInfo.Types.GrowingParameter GetRiseStats(int figureHid, int excludeDishId = -1)
		{
			// Totals come from Field.Instance.Cooking, not from this instance. The default -1
			// excludes nothing while dish ids are the positive ones AddDishHistory assigns. The
			// first FigureHid match is returned, and a missing figure throws.
			var totalResult = Field.Instance.Cooking.CalcTotalRiseParameters(excludeDishId);
			foreach (var stats in totalResult.FigureRiseParameters)
			{
				if (stats.FigureHid == figureHid)
				{
					return stats;
				}
			}

			throw new Exception($"GrowingParameter not found from DishInfo.FigureRiseParameters. FigureHid: {figureHid}");
		}

		public int AddDishHistory(DishInfo info)
		{
			// The pre-increment makes the first id 1, and the returned id equals the new
			// NextDishHistoryId. The passed info is changed in place.
			var id = ++NextDishHistoryId;

			// 料理の保存枠はInfo上で固定となっている。
			// DishHistoryを丸々置き換えてもNextDishIdまでは上書きしないので、
			// 片付いても料理IDは使いまわされない。

			info.Id = id;
			DishHistory.Add(info);
			return id;
		}

		public DishInfo GetDishInfo(int dishHistoryId)
		{
			// Linear search by id. A missing id throws rather than returning null, and
			// GetGrowingStats passes that exception on.
			foreach (var dish in DishHistory)
			{
				if (dish.Id == dishHistoryId)
				{
					return dish;
				}
			}
			throw new Exception($"DishInfo not found from DishHistory. DishHistoryId: {dishHistoryId}");
		}

		public DishInfo.Types.GrowingParameter GetGrowingStats(int dishHistoryId, int figureHid)
		{
			var dishInfo = GetDishInfo(dishHistoryId);
			// Reads one dish's own parameters, not a total.
			foreach (var growing in dishInfo.PartyGrowingParameter)
			{
				if (growing.FigureHid == figureHid)
				{
					return growing;
				}
			}

			throw new Exception($"GrowingParameter not found from DishInfo.PartyGrowingParameter. DishHistoryId: {dishHistoryId}, FigureId: {figureHid}");
		}

		/// <summary>
		/// Uses the default exclusion of -1, so interface callers get totals over all dishes.
		/// </summary>
		DishInfo.Types.IReadOnlyGrowingParameter IReadOnlyCookingModel.GetRiseStats(int figureHid) => GetRiseStats(figureHid);
		DishInfo.Types.IReadOnlyGrowingParameter IReadOnlyCookingModel.GetGrowingStats(int dishHistoryId, int figureHid) => GetGrowingStats(dishHistoryId, figureHid);
	}
}
