/*
 * Map object for a stair that spans an area. Setup turns on side parts of the spawned
 * StairStructure by child name, and Mapping stamps tile 401 over the wall cells under the stair's
 * rotated footprint, recording each one in MappedTile. Left and right side info default to
 * Handrail and may list several names separated by commas. The prefab is a variant from
 * palette.AreaStair.
 */
using Quabetro.Dungeon.Theme.ObjectData;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class AreaStair : Object, IMappable, IVariant, ISingleGroup
	{
		int IVariant.Id { get; set; }
		int IMappable.Height { get; }
		public int SingleGroupId { get; set; } = 0;
		public bool IsNeedUnlockCallingByPlayer { get; set; } = false;
		public string LeftSidePartInfo { get; set; } = "Handrail";
		public string RightSidePartInfo { get; set; } = "Handrail";

		public HashSet<KeyValuePair<Layer, Vector2Int>> MappedTile { get; } = new HashSet<KeyValuePair<Layer, Vector2Int>>();

		public override void Setup(GameObject g)
		{
			var script = g.GetComponentInChildren<Theme.ObjectData.StairStructure>();
			if (script.IsNull() == false)
			{
				checkSidePartInfo(LeftSidePartInfo, script.Left);
				checkSidePartInfo(RightSidePartInfo, script.Right);
			}
		}

		/// <summary>
		/// Example: "Handrail,Down" turns on the Handrail child and the children ending in _Down on
		/// that side. Children that match nothing keep their current active state.
		/// </summary>
		void checkSidePartInfo(string sidePartInfo, Transform sideContainer)
		{
			if (sidePartInfo.IsNullOrEmpty()) return;	// 後の分岐を見る限りかならず何か入っているはずなのでnullかemptyの場合は何もしない
			if (sidePartInfo.Contains(','))		// structObject.structInfoLeftSideにて複数のフィールド名

			{
				var sides = sidePartInfo.Split(',');
				foreach (var side in sides)
				{
					activateChildsByName(sideContainer, side);
				}
			}
			else
			{
				activateChildsByName(sideContainer, sidePartInfo);
			}
		}

		private void activateChildsByName(Transform sideContainer, string processName)
		{
			// The Down exclusion is tested before the suffix regex, so a child such as
			// WallBase_Down is left alone for Down but is turned on for DownBase.
			foreach (Transform child in sideContainer)
			{
				Regex mathcPrefab = new Regex("(_" + processName + ")$");   // prefabsに定義されている名前の終わりが「_Base」を指定した場合のAltrenawPrefabの編集用
				if (processName == "Down" && child.name.Contains("WallBase"))     // 下記で「Down」を指定した場合にBase系のオブジェクトまで引っかかっていたので除外する処理を追加
				{
					continue;
				}
				else if (processName == "DownBase" && child.name.Contains("WallBase_Down"))     // 「DownBase」を指定された時は、当該個所のみ対象とする
				{
					child.gameObject.SetActive(true);
				}
				else if (mathcPrefab.IsMatch(child.name))     // Prefabsに定義されている名前の終わりが先頭に「_」を含む「Base」を指定した場合
				{
					child.gameObject.SetActive(true);
				}
				else if (processName == "Handrail" && child.name == "Handrail")   // 階段は「Handrail」の一致対象のオブジェクトが存在しないので、一致対象があったら機能するように修正する
				{
					child.gameObject.SetActive(true);
				}
			}
		}

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (Prefab: (this as IVariant)?.TryGetObjectFromList(palette.AreaStair), Path: string.Empty);
		}

		public override bool Validate(IValidatable.Reference reference = null)
		{
			// Valid only when Hierarchy lies above IHierarchy.Bottom.
			return Hierarchy > IHierarchy.Bottom;
		}

		void IMappable.Mapping(Layer layer)
		{
			// Objects marked IsLoser leave the layer untouched.
			if (IsLoser) return;

			var position = this.UnityPosition();
			var rot = UnityRotate();
			float rad = rot.eulerAngles.y * Mathf.Deg2Rad;		// 度をラジアンに変換
			float x = Mathf.Sin(rad);       // 直線に添えた座標を求めるため、中心軸との交点の座標を求める
			float y = Mathf.Cos(rad);

			// Rotates the footprint by the y angle. At 0 degrees (sin 0, cos 1) the scale passes
			// through unchanged. At 90 degrees, Scale (4,2) gives scaleX -2 and scaleY 4, so the
			// signs can flip, and the swaps below undo that.
			var scaleX = Mathf.RoundToInt(Scale.x * y - Scale.y * x);   // 90度を基準にすると、原因地の座標がxz平面での0,0の両面に寄っているので、90度で補正をして1,1に寄せる
			var scaleY = Mathf.RoundToInt(Scale.x * x + Scale.y * y);

			var startX = Mathf.RoundToInt(position.x) - scaleX / 2;
			var endX = Mathf.RoundToInt(position.x) + scaleX / 2;
			// The row index is the negated z. Example at 0 degrees: position (10,_,5) with Scale
			// (4,2) gives x from 8 to 12 and y from -4 to -6, which the swap turns into -6 to -4.
			var startY = -(Mathf.RoundToInt(position.z) - scaleY / 2);
			var endY = -(Mathf.RoundToInt(position.z) + scaleY / 2);

			if (startX > endX)
			{
				var x1 = startX;
				var x2 = endX;
				startX = x2;
				endX = x1;
			}

			if (startY > endY)
			{
				var y1 = startY;
				var y2 = endY;
				startY = y2;
				endY = y1;
			}

			// The ends are exclusive, so that example covers x 8 to 11 and y -6 to -5. Only the
			// cells that Util.IsWall accepts are overwritten.
			for (var i = startX; i < endX; i++)
			{
				for (var j = startY; j < endY; j++)
				{
					if (Util.IsWall(layer.Get(i,j)))
					{
						layer.Set(i, j, 401);
						MappedTile.Add(new KeyValuePair<Layer, Vector2Int>(layer, new Vector2Int(i, j)));
					}
				}
			}
		}
	}
}
