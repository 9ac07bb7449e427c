/*
 * Plays game audio in Unity using a cache of loaded AudioClips, a fixed pool of AudioSystemSource
 * objects, a set of AudioMixers with their snapshots, and per-clip playback settings read from a
 * Resources asset. Init must run before anything else: it builds the clip settings table, the
 * source pool, the mixer-group map and the snapshot table, then tells AudioSystem the library is
 * ready. Play requests go through doPlayAudio or doPlayAudioBgm, which fetch the clip from the
 * cache, start it on the first free pooled source and return that pool index, or a negative code
 * on failure. UpdateFrame advances the master and game-volume fades each frame, and the Ex methods
 * await the chosen source becoming free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;
using Cysharp.Threading.Tasks;

namespace TELSALIA.UnityAudioSystem
{
/// <summary>
/// GameSystem用AudioSystemライブラリ (Unity)
/// 
/// <seealso cref="AudioSystem"/>
/// </summary>
public class AudioSystemLib : AudioSystemLibBase
{
	///==============================================================================
	///
	///  基幹機能系
	///
	///==============================================================================

	// 内部クラス: キャッシュ情報
	[System.Serializable]
	class CacheData
	{
		/// <summary>
		/// The three lists are parallel: the same index in cacheGroup_, cacheName_ and cacheData_
		/// describes one cached clip, so every add and remove below touches all three together to
		/// keep them aligned.
		/// </summary>
		private List<ulong> cacheGroup_ = new List<ulong>();    // キャッシュグループ
		private List<ulong> cacheName_  = new List<ulong>();    // キャッシュ名
		private List<AudioClip> cacheData_  = new List<AudioClip>();    // キャッシュ実体
		/// <summary>
		/// Computed on the first ToString call and reused after that, so the "BGM" hash is not
		/// recalculated on every status query.
		/// </summary>
		private ulong? bgmHash;     // TMP: 計測用

		// キャッシュ状態の表示
		public override string ToString()
		{
			// Produces a summary such as "5(sys:1 bgm:2 unset:2)": the total clip count, then how
			// many entries belong to the system group, the BGM group and no known group.
			int sysCount = cacheGroup_.FindAll(n => n == AudioSystem.HashUtility.SystemHashKey).Count;
			if (!bgmHash.HasValue)
				bgmHash = AudioSystem.HashUtility.CalculateHash("BGM");
			int bgmCount = cacheGroup_.FindAll(n => n == bgmHash.Value).Count;
			int unsetCount = cacheGroup_.FindAll(n => n == AudioSystem.HashUtility.UnsetHashKey).Count;
			return $"{cacheData_.Count}(sys:{sysCount} bgm:{bgmCount} unset:{unsetCount})";
		}

		/// <summary>
		/// Lookup is by file-name hash only, so the same file is found whatever group it was cached
		/// under.
		/// </summary>
		public bool FileNameContains(ulong hash)
		{
			return cacheName_.FindIndex(n => n == hash) != -1;
		}
		/// <summary>
		/// Hashes the file name and forwards, so the duplicate check in the next overload still
		/// applies.
		/// </summary>
		public void Add(string groupName, string fileName)
		{
			Add(groupName, fileName, AudioSystem.HashUtility.CalculateHash(fileName));

		}
		/// <summary>
		/// Skips files already cached; otherwise it converts the group name to its hash and starts
		/// the asynchronous load.
		/// </summary>
		public void Add(string groupName, string fileName, ulong fileNameHash)
		{
			if (FileNameContains(fileNameHash))
				return;
			Add(AudioSystem.HashUtility.CalculateHash(groupName), fileName, fileNameHash);
		}
		/// <summary>
		/// Same duplicate guard as the string-group overload, for callers that already hold the
		/// group hash.
		/// </summary>
		public void Add(ulong groupHash, string fileName)
		{
			ulong hash = AudioSystem.HashUtility.CalculateHash(fileName);
			if (FileNameContains(hash))
				return;
			Add(groupHash, fileName, hash);
		}
		//! 指定のキャッシュ情報を追加
		public void Add(ulong groupNameHash, string fileName, ulong fileNameHash)
		{
			// Fire-and-forget load: the entry is appended only after LoadAudioAync completes, so
			// FileNameContains stays false until then and the duplicate checks above see only
			// finished loads. LoadCache relies on this to detect completion.
			UniTask.Action(async () =>
			{
				AudioClip clip = await Toybox.Instance.LoadAudioAync(fileName);
				cacheGroup_.Add(groupNameHash);
				cacheName_.Add(fileNameHash);
				cacheData_.Add(clip);
			})();
		}

		// キャッシュ情報を返す
		public AudioClip Load(string fileName)
		{
			// Synchronous counterpart of Add: it returns the cached clip when the hash is known,
			// otherwise it loads the file immediately and caches it under UnsetHashKey, so Release
			// later frees it but Unload(group) never does.
			ulong nameHash = AudioSystem.HashUtility.CalculateHash(fileName);

			// キャッシュ
			int idx = cacheName_.FindIndex(n => n == nameHash);
			if (idx != -1)
			{
				return cacheData_[idx];
			}

			// Whatever LoadAudio returns, including null, is stored, and later calls for the same
			// name return that stored value straight from the cache.
			AudioClip clip = Toybox.Instance.LoadAudio(fileName);
			cacheGroup_.Add(AudioSystem.HashUtility.UnsetHashKey);  // グループ不明
			cacheName_.Add(nameHash);
			cacheData_.Add(clip);
			return cacheData_[cacheName_.FindIndex(n => n == nameHash)];
		}
		// キャッシュ情報を返す
		public AudioClip Load(string groupName, string fileName)
		{
			// Same as Load(fileName), but a newly loaded clip is tagged with the given group. A
			// clip that is already cached keeps its original group, so calling this for a cached
			// file does not move it into groupName.
			ulong nameHash = AudioSystem.HashUtility.CalculateHash(fileName);

			// キャッシュ
			int idx = cacheName_.FindIndex(n => n == nameHash);
			if (idx != -1)
			{
				return cacheData_[idx];
			}

			AudioClip clip = Toybox.Instance.LoadAudio(fileName);
			cacheGroup_.Add(AudioSystem.HashUtility.CalculateHash(groupName));
			cacheName_.Add(nameHash);
			cacheData_.Add(clip);
			return cacheData_[cacheName_.FindIndex(n => n == nameHash)];
		}
		/// <summary>
		/// Walks backwards so that RemoveAt never shifts an entry that has not been checked yet.
		/// Only references are dropped; the clips themselves are not destroyed here.
		/// </summary>
		public void Unload(string groupName)
		{
			ulong groupNameHash = AudioSystem.HashUtility.CalculateHash(groupName);

			// キャッシュの中から該当のグループ名を除去
			for (int i = cacheGroup_.Count - 1; i >= 0; --i)
			{
				if (cacheGroup_[i] == groupNameHash)
				{
					cacheGroup_.RemoveAt(i);
					cacheName_.RemoveAt(i);
					cacheData_.RemoveAt(i);
				}
			}
		}

		//! システム以外のキャッシュ情報を開放
		public void Release()
		{
			// キャッシュの中からシステム以外のグループを除去
			for (int i = cacheGroup_.Count - 1; i >= 0; --i)
			{
				// Entries in the system group survive; everything else, including UnsetHashKey
				// entries made by Load, is removed.
				if (cacheGroup_[i] == AudioSystem.HashUtility.SystemHashKey)
					continue;
				cacheGroup_.RemoveAt(i);
				cacheName_.RemoveAt(i);
				cacheData_.RemoveAt(i);
			}
		}
		//! すべてのキャッシュ情報を開放
		public void ReleaseAll()
		{
			// Unlike Release and Unload, this destroys every clip object before clearing the
			// lists, so any source still holding one of these clips loses it.
			for (int i = cacheData_.Count - 1; i >= 0; --i)
			{
				AudioClip clip = cacheData_[i];
				UnityEngine.Object.Destroy(clip);
			}
			cacheGroup_.Clear();
			cacheName_.Clear();
			cacheData_.Clear();
		}
	}
	/// <summary>
	/// The single cache that every play and load path in this class reads and writes.
	/// </summary>
	CacheData cacheData_ = new CacheData();

	//! キャッシュ情報をロード
	public override async UniTask LoadCache(string groupName, string[] fileNames)
	{
		// Collects the hash of each requested file; the wait below finishes only when every one of
		// them appears in the cache.
		var addChannel = new List<ulong>();
		for (int i = 0; i < fileNames.Length; ++i)
		{
			ulong nameHash = AudioSystem.HashUtility.CalculateHash(fileNames[i]);

			// Files already cached are skipped inside Add, but their hash still goes into
			// addChannel and is cleared on the first check.
			cacheData_.Add(groupName, fileNames[i], nameHash);
			addChannel.Add(nameHash);
		}

		// Polled by UniTask.WaitUntil: each check removes the hashes whose load has finished and
		// returns false until the list is empty. With three files, the wait ends on the first poll
		// that finds all three in the cache.
		await UniTask.WaitUntil(() =>
		{
			while (addChannel.Count > 0)
			{
				for (int i = 0; i < addChannel.Count; ++i)
				{
					if (cacheData_.FileNameContains(addChannel[i]))
					{
						addChannel.RemoveAt(i);
						i--;
					}
				}
				return false;
			}
			return true;
		});
	}

	public override async UniTask LoadCache(ulong groupHash, string[] fileNames)
	{
		var addChannel = new List<ulong>();
		for (int i = 0; i < fileNames.Length; ++i)
		{
			ulong nameHash = AudioSystem.HashUtility.CalculateHash(fileNames[i]);

			// Unlike the string-group overload, this calls the four-argument Add directly, so
			// every listed file starts a load whether or not it is already cached.
			cacheData_.Add(groupHash, fileNames[i], nameHash);
			addChannel.Add(nameHash);
		}

		await UniTask.WaitUntil(() =>
		{
			while (addChannel.Count > 0)
			{
				for (int i = 0; i < addChannel.Count; ++i)
				{
					if (cacheData_.FileNameContains(addChannel[i]))
					{
						addChannel.RemoveAt(i);
						i--;
					}
				}
				return false;
			}
			return true;
		});
	}

	/// <summary>
	/// Starts a single load and returns without waiting for it to finish.
	/// </summary>
	public override void LoadCache(string groupName, string fileName) => cacheData_.Add(groupName, fileName);
	public override void LoadCache(ulong groupHash, string fileName) => cacheData_.Add(groupHash, fileName);
	//! すべてのキャッシュ情報を解放
	public override void ReleaseCacheAll() => cacheData_.ReleaseAll();
	//! システム以外のキャッシュ情報を解放
	public override void ReleaseCache() => cacheData_.Release();
	//! 指定のキャッシュ情報を解放
	public override void ReleaseCache(string groupName) => cacheData_.Unload(groupName);
	//! キャッシュ状態表示ラベル
	public string CacheInformation()
	{
		// Text for display, in the format produced by CacheData.ToString.
		return cacheData_.ToString();
	}

	///==============================================================================
	///
	///  サウンド定義系
	///
	///==============================================================================

#pragma warning disable 0414    // Disable warning "The private field ~ is assigned but its value is never used"
	[InspectorButton("ReloadClipVolumeData", "ClipVolumeData更新")]
	public bool reloadClipVolumeData___;
	/// <summary>
	/// Name of the AudioSystemClipVolumeSet asset that LoadClipVolumeData loads through
	/// Resources.Load.
	/// </summary>
	const string AudioSystemClipVolumeDataAssetName = "AudioSystemClipVolumeData";
#pragma warning restore 0414    // Restore warning "The private field ~ is assigned but its value is never used"
	/// <summary>
	/// Rebuilds the settings table from the asset, then calls UpdateParam so every pooled source
	/// applies the new values.
	/// </summary>
	public void ReloadClipVolumeData()
	{
		LoadClipVolumeData();
		UpdateParam();
	}

	//! サウンドファイルのボリューム情報を読み込む
	/*! @param name : 拡張子ありのファイル名
	 */
	//! 再生時に適用するオーディオセット情報取得
	/*! 
	 * @param name サウンド名
	 * @param data 該当サウンド名のオーディオセット情報
	 */
	public bool LoadSetting(string name, out AudioSystemClipVolume data)
	{
		// When no entry exists, data is left as a freshly constructed AudioSystemClipVolume and
		// false is returned.
		data = new AudioSystemClipVolume();
		// The key is hashed from the trimmed, lower-cased name, the same normalisation
		// LoadClipVolumeData uses, so " Foo.wav" and "foo.wav" find the same entry.
		ulong key = AudioSystem.HashUtility.CalculateHash(name.Trim().ToLower());
		if (audioSystemClipSettingData_.ContainsKey(key))
		{
			// Values are copied only when their enable flag is set; disabled groups keep the
			// defaults of the new AudioSystemClipVolume.
			data.isEnableAnimationCurve = audioSystemClipSettingData_[key].isEnableAnimationCurve;
			if (data.isEnableAnimationCurve)
			{
				data.animationCurve = audioSystemClipSettingData_[key].animationCurve;
			}
			data.isEnableDistance       = audioSystemClipSettingData_[key].isEnableDistance;
			if (data.isEnableDistance)
			{
				data.minDistance        = audioSystemClipSettingData_[key].minDistance;
				data.maxDistance        = audioSystemClipSettingData_[key].maxDistance;
			}
			data.isEnableVolume         = audioSystemClipSettingData_[key].isEnableVolume;
			if (data.isEnableVolume)
			{
				data.minVolume          = audioSystemClipSettingData_[key].minVolume;
				data.maxVolume          = audioSystemClipSettingData_[key].maxVolume;
			}
			data.isEnablePitch          = audioSystemClipSettingData_[key].isEnablePitch;
			if (data.isEnablePitch)
			{
				data.lowPitch           = audioSystemClipSettingData_[key].lowPitch;
				data.highPitch          = audioSystemClipSettingData_[key].highPitch;
			}
			return true;
		}
		return false;
	}

	//! データをロードする(AudioSystemClipVolumeData)
	/*! サウンドファイルごとに設定されているーボリューム情報をロードする
	 */
	private void LoadClipVolumeData()
	{
		// Replaced before loading, so a failed load leaves an empty or partly filled table rather
		// than the previous data.
		audioSystemClipSettingData_ = new Dictionary<ulong, AudioSystemClipSettingData>();
		try
		{
			// If the asset is missing, Resources.Load returns null and the next line throws, which
			// the catch below turns into a log message.
			AudioSystemClipVolumeSet dataSet = Resources.Load<AudioSystemClipVolumeSet>(AudioSystemClipVolumeDataAssetName);
			foreach (var data in dataSet.data)
			{
				// One entry can apply to several clips: clipName holds a comma-separated list, and
				// each name is registered separately.
				string[] clipsName = data.clipName.Split(',');
				List<string> exsistsFileNameList = new List<string>();
				foreach (string d in clipsName)
				{
					ulong key2 = AudioSystem.HashUtility.CalculateHash(d.Trim().ToLower());
					// The first entry seen for a name wins; later entries with the same name are
					// logged as errors and ignored.
					if (!audioSystemClipSettingData_.ContainsKey(key2))
					{
						audioSystemClipSettingData_.Add(key2, new AudioSystemClipSettingData(data));
					}
					else
					{
						AudioSystem.logError(string.Format("duplicate key : `{0}`({1}) hash : {2} ", d, data.clipName, key2));
					}
				}
			}
		}
		catch
		{
			// Any exception, including a missing asset or a bad entry, ends up here, leaving
			// whatever keys were already added.
			AudioSystem.log("cant loaded AudioSystemClipVolumeSet...");
		}
	}
	//! サウンドファイルのボリューム情報保持クラス
	//! audioSource：AudioClipVolumeDataクラスで定義される項目
	private class AudioSystemClipSettingData {
		public bool isEnableAnimationCurve;
		public AnimationCurve animationCurve;
		public bool isEnableDistance;
		public float minDistance;
		public float maxDistance;
		public bool isEnableVolume;
		public float minVolume;
		public float maxVolume;
		public bool isEnablePitch;
		public float lowPitch;
		public float highPitch;

		/// <summary>
		/// Takes every value from an existing AudioSource and enables all four groups. The volume
		/// and pitch ranges collapse to a single value (min equals max, low equals high).
		/// </summary>
		public AudioSystemClipSettingData(AudioSource audioSource) {
			isEnableAnimationCurve	= true;
			animationCurve			= audioSource.GetCustomCurve(AudioSourceCurveType.CustomRolloff);
			isEnableDistance		= true;
			minDistance				= audioSource.minDistance;
			maxDistance				= audioSource.maxDistance;
			isEnableVolume			= true;
			minVolume				= audioSource.volume;
			maxVolume				= audioSource.volume;
			isEnablePitch			= true;
			lowPitch				= audioSource.pitch;
			highPitch				= audioSource.pitch;
		}

		/// <summary>
		/// Copies an entry from the asset field by field, so the table keeps its own copy of each
		/// value.
		/// </summary>
		public AudioSystemClipSettingData(AudioSystemClipVolume d) {
			isEnableAnimationCurve	= d.isEnableAnimationCurve;
			animationCurve			= d.animationCurve;
			isEnableDistance		= d.isEnableDistance;
			minDistance				= d.minDistance;
			maxDistance				= d.maxDistance;
			isEnableVolume			= d.isEnableVolume;
			minVolume				= d.minVolume;
			maxVolume				= d.maxVolume;
			isEnablePitch			= d.isEnablePitch;
			lowPitch				= d.lowPitch;
			highPitch				= d.highPitch;
		}
	}

	//! Mixer設定クラス
	public enum MixerType {
		/// <summary>
		/// Apart from Master, these names must match AudioMixer asset names: Init and Reverb find
		/// mixers with Enum.TryParse on the mixer name, and SetVolume looks mixers up by
		/// ToString(). Master maps to the mixer named "AudioMixer".
		/// </summary>
		Master,
		BGM,
		Field,
		Object,
		GameUI,
		UI,
	}

	//! スナップショットの種類
	private enum SnapShotType {
		/// <summary>
		/// These names are looked up as snapshot names, and this order is the order of the weights
		/// passed to TransitionToSnapshots in Reverb.
		/// </summary>
		Default,
		Reverb,
	}

	///==============================================================================
	///
	///  再生系
	///
	///==============================================================================

	//! ソース情報
	const int MAX_AUDIOSOURCE = 128;
	/// <summary>
	/// Pool of MAX_AUDIOSOURCE (128) sources created in Init. Play methods return an index into
	/// this array, and a source is reused once its IsFree is true.
	/// </summary>
	AudioSourceGameObject<AudioSystemSource>[] audioSources_;

	//! フェード状態
	FadeData masterFadeData_;
	/// <summary>
	/// The master fade drives the "AudioMixer" volume for FadeIn and FadeOut; the game fade drives
	/// every other mixer except UI, for TurnVolume.
	/// </summary>
	FadeData gameFadeData_;


	// マスター音声制御用
	[SerializeField]
	AudioMixer[]	    audioMixers;
	/// <summary>
	/// The listener on this object; UpdateAudioListener enables it and disables every other
	/// AudioListener in the scene.
	/// </summary>
	AudioListener	    audioListener_;
	/// <summary>
	/// Per mixer, its snapshots in SnapShotType order: Field and Object hold Default and Reverb,
	/// the other mixers only Default.
	/// </summary>
	Dictionary<MixerType, AudioMixerSnapshot[]> audioMixerSnapshot_;
	/// <summary>
	/// Keyed by GenMixerKey strings; filled in Init and read by GetAudioMixerGroup.
	/// </summary>
	Dictionary<string, AudioMixerGroup> audioMixerGroup_ = null;      //<! グループ→MixerGroupへのアクセス


	//! Mixer,Mixerグループからアクセス用のキーを生成
	string GenMixerKey(MixerType mixerType, AudioSystem.MixerGroupType mixerGroupType) =>
		$"{(int)mixerType:00}{(int)mixerGroupType:000}";

	//! Mixerから指定の名前のグループを探す
	AudioMixerGroup FindMixerGroup(AudioMixer mixer, string groupName)
	{
		// Checks the top match for "Master" first, then the groups matched under that name.
		// Skip(1) drops the first match, which the check above has already compared. Returns null
		// when no group has the name.
		AudioMixerGroup[] masterGroups = mixer.FindMatchingGroups("Master");
		if (masterGroups.Length > 0 && masterGroups[0].name == groupName)
		{
			return masterGroups[0];
		}

		// マスター配下のグループから探す
		foreach (AudioMixerGroup group in mixer.FindMatchingGroups(masterGroups[0].name).Skip(1))
		{
			if (group.name == groupName)
			{
				return group;
			}
		}
		return null;
	}

	//! AudioListener状態反映
	void UpdateAudioListener() {
		AudioListener[] listeners = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
		foreach (AudioListener listener in listeners) {
			// Only the listener created or found in Init stays enabled, so exactly one listener in
			// the scene receives audio.
			listener.enabled = (listener == audioListener_);
		}
	}

	//! 音量更新処理
	void UpdateVolume()
	{
		// フェードの状態更新
		if (masterFadeData_.IsFade)
		{
			// Advances the fade by this frame's time. While the timer runs, the interpolated
			// volume is applied without storing it into AudioSystem (registed is false).
			masterFadeData_.AddTimer(Time.deltaTime);

			if (masterFadeData_.ActiveTimer)
			{
				SetVolume(AudioSystem.MixerGroupType.Master, masterFadeData_.Volume, false);
			}
			else
			{
				// On completion the exact end volume is applied, so rounding in the last step does
				// not leave the mixer slightly off target.
				SetVolume(AudioSystem.MixerGroupType.Master, masterFadeData_.endVolume, false);
				masterFadeData_.EndTimer();

				// After a master fade down to 0 with the auto-close flag set, as FadeOut starts
				// it, BGM sources are stopped outright so they do not keep playing silently.
				if (masterFadeData_.endVolume == 0.0f)
				{
                    if (masterFadeData_.IsAudoClose)
                    {
                        for (int i = 0; i < MAX_AUDIOSOURCE; ++i)
                        {
                            if (audioSources_[i].source.IsBgm)
                            {
                                audioSources_[i].source.Stop();     // つまったら強制ストップ
                            }
                        }
                    }
				}
			}
		}

		// フェードの状態更新
		if (gameFadeData_.IsFade)
		{
			gameFadeData_.AddTimer(Time.deltaTime);

			if (gameFadeData_.ActiveTimer)
			{
				// The game fade goes through SetVolume(float), so it scales every mixer except the
				// master "AudioMixer" and UI.
				SetVolume(gameFadeData_.Volume);
			}
			else
			{
				SetVolume(gameFadeData_.endVolume);
				gameFadeData_.EndTimer();
			}
		}
	}

	//------------------------------------------------------------------------------
	// ユーザー管理系
	//------------------------------------------------------------------------------
	//! Bgm再生
	int doPlayAudioBgm(string introClipName, string loopClipName)
	{
		// Returns the pool index used, -3 when both names are empty or neither clip loads, and -2
		// when no source is free.
		AudioSystem.log($"[doPlayAudioBgm] `{introClipName}` -> `{loopClipName}`");

		if (introClipName == "" && loopClipName == "")
		{
			AudioSystem.logError("BGMの指定が空白なので再生できません");
			return -3;
		}
		// The name passed to PlayBgm is the intro when given, otherwise the loop, so the same name
		// is reported for both parts.
		string fileName = introClipName != "" ? introClipName : loopClipName;

		// キャッシュ情報を探す
		AudioClip intro = null;
		if (introClipName != "")
		{
			// Clips are cached under the "BGM" group, so FadeOutBgmEx can release them with
			// Unload("BGM") once they stop. A clip already cached under another group keeps that
			// group.
			intro = cacheData_.Load("BGM", introClipName);
		}
		AudioClip loop = null;
		if (loopClipName != "")
		{
			loop = cacheData_.Load("BGM", loopClipName);
		}

		// 再生情報と同期情報を初期化
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			if (audioSources_[i].source.IsBgm &&
				audioSources_[i].source.IsPlaying)
			{
				// Any playing BGM is faded out over 1 second before the clips are checked, so a
				// request whose files fail to load still stops the current BGM.
				audioSources_[i].source.FadeOut(1.0f);
			}
		}
		// サウンドが見つからなかったらこの時点で終了
		if (intro == null && loop == null)
		{
			AudioSystem.logError($"BGMのファイルが見つからないので再生できません (intro:`{introClipName}` loop:`{loopClipName}`)");
			return -3;
		}

		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			if (audioSources_[i].source.IsFree == false)
				continue;

			// Hands both clips to one source; a null intro or loop is passed as it stands.
			audioSources_[i].source.PlayBgm(fileName, intro, loop);
			return i;
		}
		return -2;  // 空きがない
	}

	//! サウンド再生
	int doPlayAudio(MixerType mixerType
		, AudioSystem.MixerGroupType mixerGroupType      // ミキサーグループ取得用
		, GameObject targetGameObject   // 再生オブジェクト
		, AudioSystem.ListenerType listenerType
		, string clipName
		, string channelName
		, bool   loopFlag
		, float  volume
		, float  pitch
		, float  balance
		)
	{
		// Returns the pool index used, or -3 for an empty name or unloadable clip, -4 for an
		// Object sound without a target, and -2 when no source is free.
		AudioSystem.log($"[doPlayAudio] `{clipName}` {mixerType}:{mixerGroupType}");

		if (clipName == "")
		{
			AudioSystem.logError($"{mixerGroupType.ToString()}名(mixerGroup)が空白なので再生できません");
			return -3;
		}
		// Object sounds are positioned on their target object, so this mixer type needs one; the
		// public SE and voice methods switch to GameUI when the target is null.
		if (mixerType == MixerType.Object && targetGameObject == null)
		{
			AudioSystem.logError("`MixerType`が`AudioSystem.MixerType.Object`の時は`targetGameObject`の指定が必要です");
			return -4;
		}

		// キャッシュ情報を探す
		AudioClip clip = cacheData_.Load(clipName);
		// A failed load is cached as well, so repeated requests for the same missing file keep
		// returning -3 without reloading it.
		if (clip == null)
		{
			return -3;
		}

		// 既にBGMが再生されていたらキャンセル
		if (mixerType == MixerType.BGM)
		{
			//すでに同じCLIPがフェードアウト中だったらそのまま再生する(定数定義)
			for (int i = 0; i < audioSources_.Length; ++i)
			{
				// Asking for a BGM clip that is already on a source does not start a second copy:
				// a source fading out is brought back with RePlay, and one fading in or playing is
				// returned as it is.
				if (audioSources_[i].source.IsSameClip(clip))
				{
					if (audioSources_[i].source.IsFadeOut)
					{
						audioSources_[i].source.RePlay();
						return i;
					}
					else if (audioSources_[i].source.IsFadeIn)
					{
						return i;
					}
					else if (audioSources_[i].source.IsPlaying)
					{
						return i;       // すでに再生中だった (初回以外ありえない)
					}
				}
			}

			// 再生情報と同期情報を初期化
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.IsBgm &&
					audioSources_[i].source.IsPlaying)
				{
					// Any other playing BGM is faded out over 1 second before the new one starts.
					audioSources_[i].source.FadeOut(1.0f);
				}
			}
		}
		if (channelName != "")
		{
			// A named channel holds one sound at a time: sources already using the name are
			// stopped before the new sound takes a free source.
			StopChannel(channelName);
		}

		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			if (audioSources_[i].source.IsFree == false)
				continue;
			
			// Takes the first free source in index order; the source does not become free again
			// until it stops.
			audioSources_[i].source.Play(clipName, clip, mixerType, mixerGroupType, targetGameObject, listenerType, loopFlag, channelName, volume, pitch, balance);
			return i;
		}
		return -2;  // 空きがない
	}

	/// <summary>
	/// Lottery may return null, in which case the name becomes "", which doPlayAudio rejects with
	/// -3.
	/// </summary>
	string GenSeName(string fileName) => AudioSystem.RandomUtility.Lottery(fileName) ?? "";
	/// <summary>
	/// Voice clip names take the form avatar + "_" + the Lottery result for id, for example "hero_"
	/// followed by the chosen id.
	/// </summary>
	string GenVoiceName(string avatar, string id) => avatar + "_" + AudioSystem.RandomUtility.Lottery(id);

	//! サウンド操作
	/*! @param [in] volume 設定する新ローカルボリューム
	 */
	void SetVolume(MixerType mixerType, float volume = 1.0f, bool registed = true)
	{
		// Master maps to the mixer named "AudioMixer", any other type to the mixer with the enum's
		// name. The volume is written to that mixer's exposed "MasterVolume" after GenVolume
		// converts it.
		var mixer = audioMixers.First(a => a.name == (mixerType == MixerType.Master ? "AudioMixer" : mixerType.ToString()));
		if (mixer)
		{
			mixer.SetFloat("MasterVolume", GenVolume(volume));
			// Only Master and BGM volumes are stored in AudioSystem; the stored values feed
			// FadeIn, FadeOut, SetMute and the BGM scaling in SetVolume(float). Fades pass false
			// so that temporary values are not stored.
			if (registed)
			{
				switch (mixerType)
				{
				case MixerType.Master: AudioSystem.Instance.VolumeMaster = volume; break;
				case MixerType.BGM: AudioSystem.Instance.VolumeBGM = volume; break;
				}
			}
		}
	}
	//! サウンド操作
	/*! @param [in] volume 設定する新ローカルボリューム
	 */
	void SetVolume(float volume = 1.0f)
	{
		// Sets the game-level volume on every mixer except master and UI. For the BGM mixer it is
		// multiplied by the stored BGM volume: 0.3 with VolumeBGM 0.5 gives 0.15.
		var mixer = audioMixers.Where(a => a.name != "AudioMixer" && a.name != "UI");
		foreach (var m in mixer)
		{
			if (m.name == MixerType.BGM.ToString())
			{
				m.SetFloat("MasterVolume", GenVolume(volume * AudioSystem.Instance.VolumeBGM));
			}
			else
			{
				m.SetFloat("MasterVolume", GenVolume(volume));
			}
		}
	}

	///==============================================================================
	///
	///  実行系
	///
	///==============================================================================

	Dictionary<ulong, AudioSystemClipSettingData> audioSystemClipSettingData_;  // ファイル名でボリューム情報を保持する

	/// <summary>
	/// Samples read per channel from the listener output for the level meter.
	/// </summary>
	const int SPECTRUM_SAMPLE_COUNT = 512;
	/// <summary>
	/// Floor of the meter: silence would give log10(0), which is negative infinity, and is clamped
	/// to -80.
	/// </summary>
	const float MinDb = -80;
	/// <summary>
	/// Used both as the top of the meter range and as the 20 in 20·log10, which turns an amplitude
	/// into decibels.
	/// </summary>
	const float MaxDb = 20;
	float[] spectrumData_ = new float[SPECTRUM_SAMPLE_COUNT];

	//------------------------------------------------------------------------------
	// 初期化処理
	//------------------------------------------------------------------------------
	public override void Init()
	{
		// Loaded first, because the sources created below read it through LoadSetting.
		LoadClipVolumeData();

		// Forces stereo output; AudioSettings.Reset applies the new configuration, which resets
		// the audio system.
		AudioConfiguration cfg = AudioSettings.GetConfiguration();
		cfg.speakerMode = AudioSpeakerMode.Stereo; //Set this to the Speaker Mode appropriate for your game
		AudioSettings.Reset(cfg);   // これで設定した値が反映される

		// Reuses an AudioListener already on this object and adds one only when none exists.
		audioListener_ = GetComponent<AudioListener>();
		if (!audioListener_)
		{
			audioListener_ = gameObject.AddComponent<AudioListener>();
		}

		masterFadeData_ = new FadeData();
		gameFadeData_   = new FadeData();

		//-----------------------
		// オーディオソース準備

		audioSources_ = new AudioSourceGameObject<AudioSystemSource>[MAX_AUDIOSOURCE];

		// AudioSource生成
		for (int i = 0; i < MAX_AUDIOSOURCE; ++i)
		{
			// Each source gets its own child GameObject, so each can carry its own AudioSource; Id
			// records the source's pool index.
			GameObject sourceObject = new GameObject();
			sourceObject.transform.parent = transform;

			AudioSystemSource clipParam = sourceObject.AddComponent<AudioSystemSource>();
			clipParam.Id = i;

			audioSources_[i] = new AudioSourceGameObject<AudioSystemSource>(i, sourceObject, clipParam);
		}

		//-----------------------
		// マスター制御

		audioMixerGroup_ = new Dictionary<string, AudioMixerGroup>();
		// Builds the mixer-group map. Master registers a single entry from the "AudioMixer" mixer;
		// every other mixer registers each MixerGroupType group it actually contains and skips the
		// rest.
		foreach (MixerType mixerType in Enum.GetValues(typeof(MixerType)))
		{
			string mixerName = Enum.GetName(typeof(MixerType), mixerType);
			// マスターか?
			if (mixerName == MixerType.Master.ToString())
			{
				AudioMixer audioMixer = audioMixers.First(a => a.name == "AudioMixer");
				if (audioMixer == null)
				{
					AudioSystem.logException("audio mixer:`AudioMixer` not found !");
				}

				// マスター本体
				var mixerGroup = FindMixerGroup(audioMixer, MixerType.Master.ToString());
				if (mixerGroup == null)
				{
					AudioSystem.logException("audio mixer group:`" + MixerType.Master.ToString() + "` in `AudioMixer` not found !");
				}
				// Only the (Master, Master) key exists for the master mixer, so GetAudioMixerGroup
				// returns null for any other group type on Master.
				audioMixerGroup_.Add(GenMixerKey(MixerType.Master, AudioSystem.MixerGroupType.Master), mixerGroup);
			}
			else
			{
				var audioMixer = audioMixers.First(a => a.name == mixerName);
				if (audioMixer == null)
				{
					AudioSystem.logException("audio mixer:`" + mixerName + "` not found !");
				}

				// Group types missing from a mixer are simply left out of the map, so lookups for
				// them return null.
				foreach (AudioSystem.MixerGroupType mixerGroupType in Enum.GetValues(typeof(AudioSystem.MixerGroupType)))
				{
					var itemName = Enum.GetName(typeof(AudioSystem.MixerGroupType), mixerGroupType);
					var mixerGroup = FindMixerGroup(audioMixer, mixerGroupType.ToString());
					if (mixerGroup == null)
					{
						continue;
					}

					audioMixerGroup_.Add(GenMixerKey(mixerType, mixerGroupType), mixerGroup);
				}
			}
		}

		// スナップショットの類設定
		audioMixerSnapshot_ = new Dictionary<MixerType, AudioMixerSnapshot[]>();
		// Mixer names that do not parse as a MixerType are skipped, so the master "AudioMixer"
		// gets no snapshot entry.
		foreach (var nowAudioMixer in audioMixers)
		{
			MixerType mixerType;
			if (Enum.TryParse(nowAudioMixer.name, out mixerType) == false)
				continue;
			// Enum.TryParse also accepts numeric strings such as "7", so this check rejects
			// numbers that are not defined MixerType values.
			if (Enum.IsDefined(typeof(MixerType), mixerType) == false)
				continue;
			switch (mixerType)
			{
			case MixerType.Field:
			case MixerType.Object:
				audioMixerSnapshot_.Add(mixerType, new[] {
					nowAudioMixer.FindSnapshot(SnapShotType.Default.ToString()),
					nowAudioMixer.FindSnapshot(SnapShotType.Reverb.ToString())
				});
				break;
			default:
				audioMixerSnapshot_.Add(mixerType, new[] {
					nowAudioMixer.FindSnapshot(SnapShotType.Default.ToString()),
				});
				break;
			}
		}

		// Called last, once the sources, mixer groups and snapshots all exist.
		AudioSystem.Instance.ReadyLibrary();
	}

	//------------------------------------------------------------------------------
	// 更新処理
	//------------------------------------------------------------------------------
	//! 音を更新
	/*! フェード中の音量を反映する
	 */
	public override void UpdateFrame()
	{
		// Only the fades need per-frame work here.
		UpdateVolume();
	}
	/// <summary>
	/// 最後の再生開始操作
	/// </summary>
	/// <remarks>
	/// ボリューム操作等で設定内容に差異が出たケースを反映するための最終調整
	/// </remarks>
	public override void LatePlay(int[] indexes)
	{
		// For each source being started, other sources playing the same clip name are first passed
		// to Reduction, then the source starts with StartPlay(false).
		foreach (int id in indexes)
		{
			string nowClipName = audioSources_[id].source.ClipName;
			for (int i = 0; i < audioSources_.Length; ++i)
			{
				if (id == i)
					continue;
				if (audioSources_[i].source.ClipName != nowClipName)
					continue;

				audioSources_[i].source.Reduction();
			}
			audioSources_[id].source.StartPlay(false);
		}
	}

	public override void UpdateParam()
	{
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			// Each source reapplies its settings; ReloadClipVolumeData calls this after rebuilding
			// the settings table.
			audioSources_[i].source.SettingAudioSource();
		}
	}


	/// <summary>
	/// AudioListener.pause is global in Unity, so this pauses every AudioSource in the scene, not
	/// only this pool.
	/// </summary>
	public override void Pause(bool pauseFlag) => AudioListener.pause = pauseFlag;
	/// <summary>
	/// フェードアウト
	/// </summary>
	public override void FadeOut() => masterFadeData_.StartFade(AudioSystem.Instance.VolumeMaster, 0.0f, 1.0f, true);
	/// <summary>
	/// フェードイン
	/// </summary>
	public override void FadeIn() => masterFadeData_.StartFade(0.0f, AudioSystem.Instance.VolumeMaster, 0.5f);
	/// <summary>
	/// Stops all 128 sources, BGM included.
	/// </summary>
	public override void Stop()
	{
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			audioSources_[i].source.Stop();
		}
	}
	public override void Stop(int instanceId)
	{
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			// Stops every source whose targetObject_ equals the given instance id, so all sounds
			// tied to one object end together.
			if (audioSources_[i].source.targetObject_ == instanceId)
			{
				audioSources_[i].source.Stop();
			}
		}
	}
	/// <summary>
	/// Master and BGM go to their own mixer's "MasterVolume"; any other group type writes the
	/// "&lt;type&gt;Volume" parameter on every mixer except the master and BGM mixers, UI included.
	/// </summary>
	public override void SetVolume(AudioSystem.MixerGroupType mixerGroupType, float volume, bool registed)
	{
		if (mixerGroupType == AudioSystem.MixerGroupType.Master)
		{
			SetVolume(MixerType.Master, volume, registed);
		}
		else if (mixerGroupType == AudioSystem.MixerGroupType.BGM)
		{
			SetVolume(MixerType.BGM, volume, registed);
		}
		else
		{
			var mixer = audioMixers.Where(a => a.name != "AudioMixer" && a.name != AudioSystem.MixerGroupType.BGM.ToString());
			foreach (var m in mixer)
			{
				// 全ミキサーの指定グループボリュームを上書き
				m.SetFloat(mixerGroupType.ToString() + "Volume", GenVolume(volume));
			}
			// Only SE and VOICE volumes are stored in AudioSystem from this branch.
			if (registed)
			{
				switch (mixerGroupType)
				{
				case AudioSystem.MixerGroupType.SE:    AudioSystem.Instance.VolumeSE    = volume; break;
				case AudioSystem.MixerGroupType.VOICE: AudioSystem.Instance.VolumeVoice = volume; break;
				}
			}
		}
	}
	/// <summary>
	/// Fades the game volume between 0.3 and 1.0 over 0.5 seconds, in the direction given by
	/// upFlag.
	/// </summary>
	public override void TurnVolume(bool upFlag)
	{
		if (upFlag)
		{
			gameFadeData_.StartFade(0.3f, 1.0f, 0.5f);
		}
		else
		{
			gameFadeData_.StartFade(1.0f, 0.3f, 0.5f);
		}
	}
	/// <summary>
	/// Cancels both fades and puts the game-level volume back at 1. The master mixer is left at
	/// whatever the master fade last set.
	/// </summary>
	public override void ResetVolume()
	{
		masterFadeData_.EndTimer();
		gameFadeData_.EndTimer();
		SetVolume(1.0f);
	}

	/// <summary>
	/// Unmuting restores the stored VolumeMaster; muting writes GenVolume(0) to the mixer without
	/// changing the stored value.
	/// </summary>
	public override void SetMute(bool muteFlag)
	{
		// マスターミュート
		var mixer = audioMixers.First(a => a.name == "AudioMixer");
		if (mixer)
		{
			mixer.SetFloat("MasterVolume", GenVolume(muteFlag ? 0 : AudioSystem.Instance.VolumeMaster));
		}

	}
	/// <summary>
	/// Weights follow SnapShotType order {Default, Reverb}: reverb on gives {0,1}, off gives {1,0}.
	/// Only the Field and Object mixers have both snapshots, and they switch over 0.01 seconds.
	/// </summary>
	public override void Reverb(bool reverbFlag)
	{
		float[] snapshotWeights = reverbFlag ? new[] {0.0f, 1.0f} : new[] {1.0f, 0.0f};
		foreach (var mixer in audioMixers)
		{
			MixerType mixerType;
			if (Enum.TryParse(mixer.name, out mixerType) == false)
				continue;
			if (Enum.IsDefined(typeof(MixerType), mixerType) == false)
				continue;
			switch (mixerType)
			{
			case MixerType.Field:
			case MixerType.Object:
				mixer.TransitionToSnapshots(audioMixerSnapshot_[mixerType], snapshotWeights, 0.01f);
				break;
			}
		}
	}

	//------------------------------------------------------------------------------
	// BGM操作系
	//------------------------------------------------------------------------------

	public override void PlayBgm(string fileName) => doPlayAudioBgm("", fileName);
	/// <summary>
	/// Both parts play in order on one source; PlayBgm(fileName) passes an empty intro, so the file
	/// serves as the loop.
	/// </summary>
	public override void PlayBgm(string introFileName, string loopFileName) => doPlayAudioBgm(introFileName, loopFileName);
	//! 再生中のBGMをフェードアウトする
	public override void FadeOutBgm(float durationTime)
	{
		// 同期制御から検索してフェードアウト
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			// Fades every playing BGM source over the given time; nothing waits for the fade to
			// finish.
			if (audioSources_[i].source.IsPlaying &&
				audioSources_[i].source.IsBgm)
			{
				audioSources_[i].source.FadeOut(durationTime, true);
			}
		}
	}
	/// <summary>
	/// 再生中のBGMをフェードアウトしてフェードアウトしたBGMのキャッシュを開放
	/// </summary>
	public override async UniTask FadeOutBgmEx(float durationTime)
	{
		// Indexes of the BGM sources being faded; the wait below finishes once all of them are
		// free.
		var fadeOutChannel = new List<int>();

		// 同期制御から検索してフェードアウト
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			if (audioSources_[i].source.IsPlaying && audioSources_[i].source.IsBgm)
			{
				// 再生中インスタンス一覧作成
				fadeOutChannel.Add(i);
				audioSources_[i].source.FadeOut(durationTime, true);
			}
		}

		// Each poll removes the sources that have become free and returns false while any remain.
		// Once the list is empty the BGM cache group is unloaded, so the clips are released only
		// after playback has ended. With no BGM playing, this happens on the first poll.
		await UniTask.WaitUntil(() =>
		{
			while (fadeOutChannel.Count > 0)
			{
				for (int i = 0; i < fadeOutChannel.Count; ++i)
				{
					if (audioSources_[fadeOutChannel[i]].source.IsFree == false)
						continue;
					fadeOutChannel.RemoveAt(i);
					i--;
				}
				return false;
			}
			cacheData_.Unload("BGM");
			return true;
		});
	}

	/// <summary>
	/// BGMの再生速度の調整
	/// </summary>
	/// <param name="pitch"></param>
	public override void BgmSpeed(float pitch)
	{
		// 同期制御から検索してピッチ設定
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			if (audioSources_[i].source.IsPlaying &&
				audioSources_[i].source.IsBgm)
			{
				audioSources_[i].source.SetPitch(pitch);
			}
		}

		// Sources get the requested pitch, while the mixer's "BGMPitch" moves the opposite way:
		// 0.8 gives 1 + 0.2·2 = 1.4, 1.5 gives 1 − 0.5·0.5 = 0.75, and 1.0 stays 1.0.
		var mixer = audioMixers.First(a => a.name == MixerType.BGM.ToString());
		if (mixer)
		{
			if (pitch < 1.0f)
			{
				pitch = 1.0f + (1.0f - pitch) * 2.0f;
			}
			else if (pitch > 1.0f)
			{
				pitch = 1.0f - (pitch - 1.0f) * 0.5f;
			}
			mixer.SetFloat("BGMPitch", pitch);
		}
	}


	//------------------------------------------------------------------------------
	// SE操作系
	//------------------------------------------------------------------------------

	public override void PlaySystemSe(string fileName) =>
		doPlayAudio(MixerType.UI, AudioSystem.MixerGroupType.SE, null, AudioSystem.ListenerType.Stereo, fileName, "", false, 1.0f, 1.0f, 0.0f);
	public override async UniTask PlaySystemSeEx(string fileName)
	{
		// 再生用のチャンネルを作成 (SeExシリーズは再生が終わったチャンネルは開放される)
		int ret = doPlayAudio(MixerType.UI, AudioSystem.MixerGroupType.SE, null, AudioSystem.ListenerType.Stereo, fileName, "", false, 1.0f, 1.0f, 0.0f);
		// A negative result means nothing started, so there is no source to wait for.
		if (ret < 0)
			return;

		// チャンネルが空くまで待つ
		await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
	}
	/// <summary>
	/// System voices go to the UI mixer's VOICE group with stereo output and no target object.
	/// </summary>
	public override void PlaySystemVoice(string avatar, string id) =>
		doPlayAudio(MixerType.UI, AudioSystem.MixerGroupType.VOICE, null, AudioSystem.ListenerType.Stereo, GenVoiceName(avatar, id),
		"", false, 1.0f, 1.0f, 0.0f);
	public override async UniTask PlaySystemVoiceEx(string avatar, string id)
	{
		// 再生用のチャンネルを作成 (SeExシリーズは再生が終わったチャンネルは開放される)
		int ret = doPlayAudio(MixerType.UI, AudioSystem.MixerGroupType.VOICE, null, AudioSystem.ListenerType.Stereo, GenVoiceName(avatar, id), "", false, 1.0f, 1.0f, 0.0f);
		if (ret < 0)
			return;

		// チャンネルが空くまで待つ
		await UniTask.WaitUntil(()=>audioSources_[ret].source.IsFree);
	}
	/// <summary>
	/// Returns the source's ControlId for Played and FadeStop. On failure, -1 cast to ulong gives
	/// ulong.MaxValue.
	/// </summary>
	public override ulong PlayEventSe(string fileName, bool loopFlag = false, float pan = 0)
	{
		int ret = doPlayAudio(MixerType.UI, AudioSystem.MixerGroupType.SE, null, AudioSystem.ListenerType.Stereo, fileName, "", loopFlag, 1.0f, 1.0f, pan);
		return (ulong)(ret >= 0 ? (long)audioSources_[ret].ControlId : -1L);
	}
	public override ulong PlayEventVoice(string avatar, string id, float pan = 0)
	{
		int ret = doPlayAudio(MixerType.UI, AudioSystem.MixerGroupType.VOICE, null, AudioSystem.ListenerType.Stereo, GenVoiceName(avatar, id), "", false, 1.0f, 1.0f, pan);
		return (ulong)(ret >= 0 ? (long)audioSources_[ret].ControlId : -1L);
	}

	/// <param name="controlId">再生用のチャンネル</param>
	public override async UniTask Played(ulong controlId)
	{
		// Finds the source holding this ControlId and waits until it is free. If no source
		// matches, it returns at once.
		for (int i = 0; i < MAX_AUDIOSOURCE; ++i)
		{
			if (audioSources_[i].ControlId != controlId)
				continue;

			// チャンネルが空くまで待つ
			await UniTask.WaitUntil(() => audioSources_[i].source.IsFree);
			return;
		}
	}
	public override async UniTask FadeStop(ulong controlId)
	{
		for (int i = 0; i < MAX_AUDIOSOURCE; ++i)
		{
			if (audioSources_[i].ControlId != controlId)
				continue;

			// Stops the source first, then waits for it to report free before returning.
			audioSources_[i].source.Stop();

			// チャンネルが空くまで待つ
			await UniTask.WaitUntil(() => audioSources_[i].source.IsFree);
			return;
		}
	}

	//! 演出で使用するUIのサウンドor自分のキャラに紐づかないサウンドを再生
	public override void PlayGameUISe(string fileName) =>
		doPlayAudio(MixerType.GameUI, AudioSystem.MixerGroupType.SE, null, AudioSystem.Instance.NowListenerType, fileName, "", false, 1.0f, 1.0f, 0.0f);
	/// <summary>
	/// GameUI sounds use the current listener type from AudioSystem, unlike the UI methods above,
	/// which use stereo.
	/// </summary>
	public override async UniTask PlayGameUISeEx(string fileName)
	{
		// 再生用のチャンネルを作成 (SeExシリーズは再生が終わったチャンネルは開放される)
		int ret = doPlayAudio(MixerType.GameUI, AudioSystem.MixerGroupType.SE, null, AudioSystem.Instance.NowListenerType, fileName, "", false, 1.0f, 1.0f, 0.0f);
		if (ret < 0)
			return;

		// チャンネルが空くまで待つ
		await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
	}

	//! 汎用SE再生
	/*! 自動でチャンネルが割り当てられます(空チャンネルが無いと再生しない)
	 */
	public override void PlaySe(string fileName, GameObject targetGameObject) =>
		doPlayAudio((targetGameObject == null) ? MixerType.GameUI : MixerType.Object, AudioSystem.MixerGroupType.SE, 
			targetGameObject, AudioSystem.Instance.NowListenerType, GenSeName(fileName), "", false, 1.0f, 1.0f, 0.0f);
	/// <summary>
	/// Resolves the name through Lottery as PlaySe does, plays it on GameUI or Object depending on
	/// the target, and waits until that source is free.
	/// </summary>
	public override async UniTask PlaySeEx(string fileName, GameObject targetGameObject)
	{
		// 再生用のチャンネルを作成 (SeExシリーズは再生が終わったチャンネルは開放される)
		int ret = doPlayAudio((targetGameObject == null) ? MixerType.GameUI : MixerType.Object, 
					AudioSystem.MixerGroupType.SE, targetGameObject, AudioSystem.Instance.NowListenerType, GenSeName(fileName), "", false, 1.0f, 1.0f, 0.0f);
		if (ret < 0)
			return;

		// チャンネルが空くまで待つ
		await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
	}
	/// <param name="fileName">ファイル名</param>
	public override void PlaySeG(string soundGroup, string fileName, GameObject targetGameObject) =>
	doPlayAudio((targetGameObject == null) ? MixerType.GameUI : MixerType.Object, AudioSystem.MixerGroupType.SE, targetGameObject,
				AudioSystem.Instance.NowListenerType, GenSeName(fileName), "", false, 1.0f, 1.0f, 0.0f);
	/// <summary>
	/// The target is an object borrowed from BufferSystem's "AudioPoint" buffer at the given
	/// position, so the sound plays at that point on the Object mixer.
	/// </summary>
	public override void PlaySeG(string soundGroup, string fileName, Vector3 position) =>
	doPlayAudio(MixerType.Object, AudioSystem.MixerGroupType.SE, BufferSystem.Instance.Lending("AudioPoint", position),
				AudioSystem.Instance.NowListenerType, GenSeName(fileName), "", false, 1.0f, 1.0f, 0.0f);

	//! 汎用：ボイス再生
	public override void PlayVoice(string avatar, string id, GameObject targetGameObject) =>
		doPlayAudio((targetGameObject == null) ? MixerType.GameUI : MixerType.Object, AudioSystem.MixerGroupType.VOICE, targetGameObject,
		AudioSystem.Instance.NowListenerType, GenVoiceName(avatar, id), "", false, 1.0f, 1.0f, 0.0f);
	/// <summary>
	/// Same mixer choice as PlayVoice; waits until the voice's source is free.
	/// </summary>
	public override async UniTask PlayVoiceEx(string avatar, string id, GameObject targetGameObject)
	{
		// 再生用のチャンネルを作成 (SeExシリーズは再生が終わったチャンネルは開放される)
		int ret = doPlayAudio((targetGameObject == null) ? MixerType.GameUI : MixerType.Object, AudioSystem.MixerGroupType.VOICE,
				targetGameObject, AudioSystem.Instance.NowListenerType, GenVoiceName(avatar, id), "", false, 1.0f, 1.0f, 0.0f);
		if (ret < 0)
			return;

		// チャンネルが空くまで待つ
		await UniTask.WaitUntil(() => audioSources_[ret].source.IsFree);
	}

	/// <summary>
	/// True as soon as any source carries the channel name, whether or not it is playing.
	/// </summary>
	public override bool IsFindChannel(string channelName)
	{
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			if (audioSources_[i].source.ChannelName == channelName)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Only the first source with the name decides the result, even if a later one with the same
	/// name is playing.
	/// </summary>
	public override bool IsPlayingChannel(string channelName)
	{
		for (int i = 0; i < MAX_AUDIOSOURCE; i++)
		{
			if (audioSources_[i].source.ChannelName == channelName)
			{
				return audioSources_[i].source.IsPlaying;
			}
		}
		return false;
	}
	//『FadeAudioクラス』用
	//! 汎用SE再生(指定チャンネルの再生)
	/*! チャンネルを指定して再生するタイプ
	 */
	public override void PlaySeForChannel(string channelName, GameObject targetGameObject, string fileName, float pitch, float volume, float delayTime) =>
		doPlayAudio((targetGameObject == null) ? MixerType.GameUI : MixerType.Object, AudioSystem.MixerGroupType.SE, targetGameObject, AudioSystem.Instance.NowListenerType, GenSeName(fileName),
							channelName, false, volume, pitch, 0f);
	//! ループ用プレーヤー管理コード
	public override void PlaySeLoop(string channelName, string fileName, GameObject targetGameObject) =>
		doPlayAudio((targetGameObject == null) ? MixerType.GameUI : MixerType.Object, AudioSystem.MixerGroupType.SE, targetGameObject,
			AudioSystem.Instance.NowListenerType, GenSeName(fileName), channelName, true, 1.0f, 1.0f, 0.0f);

	/// <summary>
	/// 指定再生を停止
	/// </summary>
	/// <param name="channelName">チャンネル名</param>
	public override void StopChannel(string channelName)
	{
		// An empty name stops only playing, looping, non-BGM sources whose channel name is also
		// empty.
		if (channelName == "")
		{
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.IsPlaying &&
					!audioSources_[i].source.IsBgm &&
					audioSources_[i].source.IsLoop &&
					audioSources_[i].source.ChannelName == channelName)
				{
					audioSources_[i].source.Stop();
				}
			}
		}
		else
		{
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.ChannelName == channelName)
				{
					audioSources_[i].source.Stop();
				}
			}
		}
	}

	/// <summary>
	/// 指定のチャンネルを開放する
	/// </summary>
	public override void ReleaseChannel(string channelName)
	{
		// An empty name does nothing; a non-empty one stops every source with that channel name,
		// the same as StopChannel.
		if (channelName == "")
		{
		}
		else
		{
			// 指定チャンネルを開放する
			for (int i = 0; i < MAX_AUDIOSOURCE; i++)
			{
				if (audioSources_[i].source.ChannelName == channelName)
				{
					audioSources_[i].source.Stop();
				}
			}

		}
	}

	//! 足音再生
	public override void PlayFootsteps(string floorType, string fileName, GameObject targetGameObject) =>
		// 床の種類を区別したいときのために残してあります
		doPlayAudio(MixerType.Object, AudioSystem.MixerGroupType.SE, targetGameObject, AudioSystem.Instance.NowListenerType, GenSeName(fileName), "", false, 1.0f, 1.0f, 0.0f);

	// Mixer,Mixerグループアクセス用
	public AudioMixerGroup GetAudioMixerGroup(MixerType mixerType, AudioSystem.MixerGroupType mixerGroupType)
	{
		// The key is the mixer type as two digits followed by the group type as three, so BGM (1)
		// with a group type whose value is 5 gives "01005".
		string key = GenMixerKey(mixerType, mixerGroupType);

		if (audioMixerGroup_.ContainsKey(key))
		{
			return audioMixerGroup_[key];
		}

		return null;
	}

	public override string SpectrumInformation()
	{
		// The number of playing and reserved sources, out of the 128, is passed to
		// GenerateSoundBar together with the levels of output channels 0 and 1.
		int nowCount = CountSource(MAX_AUDIOSOURCE, (int idx) =>
		{
			return audioSources_[idx].source.IsPlaying;
		});
		int reserveCount = CountSource(MAX_AUDIOSOURCE, (int idx) =>
		{
			return audioSources_[idx].source.IsReserve;
		});
		return GenerateSoundBar(CalcDecibel(0), CalcDecibel(1), MinDb, MaxDb, nowCount, reserveCount, MAX_AUDIOSOURCE);
	}
	float CalcDecibel(int index)
	{
		// Reads the most recent samples from the listener output for the given channel (0 and 1 in
		// the stereo mode set in Init).
		AudioListener.GetOutputData(spectrumData_, index);
		float spectrum = 0;
		for (int i = 0; i < SPECTRUM_SAMPLE_COUNT; ++i)
		{
			spectrum += spectrumData_[i] * spectrumData_[i];
		}
		// RMS of the samples converted to decibels: an RMS of 0.1 gives 20·log10(0.1) = −20 dB.
		// Results below −80 are raised to −80.
		return Mathf.Max(MinDb, MaxDb * Mathf.Log10(Mathf.Sqrt(spectrum / SPECTRUM_SAMPLE_COUNT)));
	}
}
}//namespace GS.UnityAudioSystem
