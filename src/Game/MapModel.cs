/*
 * Holds one map run's state: template id, random seed, current stage, floor number and gimmick
 * list. It is encoded by hand in protocol buffers wire format, with each GimmickData nested as
 * repeated field 5. A run starts from InitByCreate or a ParseFrom overload, and Initialize must
 * then build rand_ from Seed before any drop or shop method, since those all draw from that one
 * generator. Figure-spawn tracking, the gimmick id counter and Completed live only in memory and
 * are never serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Command;
using Quabetro.Middleware;
using Google.ProtocolBuffers;
using Master;
using pb = global::Google.ProtocolBuffers;

namespace Game
{
    public sealed class MapModel : Google.ProtocolBuffers.Message, IReadOnlyMapModel
    {
        public const int HOME_MAP_TEMPLATE_ID = 10999;
        
        public int TemplateId = 0;
        public int Seed = 0;
        public int CurrentStageId = 0;
        public int FloorNum = 0;
        /// <summary>
        /// Shared by every instance; InitByCreate copies it into FloorNum, while IsFirstFloor
        /// compares against a literal 1.
        /// </summary>
        public static int StartFloorNum = 1;
        public List<GimmickData> Gimmicks = new List<GimmickData>();

        public ReactiveProperty<bool> Completed { get; private set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Null until Initialize; the shop methods call RangeInt on it directly and the drop
        /// methods pass it to their draw helpers.
        /// </summary>
        private RandomXS rand_ = null;

        public MapModel(){}
        
        /// <summary>
        /// Every ParseFrom overload starts from this; Finish has an empty body here, so the result
        /// matches CreateEmpty.
        /// </summary>
        public static MapModel CreateInstance()
        {
            var instance = new MapModel();
            instance.Finish();
            return instance;
        }

        public static MapModel CreateEmpty()
        {
            return new MapModel();
        }

        private static readonly MapModel defaultInstance = new MapModel();
        public static MapModel DefaultInstance
        {
            get { return defaultInstance; }
        }

        public override void Init(){
        }
        
        public override void Finish()
        {
        }
      
        /// <summary>
        /// Fields absent from the input keep their defaults (0 and an empty gimmick list), since
        /// merging only overwrites what it reads.
        /// </summary>
        public static MapModel ParseFrom(byte[] data)
        {
            MapModel instance = CreateInstance();
            instance.MergeFrom(data);
            return instance;
        }
        
        public static MapModel ParseFrom(global::System.IO.Stream input)
        {
            MapModel instance = CreateInstance();
            instance.MergeFrom(input);
            return instance;
        }
        
        public static MapModel ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input)
        {
            MapModel instance = CreateInstance();
            instance.MergeFrom(input);
            return instance;
        }

        /// <summary>
        /// Each tag is the field number shifted left by 3 plus the wire type: 8, 16, 24 and 32 are
        /// fields 1 to 4 as varints, and 42 is field 5 (5 &lt;&lt; 3 | 2), length-delimited. Tag 0
        /// throws, an end-group tag stops reading, and other tags are skipped, so unknown fields
        /// are tolerated.
        /// </summary>
        public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            uint tag = 0;
            int field_number;
            while (input.ReadTag(ref tag)) {
                switch(tag) {
                    case 0: {
                        throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        if (global::Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 8: {
                        input.ReadInt32(ref TemplateId);
                        break;
                    }
                    case 16: {
                        input.ReadInt32(ref Seed);
                        break;
                    }
                    case 24: {
                            input.ReadInt32(ref CurrentStageId);
                        break;
                    }
                    case 32: {
                        input.ReadInt32(ref FloorNum);
                        break;
                    }
                    case 42: {
                        // The list is created only if null; ReadMessageArray builds each element
                        // with GimmickData.CreateInstance.
                        if (Gimmicks == null) Gimmicks = new List<GimmickData>();
                        input.ReadMessageArray(tag, Gimmicks, GimmickData.CreateInstance);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Zero values are omitted, which reads back the same because MergeFrom leaves absent
        /// fields at 0.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output) {
            if (TemplateId != 0) {
                output.WriteInt32(1, TemplateId);
            }
            if (Seed != 0) {
                output.WriteInt32(2, Seed);
            }
            if (CurrentStageId != 0) {
                output.WriteInt32(3, CurrentStageId);
            }
            if(FloorNum != 0){
                output.WriteInt32(4, FloorNum);
            }
            if(Gimmicks != null){
                output.WriteMessageArray(5, Gimmicks);
            }
        }

        public override int SerializedSize {
            get { return CalcSerializedSize(); }
        }

        /// <summary>
        /// Must test exactly the conditions WriteTo tests, or the reported size would differ from
        /// the bytes written; each gimmick counts its tag, length prefix and body.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if (TemplateId != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(1, TemplateId);
            }
            if (Seed != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(2, Seed);
            }
            if (CurrentStageId != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(3, CurrentStageId);
            }
            if(FloorNum != 0){
                size += pb::CodedOutputStream.ComputeInt32Size(4, FloorNum);
            }
            if(Gimmicks != null){
                foreach(var gimmick in Gimmicks){
                    size += CodedOutputStream.ComputeMessageSize(5, gimmick);
                }
            }
            
            return size;
        }

        int IReadOnlyMapModel.TemplateId => TemplateId;
        int IReadOnlyMapModel.Seed => Seed;
        int IReadOnlyMapModel.CurrentStageId => CurrentStageId;
        int IReadOnlyMapModel.FloorNum => FloorNum;
        /// <summary>
        /// Builds a new list on each access, so changing the returned list does not change
        /// Gimmicks, though the elements are the same objects.
        /// </summary>
        List<IReadOnlyGimmickData> IReadOnlyMapModel.Gimmicks => Gimmicks.Select(x => x as IReadOnlyGimmickData).ToList();

        public MapTemplate Template => G.FindMapTemplateById(TemplateId);
        public MapCustomPreset CustomPreset => G.FindMapCustomPresetById(Template.CustomPresetId);
        public MapStage CurrentStage => G.FindMapStageById(CurrentStageId);
        /// <summary>
        /// False while nothing is registered; otherwise true only when every registered id is
        /// marked, e.g. {5: true, 7: false} stays false until UpdateCreatedFigure(7).
        /// </summary>
        public bool FigureCreateCompleted => scheduledCreatedFigures_.Count > 0 && scheduledCreatedFigures_.All(v => v.Value);
        public bool IsFirstFloor => FloorNum == 1;
        public string FloorName => $"{Template.Name}\n地下{FloorNum}階";
        public Master.ItemTemplate LostItemOnRetry => G.FindItemById(G.MapConfig.DefaultLostItemOnRetry.ItemTemplateId);
        public int LostItemAmountOnRetry => G.MapConfig.DefaultLostItemOnRetry.Amount;

        /// <summary>
        /// TemplateId is set first because the start stage comes from the template. Next excludes
        /// its upper bound, so Seed falls in [100,000,000, 999,999,999]. rand_, the gimmick counter
        /// and the figure schedule are untouched, so Initialize must still follow.
        /// </summary>
        public void InitByCreate(int templateId)
        {
            TemplateId = templateId;
            CurrentStageId = Template.StartStageId;
            FloorNum = StartFloorNum;
            Gimmicks = new List<GimmickData>();

            var rand = new Random();
            Seed = rand.Next(100_000_000, 1_000_000_000);
        }

        public void Initialize()
        {
            // Replaces any earlier generator, discarding its progress.
            rand_ = new RandomXS(Seed);
        }

        public void Complete()
        {
            Completed.Value = true;
        }

        // 出現予約
        public void RegisterScheduledCreateFigure(int figureId)
        {
            // Dictionary.Add throws ArgumentException if figureId is already registered.
            scheduledCreatedFigures_.Add(figureId, false);
        }

        // 出現済みにする
        public void UpdateCreatedFigure(int figureId)
        {
            // Unregistered ids are ignored rather than added, so they cannot affect
            // FigureCreateCompleted.
            if (scheduledCreatedFigures_.ContainsKey(figureId))
            {
                scheduledCreatedFigures_[figureId] = true;
            }
        }

        /// <summary>
        /// A set id wins when both ids are given. For a lott id, the element-specific table is
        /// tried first, with a fallback to SkillElement.All. The drawn entry's Id is then used as a
        /// drop item set id, so rand_ feeds two draws. With neither id positive, the method throws.
        /// </summary>
        public List<DropItemResponse.Types.DropItemInfo> GetDropItems(int dropItemLottId = 0, int dropItemSetId = 0, SkillElement damageElementOnDeath = SkillElement.All)
        {
            // ドロップアイテムセットID指定の場合
            if (dropItemSetId > 0)
            {
                var dropItemSet = G.FindDropItemSetById(dropItemSetId);
                return dropItemSet.GetRandomDropItemData(rand_);
            }

            // ドロップアイテム抽選ID指定の場合
            if (dropItemLottId > 0)
            {
                var dropItemLott = G.FindDropItemLottByIdAndSkillElementOnDeath(dropItemLottId, damageElementOnDeath, false) ?? G.FindDropItemLottByIdAndSkillElementOnDeath(dropItemLottId, SkillElement.All, true);
                var dropItem = dropItemLott.GetDropItem(rand_);
                var dropItemSet = G.FindDropItemSetById(dropItem.Id);
                return dropItemSet.GetRandomDropItemData(rand_);
            }

            throw new Exception("lottery failed.");
        }

        // 選択式アイテムレア度・武器シリーズ違いなし
        public List<DropItemResponse.Types.DropItemInfo> GetSelectDropItems(int lottId, int selectCount = 3)
        {
            var getItems = new List<DropItemResponse.Types.DropItemInfo>();

            // A draw gives the first entry of one of the lott's sets, so no more distinct items under
            // their possession cap are asked for than those sets hold; fewer than selectCount may return.
            var canGetCount = G.FindDropItemLottByIdAndSkillElementOnDeath(lottId, SkillElement.All, true).ItemSets
                .Select(set => set.GetRandomDropItemData(rand_)[0].TemplateId).Distinct()
                .Count(id => !GameMaster.Player.Figure.Inventory.ItemBox.HasMaxItemPossess(id));
            // Target is min(selectCount, canGetCount): with 3 requested and 2 eligible ids, the
            // loop ends at 2 items. The estimate above already took one draw per set from rand_.
            while (getItems.Count < Math.Min(selectCount, canGetCount))
            {
                // Only the first entry of each drawn set is considered, via the lott path with
                // SkillElement.All.
                var getItem = GetDropItems(lottId)[0];

                // 最大所持数を超えていない場合
                if (GameMaster.Player.Figure.Inventory.ItemBox.HasMaxItemPossess(getItem.TemplateId)) continue;

                // 同じアイテムがある場合
                if (getItems.AnyFast(id => id.TemplateId == getItem.TemplateId)) continue;

                getItems.Add(getItem);
            }

            return getItems;
        }

        // 選択式アイテム最大所持数チェック、被り・レア被りチェック
        public List<DropItemResponse.Types.DropItemInfo> UpdateSelectDropItems(List<DropItemResponse.Types.DropItemInfo> items, int lottId)
        {
            // Splits offered items into those under their possession cap, which are kept, and
            // those at it, which need replacing.
            List<DropItemResponse.Types.DropItemInfo> newItems = items.Where(i => !GameMaster.Player.Figure.Inventory.ItemBox.HasMaxItemPossess(i.TemplateId)).ToList();
            List<DropItemResponse.Types.DropItemInfo> deletedItems = items.Where(i => GameMaster.Player.Figure.Inventory.ItemBox.HasMaxItemPossess(i.TemplateId)).ToList();

            // アイテムを更新
            foreach (var info in deletedItems)
            {
                var deletedItem = G.FindItemById(info.TemplateId);
                var dropItemLott = G.FindDropItemLottByIdAndSkillElementOnDeath(lottId, SkillElement.All, true);
                // Candidates come from the whole lott: below cap, same rarity and item type as the
                // removed item, and not already offered. Each replacement joins newItems, so a
                // later removed item cannot pick it again.
                var dropItemSets = dropItemLott.GetAvailableItems(rand_)
                    .Select(item => G.FindItemById(item.TemplateId)!)
                    // 被ってるアイテム防止
                    .Where(i => !GameMaster.Player.Figure.Inventory.ItemBox.HasMaxItemPossess(i.Id))
                    // レア被りアイテム防止
                    .Where(i => i.Rarity == deletedItem.Rarity)
                    // 武器タイプ被り防止
                    .Where(i => i.ItemType == deletedItem.ItemType)
                    // 現在リストにないアイテム
                    .Where(i => !newItems.AnyFast(n => n.TemplateId == i.Id))
                    .ToList();

                // 代わりに入れるアイテムがなかった場合はスキップ
                if (dropItemSets.Valid())
                {
                    // RandomAt is not given rand_; the replacement always has Count 1.
                    var setItem = dropItemSets.RandomAt();

                    newItems.Add(new DropItemResponse.Types.DropItemInfo { TemplateId = setItem.Id, Count = 1 });

                    ($"LottId: {lottId}, {deletedItem.Id} {deletedItem.Name}(R{deletedItem.Rarity}) を " +
                     $"{setItem.Id} {setItem.Name}(R{setItem.Rarity}) に切り替えた！").LogWarning(tag: "DropItem");
                }
                else
                {
                    $"LottId: {lottId}, {deletedItem.Id} {deletedItem.Name}(R{deletedItem.Rarity}) を切り替えるアイテムがない！".LogWarning(tag: "DropItem");
                }
            }

            // リストが空の場合、最大所持数満タンの白箱を渡す
            if (!newItems.Valid())
            {
                // Keeps the result non-empty when every item was at cap and none could be
                // replaced.
                newItems.Add(new DropItemResponse.Types.DropItemInfo { TemplateId = 4014, Count = 1 });
            }

            return newItems;
        }
        
        /// <summary>
        /// Weighted pick over ShopProbs bands: with probs [30, 50, 20] and sample 65, 65 is not
        /// below 30 and becomes 35, which is below 50, selecting ShopIds[1]. Returns -1 when the
        /// lott is unknown or no band is hit.
        /// </summary>
        public int GetShopIdWithLottId(int shopLottId)
        {
            if (G.TryGetShopLottById(shopLottId, out var shopLott))
            {
                var shopSum = shopLott.ShopProbs.Sum();
                var sampleInt = rand_.RangeInt(0, shopSum);
                for (int i = 0; i < shopLott.ShopProbs.Count; i++)
                {
                    if (sampleInt < shopLott.ShopProbs[i])
                    {
                        return shopLott.ShopIds[i];
                    }

                    sampleInt -= shopLott.ShopProbs[i];
                }
            }
            
            // 見つからなかった
            return -1;
        }
        /// <summary>
        /// Same weighted pick, but resolves the chosen shop's items. Zero ItemUnitCount and MaxUnit
        /// are raised to 1 on the returned items themselves, and the lookup's result is passed
        /// through.
        /// </summary>
        public bool TryGetShopItems(int shopLottId, out List<ShopItem> shopItemList)
        {
            if (G.TryGetShopLottById(shopLottId, out var shopLott))
            {
                var shopSum = shopLott.ShopProbs.Sum();
                var sampleInt = rand_.RangeInt(0, shopSum);
                for (int i = 0; i < shopLott.ShopProbs.Count; i++)
                {
                    if (sampleInt < shopLott.ShopProbs[i])
                    {
                        var isSuccess = G.TryGetShopItemById(shopLott.ShopIds[i], out shopItemList);
                        foreach (var item in shopItemList)
                        {
                            if (item.ItemUnitCount == 0) item.ItemUnitCount = 1;
                            if (item.MaxUnit == 0) item.MaxUnit = 1;
                        }

                        return isSuccess;
                    }

                    sampleInt -= shopLott.ShopProbs[i];
                }
            }
            
            // 見つからなかった
            shopItemList = null;
            return false;
        }

        public void GoToNextFloor()
        {
            FloorNum++;
            // CurrentStage is read before the assignment, so the next stage comes from the stage
            // being left.
            CurrentStageId = CurrentStage.NextStageId;
        }

        /// <summary>
        /// Starts at 1 on every instance and is not written by WriteTo, so a parsed model counts
        /// from 1 again.
        /// </summary>
        int incrementGimmickId_ = 1;
        public IReadOnlyGimmickData CreateGimmickData()
        {
            var gimmickData = new GimmickData
            {
                Id = incrementGimmickId_++,
            };
            Gimmicks.Add(gimmickData);

            return gimmickData;
        }

        /// <summary>
        /// Sets Used on the stored object and returns that same object, so the view reflects later
        /// changes; an unknown id throws KeyNotFoundException.
        /// </summary>
        public IReadOnlyGimmickData UseGimmick(int id)
        {
            var gimmickData = getGimmickData(id);
            gimmickData.Used = true;
            
            return gimmickData;
        }

        /// <summary>
        /// Reverse of UseGimmick, with the same lookup and the same exception for an unknown id.
        /// </summary>
        public IReadOnlyGimmickData ResetGimmick(int id)
        {
            var gimmickData = getGimmickData(id);
            gimmickData.Used = false;
            return gimmickData;
        }

        /// <summary>
        /// Linear scan that returns the first gimmick whose Id matches.
        /// </summary>
        private GimmickData getGimmickData(int id)
        {
            foreach (var gimmick in Gimmicks)
            {
                if (gimmick.Id == id)
                {
                    return gimmick;
                }
            }

            throw new KeyNotFoundException($"Not Found GimmickData. Id: {id}");
        }
        
        // 登録タイミングを間違えると、想定しない箇所でmodelが書き換わるので注意　　Ex) Unity終了前に書き換えるとセーブデータを書き換えてしまう
        Dictionary<int, bool> scheduledCreatedFigures_ = new(); // フィギュア出現予定、出現できたかのダミーモデル
    }
    
    /// <summary>
    /// Message nested in MapModel's field 5: Id is field 1 (tag 8, varint), GimmickKey is field 2
    /// (tag 18, length-delimited) and Used is field 3 (tag 24, varint).
    /// </summary>
    public sealed class GimmickData : Google.ProtocolBuffers.Message, IReadOnlyGimmickData{
        public int Id = 0;
        public string GimmickKey = "";
        public bool Used = false;
        
        public GimmickData(){}
        
        public static GimmickData CreateInstance()
        {
            var instance = new GimmickData();
            instance.Finish();
            return instance;
        }

        public static GimmickData CreateEmpty()
        {
            return new GimmickData();
        }

        private static readonly GimmickData defaultInstance = new GimmickData();
        public static GimmickData DefaultInstance
        {
            get { return defaultInstance; }
        }

        public override void Init(){
        }
        
        public override void Finish()
        {
        }
      
        public static GimmickData ParseFrom(byte[] data)
        {
            GimmickData instance = CreateInstance();
            instance.MergeFrom(data);
            return instance;
        }
        
        public static GimmickData ParseFrom(global::System.IO.Stream input)
        {
            GimmickData instance = CreateInstance();
            instance.MergeFrom(input);
            return instance;
        }
        
        public static GimmickData ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input)
        {
            GimmickData instance = CreateInstance();
            instance.MergeFrom(input);
            return instance;
        }

        /// <summary>
        /// Same tag handling as MapModel.MergeFrom: tag 0 throws, end-group returns, unknown fields
        /// are skipped.
        /// </summary>
        public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            uint tag = 0;
            int field_number;
            while (input.ReadTag(ref tag)) {
                switch(tag) {
                    case 0: {
                        throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        if (global::Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 8: {
                        input.ReadInt32(ref Id);
                        break;
                    }
                    
                    case 18: {
                        input.ReadString(ref GimmickKey);
                        break;
                    }
                    
                    case 24: {
                        input.ReadBool(ref Used);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fields still at their initial values are omitted; Used is written only when true.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output) {
            if (Id != 0) {
                output.WriteInt32(1, Id);
            }
            if (GimmickKey != "") {
                output.WriteString(2, GimmickKey);
            }
            if(Used){
                output.WriteBool(3, Used);
            }
        }

        public override int SerializedSize {
            get { return CalcSerializedSize(); }
        }

        /// <summary>
        /// Conditions match WriteTo one for one, so MapModel's size for each gimmick equals the
        /// bytes written.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if (Id != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
            }
            if (GimmickKey != "") {
                size += pb::CodedOutputStream.ComputeStringSize(2, GimmickKey);
            }
            if(Used){
                size += pb::CodedOutputStream.ComputeBoolSize(3, Used);
            }
            return size;
        }
        
        int IReadOnlyGimmickData.Id => Id;
        string IReadOnlyGimmickData.GimmickKey => GimmickKey;
        bool IReadOnlyGimmickData.Used => Used;
    }
}
