/*
 * Defines the game's audio service: setup and per-frame updates, global pause, volume, mute and
 * reverb control, cache loading and release by group, and playback of BGM, system, event, UI,
 * positional, footstep and channel sounds. Methods ending in Ex return a UniTask so callers can
 * await completion, while their plain counterparts return without waiting. Event sounds and voices
 * return a ulong control id, and Played and FadeStop take that id to await or fade that one
 * instance.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using static AudioSystem;

public interface IAudioSystem
{
    /// <summary>
    /// CriWareの準備完了まで、async/await を利用して処理が止まります。
    /// </summary>
    void Init();

    void UpdateFrame();

    /// <summary>
    /// EventSe音を再生する.
    /// </summary>
    void LatePlay(int[] indexes);
    
    string SpectrumInformation();

    void UpdateParam();

    /// <summary>
    /// Criware Pluginに特殊処理を依頼する。
    /// </summary>
    /// <param name="command">Commandで始めて、field1の値でCommand決める</param>
    void SendCommand(string command);

    void Pause(bool pauseFlag);

    /// <summary>
    /// 現在るBGMだけを徐々ボリュームから下がってく処理で止まる。
    /// (徐々ボリューから下がってくフェード0f）
    /// </summary>
    void FadeOut();

    void FadeIn();

    /// <summary>
    /// すべてのサウンドを止まる
    /// </summary>
    void Stop();

    /// <summary>
    /// ControlIdと紐づいたのサウンドインスタンスの再生を止まる
    /// </summary>
    void Stop(int instanceId);

    /// <summary>
    /// Sets an explicit level for one mixer group, unlike TurnVolume, which takes only an up or
    /// down flag.
    /// </summary>
    void SetVolume(MixerGroupType mixerGroupType, float volume, bool registed);

    void TurnVolume(bool upFlag);

    void ResetVolume();

    void SetMute(bool muteFlag);

    /// <summary>
    /// CriWareのサウンドがvolumeからエフェクト処理をすることを On / Off にするメソット
    /// </summary>
    void Reverb(bool reverbFlag);

    /// <summary>
    /// 指定したグループで単体ロード、またはすでにスタンバイ済みなら何もしない。
    /// </summary>
    void LoadCache(string groupName, string fileName);

    /// <summary>
    /// 指定したグループで単体ロード、またはすでにスタンバイ済みなら何もしない。
    /// </summary>
    void LoadCache(ulong groupHash, string fileName);

    /// <summary>
    /// 指定したグループでロード、またはすでにスタンバイ済みなら何もしない。
    /// </summary>
    UniTask LoadCache(string groupName, string[] fileNames);

    /// <summary>
    /// 指定したグループでロード、またはすでにスタンバイ済みなら何もしない。
    /// </summary>
    /// <param name="groupHash">ハッシュ済みのグループ名</param>
    UniTask LoadCache(ulong groupHash, string[] fileNames);

    /// <summary>
    /// The release side of LoadCache: everything, the parameterless default, or one group by name.
    /// </summary>
    void ReleaseCacheAll();

    void ReleaseCache();

    void ReleaseCache(string groupName);

    void PlayBgm(string fileName);

    /// <summary>
    /// This form takes a separate intro file and loop file.
    /// </summary>
    void PlayBgm(string introFileName, string loopFileName);

    /// <summary>
    /// 指定秒数だけ継続してFadeOutする。
    /// durationTimeはRealTime基準です。
    /// </summary>
    void FadeOutBgm(float durationTime);

    /// <summary>
    /// 指定秒数だけ継続してFadeOutする。durationTimeはRealTime基準です。
    /// StopするまでAwaitしてくれます
    /// </summary>
    UniTask FadeOutBgmEx(float durationTime);

    /// <summary>
    /// 動作中の Bgm の再生速度を変更します。
    /// </summary>
    void BgmSpeed(float pitch);

    void PlaySystemSe(string fileName);

    UniTask PlaySystemSeEx(string fileName);

    void PlaySystemVoice(string avatar, string id);

    UniTask PlaySystemVoiceEx(string avatar, string id);

    /// <summary>
    /// Returns the control id for this instance; by default it does not loop and pan is 0.
    /// </summary>
    ulong PlayEventSe(string fileName, bool loopFlag = false, float pan = 0f);

    ulong PlayEventVoice(string avatar, string id, float pan = 0f);

    UniTask Played(ulong controlId);

    UniTask FadeStop(ulong controlId);

    void PlayGameUISe(string fileName);

    UniTask PlayGameUISeEx(string fileName);

    void PlaySe(string fileName, GameObject targetGameObject);

    UniTask PlaySeEx(string fileName, GameObject targetGameObject);
    
    /// <summary>
    /// Group-qualified variants that follow either a GameObject or a fixed world position.
    /// </summary>
    void PlaySeG(string soundGroup, string fileName, GameObject targetGameObject);

    void PlaySeG(string soundGroup, string fileName, Vector3 position);

    void PlayVoice(string avatar, string id, GameObject targetGameObject);

    UniTask PlayVoiceEx(string avatar, string id, GameObject targetGameObject);

    /// <summary>
    /// Channels are addressed by name: IsFindChannel and IsPlayingChannel query one, and the play,
    /// stop and release methods below act on it.
    /// </summary>
    bool IsFindChannel(string channelName);

    bool IsPlayingChannel(string channelName);

    void PlaySeForChannel(
        string channelName,
        GameObject targetGameObject,
        string fileName,
        float pitch,
        float volume,
        float delayTime);

    void StopChannel(string channelName);


    void PlaySeLoop(
        string channelName,
        string fileName,
        GameObject targetGameObject);

    void ReleaseChannel(string channelName);

    /// <summary>
    /// Picks the footstep sound using a floor type together with the file name.
    /// </summary>
    void PlayFootsteps(string floorType, string fileName, GameObject targetGameObject);

    /// <summary>
    /// 新しいサウンドデータを再生する。
    /// </summary>
    void PlayAdx2Cue(string cueSheet, string cueName, GameObject targetGameObject, float pitch, float volume, float pan);
}
