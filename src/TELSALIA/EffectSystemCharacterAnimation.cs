/*
 * Queues effect requests raised by a character's animation events and resolves them once per frame
 * in Update. Init finds each ray key configured for the avatar among the bones under Root and
 * creates a RayPoint_ child at that bone's center. PlayLeft, PlayRight and PlayEffect match the
 * action string against the avatar's entries in EffectSystem and queue their indices. Update casts
 * a short ray down from each ray point, checks the name of the object hit, and asks EffectSystem
 * to play the effect. It falls back to a default footstep sound when no entry matches or no ground
 * is found. Init must run before Update handles any queued command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TELSALIA.EffectSystem;
using UnityEngine;
using RLD;

namespace TELSALIA
{
	/// <summary>
	/// キャラクター別アニメーションイベントに対してエフェクトを設定するクラス
	/// </summary>
	public class EffectSystemCharacterAnimation : MonoBehaviour
	{
		#region user classes

		/// <summary>
		/// 実行順情報クラス
		/// </summary>
		private class Command
		{
			/// <summary>
			/// Index into EffectSystem's effectCharacterAnimation_ and
			/// effectCharacterAnimationAdditionalData_ tables, which Update uses to read the
			/// entry's settings.
			/// </summary>
			public int index;
			public string stringParam;

			public Command(int index, string stringParam)
			{
				this.index = index;
				// Stored trimmed and lower-cased, so " Walk " becomes "walk".
				this.stringParam = stringParam.Trim().ToLower();
			}
		}

		#endregion


		#region Constants

		/// <summary>
		/// プレイヤの判定地点の調整
		/// </summary>
		private const float AdjustmentDistance = 0.1f;

		/// <summary>
		/// 判定する距離
		/// </summary>
		private const float SearchDistance = 0.5f;

		/// <summary>
		/// オブジェクトの地点調整
		/// </summary>
		private const float AdjustmentObjectPositionY = 0.05f;

		#endregion

		#region Fields

		/// <summary>
		/// Part of the object's name before the first colon, set by Init; for "Hero:01" it is
		/// "Hero".
		/// </summary>
		private string figureName_;

		/// <summary>
		/// アバターキー
		/// </summary>
		private string avatarKey_;

		/// <summary>
		/// Upward offset added to the ray point so the ray starts slightly above the foot and still
		/// hits ground level with or just above it.
		/// </summary>
		private Vector3 adjustPlayerPointVec3_;

		/// <summary>
		/// Upward offset added to the ground hit point so the effect sits just above the surface.
		/// </summary>
		private Vector3 adjustObjectPointVec3_;

		/// <summary>
		/// Reused buffer for RaycastNonAlloc; it holds two hits, so any further hits on the same
		/// ray are dropped.
		/// </summary>
		private RaycastHit[] rayHits_ = new RaycastHit[2];

		private EffectSystemUtility.RayDistanceCompare Comparison = new EffectSystemUtility.RayDistanceCompare();

		/// <summary>
		/// Maps a bone name to the RayPoint_ object Init created under it; Update indexes this by
		/// RayKeys, so a key with no ray point throws.
		/// </summary>
		private Dictionary<string, GameObject> sourceGameObjectData_;

		private Dictionary<string, int[]> searchTableData1_;

		private Dictionary<string, int[]> searchTableData2_;

		/// <summary>
		/// Requests collected since the last Update, which consumes and clears them each frame.
		/// </summary>
		private List<Command> commands_ = new List<Command>();

		#endregion

		#region Methods

		private void Update()
		{
			if(commands_.Count > 0)
			{
				// Entries sharing a ray source and hit layers form one group, so several events
				// for the same foot in one frame are resolved together.
				var groups = commands_.GroupBy(
					d => new
					{
						key1 = EffectSystem.Instance.effectCharacterAnimation_[d.index].RayKeys,
						key2 = EffectSystem.Instance.effectCharacterAnimation_[d.index].HitLayers
					}
					, d => d
				);

				foreach(var group in groups)
				{
					var indexs = group.Select(d => d.index).ToList();

					// The breaks below leave this loop once an entry has played, so at most one
					// effect per group is played; entries whose ray misses or whose name does not
					// match let the loop go on to the next index.
					foreach(var index in indexs)
					{
						Vector3 playerPosition = sourceGameObjectData_[EffectSystem.Instance.effectCharacterAnimation_[index].RayKeys].transform.position;
						Quaternion playerRotate = Quaternion.identity;
						// Body uses the character's rotation, RayObject the bone's; any other
						// value keeps the identity rotation.
						switch(EffectSystem.Instance.effectCharacterAnimationAdditionalData_[index].rotateInfo)
						{
							case EffectCharacterAnimationAdditionalData.RotateInfo.Body:
								playerRotate = gameObject.transform.rotation;
								break;

							case EffectCharacterAnimationAdditionalData.RotateInfo.RayObject:
								playerRotate = sourceGameObjectData_[EffectSystem.Instance.effectCharacterAnimation_[index].RayKeys].transform.rotation;
								break;

							default:
								break;
						}

						switch(EffectSystem.Instance.effectCharacterAnimationAdditionalData_[index].parallelInfo)
						{
							case EffectCharacterAnimationAdditionalData.ParallelInfo.Ground:
								// Keeps only the yaw so a ground-aligned effect stays level: a
								// rotation of (10, 90, 5) becomes (0, 90, 0).
								playerRotate = Quaternion.Euler(0.0f, playerRotate.eulerAngles.y, 0.0f);
								break;

							default:
								break;
						}


						// Layer 0 means no ground check: the footstep effect plays at the ray
						// point itself.
						if(EffectSystem.Instance.effectCharacterAnimationAdditionalData_[index].HitLayer == 0)
						{
							EffectSystem.Instance.PlayActorFootstepsEffect(avatarKey_, sourceGameObjectData_[EffectSystem.Instance.effectCharacterAnimation_[index].RayKeys], playerPosition, playerRotate, index);
							break;
						}

						int layer = EffectSystem.Instance.effectCharacterAnimationAdditionalData_[index].HitLayer;
						// With the start 0.1 above the ray point and SearchDistance 0.5, the ray
						// reaches from 0.1 above to 0.4 below it.
						Ray ray = new Ray(playerPosition + adjustPlayerPointVec3_, Vector3.down);
						// The results are not sorted and the buffer holds only two hits, so they
						// are sorted nearest first.
						int rayHit = Physics.RaycastNonAlloc(ray, rayHits_, SearchDistance, layer, QueryTriggerInteraction.Collide);
						if(rayHit > 0)
						{
							// Only the first rayHit slots are sorted, so stale hits from earlier
							// casts are never used.
							Array.Sort(rayHits_, 0, rayHit, Comparison);
							Vector3 hitPoint = rayHits_[0].point + adjustObjectPointVec3_;
							string name = rayHits_[0].collider.gameObject.transform.name.Trim().ToLower();
							bool isHit = false;
							// "any" accepts every surface; otherwise the collider name must
							// contain HitNames or equal it exactly, as the entry's flag decides.
							if(EffectSystem.Instance.effectCharacterAnimation_[index].HitNames == "any")
							{
								isHit = true;
							}
							else
							{
								if(EffectSystem.Instance.effectCharacterAnimationAdditionalData_[index].IsCheckHitNamesContains)
								{
									isHit = name.Contains(EffectSystem.Instance.effectCharacterAnimation_[index].HitNames);
								}
								else
								{
									isHit = (name == EffectSystem.Instance.effectCharacterAnimation_[index].HitNames);
								}
							}

							if(isHit)
							{
								// Footstep entries play with the computed rotation; other entries
								// pass only the hit point.
								if(EffectSystem.Instance.effectCharacterAnimationAdditionalData_[index].IsFootSteps)
								{
									EffectSystem.Instance.PlayActorFootstepsEffect(avatarKey_, sourceGameObjectData_[EffectSystem.Instance.effectCharacterAnimation_[index].RayKeys], hitPoint, playerRotate, index);
								}
								else
								{
									EffectSystem.Instance.PlayActorEffect(avatarKey_, sourceGameObjectData_[EffectSystem.Instance.effectCharacterAnimation_[index].RayKeys], hitPoint, index);
								}
								break;
							}
						}
						else
						{
							// 地面が無いと思われる
							if(EffectSystem.Instance.effectCharacterAnimationAdditionalData_[index].IsFootSteps)
							{
								// Only footstep entries fall back to the default sound; other
								// effects are skipped when no ground is hit.
								PlayDefault();
							}
						}
					}
				}

				// Cleared even when nothing played, so a request never carries over to the next
				// frame.
				commands_.Clear();
			}
		}

		/// <summary>
		/// デフォルト音再生
		/// </summary>
		private void PlayDefault()
		{
			// Plays the "Bare" footsteps sound for this avatar on this object; used whenever no
			// configured entry applies.
			AudioSystem.Instance.PlayFootsteps("Bare",
				avatarKey_,
				"067_Laiosaruki",
				gameObject
			);
		}

		/// <summary>
		/// Walk events are checked first against the blend tree table, with direction and speed as
		/// the X and Y position.
		/// </summary>
		private void AddCommand(string key, string stringParam, float speed, float direction)
		{
			if(!EffectSystemUtility.IsUsableWalkParam(direction, speed, stringParam))
			{
				// 無効な状態なので終了
				return;
			}
			bool isPlay = false;
			if(EffectSystem.Instance.effectCharacterAnimationKeyForAvatarKeys_.ContainsKey(avatarKey_))
			{
				foreach(var searchTable in EffectSystem.Instance.effectCharacterAnimationKeyForAvatarKeys_[avatarKey_])
				{
					// RayKeys is matched with Contains, so the key only needs to appear within it;
					// every matching entry is queued.
					if(EffectSystem.Instance.effectCharacterAnimation_[searchTable].ActionStrings == stringParam &&
						EffectSystem.Instance.effectCharacterAnimation_[searchTable].RayKeys.Contains(key)
						)
					{
						commands_.Enqueue(new Command(searchTable, stringParam));
						isPlay = true;
					}
				}
			}
			if(!isPlay)
			{
				// Rayが見つからなかった場合デフォルト音再生
				PlayDefault();
			}
		}

		/// <summary>
		/// Used for non-walk effects: no blend tree check, and nothing plays when no entry matches.
		/// </summary>
		private void AddCommand(string stringParam)
		{
			stringParam = stringParam.Trim();
			if(EffectSystem.Instance.effectCharacterAnimationKeyForAvatarKeys_.ContainsKey(avatarKey_))
			{
				foreach(var searchTable in EffectSystem.Instance.effectCharacterAnimationKeyForAvatarKeys_[avatarKey_])
				{
					if(EffectSystem.Instance.effectCharacterAnimation_[searchTable].ActionStrings == stringParam)
					{
						commands_.Enqueue(new Command(searchTable, stringParam));
					}
				}
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(string avatarKey)
		{
			avatarKey_ = avatarKey;
			figureName_ = gameObject.name.Split(':')[0];

			// 調整用データの作成
			adjustPlayerPointVec3_ = Vector3.up * AdjustmentDistance;
			adjustObjectPointVec3_ = Vector3.up * AdjustmentObjectPositionY;

			// Collects each distinct ray key for this avatar once, so only one ray point is made
			// per bone.
			List<string> rayKeys = new List<string>();
			if(EffectSystem.Instance.effectCharacterAnimationKeyForAvatarKeys_.ContainsKey(avatarKey_))
			{
				foreach(var search in EffectSystem.Instance.effectCharacterAnimationKeyForAvatarKeys_[avatarKey_])
				{
					if(!rayKeys.Contains(EffectSystem.Instance.effectCharacterAnimation_[search].RayKeys))
					{
						rayKeys.Add(EffectSystem.Instance.effectCharacterAnimation_[search].RayKeys);
					}
				}
				if(rayKeys.Count > 0)
				{
					// Bones are searched only under a child named Root; without it no ray points
					// are created.
					Transform rootTransform = gameObject.transform.Find("Root");
					GameObject rootGameObject = rootTransform != null ? rootTransform.gameObject : null;
					if(rootGameObject != null)
					{
						sourceGameObjectData_ = new Dictionary<string, GameObject>();
						List<GameObject> childrens = rootGameObject.GetAllChildren();
						foreach(GameObject children in childrens)
						{
							if(rayKeys.Contains(children.name))
							{
								// The ray point is parented to the bone after being placed at its
								// bounds center, so it follows the bone while animating.
								GameObject sourceGameObject = new GameObject();
								sourceGameObject.name = "RayPoint_" + children.name;
								sourceGameObject.transform.position = EffectSystemUtility.GetCenterPosition(children.transform);
								sourceGameObject.transform.parent = children.transform;
								sourceGameObjectData_.Add(children.name, sourceGameObject);
								// Removing the key means the first bone with a given name wins,
								// and the search stops once every key is found.
								rayKeys.Remove(children.name);
								if(rayKeys.Count == 0)
								{
									break;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 左足再生
		/// </summary>
		/// <param name="speed">スピード</param>
		public void PlayLeft(string stringParam, float speed, float direction, string rayKey)
		{
			// The foot is chosen only by rayKey; PlayRight follows the same path.
			AddCommand(rayKey, stringParam, speed, direction);
		}

		/// <summary>
		/// 右足再生
		/// </summary>
		/// <param name="speed">スピード</param>
		public void PlayRight(string stringParam, float speed, float direction, string rayKey)
		{
			AddCommand(rayKey, stringParam, speed, direction);
		}

		/// <summary>
		/// エフェクト再生
		/// </summary>
		public void PlayEffect(string stringParam)
		{
			AddCommand(stringParam);
		}

		#endregion
	}
}
