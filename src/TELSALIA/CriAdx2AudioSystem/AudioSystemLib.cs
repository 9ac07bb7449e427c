/*
 * Drives sound playback through the CriAtom runtime using a fixed pool of 32 AudioSystemSource
 * slots, which Init creates as child objects of this component. Init either hands the ACF and cue
 * sheet list to CriAtom.instance in remote-debug mode, or starts an asynchronous ACF load; in the
 * second case UpdateFrame waits for the acfIsLoading flag, queues each tagged ACB cue sheet and
 * then reports readiness to AudioSystem. Every play request goes through doPlayAudio, which offers
 * the cue to each slot in index order and returns the first index that accepts it, or -2 when none
 * does. The Ex variants, Played and FadeStop await a slot's IsFree. The ACF bytes stay in
 * unmanaged memory held by acfPtr_ until ReleaseAcf frees them.
 */
#region using statements

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CriWare;
using Cysharp.Threading.Tasks;
using System.Threading;
using System.Runtime.InteropServices;

#endregion

namespace TELSALIA.CriAdx2AudioSystem
{
	/// <summary>
	/// 音楽制御ライブラリ:ADX2実装
	/// </summary>
	public class AudioSystemLib : AudioSystemLibBase
	{
		/// <summary>
		/// 最大同時発音数
		/// </summary>
		public const int MAX_AUDIOSOURCE = 32;

		/// <summary>
		/// AudioSource格納用
		/// </summary>
		private AudioSystemLibBase.AudioSourceGameObject<AudioSystemSource>[] audioSources_;

		// ファイル名
		private const string adx2baseName = "Audio";
		/// <summary>
		/// Together with the base name this forms asset paths such as "Audio/QUABETRO.acf" for the
		/// config and "Audio/&lt;sheet&gt;.acb" for each cue sheet.
		/// </summary>
		private const string extensionName = "";
		/// <summary>
		/// Name of the ACF loaded at startup. LoadAcf joins it with the base name to build the
		/// asset path, and the remote-debug branch of Init uses it for acfFile.
		/// </summary>
		private const string acfName = "QUABETRO";

		/// <summary>
		/// Comma-separated cue sheet names. Each entry is trimmed and loaded as name.acb, either by
		/// CriAtom.instance in remote-debug mode or by LoadAcb from UpdateFrame.
		/// </summary>
		[SerializeField]
		private string tagNameText_;
		[SerializeField]
		private bool isRemoteDebug_;
		[HideInInspector]
		private bool? isRemoteDebugOld_;
		[SerializeField]
		private bool isUseProfiler_;
		[HideInInspector]
		private bool? isUseProfilerOld_;

		// バスアナライザ設定
		private const string AnalyzedDspBus = "DspBusSetting_0";
		private const string AnalyzedBus = "MasterOut";
		/// <summary>
		/// MinDb and MaxDb set the range handed to GenerateSoundBar, and CalcDecibel never returns
		/// less than MinDb.
		/// </summary>
		private const float MinDb = -96f;
		private const float MaxDb = 20f;

		/// <summary>
		/// int.MinValue marks that no unmanaged ACF block is held. ReleaseAcf checks this sentinel,
		/// so it frees each allocation at most once.
		/// </summary>
		private int acfSize_ = int.MinValue;
		private IntPtr acfPtr_ = default;
		/// <summary>
		/// Frees any previous block first, so repeated loads do not stack allocations. The size is
		/// element size times length, which for a byte array equals Length. An empty array throws
		/// at data[0] before anything is allocated.
		/// </summary>
		private void AllocAcf(byte[] data)
		{
			// ランタイム時にACFロード ※プログラム異常終了の可能性があるため、FreeAcfは必須です
			ReleaseAcf();

			acfSize_ = Marshal.SizeOf(data[0]) * data.Length;
			acfPtr_ = Marshal.AllocHGlobal(acfSize_);
			Marshal.Copy(data, 0, acfPtr_, acfSize_);
		}

		private void ReleaseAcf()
		{
			// Nothing is allocated yet, or the block was already freed.
			if (acfSize_ == int.MinValue)
				return;
			Marshal.FreeHGlobal(acfPtr_);
			// Restores the sentinel so a later release, or the next AllocAcf, does not free the
			// same pointer again.
			acfSize_ = int.MinValue;
		}

		/// <summary>
		/// ACFファイルをロードする
		/// </summary>
		/// <param name="baseName"></param>
		/// <param name="acfName"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		private async UniTaskVoid LoadAcf(string baseName, string acfName, CancellationToken cancellationToken)
		{
			//adxToyboxに統合
			var textAssets = await Toybox.Instance.LoadBinary($"{baseName}/{acfName}.acf", cancellationToken);
			// The bytes are copied to unmanaged memory rather than passed directly, so the block
			// outlives this method and stays owned by this component.
			byte[] bytes = textAssets.bytes;

			// ランタイム時にACFロード ※プログラム異常終了の可能性があるため、FreeAcfは必須です
			AllocAcf(bytes);

			// The pointer and size come from the fields set by AllocAcf, so the block can be freed
			// later by ReleaseAcf.
			CriAtomEx.RegisterAcf(acfPtr_, acfSize_);
			// UpdateFrame polls this flag to start loading cue sheets, so it must be set only
			// after RegisterAcf.
			CriAtom.instance.acfIsLoading = true;
		}

		/// <summary>
		/// ACBファイルが未ロードならロードする
		/// </summary>
		/// <param name="baseName"></param>
		/// <param name="acbName"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		private async UniTaskVoid LoadAcb(string baseName, string acbName, CancellationToken cancellationToken)
		{
			// Skips the load when a cue sheet of this name is already registered, so repeat
			// requests from UpdateFrame or LoadCache do not add it twice.
			if (CriAtom.GetAcb(acbName) == null)
			{
				//adxToyboxに統合
				var textAssets = await Toybox.Instance.LoadBinary($"{baseName}/{acbName}.acb", cancellationToken);
				byte[] bytes = textAssets.bytes;

				// Registers the bytes under the bare sheet name, which is the key that GetAcb and
				// RemoveCueSheet use later.
				CriAtom.AddCueSheet(acbName, bytes, "", null);
			}
		}

		/// <summary>
		/// 実際の再生処理
		/// </summary>
		/// <param name="type"></param>
		/// <param name="cueName"></param>
		/// <param name="targetGameObject"></param>
		/// <returns></returns>
		private int doPlayAudio(string channelName, string cueSheet, string cueName, GameObject targetGameObject, float volume, float pitch, float pan)
		{
			//同じキューが複数時は先頭のみ使用
			var cueNames = cueName.Split(',');
			if (cueNames.Length > 1)
			{
				cueName = cueNames[0];
			}

			// Play rejects busy or mismatched slots itself, so the result is the lowest slot that
			// accepts the cue. For example, if slots 1 and 2 are busy and the cue is not BGM, slot
			// 0 refuses because it is the BGM slot, and 3 is returned.
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				var ret = audioSources_[i].source.Play(channelName, cueSheet, cueName, targetGameObject, volume, pitch, pan);
				if (ret)
					return i;
			}

			// Means every slot refused the cue. Callers test only for a negative value.
			return -2;
		}

		/// <summary>
		/// Reflects only CriAtom's cue sheet loading flag.
		/// </summary>
		public bool IsLoaded => !CriAtom.CueSheetsAreLoading;

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			// Each slot is an empty child GameObject carrying an AudioSystemSource whose Id equals
			// its array index, so slot index and source Id match.
			audioSources_ = new AudioSystemLibBase.AudioSourceGameObject<AudioSystemSource>[MAX_AUDIOSOURCE];
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				GameObject sourceObject = new GameObject();
				sourceObject.transform.parent = transform;

				AudioSystemSource source = sourceObject.AddComponent<AudioSystemSource>();
				source.Id = i;


				audioSources_[i] = new AudioSystemLibBase.AudioSourceGameObject<AudioSystemSource>(i, sourceObject, source);
			}
			// Only slot 0 is typed BGM. AudioSystemSource.Play accepts BGM-sheet cues only on a
			// BGM slot and refuses every other cue there.
			audioSources_[0].source.ChannelType = AudioSystem.MixerGroupType.BGM;

			// CriAtom.instance loads the listed ACF and sheets itself after Setup, so the library
			// is reported ready at once and UpdateFrame skips its load step.
			if (isRemoteDebug_)
			{
				CriAtom.instance.acfFile = $"{acfName}.acf";
				var sheets = new List<CriAtomCueSheet>();

				string[] tagNames = tagNameText_.Split(',');
				foreach (string name in tagNames)
				{
					CriAtomCueSheet cueSheet = new CriAtomCueSheet();
					cueSheet.name = name.Trim() ?? "";
					cueSheet.acbFile = $"{cueSheet.name}.acb";
					sheets.Add(cueSheet);
				}
				CriAtom.instance.cueSheets = sheets.ToArray();
				CriAtom.instance.Setup(); //Unity2018でプロパティ変更時はコードから呼ばないとAcbロードされない

				AudioSystem.Instance.ReadyLibrary();
			}
			else
			{
				// The load is cancelled if this component is destroyed. Cue sheets are queued
				// later by UpdateFrame, once LoadAcf sets acfIsLoading.
				LoadAcf(adx2baseName, acfName, this.GetCancellationTokenOnDestroy()).Forget();
				AudioSystem.Instance.InitLibrary();
			}
		}

		/// <summary>
		/// Update
		/// </summary>
		public override void UpdateFrame()
		{
			// Nothing happens while running or in remote-debug mode. The else branch queues the
			// cue sheets and calls ReadyLibrary, and it repeats on each frame until AudioSystem
			// reports running.
			if (AudioSystem.Instance.IsRunning || isRemoteDebug_)
			{

			}
			else if (!AudioSystem.Instance.IsRunning && CriAtom.instance.acfIsLoading)
			{
				string[] tagNames = tagNameText_.Split(',');
				foreach (string name in tagNames)
				{
					// Each load is fire-and-forget, and readiness is reported below without
					// waiting for them. IsLoaded is the way to see whether they have finished.
					LoadAcb(adx2baseName, name.Trim() ?? "", this.GetCancellationTokenOnDestroy()).Forget();
				}

				AudioSystem.Instance.ReadyLibrary();
			}
		}

		/// <summary>
		/// The indexes are slot numbers. StartPlay ignores any slot that is no longer on standby.
		/// </summary>
		public override void LatePlay(int[] indexes)
		{
			foreach (var idx in indexes)
			{
				audioSources_[idx].source.StartPlay();
			}
		}

		/// <summary>
		/// Update時にUnity側に更新をかけたいもの
		/// </summary>
		public override void UpdateParam()
		{
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				audioSources_[i].source.SettingAudioSource();
			}
		}

		/// <summary>
		/// コマンド送信
		/// </summary>
		/// <param name="command"></param>
		public override void SendCommand(string command)
		{
			// An empty command is the stop request. TurnVolume relies on this: it sends an empty
			// string to lift the effect and "ducker" to apply it.
			if (command == "")
			{
				for (int i = 0; i < MAX_AUDIOSOURCE; i++)
				{
					if (audioSources_[i].source.ChannelName == "Command")
					{
						audioSources_[i].source.ForceStop();
					}
				}
			}
			else
				doPlayAudio("", "Command", command, null, 1f, 1f, 0f);
		}

		/// <summary>
		/// ポーズ（Masterカテゴリ）
		/// </summary>
		public override void Pause(bool pauseFlag)
		{
			// Pauses the category named after MixerGroupType.Master, which acts on all slots at
			// once.
			CriAtomExCategory.Pause(AudioSystem.MixerGroupType.Master.ToString(), pauseFlag);
		}

		public override void FadeOut()
		{
		}

		public override void FadeIn()
		{
		}

		/// <summary>
		/// 全て止める
		/// </summary>
		public override void Stop()
		{
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				audioSources_[i].source.Stop();
			}
		}

		/// <summary>
		/// ターゲット対象
		/// </summary>
		/// <param name="instanceId"></param>
		public override void Stop(int instanceId)
		{
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.targetObject_ == instanceId)
				{
					audioSources_[i].source.Stop();
				}
			}
		}

		/// <summary>
		/// ボリュームのセット
		/// </summary>
		/// <param name="mixerGroupType"></param>
		/// <param name="volume"></param>
		public override void SetVolume(AudioSystem.MixerGroupType mixerGroupType, float volume, bool registed)
		{
			// The enum name is used as the category name, so each MixerGroupType value must match
			// a category in the loaded ACF. registed is not used here.
			CriAtom.SetCategoryVolume(Enum.GetName(typeof(AudioSystem.MixerGroupType), mixerGroupType), volume);
		}

		/// <summary>
		/// ボリュームを一時的に上げる/下げる
		/// </summary>
		/// <param name="upFlag"></param>
		public override void TurnVolume(bool upFlag)
		{	
			// upFlag true sends the empty stop command; false plays the "ducker" cue from the
			// Command sheet.
			SendCommand(upFlag ? "" : "ducker");
		}

		/// <summary>
		/// ボリュームを元に戻す
		/// </summary>
		public override void ResetVolume()
		{
		}

		/// <summary>
		/// ミュート
		/// </summary>
		/// <param name="muteFlag"></param>
		public override void SetMute(bool muteFlag)
		{
			CriAtomExCategory.Mute(AudioSystem.MixerGroupType.Master.ToString(), muteFlag);
		}

		/// <summary>
		/// リバーブ（再生中リバーブ変更指示）
		/// </summary>
		/// <param name="reverbFlag"></param>
		public override void Reverb(bool reverbFlag)
		{
			// Every slot is updated, idle ones included, so the next Play on any slot uses the
			// same reverb selector label.
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				audioSources_[i].source.SetReverb(reverbFlag);
			}
		}

		/// <summary>
		/// BGMを再生する
		/// </summary>
		/// <param name="fileName"></param>
		public override void PlayBgm(string fileName)
		{
			// Cues from the BGM sheet can only go to slot 0, and Play skips its busy check for
			// them, so a new BGM takes over slot 0 directly.
			doPlayAudio("", AudioSystem.MixerGroupType.BGM.ToString(), fileName, null, 1f, 1f, 0f);
		}

		/// <summary>
		/// ループ演奏付きのBGM制御
		/// </summary>
		/// <param name="introFileName"></param>
		/// <param name="loopFileName"></param>
		public override void PlayBgm(string introFileName, string loopFileName)
		{
			// Only the loop cue is played; introFileName is not used.
			doPlayAudio("", AudioSystem.MixerGroupType.BGM.ToString(), loopFileName, null, 1f, 1f, 0f);
		}

		/// <summary>
		/// BGMをフェードアウトさせる
		/// </summary>
		/// <param name="durationTime"></param>
		public override void FadeOutBgm(float durationTime)
		{
			// durationTime is not used; matching BGM slots are stopped at once.
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.IsPlaying && audioSources_[i].source.IsBgm)
				{
					audioSources_[i].source.Stop();
				}
			}
		}
		/// <summary>
		/// Stops each playing BGM slot immediately and records its index. It then awaits a
		/// predicate that removes list entries as it finds free slots, and completes once the list
		/// is empty. durationTime is not used.
		/// </summary>
		public override async UniTask FadeOutBgmEx(float durationTime)
		{
			//素材側が対応していないので即停止
			var fadeOutChannel = new List<int>();
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.IsPlaying && audioSources_[i].source.IsBgm)
				{
					fadeOutChannel.Add(i);
					audioSources_[i].source.Stop();
				}
			}

			await UniTask.WaitUntil(() => 
			{
				while (fadeOutChannel.Count > 0)
				{
					for (int i = 0; i < fadeOutChannel.Count; i++)
					{
						if (audioSources_[i].source.IsFree)
						{
							fadeOutChannel.RemoveAt(i);
							--i;
						}
					}

					// Returning false keeps WaitUntil polling on later frames, so the while body
					// runs at most once per poll.
					return false;
				}
				return true;
			});
		}

		/// <summary>
		/// BGMの演奏速度を変更する
		/// </summary>
		/// <param name="pitch"></param>
		public override void BgmSpeed(float pitch)
		{
			// The playback ratio is applied to every slot, not only the BGM slot. The next Play on
			// a slot resets its pitch to 1.
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				audioSources_[i].source.SetPitch(pitch);
			}
		}

		/// <summary>
		/// SEを再生する
		/// </summary>
		/// <param name="fileName"></param>
		public override void PlaySystemSe(string fileName)
		{
			doPlayAudio("", "System", fileName, null, 1f, 1f, 0f);
		}
		/// <summary>
		/// Returns immediately if no slot accepted the cue. Otherwise it waits until that slot has
		/// neither a clip nor active playback, which happens once Update resets it after playback
		/// ends.
		/// </summary>
		public override async UniTask PlaySystemSeEx(string fileName)
		{
			int ret = doPlayAudio("", "System", fileName, null, 1f, 1f, 0f);
			if (ret < 0)
				return;

			await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
		}


		/// <summary>
		/// ボイスを再生する
		/// </summary>
		/// <param name="avatar"></param>
		/// <param name="id"></param>
		public override void PlaySystemVoice(string avatar, string id)
		{
			// The avatar string is used as the cue sheet name and id as the cue name.
			doPlayAudio("", avatar, id, null, 1f, 1f, 0f);
		}
		public override async UniTask PlaySystemVoiceEx(string avatar, string id)
		{
			int ret = doPlayAudio("", avatar, id, null, 1f, 1f, 0f);
			if (ret < 0)
				return;

			await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
		}


		/// <summary>
		/// イベント用のSEを再生する
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="loopFlag"></param>
		public override ulong PlayEventSe(string fileName, bool loopFlag = false, float pan = 0)
		{
			// loopFlag is not used. The result is the ControlId of the slot that took the cue, or
			// ulong.MaxValue when none did.
			int ret = doPlayAudio("", "Common", fileName, null, 1f, 1f, pan);
			return ret >= 0 ? audioSources_[ret].ControlId : ulong.MaxValue;
		}

		/// <summary>
		/// イベントボイスを再生する
		/// </summary>
		/// <param name="avatar"></param>
		/// <param name="id"></param>
		public override ulong PlayEventVoice(string avatar, string id, float pan = 0)
		{
			int ret = doPlayAudio("", avatar, id, null, 1f, 1f, pan);
			return ret >= 0 ? audioSources_[ret].ControlId : ulong.MaxValue;
		}

		/// <summary>
		/// 再生が終わるまで待つ
		/// </summary>
		/// <param name="controlId"></param>
		/// <returns></returns>
		public override async UniTask Played(ulong controlId)
		{
			// Waits on the first slot whose ControlId matches. An id that matches no slot
			// completes at once.
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].ControlId == controlId)
				{
					await UniTask.WaitUntil(() => audioSources_[i].source.IsFree);
					break;
				}
			}
		}

		/// <summary>
		/// 再生を止める
		/// </summary>
		/// <param name="controlId"></param>
		/// <returns></returns>
		public override async UniTask FadeStop(ulong controlId)
		{
			// No fade is applied: the matching slot is stopped immediately, and the call waits for
			// it to become free.
			for(int i=0;i<MAX_AUDIOSOURCE;i++)
			{
				if(audioSources_[i].ControlId == controlId)
				{
					audioSources_[i].source.Stop();
					await UniTask.WaitUntil(() => audioSources_[i].source.IsFree);
					break;
				}
			}
		}

		/// <summary>
		/// UI用のSEを再生する
		/// </summary>
		/// <param name="fileName"></param>
		public override void PlayGameUISe(string fileName)
		{
			doPlayAudio("", "Common", fileName, null, 1f, 1f, 0f);
		}
		public override async UniTask PlayGameUISeEx(string fileName)
		{
			int ret = doPlayAudio("", "Common", fileName, null, 1f, 1f, 0f);
			if (ret < 0)
				return;

			await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
		}

		/// <summary>
		/// GameObjectに紐づいているSEをSourceに追加してPlay
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="targetGameObject"></param>
		public override void PlaySe(string fileName, GameObject targetGameObject)
		{
			doPlayAudio("", "Common", fileName, targetGameObject, 1f, 1f, 0f);
		}
		public override async UniTask PlaySeEx(string fileName, GameObject targetGameObject)
		{
			int ret = doPlayAudio("", "Common", fileName, targetGameObject, 1f, 1f, 0f);
			if (ret < 0)
				return;

			await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
		}


		/// <summary>
		/// GameObjectに紐づいているボイスをSourceに追加してPlay
		/// </summary>
		/// <param name="avatar"></param>
		/// <param name="id"></param>
		/// <param name="targetGameObject"></param>
		public override void PlayVoice(string avatar, string id, GameObject targetGameObject)
		{
			doPlayAudio("", avatar, id, targetGameObject, 1f, 1f, 0f);
		}
		public override async UniTask PlayVoiceEx(string avatar, string id, GameObject targetGameObject)
		{
			int ret = doPlayAudio("", avatar, id, targetGameObject, 1f, 1f, 0f);
			if (ret < 0)
				return;

			await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
		}

		/// <summary>
		/// チャンネルを検索
		/// </summary>
		/// <param name="channelName"></param>
		public override bool IsFindChannel(string channelName)
		{
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.ChannelName == channelName)
					return true;
			}
			return false;
		}

		/// <summary>
		/// チャンネルの状態
		/// </summary>
		/// <param name="channelName"></param>
		public override bool IsPlayingChannel(string channelName)
		{
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				// Reports only the first slot carrying this channel name, even if a later slot
				// with the same name is playing.
				if (audioSources_[i].source.ChannelName == channelName)
					return audioSources_[i].source.IsPlaying;
			}
			return false;
		}

		/// <summary>
		/// チャンネルを指定してSeを始める
		/// </summary>
		/// <param name="channelName"></param>
		/// <param name="targetGameObject"></param>
		/// <param name="fileName"></param>
		public override void PlaySeForChannel(string channelName, GameObject targetGameObject, string fileName, float pitch, float volume, float delayTime)
		{
			// Slots already bound to this channel are stopped first, so the channel holds one
			// sound. delayTime is not used, and pan is fixed at 0.
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.ChannelName == channelName)
				{
					audioSources_[i].source.Stop();
				}
			}
			doPlayAudio(channelName, "Common", fileName, targetGameObject, volume, pitch, 0f);

		}
		/// <summary>
		/// チャンネル指定して、GameObjectに紐づいているSEをSourceに追加してPlay
		/// </summary>
		/// <param name="channelName"></param>
		/// <param name="fileName"></param>
		/// <param name="targetGameObject"></param>
		public override void PlaySeLoop(string channelName, string fileName, GameObject targetGameObject)
		{
			// The two heartbeat cues come from the HeartBeat sheet and are not attached to the
			// target object. Every other name plays from Common on targetGameObject.
			if (fileName == "001_HeartBeat" || fileName == "003_FastHeartBeat")
			{
				doPlayAudio(channelName, "HeartBeat", fileName, null, 1f, 1f, 0f);
			}
			else
			{
				doPlayAudio(channelName, "Common", fileName, targetGameObject, 1f, 1f, 0f);
			}
		}

		/// <summary>
		/// Stop
		/// </summary>
		/// <param name="channelName"></param>
		public override void StopChannel(string channelName)
		{
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.ChannelName == channelName)
				{
					audioSources_[i].source.Stop();
				}
			}
		}

		/// <summary>
		/// Release
		/// </summary>
		/// <param name="channelName"></param>
		public override void ReleaseChannel(string channelName)
		{
			// Most play requests pass an empty channel name, so without this check the loop would
			// force-stop every one of those slots.
			if (channelName == "")
				return;

			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.ChannelName == channelName)
				{
					audioSources_[i].source.ForceStop();
				}
			}
		}

		/// <summary>
		/// 足音SE再生
		/// </summary>
		/// <param name="floorType"></param>
		/// <param name="fileName"></param>
		/// <param name="targetGameObject"></param>
		public override void PlayFootsteps(string floorType, string fileName, GameObject targetGameObject)
		{
			// floorType is the cue name in the Footsteps sheet; fileName is not used.
			doPlayAudio("", "Footsteps", floorType, targetGameObject, 1f, 1f, 0f);
		}


		/// <summary>
		/// キャッシュロード
		/// </summary>
		/// <param name="groupName"></param>
		/// <param name="fileNames"></param>
		public override async UniTask LoadCache(string groupName, string[] fileNames)
		{
			// The batch overloads load nothing and complete after a zero-length delay.
			await UniTask.Delay(0);
		}
		/// <summary>
		/// キャッシュロード
		/// </summary>
		/// <param name="groupHash"></param>
		/// <param name="fileNames"></param>
		public override async UniTask LoadCache(ulong groupHash, string[] fileNames)
		{
			await UniTask.Delay(0);
		}
		/// <summary>
		/// キャッシュロード
		/// </summary>
		/// <param name="groupName"></param>
		/// <param name="fileName"></param>
		public override void LoadCache(string groupName, string fileName)
		{
			// Only this overload loads anything: groupName is treated as a cue sheet and loaded in
			// the background, and fileName is not used.
			LoadAcb(adx2baseName, groupName.Trim() ?? "", this.GetCancellationTokenOnDestroy()).Forget();
			return;

		}
		/// <summary>
		/// キャッシュロード
		/// </summary>
		/// <param name="groupHash"></param>
		/// <param name="fileName"></param>
		public override void LoadCache(ulong groupHash, string fileName)
		{
			return;
		}
		/// <summary>
		/// 全キャッシュ開放
		/// </summary>
		public override void ReleaseCacheAll()
		{
			return;
		}
		/// <summary>
		/// 未使用キャッシュ開放
		/// </summary>
		public override void ReleaseCache()
		{
			return;
		}
		/// <summary>
		/// キャッシュ開放
		/// </summary>
		/// <param name="groupName"></param>
		public override void ReleaseCache(string groupName)
		{
			// Removes the sheet only if it is registered, so releasing an unknown or already
			// released group does nothing.
			if (CriAtom.GetAcb(groupName) != null)
			{
				CriAtom.RemoveCueSheet(groupName);
			}
		}

		/// <summary>
		/// Adx2の任意のキューを再生する
		/// </summary>
		/// <param name="cueSheet"></param>
		/// <param name="cueName"></param>
		/// <param name="targetGameObject"></param>
		/// <param name="pitch"></param>
		/// <param name="volume"></param>
		/// <param name="pan"></param>
		/// <returns></returns>
		public override void PlayAdx2Cue(string cueSheet, string cueName, GameObject targetGameObject, float pitch, float volume, float pan)
		{
			doPlayAudio("", cueSheet, cueName, targetGameObject, volume, pitch, pan);
		}

		//-96～20dB
		private float CalcDecibel(float value)
		{
			// Converts a linear peak level to dB with a floor of MinDb. For example, 1.0 gives 0
			// dB and 0.1 gives -20 dB, while 0.00001 gives -100, which is clamped to -96. Zero or
			// negative input returns -96 directly, because Log10 is undefined there.
			if (value > 0)
			{
				return Mathf.Max(20f * Mathf.Log10(value), MinDb);
			}
			else
			{
				return MinDb;
			}
		}
		public override string SpectrumInformation()
		{
			// Counts playing and reserved slots, then turns on the bus analyzer the first time it
			// is found off. The meter is fed by the first two peak level entries of the master
			// bus.
			int use_source = CountSource(MAX_AUDIOSOURCE, (idx) => audioSources_[idx].source.IsPlaying);
			int reserve_source = CountSource(MAX_AUDIOSOURCE, (idx) => audioSources_[idx].source.IsReserve);

			if (!CriAtom.IsEnableBusAnalyzer)
			{
				CriAtomEx.AttachDspBusSetting("DspBusSetting_0");
				CriAtom.SetBusAnalyzer(true);
			}

			CriAtomExAsr.BusAnalyzerInfo analyzerInfo = CriAtom.GetBusAnalyzerInfo("MasterOut");

			return GenerateSoundBar(this.CalcDecibel(analyzerInfo.peakLevels[0]), this.CalcDecibel(analyzerInfo.peakLevels[1]),
				MinDb, MaxDb, use_source, reserve_source, MAX_AUDIOSOURCE);
		}
	}
}
