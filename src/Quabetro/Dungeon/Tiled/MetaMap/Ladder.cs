/*
 * Holds a ladder section on the meta map and checks that its loaded Tiled map fits the ladder's
 * height. Unlike the IArea default, Size uses Height as y and needs Tmx to be loaded. Its own
 * Validate takes precedence over the IRoom version, so the start flag is not consulted when a
 * ladder is validated, and IsStart and IsStair are reachable only through IRoom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled.Enums;
using UnityEngine;
using Logger = Quabetro.Dungeon.Logger;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// はしご区画の情報をメタマップで管理するクラスです.
    /// </summary>
    public class Ladder : IArea, IRoom
    {
        /// <summary>
        /// 区画の ID を取得または設定します.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 区画のファイル名を取得または設定します.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// はしご区画の Tiled Map を取得または設定します.
        /// </summary>
        public Tmx Tmx { get; set; }

        /// <summary>
        /// 区画の座標を取得または設定します.
        /// </summary>
        public Vector3Int Position { get; set; }

        /// <summary>
        /// 区画のサイズを取得または設定します.
        /// </summary>
        public Vector3Int Size => new Vector3Int(Tmx.Size.x, Height, Tmx.Size.y);

        /// <summary>
        /// 区画の抽選を取得または設定します.
        /// </summary>
        public List<Master.SectionLots> SectionLots { get; set; }

        /// <summary>
        /// 区画セットの文字列 ID を取得または設定します.
        /// </summary>
        string IAreaSet.Id { get; set; }

        /// <summary>
        /// 高さ取得または設定します.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 開始地点部屋であるか.
        /// </summary>
        bool IRoom.IsStart { get; set; }

        /// <summary>
        /// 階段部屋であるか.
        /// </summary>
        bool IRoom.IsStair { get; set; }

        /// <inheritdoc/>
        bool IValidatable.Validate(IValidatable.Reference reference)
        {
            // reference.Items must hold at least one entry; its first item labels the messages.
            var id = reference.Items[0].ToString();
            // Without a loaded Tmx, the height check is skipped and validation passes with a
            // warning.
            if (Tmx == null)
            {
                Logger.LogWarning($"[{id}, {Position}] {nameof(Tmx)} がロードされていないため、true を返します.");
                return true;
            }

            // The highest allowed layer hierarchy is Height times Layer.CeilingHeight minus 2.
            // With Height 2 and CeilingHeight 4 that is 6, so a layer at hierarchy 7 fails.
            var maxHierarchy = Height * Layer.CeilingHeight - 2;
            // Only the first layer above the limit is reported.
            var layer = Tmx.Layers.FirstOrDefault(v => v.Hierarchy > maxHierarchy);
            if (layer != null)
            {
                // A failed check throws an exception instead of returning false.
                throw new Exception(Game.Marker.D($"[{id}, {Position}] はしご区画に、{layer.Hierarchy} のレイヤーを持っているファイル {Tmx.FileName} がロードされています.\nこのはしご区画には、{IHierarchy.Bottom} .. {maxHierarchy} までの高さのみを持つファイルしか使用できません.").Text);
            }

            return true;
        }

        /// <summary>
        /// 抽選された区画のリストを取得します.
        /// </summary>
        public List<Master.SectionLot> ActiveSections { get; } = new List<Master.SectionLot>();

        /// <summary>
        /// 隣の抽選情報を取得します.
        /// </summary>
        public Dictionary<Direction, List<int>> AvailableConnections { get; } = new Dictionary<Direction, List<int>>();

        /// <summary>
        /// 接続した区画の情報を取得します.
        /// </summary>
        public List<Next> Next { get; } = new List<Next>();

        /// <summary>
        /// メタマップ内で接続したオブジェクトのリストを取得します.
        /// </summary>
        public List<IConnection.Connection> Connections { get; } = new List<IConnection.Connection>();

        /// <summary>
        /// 連携関係のオブジェクトを取得します.
        /// </summary>
        public HashSet<IObject> References { get; } = new HashSet<IObject>();
    }
}
