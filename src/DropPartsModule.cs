/*
 * Swaps this object for a loose physics copy that flies off, and swaps it back when picked up.
 * Drop creates the copy once through Toybox and then reuses the cached Rigidbody. It aligns the
 * copy with this transform and applies an impulse and spin from the option matching the key,
 * notifies OnDrop and hides this object. PickUp reverses the swap and notifies OnPickUp; it needs
 * an earlier Drop to have filled the cache. OnDestroy releases the copy.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// ---------------------------------------------------------
/// ＜概要＞
///     倒されて消えていくパーツを管理する
/// 
/// ＜機能＞
///     パーツを散らす
///     拾われたパーツを元に戻す
/// ---------------------------------------------------------
public class DropPartsModule : MonoBehaviour
{
	/// <summary>
	/// 散らす際のプレハブ名
	/// </summary>
	[SerializeField, Label("落とす際のプレハブ名")]
	private string dropPartsName_;

	/// <summary>
	/// 吹き飛ぶオプション
	/// </summary>
	[SerializeField, Label("吹き飛びオプション")]
	private List<DropOption> dropOptions_;

	/// <summary>
	/// オプションの定義
	/// </summary>
	[Serializable]
	class DropOption
	{
        /// <summary>
        /// パーツを特定するためのキー文字列
        /// </summary>
		[Label("キー文字列")]
		[AllowNesting]
		[SerializeField]
		public string Key;

		/// <summary>
		/// 吹き飛ぶ速度の倍率
		/// </summary>
		[Label("吹き飛び倍率")]
		[AllowNesting]
		[SerializeField]
		public float BlowAwayMultiplier_;

		/// <summary>
		/// 方向（速度と角速度に使用）
		/// </summary>
		[Label("方向(ローカル空間)")]
		[AllowNesting]
		[SerializeField]
		public Vector3 LocalVelocity;
	}

	/// <summary>
	/// パーツのインスタンス生成時のキャッシュ
	/// </summary>
	private Rigidbody partsObjectRigidbodyCache_;

	/// <summary>
	/// パーツドロップの通知
	/// </summary>
	public IObservable<DropPartInfo> OnDrop => onDrop_;
    /// <summary>
    /// Drop and PickUp both pass the transform of the same shared copy in their notifications.
    /// </summary>
    private Subject<DropPartInfo> onDrop_ = new Subject<DropPartInfo>();

    /// <summary>
    /// パーツピックアップの通知
    /// </summary>
    public IObservable<DropPartInfo> OnPickUp => onPickUp_;
	private Subject<DropPartInfo> onPickUp_ = new Subject<DropPartInfo>();

	/// <summary>
	/// ドロップ情報
	/// </summary>
	public class DropPartInfo
	{
		public string Key;
		public Transform Transform;

		public DropPartInfo(string key, Transform transform)
		{
			Key = key;
			Transform = transform;
		}
	}

    /// <summary>
    /// 散らばる
    /// </summary>
	public async UniTask Drop(string key)
	{
		// One copy is shared by every key, so a second Drop moves and re-launches the same object.
		if(partsObjectRigidbodyCache_ == null)
		{
			var partsObject = await Toybox.Instance.CreateFigureParts(dropPartsName_, this.GetCancellationTokenOnDestroy());
			partsObjectRigidbodyCache_ = partsObject.GetComponent<Rigidbody>();
		}
		else
		{
			partsObjectRigidbodyCache_.gameObject.SetActive(true);
		}

		// キーの一致する DropOption を取得する
		var option = dropOptions_.FirstOrDefault(v => v.Key == key);
		if (option == null)
		{
			throw new Exception($"{gameObject.name} の {nameof(DropPartsModule)} に {key} がキー文字列の DropOption が見つかりません。");
		}

		// Transform を一致させる
		partsObjectRigidbodyCache_.transform.position = transform.position;
		// The copy starts exactly at this object's pose before forces are applied.
		partsObjectRigidbodyCache_.transform.rotation = transform.rotation;

		// 力を加えて、吹き飛びさせる
		var velocity = transform.TransformDirection(option.LocalVelocity);
		// The local direction is turned into world space and scaled. For example, LocalVelocity
		// (0,1,0) with multiplier 5 gives an impulse of 5 along this object's up axis.
		partsObjectRigidbodyCache_.AddForce(velocity * option.BlowAwayMultiplier_, ForceMode.Impulse);

		// 回転を加える
		partsObjectRigidbodyCache_.angularVelocity = option.LocalVelocity * option.BlowAwayMultiplier_;

		// パーツ消滅の通知
		onDrop_.OnNext(new DropPartInfo(key, partsObjectRigidbodyCache_.transform));

		// Sound is optional and comes from a PlaySeModule on the copy, using that module's own
		// key.
		if (partsObjectRigidbodyCache_.gameObject.TryGetComponent<PlaySeModule>(out var playSeModule))
		{
			playSeModule.PlaySe(playSeModule.Key);
		}

		// 本体を非表示に
		gameObject.SetActiveEx(false);
	}

	/// <summary>
	/// 拾われた際の処理
	/// </summary>
	/// <param name="key">パーツキー</param>
	public void PickUp(string key)
	{
		// ドロップ用のパーツを非アクティブに
		partsObjectRigidbodyCache_.gameObject.SetActive(false);
		// Showing this object again completes the swap started by Drop.
		gameObject.SetActiveEx(true);

		onPickUp_.OnNext(new DropPartInfo(key, partsObjectRigidbodyCache_.transform));
	}

	private void OnDestroy()
	{
		if(partsObjectRigidbodyCache_ != null)
		{
			// The copy is released only if Drop ever created it.
			Toybox.Release(partsObjectRigidbodyCache_.gameObject);
		}
	}
}
