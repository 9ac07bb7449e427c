/*
 * Holds the area ids of one group and a set of lot categories, and pairs free areas with lot ids
 * drawn from those categories. Each Category counts its draws against its configured Count; the
 * parameterless Pick takes the first drawable category after Shuffle and draws one of its lot ids,
 * while the keyed Pick repeats this until no category can draw. Draw counts persist between calls,
 * so Reset clears them before the group is reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Master;

namespace Quabetro.Dungeon
{
    /// <summary>
    /// 全体のエリアが何グループかある
    /// グループの中に A,B,C,D,エントランスエリアがある
    /// だられームBを使う マンションAを使う
    /// 紐付け情報が入る
    /// </summary>
    public class AreaGroup
    {
        public class InitialParam
        {
            public Master.AreaGroup AreaGroup;
            public Palette Palette;
        }

        /// <summary>
        /// One entry per AreaLots record of the master data, in master order.
        /// </summary>
        private readonly List<Category> categories_ = new List<Category>();
        private Master.AreaGroup.Types.LotTypes lotType_;
        private readonly IEnumerable<int> areas_;

        public AreaGroup(InitialParam param, int id)
        {
            Palette = param.Palette;
            var v = param.AreaGroup;
            v.Validate(id);
            areas_ = v.Areas;
            lotType_ = v.LotType;
            foreach (var t in v.AreaLots)
            {
                categories_.Add(new Category(t));
            }
        }

        /// <summary>
        /// 使用するパレットデータ
        /// </summary>
        public Palette Palette { get; }

        public void Reset()
        {
            foreach (var v in categories_)
            {
                v.Reset();
            }
        }


        public bool Contains(int areaId)
        {
            return areas_.Contains(areaId);
        }

        public bool CanPick => categories_.Any(v => v.CanDraw);

        public int Pick()
        {
            return categories_.Where(v => v.CanDraw).Shuffle().First().GetLotId();
        }


        /// <summary>
        /// 残ってる箇所からランダムで
        /// </summary>
        public IEnumerable<(int setArea, int lotId)> Pick(Master.AreaGroup.Types.LotTypes lotType,
            Dictionary<int, int>.KeyCollection keys)
        {
            // Only a group whose lot type matches produces placements; any other returns nothing.
            if (!lotType.Equals(lotType_))
            {
                return Enumerable.Empty<(int setArea, int lotId)>();
            }

            // Areas present in keys count as taken, so remain holds only free areas.
            var remain = new LotteryBox<int>(areas_.Where(v => !keys.Contains(v)));
            var result = new List<(int setArea, int lotId)>();
            if (remain.Count == 0)
            {
                throw new Exception(Marker.D("ダンジョン生成不可.\n同じ区画を required 設定しているデータが複数ある？").Text);
            }

            // Total Count across categories must fit the free areas: counts 2 and 3 need 5, so 4
            // free areas throws here before any draw.
            if (categories_.Sum(v => v.Count) > remain.Count)
            {
                throw new Exception(Marker.D("出したい区画数に対して、空いている区画が不足しています.\n予約設定を見直してください.").Text);
            }

            // Runs until every category has used its Count, adding one pair per draw.
            while (CanPick)
            {
                result.Add((remain.Pick(), Pick()));
            }

            return result;
        }

        /// <summary>
        /// 配置した部屋データ
        /// </summary>
        private class Category
        {
            private int used_;

            public Category(AreaLots lots)
            {
                Count = lots.Num;
                LotId = lots.Area;
            }

            /// <summary>
            /// A category with Count 0 never draws.
            /// </summary>
            public bool CanDraw => Count - used_ > 0;

            public void Reset()
            {
                used_ = 0;
            }

            public int GetLotId()
            {
                // Counting the draw first makes CanDraw turn false after exactly Count calls.
                used_++;
                return Randomizer.RandomAt(LotId);
            }

            public int Count { get; }
            public List<int> LotId { get; }
        }
    }
}
