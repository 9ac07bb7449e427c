/*
 * Models a straight map item, such as a door or gate span, laid along x or z. Axis follows Scale:
 * horizontal when Scale.x exceeds Scale.y, vertical otherwise, so Length is always the larger of
 * the two. Start comes from Position and End from the far corner of the bounds, pulled back one
 * unit on the thin axis. IsSeparated, IsOverlap and IsInRange test whether the other line's ends
 * fall within this line's span along the long axis. Validate logs unsupported lengths for door and
 * gate tile types but still succeeds.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;
using Quabetro.Dungeon.Tiled.Enums;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 地形情報に属するアイテム
    /// </summary>
    public class Line : Object
    {
        //-----------------------------------------------------------

        #region プロパティ
        /// <summary>
        /// 回転不可
        /// </summary>
        public override bool CanRotate { get; set; } = false;
        public override bool CanFloating { get; set; } = false;


        #region 権限
        /// <summary>
        /// Equal scales count as vertical, so Scale (3, 3) gives Length 3 along z.
        /// </summary>
        public virtual AxisTypes Axis => Scale.x > Scale.y ? AxisTypes.Horizontal : AxisTypes.Vertical;
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
        {
            return (null, null);
        }

        /// <summary>
        /// 長さ
        /// </summary>
        public int Length => (Axis == AxisTypes.Horizontal) ? Scale.x : Scale.y;

        public virtual Vector3Int Start => Position.ToVector3Int();

        public virtual Vector3Int End
        {
            get
            {
                // The far corner adds ScaleOffset, offset_ and localOffset_ to the bounds' max;
                // the thin axis then steps back one unit, so a raw corner of (10,0,3) on a
                // horizontal line ends at (10,0,2).
                var v = new Vector3Int((int)rect_.xMax + ScaleOffset.x, 0, (int)rect_.yMax + ScaleOffset.y) + offset_ + localOffset_;
                switch (Axis)
                {
                    case AxisTypes.Horizontal:
                        v.z--;
                        break;
                    case AxisTypes.Vertical:
                        v.x--;
                        break;
                }

                return v.ToVector3Int();
            }
        }
        #endregion

        #endregion

        //-----------------------------------------------------------
        #region メソッド

		#region 公開メソッド

		#region 権限
		/// <summary>
		/// 妥当性チェック
		/// </summary>
		/// <param name="reference"></param>
		/// <returns></returns>
		public override bool Validate(IValidatable.Reference reference = null)
        {
            // Problems are gathered here and logged once as a single error.
            var result = new StringBuilder();
            // Tile types not listed below pass without any length check.
            switch ((TileTypes)Gid)
            {
                case TileTypes.DoorBossUD:
                case TileTypes.DoorBossLR:
                    if (Length != 6)
                    {
                        result.AppendLine(Game.Marker.D($"{Length} m のドアは存在しません.\n{this}").Text);
                    }
                    break;
                case TileTypes.DoorUD:
                case TileTypes.DoorLR:
                    switch (Length)
                    {
                        case 2:
                        case 4:
                        case 6:
                        case 8:
                            break;
                        default:
                            result.AppendLine(Game.Marker.D($"{Length} m のドアは存在しません.\n{this}").Text);
                            break;
                    }
                    break;
                case TileTypes.GateUD:
                case TileTypes.GateLR:
                    switch (Length)
                    {
                        case 2:
                        case 4:
                        case 6:
                        case 8:
                            break;
                        default:
                            result.AppendLine(Game.Marker.D($"{Length} m のゲートは存在しません.\n{this}").Text);
                            break;
                    }
                    break;
                case TileTypes.OneWayDoorU:
                case TileTypes.OneWayDoorD:
                case TileTypes.OneWayDoorL:
                case TileTypes.OneWayDoorR:
                case TileTypes.DoorVerticalLR:
                case TileTypes.DoorVerticalUD:
                    if (Length != 6 && Length != 8)
                    {
                        result.AppendLine(Game.Marker.D($"{Length} m のゲートは存在しません.\n{this}").Text);
                    }
                    break;
            }

            if (result.Length > 0)
            {
                Debug.LogError(Game.Marker.D($"{result}").Text);
            }

            // The result is true even when errors were logged, so invalid lengths show only in the
            // log.
            return true;
        }
        #endregion

        /// <summary>
        /// Lines on different axes always count as separated.
        /// </summary>
        public bool IsSeparated(Line value)
        {
            if (Axis != value.Axis)
            {
                return true;
            }

            if (Axis == AxisTypes.Horizontal)
            {
                // In both branches the line is separated only if both ends fall outside.
                return !value.Start.x.IsRange(this.Start.x, End.x) && !value.End.x.IsRange(this.Start.x, End.x);
            }
            else
            {
                return !value.Start.z.IsRange(this.Start.z, End.z) && !value.End.z.IsRange(this.Start.z, End.z);
            }
        }

        /// <summary>
        /// 重複
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsOverlap(Line value)
        {
            // Lines on different axes never overlap, even where they cross.
            if (Axis != value.Axis)
            {
                return false;
            }

            if (Axis == AxisTypes.Horizontal)
            {
                // One end of the other line inside this line's span is enough.
                return value.Start.x.IsRange(this.Start.x, End.x) || value.End.x.IsRange(this.Start.x, End.x);
            }
            else
            {
                return value.Start.z.IsRange(this.Start.z, End.z) || value.End.z.IsRange(this.Start.z, End.z);
            }
        }

        /// <summary>
        /// 重複 呼び出し項目が指定項目の中に完全に入っているかどうか
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsInRange(Line value)
        {
            if (Axis != value.Axis)
            {
                return false;
            }

            if (Axis == AxisTypes.Horizontal)
            {
                // True only when both ends of the other line lie in this line's span, meaning the
                // other line sits within this one.
                return value.Start.x.IsRange(this.Start.x, End.x) && value.End.x.IsRange(this.Start.x, End.x);
            }
            else
            {
                return value.Start.z.IsRange(this.Start.z, End.z) && value.End.z.IsRange(this.Start.z, End.z);
            }
        }



        /// <summary>
        /// The long axis is tested up to End minus one and the thin axis up to End; the last return
        /// covers any other AxisTypes value an override of Axis may give.
        /// </summary>
        public override bool Contains(Vector3 p)
        {
            switch (Axis)
            {
                case AxisTypes.Horizontal:
                    return p.x.IsRange(Start.x, End.x - 1) && p.z.IsRange(Start.z, End.z);
                case AxisTypes.Vertical:
                    return p.x.IsRange(Start.x, End.x) && p.z.IsRange(Start.z, End.z - 1);
            }
            return p.x.IsRange(Start.x, End.x) && p.z.IsRange(Start.z, End.z);
        }
		#endregion
		#endregion
	}

}
