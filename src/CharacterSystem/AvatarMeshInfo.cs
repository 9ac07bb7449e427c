/*
 * Maps string keys to an avatar's renderers. Awake copies the inspector list into a dictionary,
 * and TryGetRenderer looks a key up there first, then falls back to searching the hierarchy under
 * the mesh root. Awake must run first, because the dictionary is null until initInfoDic runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CharacterSystem
{
	/// <summary>
	/// アバターのパーツ情報クラス
	/// </summary>
	public class AvatarMeshInfo : MonoBehaviour, IMeshOperator, ICharacterEffectOperator
	{
		/// <summary>
		/// 部位ごとのメッシュ
		/// </summary>
		[System.Serializable]
		private struct MeshInfo
		{
			[SerializeField]
			[NaughtyAttributes.Label("Key"), NaughtyAttributes.AllowNesting]
			public string Key;
			[SerializeField]
			[NaughtyAttributes.Label("Mesh"), NaughtyAttributes.AllowNesting]
			public Renderer SkinnedMesh;

		}
		[SerializeField]
		[NaughtyAttributes.ReadOnly]
		[NaughtyAttributes.Label("MeshのRoot")]
		private string meshRoot_ = "Mesh";
		[SerializeField]
		[NaughtyAttributes.Label("Meshの設定"), NaughtyAttributes.AllowNesting]
		private List<MeshInfo> meshInfoList_ = default;

		private Dictionary<string, Renderer> meshInfoDic_ = default;

		private void Awake()
		{
			initInfoDic();
		}
		private void initInfoDic()
		{
			meshInfoDic_ = new Dictionary<string, Renderer>();
			foreach (var meshInfo in meshInfoList_)
			{
				// Dictionary.Add throws on a repeated key, so each Key in the list must be unique
				// and non-null.
				meshInfoDic_.Add(meshInfo.Key, meshInfo.SkinnedMesh);
			}
		}

		public bool TryGetRenderer(string key, out Renderer mesh)
		{
			if (meshInfoDic_.TryGetValue(key, out mesh) == false)
			{
				// For key "Hair" this searches the child path "Mesh/Hair". A renderer found this
				// way is not added to the dictionary, so the search repeats on every call.
				mesh = transform.Find($"{meshRoot_}/{key}")?.GetComponent<Renderer>();
				return mesh != null;
			}
			return true;
		}
	}
}
