/*
 * Holds the shared game-world state: figures, parties, skill contexts and collaboration sessions,
 * each in its own serial-numbered dictionary, plus the map, the time speed, the camera, the
 * respawn point and cooking. CreateInstance must run first, because it sets the static Instance
 * and creates the group-0 party that joinParty falls back to. New figures take the same path in
 * CreateFigure and UseHomeFigure: they get an id, set their player id, join a party by group id,
 * and only then initialize. Update advances the static Frame counter and the time speed once per
 * tick, and Dump and LoadSavedField move state through SavedField.
 */
using System.Linq;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// ゲーム内で保持している情報のうち
    /// プレイヤーやエネミー等に関係するモデルのグローバル状態を取得する
    /// </summary>
    class Field : IReadOnlyField
    {
        /// <summary>
        /// Keyed by the serial id handed out by Create or Register. Every figure lookup, scan and
        /// boss rebuild below reads this dictionary.
        /// </summary>
        readonly SerialNumberDictionary<FigureModel> figureModels_ = new SerialNumberDictionary<FigureModel>();
        readonly SerialNumberDictionary<PartyModel> partyModels_ = new SerialNumberDictionary<PartyModel>();
        /// <summary>
        /// Keyed by the id from Create. GetSkillContext throws when that id is absent.
        /// </summary>
        readonly SerialNumberDictionary<SkillContext> skillContexts_ = new SerialNumberDictionary<SkillContext>();
        /// <summary>
        /// Each session is stored under its own serial id, and also under its owner's and its
        /// partner's figure ids. This is why TryGetCollaboSession can take a figure id.
        /// </summary>
        readonly SerialNumberDictionary<CollaboSession> collaboSessions_ = new SerialNumberDictionary<CollaboSession>();

        public GameTimeSpeed GameTimeSpeed { get; private set; } = new GameTimeSpeed();

        IReadOnlyGameTimeSpeed IReadOnlyField.GameTimeSpeed => GameTimeSpeed;
        public CameraInfo Camera { get; private set; } = new CameraInfo();
        IReadOnlyCameraInfo IReadOnlyField.Camera => Camera;

        public HomeModel home_;
        public IEnumerable<IReadOnlyFigureModel> Figures => figureModels_.Values;
        /// <summary>
        /// Throws KeyNotFoundException when no figure has PlayerId equal to MyPlayerId, which
        /// defaults to 1.
        /// </summary>
        public IReadOnlyFigureModel Player => GetFigureByPlayerId(MyPlayerId);
        public int MyPlayerId { get; private set; } = 1;
        /// <summary>
        /// The party whose GroupId is 0, which CreateInstance creates. Reading it throws when no
        /// such party exists.
        /// </summary>
        IReadOnlyPartyModel defaultParty_ => GetPartyByGroupId(0);
        public bool HasDefaultParty(int partyId) => defaultParty_.Id == partyId;

        /// <summary>
        /// ゲーム開始時に呼ばれる想定
        /// </summary>
        public static void CreateInstance(HomeModel home)
        {
            // The previous instance and all its dictionaries are dropped. The static Frame counter
            // is not reset.
            Instance = new Field();

            Instance.home_ = home;

            // Must come before any figure joins with an invalid group id, because joinParty then
            // returns the group-0 party's id.
            Instance.CreateParty(0);
            // Owner and partner are both 0, so no statuses are set and the session is stored under
            // key 0. It is made inactive at once, so the collabo-active checks return false for
            // figure id 0.
            Instance.CreateCollaboSession(string.Empty, 0, 0)
                .Inactive(CollaboSession.EndTypes.End);
        }

        public static Field Instance { get; private set; }
        public static int Frame { get; private set; }

        /// <summary>
        /// Rebuilt only in CreateFigure, when a boss figure is created. It keeps the bosses that
        /// could revive at that moment, and Boss returns its first entry or null.
        /// </summary>
        readonly List<IReadOnlyFigureModel> bossCache_ = new List<IReadOnlyFigureModel>();

        /// <summary>
        /// ボス
        /// </summary>
        public IReadOnlyFigureModel Boss => bossCache_.FirstOrDefault();

        /// <summary>
        /// ボスが存在するか
        /// </summary>
        public bool ExistBoss => bossCache_.Valid();

        /// <summary>
        /// Frame is static, so it counts ticks across every Field instance. It also keeps counting
        /// after CreateInstance replaces Instance.
        /// </summary>
        public void Update()
        {
            // フィールドが更新されるのと同じタイミングで加算
            Frame++;

            // ゲームのスピードを更新する
            GameTimeSpeed.Update();
        }

        /// <summary>
        /// セーブデータをフィールドに読み込む
        /// </summary>
        /// <param name="savedField"></param>
        public void LoadSavedField(SavedField savedField)
        {
            this.Map = savedField.Map;
            foreach (var model in savedField.Figures)
            {
            }

            RespawnPointInfo = savedField.RespawnPointInfo;
            Cooking = savedField.Cooking;
        }

        public int MapId { get; private set; }
        public MapModel Map { get; private set; }
        IReadOnlyMapModel IReadOnlyField.Map => Map;

        /// <summary>
        /// Throws instead of returning null. TryGetFigure is the lookup that tolerates a missing
        /// figure.
        /// </summary>
        public IReadOnlyFigureModel GetFigure(int figureId)
        {
            if (figureModels_.TryGetValue(figureId, out var result))
            {
                return result;
            }
            throw new KeyNotFoundException($"[Field] Figure ID: {figureId} は見つかりませんでした。");
        }

        /// <summary>
        /// 指定のフィギュアIDに紐づいた【プレイヤー】情報を返却する
        /// 値が存在しない場合はnullで返す
        /// </summary>
        /// <param name="figureId"></param>
        /// <param name="figure"></param>
        public bool TryGetFigure(int figureId, out IReadOnlyFigureModel figure)
        {
            // Ids of 0 or below are rejected before the dictionary is read. For example, figureId
            // 0 returns false with figure set to null.
            if (UniqueId.IsValid(figureId)
                && figureModels_.TryGetValue(figureId, out var result))
            {
                figure = result;
                return true;
            }
            figure = null;
            return false;
        }

        /// <summary>
        /// デバッグ用のフィギュアモデルを返却する
        /// </summary>
        /// <param name="figureId"></param>
        /// <returns></returns>
        public FigureModel DebugGetFigure(int figureId)
        {
            // Same lookup as GetFigure, but it returns the mutable FigureModel instead of the
            // read-only interface.
            if (figureModels_.TryGetValue(figureId, out var result))
            {
                return result;
            }
            throw new KeyNotFoundException($"[Field] Figure ID: {figureId} は見つかりませんでした。");
        }

        /// <summary>
        /// 指定のフィギュアIDに紐づいたフィギュアモデルを削除する
        /// </summary>
        /// <param name="figureId"></param>
        public void DebugRemoveFigure(int figureId)
        {
            if (figureModels_.TryGetValue(figureId, out var figure))
            {
                // The figure is killed and taken out of its party, but its entry stays in
                // figureModels_. Lookups by its id still find it.
                figure.Kill(false, true);
                if (figure.Party.IsValid)
                    figure.Party.RemoveMember(figure.Id);
            }
        }

        /// <summary>
        /// 指定のプレイヤーIDに紐づいたフィギュアモデルを返却する
        /// </summary>
        /// <param name="playerId"></param>
        /// <returns></returns>
        public IReadOnlyFigureModel GetFigureByPlayerId(int playerId)
        {
            // Linear scan that returns the first figure with a matching PlayerId in dictionary
            // order, and throws when none match.
            foreach (var figureModel in figureModels_.Values)
            {
                if (figureModel.PlayerId == playerId)
                {
                    return figureModel;
                }
            }
            throw new KeyNotFoundException($"[Field] Player ID: {playerId} は見つかりませんでした。");
        }

        public PartyModel GetParty(int partyId)
        {
            if (partyModels_.TryGetValue(partyId, out var result))
            {
                return result;
            }
            throw new KeyNotFoundException($"[Field] Party ID: {partyId} は見つかりませんでした。");
        }

        /// <summary>
        /// Linear scan that returns the first party with a matching GroupId. With errorIfNotFound
        /// false, a miss returns null, which GetOrCreateParty relies on.
        /// </summary>
        public PartyModel GetPartyByGroupId(int groupId, bool errorIfNotFound = true)
        {
            foreach (var (_, party) in partyModels_)
            {
                if (party.GroupId == groupId)
                {
                    return party;
                }
            }

            if (!errorIfNotFound)
            {
                return null;
            }
            throw new KeyNotFoundException($"[Field] Group ID: {groupId} は見つかりませんでした。");
        }

        IReadOnlyPartyModel IReadOnlyField.GetPartyByGroupId(int groupId, bool errorIfNotFound)
            => GetPartyByGroupId(groupId, errorIfNotFound);

        /// <summary>
        /// 指定のフィギュアから指定した距離にいるエネミーを取得する
        /// </summary>
        /// <param name="centerFigure">中心のフィギュア</param>
        /// <param name="distance">指定の距離</param>
        /// <returns></returns>
        public List<IReadOnlyFigureModel> GetFiguresByDistance(IReadOnlyFigureModel centerFigure, float distance)
        {
            // Filters by distance alone, not by party or death state. Figures of every group
            // within range of centerFigure's position are returned as a new list.
            return figureModels_.Values
                .Where(figure => figure.WithinDistance(centerFigure.Position, distance))
                .Select(figure => figure as IReadOnlyFigureModel)
                .ToList();
        }

        /// <summary>
        /// ターゲットされているかどうか
        /// </summary>
        /// <param name="figureId"></param>
        /// <returns></returns>
        public bool HasTargeted(int figureId)
        {
            // Any figure counts, dead ones included, once its TargetFigureId matches.
            foreach (var figure in figureModels_.Values)
            {
                if (figure.TargetFigureId.Match(figureId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 探知しているかどうか
        /// </summary>
        /// <param name="figureId"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public bool HasSearched(int figureId, float distance = 0)
        {
            foreach (var figure in figureModels_.Values)
            {
                // Dead figures, and figures whose party contains figureId (its allies), are not
                // counted as searchers.
                if (figure.IsDeath || figure.Party.HasPartyMember(figureId))
                {
                    continue;
                }
                // 0以下の時は考慮しない
                if (distance > 0 && figure.WithoutDistanceByFigureId(figureId, distance))
                {
                    continue;
                }
                // 見つけていたらtrue
                if (figure.ContainsSearchedFigures(figureId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定フィギュアにターゲットしているフィギュアの列挙
        /// </summary>
        /// <param name="figureId"></param>
        /// <returns></returns>
        public IEnumerable<IReadOnlyFigureModel> TargetedFigures(int figureId)
        {
            // Deferred LINQ, so the dictionary is read when the caller enumerates the result, not
            // when this method is called.
            return figureModels_.Values
                .Where(figure => figure.TargetFigureId.Match(figureId))
                .Select(figure => figure as IReadOnlyFigureModel);
        }

        /// <summary>
        /// エネミーの作成
        /// 作成をした者にリソースを割り当てる
        /// 使用が終わった時は、<see cref="SerialNumberDictionary{TValue}.Dispose"/>でリソースを返却する
        /// </summary>
        /// <param name="figureTemplateId"></param>
        /// <param name="regionType"></param>
        /// <param name="groupId"></param>
        /// <param name="playerId"></param>
        /// <param name="additionalFigureType">FigureTypeへ追加してステータスを変化させたいフラグを入れる</param>
        /// <param name="inventoryId"></param>
        public FigureModel CreateFigure(int figureTemplateId, FigureRegionType regionType,
            int groupId, int playerId = 0, FigureType additionalFigureType = FigureType.NoneFigureType, int inventoryId = 0)
        {
            // The id must be set before joinParty, because the party stores figure.Id as a member.
            // SetPartyId must run before Initialize.
            var (id, figure) = figureModels_.Create();
            figure.InitByCreate(figureTemplateId, additionalFigureType, regionType);
            figure.Id = id;
            figure.PlayerId = playerId;
            // partyIdを取得してからセットしないとダメ
            figure.SetPartyId(joinParty(groupId, figure.Id));
            figure.Initialize(true, inventoryId);

            // Only creating a boss triggers the rebuild. The cache is refilled from every figure
            // with IsBoss and CanRevive, which includes the new one.
            if(figure.IsBoss)
            {
                bossCache_.Clear();
                bossCache_.AddRange(figureModels_.Values.Where(f => f.IsBoss && f.CanRevive).OfType<IReadOnlyFigureModel>());
            }
            return figure;
        }

        /// <summary>
        /// ホームのフィギュアを生成する
        /// </summary>
        /// <param name="index">所持中のフィギュア index番目のフィギュアを取得して生成する( index0はプレイヤー自身 )</param>
        /// <param name="playerId">プレイヤーID</param>
        /// <returns></returns>
        public FigureModel UseHomeFigure(int index, int playerId = 0)
        {
            // Index 0 uses home_.Player, and index n above 0 uses home_.Party[n - 1]. For example,
            // index 2 takes home_.Party[1].
            var holdingFigure = home_.Player;

            if (index > 0)
            {
                // indexはゼロはじまりのためpartyから取る場合は1減らす
                holdingFigure = home_.Party[index - 1];
            }

            // Register adds the existing home model under a new id rather than creating a fresh
            // one. Changes made during play therefore land on the home's object.
            var (id, figure) = figureModels_.Register(holdingFigure);
            figure.Id = id;
            figure.PlayerId = playerId;
            // partyIdを取得してからセットしないとダメ
            figure.SetPartyId(joinParty(1, figure.Id));
            // True only on floor 1.
            var useClearPartyPreset = Map.FloorNum == 1;
            // A figure's first map (a new game's party, a member the board sent) gives it its own starting items; at the home
            // one that has been in a map before (it holds its gauges) keeps what it holds: a continued or returning party.
            var firstMap = holdingFigure.PointGauges.Count == 0;
            // The inventory preset id is 0 on a figure's first map. Otherwise it is
            // CustomPreset.InventoryIds[index], and DefaultStatsIds[index] is always read, so both
            // arrays need more than index entries. The last argument is true on a first map or on
            // any map other than the home template.
            figure.Initialize(useClearPartyPreset, firstMap ? 0 : Map.CustomPreset.InventoryIds[index], Map.CustomPreset.DefaultStatsIds[index],
                firstMap || Map.TemplateId != MapModel.HOME_MAP_TEMPLATE_ID);

            return figure;
        }

        /// <summary>
        /// 指定のフィギュアをパーティに所属させる
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="figureId"></param>
        private int joinParty(int groupId, int figureId)
        {
            // For a valid group, the figure is added to that group's party, which is created if
            // needed. For an invalid group, the default party's id is returned but the figure is
            // not added as a member.
            if (PartyModel.ValidGroupId(groupId))
            {
                var party = GetOrCreateParty(groupId);
                party.AddMember(figureId);
                return party.Id;
            }
            return defaultParty_.Id;
        }

        /// <summary>
        /// グループIDの情報を作成するか返却する
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public PartyModel GetOrCreateParty(int groupId)
        {
            // A miss returns null instead of throwing, and that triggers creation.
            var party = GetPartyByGroupId(groupId, false);
            if(default == party)
            {
                party = CreateParty(groupId);
            }
            return party;
        }

        /// <summary>
        /// Does not check for duplicates, so two calls with the same group id make two parties.
        /// GetPartyByGroupId then returns whichever it enumerates first.
        /// </summary>
        public PartyModel CreateParty(int groupId)
        {
            var (id, party) = partyModels_.Create();
            party.Init(id, groupId);
            return party;
        }

        public MapModel CreateMap(int mapTemplateId)
        {
            // Replaces the current map outright. The old MapModel is no longer referenced by
            // Field.
            Map = new MapModel();
            Map.InitByCreate(mapTemplateId);
            return Map;
        }

        /// <summary>
        /// コラボランディングセッションを登録
        /// </summary>
        /// <param name="collaboInfoId"></param>
        /// <param name="ownerFigureId"></param>
        /// <param name="partnerFigureId"></param>
        /// <returns></returns>
        public CollaboSession CreateCollaboSession(string collaboInfoId, int ownerFigureId, int partnerFigureId)
        {
            // A session with owner 5 and partner 8 ends up under three keys: its own id, 5 and 8.
            // Any earlier session at those keys is overwritten.
            var (id, session) = collaboSessions_.Create();
            session.Init(id, collaboInfoId, ownerFigureId, partnerFigureId);
            collaboSessions_[ownerFigureId] = session;
            collaboSessions_[partnerFigureId] = session;

            // コラボ掴みは解放
            if(ownerFigureId != 0 && partnerFigureId != 0)
            {
                if (collaboInfoId != "Grab")
                {
                    figureModels_[ownerFigureId].Status.SetStatus("CollaboOwner", 0, 0, 0, "");
                }
                figureModels_[partnerFigureId].Status.SetStatus("CollaboPartner", 0, 0, 0, "");
            }

            return session;
        }

        public bool TryGetCollaboSession(int figureId, out CollaboSession collaboSession)
            => collaboSessions_.TryGetValue(figureId, out collaboSession);

        public bool IsCollaboSessionActive(int figureId)
        {
            if (TryGetCollaboSession(figureId, out var session))
            {
                return session.Active;
            }
            return false;
        }

        public bool IsCollaboSessionActiveByOwner(int figureId)
        {
            if (TryGetCollaboSession(figureId, out var session))
            {
                // True only when the figure is the active session's owner, not its partner.
                return session.Active && session.FigureInfo.OwnerId == figureId;
            }
            return false;
        }

        public bool IsCollaboSessionActiveByPartner(int figureId)
        {
            if (TryGetCollaboSession(figureId, out var session))
            {
                return session.Active && session.FigureInfo.PartnerId == figureId;
            }
            return false;
        }

        public void CancelCollaboSession(int figureId)
        {
            inactiveCollaboSession(figureId, CollaboSession.EndTypes.Cancel);
        }

        public void EndCollaboSession(int figureId)
        {
            inactiveCollaboSession(figureId, CollaboSession.EndTypes.End);
        }

        /// <summary>
        /// Returns true only when it changed an active session. Cancel and End ignore the result,
        /// so ending an already inactive session does nothing.
        /// </summary>
        bool inactiveCollaboSession(int figureId, CollaboSession.EndTypes endTypes)
        {
            if (TryGetCollaboSession(figureId, out var session)
                && session.Active)
            {
                session.Inactive(endTypes);
                return true;
            }
            return false;
        }

        // <summary>
        // 制約条件からのコラボ解除
        // </summary>
        public bool CollaboConstraintEnd(int figureId)
        {
            // Same guard as inactiveCollaboSession, but the session ends through ConstraintEnd
            // instead of Inactive.
            if (TryGetCollaboSession(figureId, out var session)
                && session.Active)
            {
                session.ConstraintEnd();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定の位置にある階段に近い部屋リージョンをリスポーン地点で更新する
        /// </summary>
        /// <param name="position"></param>
        /// <param name="pointType"></param>
        public void UpdateRespawnPoint(QuabetroVector3 position, RespawnPointInfo.Types.PointType pointType)
        {
            // A new RespawnPointInfo replaces the old one on each call, holding position.Clone
            // rather than the vector passed in.
            RespawnPointInfo = new RespawnPointInfo
            {
                Position = position.Clone,
                PointType = pointType
            };
        }

        public SkillContext CreateSkillContext(string actionSkillTemplateId, int figureId = 0)
        {
            // Id comes from the dictionary's serial number. The owner defaults to figure id 0 when
            // none is given.
            var (id, result) = skillContexts_.Create();
            result.Id = id;
            result.OwnerFigureId = figureId;
            result.ActionSkillId = actionSkillTemplateId;
            return result;
        }

        public SkillContext GetSkillContext(int id)
        {
            if (skillContexts_.TryGetValue(id, out var result))
            {
                return result;
            }
            throw new KeyNotFoundException($"[Field] HitSkillRecord ID: {id} は見つかりませんでした。");
        }

        IReadOnlySkillContext IReadOnlyField.GetSkillContext(int id) => GetSkillContext(id);

        /// <summary>
        /// ゲームで保存していてもどうしても防ぎたいことなどがあればここに入れる
        /// 強制的にフェイス画面並みの状態を作り出す場合などに報酬値をだしたりさせない
        /// </summary>
        public void PerformanceStart() => InPerformance = true;

        /// <summary>
        /// 後半のパフォーマンス終了を通知
        /// </summary>
        public void PerformanceEnd() => InPerformance = false;

        /// <summary>
        /// パフォーマンスを行っている状態か
        /// </summary>
        public bool InPerformance { get; private set; } = false;

        /// <summary>
        /// マスタデータの再読み込み
        /// </summary>
        public void Refresh()
        {
            // Each FigureModel is cast to IRefreshMasterData. A model that does not implement it
            // throws InvalidCastException here.
            foreach (var figure in figureModels_)
            {
                ((IRefreshMasterData)figure.Value).Refresh();
            }
        }

        /// <summary>
        /// セーブ、ロードの実装完了までの仮メソッド
        /// </summary>
        public byte[] Dump()
        {
            // Figures is a new list of the current values. Map, RespawnPointInfo and Cooking are
            // passed as they are, and SavedField.Dump turns the result into bytes.
            var savedField = new SavedField
            {
                Map = Map,
                Figures = new List<FigureModel>(figureModels_.Values),
                RespawnPointInfo = RespawnPointInfo,
                Cooking = Cooking
            };
            return savedField.Dump();
        }

        // 基本的に保存して復帰する情報
        /// <summary>
        /// 階段のポイント情報
        /// </summary>
        public RespawnPointInfo RespawnPointInfo { get; private set; }
        IReadOnlyRespawnPointInfo IReadOnlyField.RespawnPointInfo => RespawnPointInfo;

        /// <summary>
        /// フードの作成に関する情報
        /// </summary>
        public CookingModel Cooking { get; private set; } = new CookingModel();
        IReadOnlyCookingModel IReadOnlyField.Cooking => Cooking;
    }
}
