/*
 * Detects footfalls from the parent's GrounderFBBIK legs. Each frame, every leg's heel and toe hit
 * data go into a two-slot history. While the walk value is at or above its threshold, a foot whose
 * nearest hit is under the ground distance becomes grounded, and leg 0 plays a footstep effect at
 * its ground point on that change. Start disables the component unless the setting flag, an
 * enabled parent GrounderFBBIK and a figure are all present.
 */
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;

/// <summary>
/// 足裏を境界に合わせて位置を補正します.
/// </summary>
public class FootGrounder : MonoBehaviour
{
	private GrounderFBBIK grounderFBBIK_;
	private CharacterSystem.CharacterAnimator characterAnimatorController_;
	private bool initialized_ = false;

	/// <summary>
	/// Per-leg history of two IkData snapshots used as a ring. Accessors read the slot written by
	/// the latest Update, so none may be read before the first Update.
	/// </summary>
	class FootIkInfo
	{
		private int legIndex_;
		private string name_;
		private bool ready_	= false;
		private bool changed_ = false;
		private int dataZeroOne_ = -1;
		private IkData[] data_;

		private class IkData
		{
			public bool isGrounded;
			public bool heelCollider;
			public bool toeCollider;
			public Vector3 ikPosition;
			public Vector3 heelPosition;
			public Vector3 toePosition;
			public float heelDistance;
			public float toeDistance;
			public float heightFromGround;

			public void Set(Grounding.Leg leg)
			{
				ikPosition = leg.IKPosition;
				heelCollider = leg.heelHit.collider ? true : false;
				heelPosition = leg.heelHit.point;
				heelDistance = leg.heelHit.distance;
				toeCollider = leg.toeHit.collider ? true : false;
				toePosition = leg.toeHit.point;
				toeDistance = leg.toeHit.distance;
				heightFromGround = leg.heightFromGround;
			}
			/// <summary>
			/// Compares only the heel and toe distances; positions and grounded state are ignored.
			/// </summary>
			public bool Equals(IkData target) => heelDistance == target.heelDistance && toeDistance == target.toeDistance;
		}

		public bool IsReady => ready_;
		public bool IsChanged => changed_;
		public bool IsGrounded => data_[dataZeroOne_].isGrounded;
		public void SetGround(bool isGrounded) => data_[dataZeroOne_].isGrounded = isGrounded;
		public float DistanceFromGround
		{
			get
			{
				float distance = float.MaxValue;
				// Takes the nearer of the heel and toe hits that found a collider, e.g. heel 0.3
				// and toe 0.5 give 0.3. The result stays float.MaxValue when neither hit did.
				if (data_[dataZeroOne_].heelCollider) distance = Mathf.Min(distance, data_[dataZeroOne_].heelDistance);
				if (data_[dataZeroOne_].toeCollider) distance = Mathf.Min(distance, data_[dataZeroOne_].toeDistance);
				return distance;
			}
		}
		public float DistanceFromPosition(Transform target) => data_[dataZeroOne_].ikPosition.y - target.position.y;
		/// <summary>
		/// The IK position lowered by the leg's height from ground.
		/// </summary>
		public Vector3 GroundPosition => new Vector3(data_[dataZeroOne_].ikPosition.x, (data_[dataZeroOne_].ikPosition.y - data_[dataZeroOne_].heightFromGround), data_[dataZeroOne_].ikPosition.z);
		public override string ToString() => $"{name_} heel:{data_[dataZeroOne_].heelDistance:F5} toe:{data_[dataZeroOne_].toeDistance:F5}";
		public FootIkInfo(int index, string name)
		{
			legIndex_ = index;
			name_ = name;
			data_ = new IkData[2];
			for (int i = 0; i < data_.Length; i++) data_[i] = new IkData();
		}
		public void Update(Grounding.Leg[] legs)
		{
			// Slot index trace: -1→0, then 0→1, then on the third call 1→0 with the previous index
			// above zero, which sets ready_ once both slots hold data.
			var next = (dataZeroOne_ + 1) % data_.Length;
			if (!ready_ && next == 0 && dataZeroOne_ > 0) ready_ = true;
			// Set does not touch isGrounded, so the latch is carried into the new slot; on the
			// first call there is nothing to carry.
			if (dataZeroOne_ >= 0) data_[next].isGrounded = data_[dataZeroOne_].isGrounded;
			data_[next].Set(legs[legIndex_]);
			// True when this frame's heel and toe distances equal the previous frame's.
			changed_ = ready_ && data_[dataZeroOne_].Equals(data_[next]);
			dataZeroOne_ = next;
		}
	}


	// 接地補正とみなす値
	[SerializeField] private float groundCorrectedValue = 0.65f;

	// 接地補正を行う移動速度
	[SerializeField] private float walkThresholdValue = 0.1f;

	private FootIkInfo[] footInfo_;

	void Start ()
	{
		// Does nothing unless the QuabetroSetting flag is on.
		if (!QuabetroSetting.HackFootGrounder)
		{
			enabled = false;
			return;
		}

		// 親のTransformに、GrounderFBBIKがアタッチされているか確認する
		grounderFBBIK_ = transform.parent.GetComponent<GrounderFBBIK>();
		if (grounderFBBIK_ == null || !grounderFBBIK_.enabled)
		{
			enabled = false;
			return;
		}

		// solverのbackupがHighresで実行しているため,Normalにして再利用しています.
		grounderFBBIK_.solver.quality = Grounding.Quality.Simple;

		IReadOnlyFigure figure;
		if (!AppUtil.TryGetFigureByFigureTag(transform.parent.gameObject, out figure))
		{
			enabled = false;
			return;
		}
		characterAnimatorController_ = figure.CharaAnime;
	}

	void LateUpdate ()
	{
		if (!initialized_)
		{
			// Legs are read on the first LateUpdate, and the leg count is fixed from then on.
			initialized_ = true;
			List<FootIkInfo> info = new List<FootIkInfo>();
			for (int i = 0; i < grounderFBBIK_.solver.legs.Length; i++)
			{
				info.Add(new FootIkInfo( i, grounderFBBIK_.solver.legs[i].transform.name ));
			}
			footInfo_ = info.ToArray();
		}

		for (var footIndex = 0; footIndex < footInfo_.Length; footIndex++)
		{
			footInfo_[footIndex].Update( grounderFBBIK_.solver.legs );
			var footToGround = footInfo_[footIndex].DistanceFromGround;

			// FBBIKで足がコライダを検知しない場合除外.
			if (footToGround == float.MaxValue) continue;

			// 移動速度が規定値以下の場合,FBBIKの足の軸を補正しない.
			if (Mathf.Abs(characterAnimatorController_.Param.WalkValue) >= walkThresholdValue)
			{
				// 判定値以下を地面として位置補正
				if (footToGround < groundCorrectedValue)
				{
					// Only the change from ungrounded to grounded plays the effect, and a distance
					// at or above the threshold clears the flag. E.g. distances 0.8, 0.5, 0.4 play
					// it once, on 0.5. Below the walk threshold the flag is left as it is.
					if ( !footInfo_[footIndex].IsGrounded )
					{
						footInfo_[footIndex].SetGround( true );

						if (footIndex == 0) // Left
						{
							TELSALIA.EffectSystem.Instance.PlayEffect("999_TestFootsteps", footInfo_[footIndex].GroundPosition);
						}
						else if (footIndex == 1) // Right
                        {
						}
					}
				}
				else
				{
					footInfo_[footIndex].SetGround( false );
				}
			}
		}

		// Logs each leg's IK height above the solver root, only when exactly two legs exist and
		// both have filled their history.
		if (footInfo_.Length == 2 && footInfo_[0].IsReady && footInfo_[1].IsReady)
		{
			float ikHeightLeft = footInfo_[0].DistanceFromPosition( grounderFBBIK_.solver.root );
			float ikHeightRight = footInfo_[1].DistanceFromPosition( grounderFBBIK_.solver.root );
			float ikHeightMin = (ikHeightRight < ikHeightLeft) ? ikHeightRight : ikHeightLeft;
			System.Text.StringBuilder message = new System.Text.StringBuilder();
			message.Append(StringLib.Color($"[{grounderFBBIK_.solver.isGrounded}]", Color.yellow ));
			message.Append(StringLib.Color($" L:{ikHeightLeft} [{footInfo_[0]}]", Color.white ));
			message.Append(StringLib.Color($" R:{ikHeightRight} [{footInfo_[1]}]", Color.red ));
			Debug.Log(message);
		}
	}
}
