/*
 * Defines the base for placed Tiled objects. A rectangle read from the map plus accumulated
 * offsets yields Position; UnityPosition rotates that into Unity space and flips it, and
 * TiledPosition maps it back. Subclasses override UnityPrefab to choose a prefab or addressable
 * path, Setup to adjust the spawned GameObject, and Contains for hit tests. CanFloating and
 * CanRotate decide what the Position and Rotate setters accept. ToString dumps public members for
 * each type level by reflection and fills the exception messages here.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public interface IObject
	{
		int Id { get; set; }

		public void Parse(XElement element)
		{
			// XElement.Attribute returns null when there is no id attribute, so such an element
			// fails at .Value.
			Id = element.Attribute("id").Value.ToInt();
		}
	}

	public class Object : IValidatable, IFilter, IFileName, IId, IPosition, IObject, IHierarchy, IGroupName, ISerializable, IRoomGroup
	{
		public string FileName { get; set; }
		public int Gid;
		public int Id { get; set; }

		public bool IsLoser { get; set; }
		public string GroupName { get; set; } = Tmx.DefaultGroup;
		public string Name = string.Empty;

		protected UnityEngine.Rect rect_;
		protected Vector3 offset_;      // 四捨五入時の差異
		protected Vector3 localOffset_;
		private float rotate_;


		// ========================================================================================
		public Vector3 Position
		{
			get
			{
				// x, z軸はMapChipの原点をオブジェクトの原点としている。
				// y軸は通常 0 だが、Setで bool値の記載を行っていた場合に記録される。
				// 優先度の高い上にのるオブジェクトなどが記述されていた場合は ローカルで
				// 値が補正される
				var x = rect_.x + offset_.x + localOffset_.x;
				var y1 = localOffset_.y;
				var z = rect_.y + offset_.z + localOffset_.z;
				// Offsets are added to the rect corner for x and z, and y adds the hierarchy
				// height; rect (3,5) with offset_ (0.5,0,0) gives x 3.5 and z 5.
				return new Vector3(x, ((IHierarchy)this).Height + offset_.y + y1, z);
			}
			set
			{
				// A value counts as fractional when it leaves a remainder mod 1, so a non-floating
				// object rejects 2.5 and accepts 2.0. The setter replaces only the rect corner and
				// leaves both offsets as they are.
				var xIsFractional = !Mathf.Approximately(value.x, 1) && value.x % 1 != 0;
				var zIsFractional = !Mathf.Approximately(value.z, 1) && value.z % 1 != 0;
				if (!CanFloating && (xIsFractional || zIsFractional))
				{
					throw new Exception($"小数点 ({value.x}, {value.z}) が代入されました。\nこのオブジェクトは小数点を許容しません\n{ToString()}");
				}

				rect_.x = value.x;
				rect_.y = value.z;
			}
		}

		public int LayerNo
		{
			get
			{
				var fround = Position.y / Tmx.AreaHeight;
				// The rounding is symmetric about zero, so 2.6 gives 3 and -2.6 gives -3, and
				// exact halves go to the even neighbour. The hierarchy's height step is then
				// subtracted.
				fround = (fround >= 0) ? (Int32)Math.Round(fround) : (Int32)(-Math.Round(-fround));
				return (int)fround - IHierarchy.ToHeight(Hierarchy);
			}
		}

		/// <summary>
		/// ずれを減算したもとの座標値
		/// </summary>
		public Vector3 OriginalPosition => new Vector3(rect_.x, 0f, rect_.y);

		/// <summary>
		/// オフセット値
		/// </summary>
		public void Offset(Vector3 value)
		{
			// Offsets accumulate, so two calls with (1,0,0) shift Position.x by 2; nothing here
			// resets them.
			offset_ += value;
		}

		public void LocalOffset(Vector3 value)
		{
			localOffset_ += value;
		}

		// ========================================================================================
		public Vector2Int Scale
		{
			get
			{
				// Width and height are truncated to int before ScaleOffset is added, so width 3.7
				// with offset x 1 gives 4. The setter stores the raw size without the offset.
				return new Vector2Int((int)rect_.width + ScaleOffset.x,  (int)rect_.height + ScaleOffset.y);
			}
			set
			{
				rect_.width = value.x;
				rect_.height = value.y;
			}
		}

		public float Rotate
		{
			get
			{
				return rotate_;
			}
			set
			{
				// Zero is always accepted, so a non-rotating type can still be given 0.
				if (!CanRotate && value != 0f)
				{
					throw new Exception("回転に値が代入されました\nこのオブジェクトは回転を許容しません\n" + ToString());
				}
				rotate_ = value;
			}
		}
		public float RotateOffset { get; set; }
		public Vector2Int ScaleOffset { get; set; }

		// 衝突ポリゴンの山括弧式回転行列
		// スケールを考慮してるよ
		private Vector2 calcRotateOffset(float angle)
		{
			// Rotates the half-extent corner (w/2, -h/2) by the angle; Scale (2,4) gives (1,-2) at
			// 0 degrees and (2,1) at 90 degrees.
			var hx = Scale.x / 2f;
			var hy = -Scale.y / 2f;
			var cos = Mathf.Cos(Mathf.Deg2Rad * angle);
			var sin = Mathf.Sin(Mathf.Deg2Rad * angle);
			var x = hx * cos - hy * sin;
			var y = hy * cos + hx * sin;
			return new Vector2(x, y);
		}

		public bool IsMapChip => Gid > 0;
		virtual public bool IsSubstance { get; protected set; } = true;
		virtual public bool CanFloating { get; set; } = true;
		virtual public bool CanRotate { get; set; } = true;
		public int Hierarchy { get; set; }

		public virtual bool Validate(IValidatable.Reference reference = null) => true;

		public virtual (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
		{
			throw new Exception(Game.Marker.D($"対応する GameObject が未定義のデータです.\n{this}").Text);
		}

		public virtual Vector3 UnityPosition()
		{
			var offset = calcRotateOffset(Rotate) ;
			// z is negated because the Tiled y axis grows downward. Position (3,y,5) with Scale
			// (2,4) and Rotate 0 gives (4,y,-7), the rectangle's centre.
			var pos = new Vector3(Position.x + offset.x, Position.y, -(Position.z + Scale.y + offset.y));

			var randomPlacer = this as IRandomPlace;
			// An IRandomPlace implementer gets the raw rect and this centre, and its result
			// replaces the centre.
			if (randomPlacer != null)
			{
				return randomPlacer.GetPosition(rect_, pos);
			}

			return pos;
		}

		// 2Dなのでz座標を y座標にもつ
		public Vector2 TiledPosition()
		{
			var unityPosition = UnityPosition();
			// Undoes the centring, so the example above maps back to (3,5), the rect corner with
			// offsets included.
			return new Vector2(unityPosition.x - Scale.x/2f, -unityPosition.z - Scale.y/2f);
		}

		public virtual Quaternion UnityRotate() => Quaternion.Euler(0, Rotate + RotateOffset, 0);

		public virtual void Setup(GameObject g) {}



		// NOTE: Polygonでも Objectベースなものはこっちで計算するように変更
		public virtual bool Contains(Vector3 p)
		{
            // x, y軸ともに 2D平面的なので Vector2中心に計算する
            var middle = UnityPosition() * 2;
			// Doubles the centre, truncates it to int and flips z back to a positive Tiled axis.
			// The checks below then test p.x and p.z against half the integer scale around that
			// point.
			var mp = new Vector2Int((int)middle.x, -(int)middle.z);

			// Unity左下が原点 / Tiled左上が原点
			// 中心点から判定をとっているので, 高さは半分にしておく
			var size = Scale / 2;
			// Scale is halved by integer division, so (3,4) gives a half size of (1,2).
			return p.x.IsRange(mp.x - size.x, mp.x + size.x) && p.z.IsRange(mp.y - size.y, mp.y + size.y);
		}

		override public string ToString()
		{
			var debugTexts = new Dictionary<string, string>();

			// DeclaredOnly keeps each level's members apart, so every member is listed under the
			// type that declares it.
			var bindingFlag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			var ignoreFieldPropertyName 
				= new[] { "IsMapChip" };


			// 親クラスに向けてすべてのフィールド / プロパティ
			var type = GetType();
			// Walks from the runtime type up to, but not including, System.Object, adding one
			// entry per type name.
			while (type != null && type != typeof(object))
			{
				addField(type);
				type = type.BaseType;
			}

			//
			var priorityType = new[]{ "Object" };

			var text = Name + "\n";
			text += "─ " + GetType().Name + "\n";
			// The entry keyed "Object" sorts first, and because OrderBy is stable the others keep
			// their derived-first order.
			text += string.Join("\n", debugTexts.OrderBy(k => priorityType.Contains(k.Key) ? -1 : 1).Select(v => v.Value));
			text += "\n────────────";
			return text;

			// ========================================================================================
			// Res
			// ========================================================================================
			void addField(Type type)
			{
				if (debugTexts.ContainsKey(type.Name))
				{
					return;
				}

				// フィールド
				var fields = type.GetFields(bindingFlag);
				var properties = type.GetProperties(bindingFlag);

				// A level that has no public fields, or no public properties, adds nothing, even
				// when it has members of the other kind.
				if (fields.Count() == 0 || properties.Count() == 0)
				{
					return;
				}

				// 列挙
				var texts = new List<string>();
				texts.AddRange(from p in properties where !ignoreFieldPropertyName.Contains(p.Name) select $"  {p.Name} : {p.GetValue(this)}");
				texts.AddRange(from f in fields where !ignoreFieldPropertyName.Contains(f.Name) select $"  {f.Name} : {f.GetValue(this)}");

				if (type == typeof(Object))
				{
					texts.Add("────────────");
				}

				debugTexts.Add(type.Name, string.Join("\n", texts));
			}
		}
	}
}
