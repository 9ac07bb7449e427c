/*
 * Gives the Inspector a set of buttons for exercising the audio singleton by hand. Each public
 * bool field carries an InspectorButton attribute naming one of the public methods below. Each
 * method makes one or a few AudioSystem.Instance calls, using the serialized cue names, counts and
 * pan set beside it. Update runs a two-second timer that replays an SE or voice while its repeat
 * flag is on. controlId links the three event-SE methods: PlayedEventSe and StopEventSe act only
 * after PlayEventSe has stored an id.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using System.Linq;

/// <summary>
/// オーディオテスト
/// </summary>
public class TestAudioSystem : MonoBehaviour
{
    /// <summary>
    /// 再生フレーム数付き音声のフレーム数
    /// </summary>
    private const float FrameCount = 2.0f;
    /// <summary>
    /// フレームカウント
    /// </summary>
    private float frameCount_ = FrameCount;

    /// <summary>
    /// 座標を使用するかどうか
    /// </summary>
    [SerializeField]
    private bool UsePosition = false;

    /// <summary>
    /// 再生する座標
    /// </summary>
    private GameObject targetObject { get { return (UsePosition) ? this.gameObject : null; } }

    /// <summary>
    /// Each bool below is paired with the method named first in its attribute and with a display
    /// label. Apart from the two repeat flags, nothing in this class reads these fields.
    /// </summary>
    [InspectorButton("StopAll", "Stop")]
    public bool StopAll___;

    [Header("----------------")]
    [InspectorButton("FountainStart", "Start > Fountain")]
    public bool FountainStart___;
    [InspectorButton("FountainStop", "Stop > Fountain")]
    public bool FountainStop___;

    [Header("----------------")]
    [InspectorButton("CursorMove", "system > cursorMove")]
    public bool CursorMove___;
    [InspectorButton("ButtonSelect", "system > buttonSelect")]
    public bool ButtonSelect___;

    [Header("----------------")]
    [SerializeField]
    string roomName;
    [InspectorButton("SetEnvironment", "部屋設定")]
    public bool SetEnvironment___;

    [Header("----------------")]
    [SerializeField]
    private string bgmCueName;
    [InspectorButton("PlayBgm", "Bgm Play (1file)")]
    public bool PlayBgm___;
    /// <summary>
    /// The intro cue and the loop cue are passed together to the two-argument PlayBgm overload,
    /// intro first.
    /// </summary>
    [SerializeField]
    private string bgmIntroCueName;
    [SerializeField]
    private string bgmLoopCueName;
    [InspectorButton("PlayIntroLoopBgm", "Bgm Intro and Loop Play (2file)")]
    public bool PlayIntroLoopBgm___;
    [InspectorButton("FadeOutBgm", "BGM FadeOut")]
    public bool FadeOutBgm___;

    [Header("----------------")]
    [InspectorButton("PlaySeError", "SE Play (error) Test")]
    public bool PlaySeError___;
    [SerializeField]
    private string seCueSheet;
    [SerializeField]
    private string seCueName;
    /// <summary>
    /// Number of PlaySe calls one press of SE Play makes, all within one method call. Zero or a
    /// negative value plays nothing.
    /// </summary>
    [SerializeField]
    int seCount;

    [InspectorButton("PlaySe", "SE Play")]
    public bool PlaySe___;
    /// <summary>
    /// PlaySeRepeat___ and PlayVoiceRepeat___ double as on/off state: their methods flip them, and
    /// Update reads them on each two-second tick.
    /// </summary>
    [InspectorButton("PlaySeRepeat", "SE Play (Repeat)")]
    public bool PlaySeRepeat___;
    [InspectorButton("PlaySeFire", "SE Play (10 Fire)")]
    public bool PlaySeFire___;

    [Header("----------------")]
    [SerializeField]
    private string voiceCueSheet;
    [SerializeField]
    private string voiceCueName;
    [InspectorButton("PlayVoice", "Voice Play")]
    public bool PlayVoice___;
    [InspectorButton("PlayVoiceRepeat", "Voice Play (Repeat)")]
    public bool PlayVoiceRepeat___;

    [Header("----------------")]
    ulong? controlId;
    [InspectorButton("PlayEventSe", "Play Event SE")]
    public bool PlayEventSe___;
    [InspectorButton("PlayedEventSe", "Ended Event SE")]
    public bool PlayedEventSe___;
    [InspectorButton("StopEventSe", "Stop Event SE")]
    public bool StopEventSe___;

    [Header("----------------")]
    [InspectorButton("HeartBeat1", "HeartBeat Normal")]
    public bool HeartBeat1___;
    [InspectorButton("HeartBeat2", "HeartBeat Fast")]
    public bool HeartBeat2___;
    [InspectorButton("HeartBeat3", "HeartBeat Stop")]
    public bool HeartBeat3___;

    [Header("----------------")]
    [SerializeField]
    [Range(-1.0f, 1.0f)]
    float pan;
    [InspectorButton("EventSE", "Event SE")]
    public bool EventSE___;

    [Header("----------------")]
    [InspectorButton("VolumeMax", "Volume to max")]
    public bool VolumeMax___;
    [InspectorButton("DuckingOn", "Ducking On")]
    public bool DuckingOn___;
    [InspectorButton("DuckingOff", "Ducking Off")]
    public bool DuckingOff___;

    [Header("----------------")]
    [InspectorButton("ReverbOn", "Reverb On")]
    public bool ReverbOn___;
    [InspectorButton("ReverbOff", "Reverb Off")]
    public bool ReverbOff___;

    [Header("----------------")]
    [InspectorButton("BgmSpeedUp", "BGM speed x2.0")]
    public bool BgmSpeedUp___;
    [InspectorButton("BgmSpeedNormal", "BGM speed x1.0")]
    public bool BgmSpeedNormal___;
    [InspectorButton("BgmSpeedDown", "BGM speed x0.5")]
    public bool BgmSpeedDown___;

    [Header("----------------")]
    [SerializeField]
    string sequenceSoundName1;
    [SerializeField]
    string sequenceSoundName2;
    [SerializeField]
    string sequenceSoundName3;
    [InspectorButton("SequencePlay", "sequential play")]
    public bool SequencePlay___;

    [Header("----------------")]
    [InspectorButton("AddCache", "AddCache Test")]
    public bool AddCache___;
    [InspectorButton("ReleaseCache", "Cache Clear")]
    public bool ReleaseCache___;
    [InspectorButton("ReleaseCacheAll", "Cache Clear")]
    public bool ReleaseCacheAll___;
    [InspectorButton("ReleaseCacheBgm", "Cache Clear (BGM)")]
    public bool ReleaseCacheBgm___;

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // Counts elapsed seconds, not frames. Because frameCount_ starts at FrameCount, the first
        // Update already passes the check. After that the check passes once every 2 seconds of
        // game time, whether or not any repeat flag is on.
        frameCount_ += Time.deltaTime;
        if (frameCount_ >= FrameCount)
        {
            // Subtracting instead of resetting to zero keeps the overshoot, so the period does not
            // drift. For example, if a frame pushes the total to 2.03, then 0.03 carries into the
            // next period. A single frame longer than 2 s leaves the total at or above FrameCount,
            // so the next frame fires again.
            frameCount_ -= FrameCount;

            if (PlaySeRepeat___)
            {
                // targetObject is this GameObject only when UsePosition is ticked, otherwise null.
                // It is passed as the third argument of the SE and voice calls.
                AudioSystem.Instance.PlaySe(seCueSheet, seCueName, targetObject);
            }

            if (PlayVoiceRepeat___)
            {
                AudioSystem.Instance.PlayVoice(voiceCueSheet, voiceCueName, targetObject);
            }
        }
    }

    public void StopAll()
    {
        // Stop is called with a null argument rather than a specific target or channel.
        AudioSystem.Instance.Stop(null);
    }

    public void FountainStart()
    {
        AudioSystem.Instance.PlaySeLoop("Test", "TestSoundFountain", targetObject);
    }

    public void FountainStop()
    {
        // Stops the fountain loop by the channel string "Test", the same string FountainStart
        // passes as the cue sheet to PlaySeLoop.
        AudioSystem.Instance.StopChannel("Test");
    }

    public void CursorMove()
    {
        // System SEs take only a cue name, with no sheet and no target object.
        AudioSystem.Instance.PlaySystemSe("cursorMove");
    }

    public void ButtonSelect()
    {
        AudioSystem.Instance.PlaySystemSe("buttonSelect");
    }

    public void SetEnvironment()
    {
        AudioSystem.Instance.SetListenerEnvironment(roomName);
    }

    public void PlayBgm()
    {
        AudioSystem.Instance.PlayBgm(bgmCueName);
    }

    public void PlayIntroLoopBgm()
    {
        AudioSystem.Instance.PlayBgm(bgmIntroCueName, bgmLoopCueName);
    }

    public void FadeOutBgm()
    {
        // The 1f is the fade argument for FadeOutBgm. ReleaseCacheBgm passes the same 1f to
        // FadeOutBgmEx.
        AudioSystem.Instance.FadeOutBgm(1f);
    }

    public void PlaySeError()
    {
        // Uses a fixed sheet and cue with a null target. The button label marks this as the
        // error-case test.
        AudioSystem.Instance.PlaySe("test", "abc", null);
    }

    public void PlaySe()
    {
        
        // With seCount 3, the same cue on the same target is requested three times in a row within
        // this one call.
        for (int i = 0; i < seCount; i++)
        {
            AudioSystem.Instance.PlaySe(seCueSheet, seCueName, targetObject);
        }
    }

    public void PlaySeRepeat()
    {
        // Only flips the flag. Update does the playing on its next two-second tick, so nothing
        // plays at the press itself.
        PlaySeRepeat___ = !PlaySeRepeat___;
    }

    public void PlaySeFire()
    {
        // Makes ten requests of one fixed Common cue in a single call. Unlike PlaySe, the count
        // and the cue are fixed, and only targetObject follows the Inspector.
        for(int i = 0; i < 10; i++)
        {
            AudioSystem.Instance.PlaySe("Common", "088_FlamethrowerTrap", targetObject);
        }
    }

    public void PlayVoice()
    {
        AudioSystem.Instance.PlayVoice(voiceCueSheet, voiceCueName, targetObject);
    }

    public void PlayVoiceRepeat()
    {
        PlayVoiceRepeat___ = !PlayVoiceRepeat___;
    }

    public void PlayEventSe()
    {
        // Keeps the returned id so the next two buttons can wait for or stop this SE. Pressing
        // again overwrites it, and the earlier SE is no longer tracked.
        controlId = AudioSystem.Instance.PlayEventSe("TestSoundBgm");
    }

    public async UniTaskVoid PlayedEventSe()
    {
        // Without a stored id the press does nothing.
        if(controlId != null)
        {
            Debug.Log("wait ended PlayedEventSe...");
            // controlId is cleared only after this await returns. While the wait is running,
            // StopEventSe still sees the same id and can act on it.
            await AudioSystem.Instance.Played(controlId.Value);
            controlId = null;
            Debug.Log("ended PlayedEventSe");
        }
    }

    public async UniTaskVoid StopEventSe()
    {
        if (controlId != null)
        {
            // Awaits FadeStop to complete before forgetting the id.
            await AudioSystem.Instance.FadeStop(controlId.Value);
            controlId = null;
        }
    }

    public void HeartBeat1()
    {
        // Normal and Fast are two HeartBeatType values sent to the same call. StopHeartBeat below
        // takes no type.
        AudioSystem.Instance.PlayHeartBeat(AudioSystem.HeartBeatType.Normal);
    }
    public void HeartBeat2()
    {
        AudioSystem.Instance.PlayHeartBeat(AudioSystem.HeartBeatType.Fast);
    }
    public void HeartBeat3()
    {
        AudioSystem.Instance.StopHeartBeat();
    }

    public void EventSE()
    {
        // Plays the cue through the Adx2 call with a null target and the Inspector pan. The two 1
        // arguments are fixed values.
        AudioSystem.Instance.PlayAdx2Cue("Test", "005_Parry", null, 1, 1, pan);
    }

    public void VolumeMax()
    {
        // Sets Master, BGM, SE and VOICE each to 1f with the same true flag, one call per mixer
        // group.
        AudioSystem.Instance.SetVolume(AudioSystem.MixerGroupType.Master, 1f, true);
        AudioSystem.Instance.SetVolume(AudioSystem.MixerGroupType.BGM, 1f, true);
        AudioSystem.Instance.SetVolume(AudioSystem.MixerGroupType.SE, 1f, true);
        AudioSystem.Instance.SetVolume(AudioSystem.MixerGroupType.VOICE, 1f, true);
    }

    public void DuckingOn()
    {
        // DuckingOn passes false and DuckingOff passes true to TurnVolume, so the argument is the
        // opposite of what the button label says.
        AudioSystem.Instance.TurnVolume(false);
    }

    public void DuckingOff()
    {
        AudioSystem.Instance.TurnVolume(true);
    }

    public void ReverbOn()
    {
        AudioSystem.Instance.Reverb(true);
    }

    public void ReverbOff()
    {
        AudioSystem.Instance.Reverb(false);
    }

    public void BgmSpeedUp()
    {
        // Speed factors match the labels: 2 here, 1 in BgmSpeedNormal and 0.5 in BgmSpeedDown.
        AudioSystem.Instance.BgmSpeed(2f);
    }

    public void BgmSpeedNormal()
    {
        AudioSystem.Instance.BgmSpeed(1f);
    }

    public void BgmSpeedDown()
    {
        AudioSystem.Instance.BgmSpeed(0.5f);
    }

    public async UniTaskVoid SequencePlay()
    {
        Debug.Log("play start 1 : " + sequenceSoundName1);
        // Each PlaySeEx is awaited, so the second and third sounds start only after the previous
        // task completes. The logs mark the start of each step and the end.
        await AudioSystem.Instance.PlaySeEx(sequenceSoundName1);
        Debug.Log("play start 2 : " + sequenceSoundName2);
        await AudioSystem.Instance.PlaySeEx(sequenceSoundName2);
        Debug.Log("play start 3 : " + sequenceSoundName3);
        await AudioSystem.Instance.PlaySeEx(sequenceSoundName3);
        Debug.Log("play end");
    }

    public async UniTaskVoid AddCache()
    {
        // Names of the clips loaded into the cache in one LoadCache call. The log below reports
        // the array length as the count.
        string[] clipnames = new string[]
        {
            "001_Block",
            "002_Chance",
            "003_Damage",
            "004_HeavyDamage",
            "004_HeavyDamageL",
            "004_HeavyDamageM",
            "005_Parry",
            "006_Angry",
            "007_TappingPot",
            "007_TappingPot_2",
            "008_MagicAttack",
            "009_Charge",
            "010_Swing",
            "011_Step",
            "012_TrapOn",
            "013_TrapSet",
            "014_Summon",
            "015_Slip",
            "016_BarrelBreak",
            "017_FireBreath",
            "018_CostUp",
            "019_MaxCost",
            "020_FootholdTrapOn",
            "021_Revive",
            "022_Shake",
            "023_Critical",
            "024_Decision",
            "025_SaveTackle",
            "026_ModeChange",
            "027_CutinPickup",
            "028_OperationStart",
            "029_PillarBroken",
            "030_OilPool",
            "031_missiontassei",
            "032_hanabibom",
            "034_Minohimei",
            "035_chargeup",
            "036_missionstar",
            "037_CrystalBreak",
            "038_Death",
            "039_OilHit",
            "040_OnInstruction",
            "041_ButtonOn",
            "042_Explosion",
            "043_IconOn",
            "044_BigIconOn",
            "045_SkillSwitch",
            "046_SlowBallHit",
            "047_Bind",
            "048_BindAttack",
            "049_Thunder",
            "050_searchclear",
            "051_Miss",
            "052_Firecracker",
            "053_RubbleShot",
            "054_ShotArrow",
            "055_Earthquake",
            "056_Dadadadada",
            "057_DullahanSlash",
            "058_Block2",
            "059_TargetChange",
            "060_Teleportation",
            "061_DoorOpen",
            "062_Kick",
            "063_Dullahanadead",
            "064_Dullahanaruki2",
            "065_FootStepsNormal",
            "066_FootStepsSkeleton",
            "067_Laiosaruki",
            "068_HumanStab",
            "069_Crush",
            "070_HumanChargeAttack",
            "071_HumanDown",
            "072_HumanChargeAttack2",
            "073_BarrelRolling",
            "073_Golemaruki",
            "074_WalkingMushroomAruki",
            "075_NinsatsuTodome",
            "076_NinsatsuKeri",
            "077_NinsatsuTaore",
            "078_DullahanaAttack",
            "079_DullahanaChargeSlash",
            "079_DullahanaDeath",
            "079_DullahanaStandbyFumi",
            "080_GolemDeath01",
            "080_GolemDeath02",
            "081_WalkingMushroomDeath",
            "082_SkeletonDeath",
            "082_SkeletonDeath02",
            "083_EarthquakeSmall",
            "084_SporeAttack",
            "085_Shock",
            "086_ShutterOpen",
            "087_ShutterClose",
            "088_FlamethrowerTrap",
            "089_ObjectCheck",
            "090_KickOpenDoor",
            "090_WoodenBoxBreak",
            "091_Error",
            "092_ItemDrop",
            "093_ChargeSkillComplet",
            "094_SwordCounter",
            "095_IceCrack",
            "096_Ice",
            "097_MushAttackHit",
            "098_WindMagic",
            "099_KaenbinFire",
            "100_MagicChant",
            "101_Tonguing",
            "102_DarkMagicChant",
            "103_CutGrass",
            "103_MagicShot",
            "104_ShotHit",
            "105_CutGrass2",
            "106_PotBreak",
            "107_ArrowHit",
            "108_MomentMove",
            "109_WoodenBoxBreak",
            "110_SmallFountain",
            "111_Bonfire",
            "112_EliteDestroyed",
            "113_BaristaArrow",
            "114_Squeak",
            "115_AmuletDrop",
            "116_FoodDrop",
            "117_GoldDrop",
            "118_DragonAgony",
            "119_Coffin",
            "120_Coffin2",
            "121_RareFoodDrop",
            "122_KeyItemDrop",
            "123_PaperDrop",
            "124_DrinkDrop",
            "125_RingDrop",
            "126_ToolDrop",
            "127_BookDrop",
            "128_SmallGoldDrop",
            "129_EatMeat",
            "130_Meal",
            "131_Drink",
            "132_CursorMove",
            "133_SwordDrop",
            "134_Amulet01",
            "135_Amulet01Drop",
            "136_Amulet02Drop",
            "137_Amulet03Drop",
            "138_Amulet04Drop",
            "139_LightFoodDrop",
            "140_RodDrop",
            "141_RummageBag",
            "142_RummageBackpack",
            "143_RareFoodGet",
            "144_YesVoice",
            "145_OhVoice",
            "146_Dodon",
            "147_HammerDrop",
            "148_PickUp",
            "149_LeatherDrop",
            "150_WoodenWeaponDrop",
            "151_IronBarDrop",
            "152_MetalShieldDrop",
            "153_MetalArmorDrop",
            "154_Stripping",
            "155_Lance",
            "156_Switch",
            "157_CookingBoil",
            "158_CookingGril",
            "159_EliteEncount",
            "160_Common",
            "161_Rare",
            "162_Rare2",
            "163_DragonBreath",
            "164_SmallQuake",
            "165_FallingRock",
            "166_Sliding",
            "BirdFlocks_Bats001",
        }.ToArray();

        var sw = new System.Diagnostics.Stopwatch();

        Debug.Log("start add cache");
        sw.Start();
        // All names load under the single key AudioSystem.HashUtility.SystemHashKey. The stopwatch
        // spans only this await, so the reported time covers the whole batch.
        await AudioSystem.Instance.LoadCache(AudioSystem.HashUtility.SystemHashKey, clipnames);
        sw.Stop();
        Debug.Log($"end add cache. count:{clipnames.Length} time:{sw.Elapsed}");
    }

    public void ReleaseCache()
    {
        // Called with no key, although AddCache loaded its clips under SystemHashKey.
        AudioSystem.Instance.ReleaseCache();
    }

    public void ReleaseCacheAll()
    {
        AudioSystem.Instance.ReleaseCacheAll();
    }

    public async UniTaskVoid ReleaseCacheBgm()
    {
        Debug.Log($"start release(BGM)");
        // Awaits FadeOutBgmEx with 1f, so the end log prints only after that task completes.
        await AudioSystem.Instance.FadeOutBgmEx(1f);
        Debug.Log($"end release(BGM)");
    }
}
