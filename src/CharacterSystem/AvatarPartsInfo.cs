/*
 * Resolves avatar body parts to transforms. Awake calls UpdateAllPartsInfo, which rebuilds two
 * maps: one of tagged child points keyed by name, and one keyed by part type built from
 * PartsInfos. The string overload of TryGetParts tries the type map first and then the name map.
 * GetPartsKey names the group a transform belongs to. It prefers a key taken from the object's own
 * name, then walks up through the parents, checking each against this transform, ModelRoot and
 * partsGroups_.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NaughtyAttributes;
using UnityEngine.Rendering;

namespace CharacterSystem
{
	public class AvatarPartsInfo : MonoBehaviour
	{
		/// <summary>
		/// 部位指定の種類
		/// </summary>
		public enum AvatarPartsType
		{
			/// <summary> 頭 </summary>
			Head,
			/// <summary> 右目 </summary>
			RightEye,
			/// <summary> 左目 </summary>
			LeftEye,
			/// <summary>右手武器位置オフ </summary>
			RightHandWeapon,
			/// <summary>左手武器位置オフ </summary>
			LeftHandWeapon,
			/// <summary>背骨1</summary>
			Spine1,
			/// <summary>背骨2</summary>
			Spine2,
			/// <summary>背骨3</summary>
			Spine3,
			/// <summary>右手</summary>
			RightHand,
			/// <summary>左手</summary>
			LeftHand,
			/// <summary>右足</summary>
			RightFoot,
			/// <summary>左足</summary>
			LeftFoot,
			/// <summary>尻尾</summary>
			Tail,
			/// <summary>腰</summary>
			Hips,
			/// <summary>センター</summary>
			Center,
			/// <summary>ルート</summary>
			Root,
			/// <summary>右手の武器Root</summary>
			RightWeaponRoot,
			/// <summary>左手の武器Root</summary>
			LeftWeaponRoot,

			/// <summary>なし</summary>
			None = -1,
		}

		/// <summary>
		/// 体の方向
		/// </summary>
		public enum BodyDirType
		{
			/// <summary> 縦 </summary>
			Vertical,
			/// <summary> 横 </summary>
			Horizontal,
		}

		/// <summary>
		/// 部位情報
		/// </summary>
		[System.Serializable]
		public struct PartsInfo
		{
			[NaughtyAttributes.Label("種類"), NaughtyAttributes.AllowNesting]
			public AvatarPartsType Type;
			[NaughtyAttributes.Label("部位オブジェクト"), NaughtyAttributes.AllowNesting]
			public Transform Transform;
			[NaughtyAttributes.Label("Mesh"), NaughtyAttributes.AllowNesting]
			public Transform Mesh;
		}

		/// <summary>
		/// 部位範囲情報
		/// </summary>
		[System.Serializable]
		public struct PartsGroupInfo
		{
			[NaughtyAttributes.Label("部位名"), NaughtyAttributes.AllowNesting]
			public string Key;

			[NaughtyAttributes.Label("部位オブジェクト"), NaughtyAttributes.AllowNesting]
			public Transform Root;
		}

		/// <summary>定義済み部位Type, Info</summary>
		private Dictionary<AvatarPartsType, PartsInfo> partsInfoDic_ = new Dictionary<AvatarPartsType, PartsInfo>();
		/// <summary>定義済み部位名, Transform</summary>
		protected Dictionary<string, Transform> partsPoints_ = new Dictionary<string, Transform>();
		/// <summary>モデル類を持っているRootオブジェクト</summary>
		[NaughtyAttributes.Label("モデルのRootオブジェクト"), NaughtyAttributes.AllowNesting]
		public Transform ModelRoot;
		
		[NaughtyAttributes.Label("体の方向"), NaughtyAttributes.AllowNesting]
		public BodyDirType BodyDir;

		/// <summary>
		/// 指定部位情報
		/// </summary>
		[Header("部位定義情報")]
		[NaughtyAttributes.AllowNesting]
		public PartsInfo[] PartsInfos;

		[Header("部位範囲情報")]
		[NaughtyAttributes.AllowNesting]
		[SerializeField] private PartsGroupInfo[] partsGroups_;

		/// <summary>
		/// 体のメッシュ部のキー
		/// </summary>
		public const string BODY_PARTS_KEY = "Body";

		void Awake()
		{
			UpdateAllPartsInfo();

		}



		/// <summary>
		/// Transformが変わる或いは削除されたらアップデートしてください。
		/// </summary>
		public void UpdateAllPartsInfo()
		{
			// Assigning the new map drops points that were removed since the last update.
			partsPoints_ = this.transform.GetChildrenComponentWithTag<Transform>("PartsPoint", true);
			// 特殊処理が必要な部分のPartsPointを分けて考える必要があるのでDic使用
			partsInfoDic_.Clear();
			foreach (var info in PartsInfos)
			{
				if (partsInfoDic_.ContainsKey(info.Type))
				{
					Debug.LogError(string.Format("[{0}] 重複 PartsPoint 種類: {1} {2} は追加されなかった", transform.root.gameObject.name, info.Type, info.Transform.name));
				}
				else
				{
					partsInfoDic_.Add(info.Type, info);
				}
			}
		}


		/// <summary>
		/// 部位情報を取得する
		/// </summary>
		public PartsInfo[] GetPartsInfo()
		{
			if (PartsInfos == null)
			{
				// The empty array is stored, so later callers get the same instance.
				PartsInfos = new PartsInfo[0];
			}
			return PartsInfos;
		}


		/// <summary>
		/// 指定のパーツオブジェクトを取得する。
		/// </summary>
		/// <param name="type">パーツ種類</param>
		/// <param name="partsTransform">[out]パーツトランスフォーム</param>
		public bool TryGetParts(AvatarPartsType type, out Transform partsTransform)
		{
			if (partsInfoDic_.TryGetValue(type, out var info) == true)
			{
				partsTransform = info.Transform;
				return true;
			}
			partsTransform = null;
			return false;
		}
		public bool TryGetParts(string parts, out Transform partsTransform, bool errorIfNotFound=true)
		{
			// Enum.TryParse also accepts numeric strings: "0" parses to Head, and "99" parses to
			// an undefined value that simply fails the lookup. A parsed type that has no
			// registered entry falls through to the name map.
			if (Enum.TryParse(parts, out AvatarPartsType type))
			{
				if (TryGetParts(type, out partsTransform))
				{
					return true;
				}
			}

			// Covers names that are not enum values, such as points found only by their tag.
			if (partsPoints_.TryGetValue(parts, out var transform))
			{
				partsTransform = transform;
				return true;
			}

			// Passing false lets callers probe for a part without logging.
			if (errorIfNotFound)
			{
				Debug.LogError(base.name + " : parts '" + parts + "' が見つからない");
			}
			partsTransform = null;
			return false;
		}


		/// <summary>
		/// 指定部位の"Mesh"トランスフォームを取得する
		/// </summary>
		public bool TryGetPartsByMesh(AvatarPartsType type, out Transform meshObject)
		{
			// Returns false even for a registered type when its Mesh field is unset.
			if (partsInfoDic_.TryGetValue(type, out var info)
				&& info.Mesh != null)
			{
				meshObject = info.Mesh;
				return true;
			}
			meshObject = null;
			return false;
		}

		/// <summary>
		/// オブジェクトの部位キー取得、部位名括弧[]の名前優先、親から部位Rootを探す、自身に達したら"None"。
		/// </summary>
		/// <param name="partTransform">オブジェクト、親</param>
		public string GetPartsKey(Transform partTransform)
		{
			// A non-empty key from the transform's own name takes precedence over the hierarchy
			// walk.
			string key = partTransform.ExtractBracketString();
			if (string.IsNullOrEmpty(key) == false)
			{
				return key;
			}

			return getPartsGroupKey(partTransform);
		}

		/// <summary>
		/// 部位のKey取得
		/// </summary>
		private string getPartsGroupKey(Transform partTransform)
		{
			// Because this check runs first, a transform that is both this object and ModelRoot
			// yields "None" rather than BODY_PARTS_KEY.
			if (transform == partTransform)
			{
				return "None";
			}
			if (ModelRoot == partTransform)
			{
				return BODY_PARTS_KEY;
			}

			// Checked only after the this-object and ModelRoot tests. For a transform two levels
			// under a group Root, the recursion tries the child, then the middle object, then
			// reaches the Root and returns its Key.
			foreach (var group in partsGroups_)
			{
				if (group.Root == partTransform)
				{
					return group.Key;
				}
			}

			// Walks up one parent at a time. partTransform is expected to sit under this transform so
			// the walk ends here.
			return getPartsGroupKey(partTransform.transform.parent);
		}
	}
}
