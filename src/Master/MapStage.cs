/*
 * Adds game-side logic to the MapStage record: it picks the stage kind from which fields are set,
 * finds the longest corridor, copies per-stage caps into a dungeon blueprint parameter, and
 * resolves area ids to tmx paths. Call Detect before reading StageType, because until then
 * StageType holds its default, Single.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Game;
using Quabetro.Dungeon.Tiled.Enums;
using Direction = Quabetro.Dungeon.Tiled.Enums.Direction;

namespace Master
{
    public sealed partial class MapStage
    {
        public StageTypes StageType { get; private set;}

        /// <summary>
        /// The order of the checks decides the result. A non-empty Frame gives Solid even if
        /// pattern or budget data is also set, and Single needs an empty Frame with exactly one
        /// AreaIds entry. Example: empty Frame, two AreaIds, and AreaCount.Valid() and
        /// AreaGroups.Valid() both true gives Pattern.
        /// </summary>
        public void Detect()
        {
            if (isSimgleStage_) {
                StageType = StageTypes.Single;
            } else if (isSolidStage_) {
                StageType = StageTypes.Solid;
            } else if (isPatternStage_) {
                StageType = StageTypes.Pattern;
            } else if (isCubic_) {
                StageType = StageTypes.Cubic;
            } else {
                // Reached when no predicate holds, for example an empty Frame, an AreaIds count
                // other than one, no valid pattern data and an empty Budget.
                throw new Exception($"[{Id}] ダンジョンの種別を判定できません.\n データ設定を見直してください.".D().Text);
            }
        }

        // \note シングルダンジョン判定
        //      エリアが1枚
        private bool isSimgleStage_ => Frame.IsNullOrEmpty() && AreaIds.Count == 1;

        // \note ソリッドダンジョン判定
        //      `Frame`が設定されている
        private bool isSolidStage_ => !Frame.IsNullOrEmpty();

        // \note パターンダンジョン判定
        //      エリアの生成回数と抽選エリアが設定されている
        private bool isPatternStage_ => AreaCount.Valid() && AreaGroups.Valid();

        // \note キュービックダンジョン判定
        private bool isCubic_ => Budget.Count > 0;

        /// <summary>通路で最大の長さを返す</summary>
        public int MaxCorridorLength
        {
            // Takes the largest Length value of each corridor, then the largest of those. Returns
            // 0 when Corridors.Valid() is false.
            get {
                return Corridors.Valid()
                    ? Corridors.Max(v => v.Length.Max())
                    : 0;
            }
        }

        /// <summary>
        /// Only the four cap lists and StartAreas are passed on; ConnectionType, Budget,
        /// CorridorLength and the other settings are not set here.
        /// </summary>
        public void SetBlueprintParam(Quabetro.Dungeon.Blueprint.Param param)
        {
            param.TresureMaxCount = TresureMaxCount;
            param.CampMaxCount = CampMaxCount;
            param.WoodenBoxMaxCount = WoodenBoxMaxCount;
            param.PotMaxCount = PotMaxCount;
            param.StartAreas = StartAreas;
        }

        // \note tmxのパスを返す
        //      数値の場合は、エリアIDでエリアマスタを検索
        public IEnumerable<string> GetAreaFiles(int areaNo)
        {
            var tmxPaths = new List<string>();
            // areaNo indexes AreaIds, so it must be in 0..Count-1 or the list indexer throws
            // ArgumentOutOfRangeException.
            var id = AreaIds[areaNo];
            // A numeric entry such as "12" becomes the Tmx of each MapArea returned by
            // G.FindMapAreaByAreaId, so one index can yield several paths. Any other string is
            // returned unchanged as the only path.
            if (int.TryParse(id, out var areaId)) {
                tmxPaths.AddRange(G.FindMapAreaByAreaId(areaId, true).Select(area => area.Tmx));
            } else {
                tmxPaths.Add(id);
            }
            return tmxPaths;
        }

        // \note エリアマスタデータを一覧で返す
        public static IEnumerable<MapArea> GetMapArea(string areaId)
        {
            // Uses the same numeric-or-path rule as GetAreaFiles, but a non-numeric id is wrapped
            // in a new MapArea with Tmx set to it, so callers always receive MapArea objects.
            if (int.TryParse(areaId, out var result)) {
                return G.FindMapAreaByAreaId(result, true);
            } else {
                return new List<MapArea>(){new MapArea() { Tmx = areaId }};
            }
        }

        public bool CanConnect(int from, Direction dir)
        {
            return true;
        }

        /// <summary>
        /// Set by Detect; the members are declared in the same order in which Detect tests its
        /// predicates.
        /// </summary>
        public enum StageTypes
        {
            Single,
            Solid,
            Pattern,
            Cubic,
        }
    }
}
