/*
 * Walk variant with extra spawn columns. After the base constructors parse Arg1 to Arg4, Arg5
 * gives the spawn direction, Arg6 the required distance, and the Text column an optional inventory
 * ID.
 */
using Game;
using Unity.Mathematics;
using UnityEngine;
using Utage;
using static Quabetro.Scenario.ScenarioPlayer;
using static UnityEngine.GraphicsBuffer;

namespace Quabetro.Scenario
{
    public class ScenarioCommandWalkFadein : ScenarioCommandWalk
    {
        /// <summary>
        /// 生成位置
        /// </summary>
        public Directions CreateDirection { get; private set; } = Directions.Center;
        /// <summary>
        /// プレイヤーとの距離
        /// </summary>
        public float CreateDistance { get; private set; } = 3f;

        /// <summary>
        /// 所持アイテム
        /// </summary>
        public int InventoryId { get; private set; } = 0;

        public ScenarioCommandWalkFadein(StringGridRow row) : base(row)
        {
            var createDirectionArg = this.ParseCell<string>(AdvColumnName.Arg5);
            // Unlike the base walk command, errors here are labelled with the row's file, sheet
            // and line text.
            this.CreateDirection = ScenarioCommandManager.ParseDirection(createDirectionArg, $"{row.ToStringOfFileSheetLine()}");

            // Arg6 is parsed unconditionally, so the initializer value of 3 is replaced whenever
            // construction succeeds.
            this.CreateDistance = this.ParseCell<float>(AdvColumnName.Arg6);
            // InventoryId stays 0 when the Text cell does not parse as an integer.
            if (TryParseCell<int>(AdvColumnName.Text, out var outInventoryId))
            {
                this.InventoryId = outInventoryId;
            }
        }
    }
}
