/*
 * Wraps one CriAtomSource, added in Awake, as a single slot in the audio library's pool. Play
 * checks whether the slot accepts the cue, then sets pitch, distances, reverb label, channel and
 * clip. It only marks the slot as on standby and registers it with AudioSystem; the sound actually
 * starts later, in StartPlay. Update ignores the slot while it is empty or on standby, and once
 * the player stops it clears the clip so the slot counts as free. The cue sheet and cue name
 * stored on the CriAtomSource double as the slot's occupancy state.
 */
#region using statements

using UnityEngine;
using CriWare;

#endregion

namespace TELSALIA.CriAdx2AudioSystem
{
	/// <summary>
	/// 音楽制御ソース：ADX2実装
	/// </summary>
	public class AudioSystemSource : AudioSystemSourceBase
	{
		public enum ReuseLevel
		{
			Playing,								//再生中なので使用不可
			CanBeUsedIfReSetTheParameters,			//再設定できるなら使用可
			NotAtAll,								//再設定できても使用不可
		}

		/// <summary>
		/// Write-only. The library sets BGM on slot 0 only, and Play uses this value to route BGM
		/// and non-BGM cues.
		/// </summary>
		public AudioSystem.MixerGroupType ChannelType { set { channelType_ = value; } }

		private AudioSystem.MixerGroupType channelType_ = AudioSystem.MixerGroupType.SE;
		private float pan_ = 0f;
		private bool reverbFlag_;
		private const string ReverbCommand = "Reverb";

		private CriAtomSource audioSource_;
		private CriAtomExPlayback playback_;
		private CriAtomExStandardVoicePool voicepool_;
		public CriAtomSource Source => audioSource_;

		/// <summary>
		/// pan is doubled before being stored in pan_, so an input of 0.5 becomes 1.0.
		/// </summary>
		private const float PAN_CORRECTION_VALUE = 2f;

		public string ReverbMode => reverbFlag_ ? "On" : "Off";

		/// <summary>
		/// Yields an empty string instead of a status while no source or player exists.
		/// </summary>
		public string PlayStatus => audioSource_ != null && audioSource_.player != null ? audioSource_.player.GetStatus().ToString() : "";

		/// <summary>
		/// 最低距離
		/// </summary>
		private float? minDistance_ = null;
		/// <summary>
		/// 最高距離
		/// </summary>
		private float? maxDistance_ = null;

		void Awake()
		{
			audioSource_ = gameObject.AddComponent<CriAtomSource>();
		}

		// Use this for initialization
		void Start()
		{
			// AudioSystemのリスナー機能を初期化
			AudioSystem.Instance.EventChangeListenerType += OnChangeListenerType;
			OnChangeListenerType(AudioSystem.Instance.NowListenerType);
		}

		void Update()
		{
			// Skips empty slots and slots waiting for StartPlay, because their player has not
			// started yet and would otherwise look finished.
			if (!IsSetClip || isPlayStandby_)
				return;

			// 再生が終わっていたら
			if (!IsPlaying)
			{
				// Reset(false) keeps the channel name, so channel lookups still find the slot
				// after its sound ends. Only Stop and ForceStop clear the name.
				Reset(false);
			}
			else
			{
				UpdateTransform();
				SetPosition();
			}
		}

		private void SetPosition()
		{
			// Without a target, the source returns to its parent's origin, so an untargeted sound
			// plays at the library object's position.
			if (!targetObject_.IsTargetting)
			{
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
			}
		}

		private void Reset(bool resetchannel = true)
		{
			audioSource_.Stop();
			ClearClip();
			isPlayStandby_ = false;

			if (resetchannel)
				ClearChannelName();
		}

		/// <summary>
		///  ボリューム設定
		/// </summary>
		/// <param name="volume"></param>
		public override void SetVolume(float volume)
		{
			audioSource_.volume = volume;
		}

		public override float GetVolume()
		{
			return audioSource_ != null ? audioSource_.volume : 0f;
		}

		///<summary>
		/// ピッチ設定
		/// </summary>
		/// <param name="pitch"></param>
		public override void SetPitch(float pitch)
		{
			// UpdateAll applies the new ratio to playbacks already running, so this also changes
			// sounds in progress.
			audioSource_.player.SetPlaybackRatio(pitch);
			audioSource_.player.UpdateAll();
		}

		/// <summary>
		/// Distances read 0 until set. Play and RePlay apply them only when both have values.
		/// </summary>
		public override float MinDistance => minDistance_ == null ? 0f : minDistance_.Value;
		public override float MaxDistance => maxDistance_ == null ? 0f : maxDistance_.Value;

		/// <summary>
		/// 再生中のファイル名(デバッグ表示用)
		/// </summary>
		public override string ClipName
		{
			get
			{
				// Builds sheet/cue, or whichever part is set. For example, sheet Common with cue
				// Door gives Common/Door, and an empty sheet gives just Door.
				if (audioSource_.cueSheet == "")
				{
					if (audioSource_.cueName == "")
					{
						return "";
					}
					else
					{
						return audioSource_.cueName;
					}
				}
				else
				{
					if (audioSource_.cueName == "")
					{
						return audioSource_.cueSheet;
					}
					else
					{
						return audioSource_.cueSheet + "/" + audioSource_.cueName;
					}
				}
			}
		}

		/// <summary>
		/// The slot counts as holding a clip while either name is non-empty. ClearClip empties
		/// both, which is what lets IsFree turn true.
		/// </summary>
		protected override bool IsSetClip => audioSource_.cueSheet != "" || audioSource_.cueName != "";

		protected override void ClearClip()
		{
			audioSource_.cueSheet = "";
			audioSource_.cueName = "";
		}

		protected void SetClip(string cueSheet, string cueName)
		{
			audioSource_.cueSheet = cueSheet;
			audioSource_.cueName = cueName;
		}

		public bool IsSameClip(string cueSheet, string cueName)
		{
			return (audioSource_.cueSheet == cueSheet && audioSource_.cueName == cueName);
		}

		/// <summary>
		/// コントローラー用
		/// </summary>
		public bool IsBgm => channelType_ == AudioSystem.MixerGroupType.BGM;
		/// <summary>
		/// 空いているか
		/// </summary>
		public bool IsFree => !IsPlaying && !IsSetClip;

		/// <summary>
		/// 再生しているか
		/// </summary>
		public override bool IsPlaying
		{
			// Prep counts as playing, so a slot that is still preparing is not handed out again.
			get { return audioSource_.player.GetStatus() == CriAtomExPlayer.Status.Prep || audioSource_.player.GetStatus() == CriAtomExPlayer.Status.Playing; }
		}

		// リスナータイプの初期化
		public void OnChangeListenerType(AudioSystem.ListenerType listenerType)
		{
		}

		// 再生
		public bool Play(string channelName, string cueSheet, string cueName, GameObject targetGameObject = null, float volume = 1f, float pitch = 1.0f, float pan = 0.0F)
		{
			//----------------------------
			// 再生状態の確認
			//----------------------------
			if (cueSheet == AudioSystem.MixerGroupType.BGM.ToString())
			{
				// On the BGM slot the busy check is skipped, so a new BGM cue replaces the current
				// one.
				if (channelType_ != AudioSystem.MixerGroupType.BGM)
					return false;
			}
			else
			{
				// Non-BGM cues never use the BGM slot. The standby flag counts as busy too, so a
				// slot reserved earlier in the same frame is not taken twice.
				if (channelType_ == AudioSystem.MixerGroupType.BGM)
					return false;

				// 再生中
				if (audioSource_.status == CriAtomSource.Status.Prep || audioSource_.status == CriAtomSource.Status.Playing || isPlayStandby_)
				{
					return false;
				}
			}

			//----------------------------
			// ボリューム設定
			//----------------------------
			//設定した状態でピッチ値が残るバグがあるため1fで回避
			SetPitch(1f);
			//----------------------------
			// 更新
			//----------------------------

			targetObject_.Object = targetGameObject;
			// Distances are applied only when both were set.
			if (minDistance_.HasValue && maxDistance_.HasValue)
            {
				this.Source.source.SetMinMaxDistance(minDistance_.Value, maxDistance_.Value);
				this.Source.source.Update();
			}

			//リバーブ
			this.audioSource_.player.ClearSelectorLabels();
			// Clearing labels first leaves the reverb selector as the only label set for this
			// play.
			this.audioSource_.player.SetSelectorLabel(ReverbCommand, this.ReverbMode);

			this.Source.source.Update();

			SetChannelName(channelName);

			//----------------------------
			// 再生
			//----------------------------
			pan_ = pan * PAN_CORRECTION_VALUE;

			SetPosition();

			// If the sheet is not loaded or lacks the cue, the cue name is still stored with an
			// empty sheet and the method still returns true, so doPlayAudio stops searching at
			// this slot.
			var sheet = CriAtom.GetAcb(cueSheet);
			if(sheet != null)
			{
				if(sheet.Exists(cueName))
                {
					SetClip(cueSheet, cueName);
					ResetReduction(1f);
					StartWaitPlay();
					return true;
				}
			}
			SetClip("", cueName);
			ResetReduction(1f);
			StartWaitPlay();
			return true;
		}
		/// <summary>
		/// Unlike Play, RePlay keeps the current clip and other selector labels, does not reset
		/// pitch, and calls ResetReduction with its default argument.
		/// </summary>
		public void RePlay()
		{
			if (minDistance_.HasValue && maxDistance_.HasValue)
			{
				this.Source.source.SetMinMaxDistance(minDistance_.Value, maxDistance_.Value);
				this.Source.source.Update();
			}


			//リバーブ
			this.audioSource_.player.SetSelectorLabel(ReverbCommand, this.ReverbMode);

			this.Source.source.Update();


			this.ResetReduction();

			StartWaitPlay();
		}

		public void RePlay(string cueSheet, string cueName)
		{
			SetClip(cueSheet, cueName);
			if (minDistance_.HasValue && maxDistance_.HasValue)
			{
				this.Source.source.SetMinMaxDistance(minDistance_.Value, maxDistance_.Value);
				this.Source.source.Update();
			}

			//リバーブ
			this.audioSource_.player.SetSelectorLabel(ReverbCommand, this.ReverbMode);

			this.Source.source.Update();

			this.ResetReduction();

			StartWaitPlay();
		}

		/// <summary>
		/// Marks the slot as reserved and queues it with AudioSystem under its id and clip name.
		/// StartPlay starts it later, and until then Update ignores the slot.
		/// </summary>
		private void StartWaitPlay()
		{
			isPlayStandby_ = true;
			AudioSystem.Instance.AddWaitSource(id_, ClipName);
		}

		// 再生(パラメータが変わる場合も呼ぶ)
		public void StartPlay(bool force = false)
		{
			// force lets a caller restart a slot that is not on standby, for example to apply
			// changed parameters.
			if (!force && !isPlayStandby_)
				return;

			isPlayStandby_ = false;

			// 再生
			playback_ = audioSource_.Play();
		}

		/// <summary>
		/// 停止
		/// </summary>
		public void Stop()
		{
			ForceStop();
		}

		public void ForceStop()
		{
			// A full reset: stops playback, clears the clip, drops standby and clears the channel
			// name.
			Reset();
		}

		/// <summary>
		/// リバーブ
		/// </summary>
		/// <param name="reverbFlag"></param>
		public void SetReverb(bool reverbFlag)
		{
			reverbFlag_ = reverbFlag;
			this.audioSource_.player.SetSelectorLabel(ReverbCommand, this.ReverbMode);
			this.Source.source.Update();
		}

		/// <summary>
		/// Update時にUnity側に更新をかけたいもの
		/// </summary>
		public void SettingAudioSource()
		{
		}
	}
}
