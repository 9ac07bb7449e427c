using System.Collections.Generic;
using Quabetro.Dungeon.Tiled.Enums;
using UnityEngine;
using Logger = Quabetro.Dungeon.Logger;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// 追加部屋区画の情報をメタマップで管理するクラスです.
    /// </summary>
    public class AdditionalRoomPrimary : IRoom
    {
        /// <summary>
        /// 区画の ID を取得または設定します.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// マップ上の区画の座標を取得または設定します.
        /// </summary>
        public Vector3Int Position { get; set; }

        /// <summary>
        /// 開始地点部屋であるか.
        /// </summary>
        public bool IsStart { get; set; }

        /// <summary>
        /// 階段部屋であるか.
        /// </summary>
        public bool IsStair { get; set; }

        /// <summary>
        /// 区画のファイル名を取得または設定します.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 区画の Tiled Map を取得または設定します.
        /// </summary>
        public Tmx Tmx { get; set; }
        
        /// <summary>
        /// 高さ取得または設定します.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 区画の抽選を取得または設定します.
        /// </summary>
        public List<Master.SectionLots> SectionLots { get; set; }

        /// <summary>
        /// 抽選された区画のリストを取得します.
        /// </summary>
        public List<Master.SectionLot> ActiveSections { get; } = new List<Master.SectionLot>();

        /// <summary>
        /// 隣の抽選情報を取得します.
        /// </summary>
        public Dictionary<Direction, List<int>> AvailableConnections { get; } = new Dictionary<Direction, List<int>>();

        /// <summary>
        /// 接続先の区画の情報を取得します.
        /// </summary>
        public List<Next> Next { get; } = new List<Next>();

        /// <summary>
        /// 連携関係のオブジェクトを取得します.
        /// </summary>
        HashSet<IObject> ILinkable.References { get; } = new HashSet<IObject>();

        /// <summary>
        /// メタマップ内で接続したオブジェクトのリストを取得します.
        /// </summary>
        public List<IConnection.Connection> Connections { get; } = new List<IConnection.Connection>();

        /// <summary>
        /// 区画セットの文字列 ID を取得または設定します.
        /// </summary>
        string IAreaSet.Id { get; set; }
    }
}
