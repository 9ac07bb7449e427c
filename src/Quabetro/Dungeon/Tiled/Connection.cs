/*
 * A connection point on a map edge that pairs with another connection to join areas. Direction
 * comes from the axis and from which edge the original position touches. FixPosition picks a
 * random door spot along the line, and Link pairs two connections in both directions. Validate
 * checks the width, the layer and edge placement, then reports whether a pair exists. Reset clears
 * the pair, the area and the fixed position so the object can be used again.
 */
using System;
using Quabetro.Dungeon.Tiled.Enums;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Connection:
        Line, IAreaId, IValidatable, IResetable
    {
        public int Width
        {
            get;
            private set;
        } = DefaultWidth;

        public int AreaId { get; set; }
        public string DoorType;

        public Connection Pair;
        /// <summary>
        /// A connection counts as open once Link has given it a pair.
        /// </summary>
        public bool IsOpen => !(Pair is null);

        public override bool IsSubstance { get; protected set; } = true;
        
        /// <summary>
        /// エディタ上で設定した接続ポイントの座標.
        /// </summary>
        public Vector3Int FixedPoisition => fixedPosition_.IsZero() ? OriginalPosition.ToVector3Int() : fixedPosition_;
        /// <summary>
        /// Stays zero until FixPosition runs, and Reset sets it back to zero. While it is zero,
        /// FixedPoisition falls back to the original position, so a fixed position of exactly
        /// (0,0,0) also reads as unset.
        /// </summary>
        Vector3Int fixedPosition_;
        
                

        /// <summary>
        /// Horizontal lines lie on the north edge when z is 0 and otherwise count as south.
        /// Vertical lines are west when x is 0 and otherwise east.
        /// </summary>
        public Direction Direction => Axis == AxisTypes.Horizontal ? 
            OriginalPosition.z == 0f ? Direction.North : Direction.South :
            OriginalPosition.x == 0f ? Direction.West : Direction.East;

        /// <summary>
        /// 接続ポイントの座標をランダムに設定し, 返します.
        /// </summary>
        public Vector3Int FixPosition(int width = 0)
        {
            // 接続ポイントの幅が指定以下場合は補正.
            width = Math.Max(width, Width);

            // 固定位置を設定する.
            int x = Randomizer.RandomRange(Start.x, End.x - width);
            // width is first raised to at least Width, so a request of 2 with Width 4 uses 4. x is
            // then drawn between Start.x and End.x − width; for example, Start.x 10, End.x 20 and
            // width 4 give a draw between 10 and 16. z follows the same rule.
            int z = Randomizer.RandomRange(Start.z, End.z - width);
            // Clamping keeps the point inside Start..End even when End − width falls below Start
            // on a short line.
            fixedPosition_ = new Vector3Int(Math.Clamp(x, Start.x, End.x), 0, Math.Clamp(z, Start.z, End.z));
            return fixedPosition_;
        }
        
        /// <summary>
        /// 区画 Id の設定.
        /// </summary>
        public void SetAreaId(int value)
        {
            AreaId = value;
        }

        public override bool Validate(IValidatable.Reference reference = null)
        {
            // Accepts only 2, 4, 6 or 8 m, the lengths for which Door.UnityPrefab has plain door
            // prefabs.
            if (Width == 2 || Width == 4 || Width == 6 || Width == 8)
            {
            }
            else
            {
                throw new Exception(Game.Marker.D($"[{FileName}, {Name}, {Id}] {Width}m のドアがないため、{nameof(Width)} に {Width} を指定することはできません.").Text);
            }

            if (Hierarchy % Tmx.HierarchyCount != 0)
            {
                throw new Exception(Game.Marker.D($"接続ポイントは、3 で割り切れるレイヤーにしか配置できません.\n{this}").Text);
            }

            // Edge placement is checked only when a reference with the map size is given. The
            // south and east edges are the last row and column, at MapSize − 1.
            if (!(reference is null))
            {
                var isOnEdge = Direction switch
                {
                    Direction.North => OriginalPosition.z == 0,
                    Direction.South => OriginalPosition.z.Equals(reference.MapSize.y - 1),
                    Direction.West => OriginalPosition.x == 0,
                    Direction.East => OriginalPosition.x.Equals(reference.MapSize.x - 1),
                    _ => throw new Exception(Game.Marker.D($"不明な型:{Direction}\n{this}").Text),
                };
                if (!isOnEdge)
                {
                    throw new Exception(Game.Marker.D($"接続ポイントはマップの端に接していなければなりません.\n{this}").Text);
                }
            }

            // An unpaired connection returns false without throwing, so Connections can treat it
            // as a soft failure.
            return !(Pair is null);
        }
        
        /// <summary>
        /// 接続.
        /// </summary>
        public void Link(Connection pair)
        {
            // Sets both sides so each connection sees the other. A previous partner of pair keeps
            // pointing at pair.
            Pair = pair;
            pair.Pair = this;
        }
        
        public void Reset () 
        {
            Pair = null;
            AreaId = 0;
            fixedPosition_ = Vector3Int.zero;
        }
		
        public static readonly int DefaultWidth = 4;
    }
}
