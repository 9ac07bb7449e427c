/*
 * Supplies an effect profiler with a set of effect entries and spawns them one at a time. Each
 * spawn returns the longest particle duration of the effect and the seconds the spawn took.
 * DataInit builds the entry set from a fixed list of asset names, each keyed by its numeric
 * prefix, and falls back to the game's effect presets only when that list is empty. indexCounter_
 * counts SpawnEffect calls and indexes two per-spawn tables: in one, zero entries skip a spawn; in
 * the other, non-empty entries move the effect to the air spawn point. The before and after hooks
 * complete without waiting in either mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Master;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Quabetro.ShaderBase
{
    /// <summary>
    /// エフェクトを動画の中で動作確認したいの時は便利なツールだ
    /// </summary>
    public class QuabetroEffectProfiler : EffectProfiler
    {
        /// <summary>
        /// When set, this gives the starting position for every spawned effect; otherwise the
        /// profiler's own position is used.
        /// </summary>
        [Header("地面系のエフェクトを生成するとき利用する場所")]
        public Transform                                        GroundSpawnPoint;

        /// <summary>
        /// Overrides the ground position for spawns whose entry in useAirSpawnPoint_ is non-empty.
        /// </summary>
        [Header("空中系のエフェクトを生成するとき利用する場所")] 
        public Transform                                        AirSpawnPoint;
        
        public bool                                             UseAutoRecord           = false;

        [Header("動画取った後ファイルを作成するまで少し待つ時間")]
        public float                                            PerEffectEndWaitForCreateFileTime = 1f;
        
        [Header("フレームレート")]
        public int                                              RecordFrameRate         = 30;
        
        [Header("動画サイズ")]
        public Vector2Int                                       CaptureSize             = new Vector2Int(1920, 1080);
        
        [Header("保存先フォルダーの名前")]
        public string                                           FolderName              = "Quabetro Effect Recordings";
        
        /// <summary>
        /// Wait used for spawns whose index is past the end of customPerEffectMaxDuration_.
        /// </summary>
        private const float                                     DefaultMaxWaitTime      = 4f;
        
        /// <summary>
        /// Number of SpawnEffect calls so far, skipped ones included; both tables are read by this
        /// count, not by the entry being spawned.
        /// </summary>
        private int                                             indexCounter_           = 0;
        /// <summary>
        /// Indexed by indexCounter_: a non-empty string sends that spawn to AirSpawnPoint, while an
        /// empty string or an index past the end keeps the ground position.
        /// </summary>
        private string[]                                        useAirSpawnPoint_       = new string[]
        {
            "O","O","O","","O","O","O","O","O","O","O","O","",
            "","","","","","","O","O","O","","O","O","O","O",
            "O","O","O","O","O","O","O","O","O","O","O","O",
            "O","O","O","O","O","O","O","O","","O","","O","O",
            "O","O","O","O","O","O","","O","O","","O","O","","O"
        };
        
        /// <summary>
        /// Indexed by spawn order; a zero entry skips that effect through currentMaxWaitTime_,
        /// which is read from this table on each spawn.
        /// </summary>
        private float[]     customPerEffectMaxDuration_     = new[]
        {
            1f , 4f, 3f, 4f, 1f, 1f, 1f, 2f, 2f, 2f, 3f, 3f, 4.5f, 5f, 5.5f , 2.5f, 1.5f , 6.5f, 5f, 2f, 4f, 1.5f, 3f, 0,  3f, 3f, 2f, 0f, 3f, 5f, 1.5f, 5f, 1.5f,2f, 5.5f, 5.5f, 3.5f, 4.5f, 3f, 3f, 4f, 4f,4f, 3f, 3f, 2.5f, 2.5f, 5f, 5f, 3f, 3f, 3f, 2f, 1f,
            1f, 3f, 2.5f, 3f, 3.5f, 3f, 3f, 2f, 2.5f, 3f, 4f, 3f,
        };


        private float currentMaxWaitTime_ = 0f;
        
        public override void DataInit()
        {
            // Wrapping the entries in a set drops repeated pairs; pairs that share a key but not a
            // value stay separate.
            EffectInfoList = new HashSet<KeyValuePair<string, string>>(GetEffectInfoByQuabetroGame());
        }

        private void setupRecorder()
        {
            
        }

        [Button("Refresh Render Setting")]
        void updateRecordSetting()
        {
            if (!UseAutoRecord)
            {
            }
        }
        
        public override async UniTask BeforeDoSpawnEffect(CancellationTokenSource cts)
        {
            if (!UseAutoRecord)
            {
                await UniTask.CompletedTask;
                return;
            }
            
            await UniTask.CompletedTask;
        }

        public override async UniTask<(float waitTime, float spawnCostTime)> SpawnEffect(CancellationTokenSource cts)
        {
            // Example: on the third call indexCounter_ is 2 and the wait read is 3; once the
            // counter passes the table, DefaultMaxWaitTime of 4 is used instead.
            currentMaxWaitTime_ = indexCounter_ < customPerEffectMaxDuration_.Length ? customPerEffectMaxDuration_[indexCounter_] : DefaultMaxWaitTime;
            // A zero entry, such as the one at index 23, skips the effect entirely. It still
            // advances the counter, so both tables stay aligned with later calls, and it reports
            // no wait and no cost.
            if (currentMaxWaitTime_ == 0f)
            {
                indexCounter_++;
                return (0, 0);
            }
            
            // The timing covers the asynchronous creation and the particle lookup, not the
            // positioning below.
            Stopwatch timer = new Stopwatch();
            timer.Start();
            
            // The label shows the asset name of the current entry, or nothing when that name is
            // null.
            TextUi.text = CurrentEffectInfo.Value ?? "";
            lastEffectObject = await Singleton<Toybox>.Instance.CreateEffect(CurrentEffectInfo.Value, cts.Token);
            var particleSystem = lastEffectObject.GetComponentsInChildren<ParticleSystem>();
            float waitTime = 0f;
            // The wait is the longest main duration among all child particle systems, e.g.
            // durations of 1.5 and 3 give 3; with no particle systems it stays 0.
            if(particleSystem != null && particleSystem.Length > 0) waitTime = particleSystem.Max(i => i.main.duration);
            
            timer.Stop();
            // Converts milliseconds to seconds, e.g. 250 ms gives 0.25.
            float spawnCostTime = timer.ElapsedMilliseconds / 1000f;
            if (lastEffectObject != null)
            {
                lastEffectObject.SetActiveEx(true);
                if (GroundSpawnPoint != null)
                {
                    lastEffectObject.transform.position = GroundSpawnPoint.position;
                }
                else
                {
                    lastEffectObject.transform.position = transform.position;
                }

                // The air point is applied after the ground position, so it wins whenever the flag
                // entry exists and is non-empty.
                if (useAirSpawnPoint_.Length == 0 || indexCounter_ >= useAirSpawnPoint_.Length ||
                    string.IsNullOrEmpty(useAirSpawnPoint_[indexCounter_]))
                {
                    
                }
                else
                {
                    lastEffectObject.transform.position = AirSpawnPoint.position;
                }
            }
            // Incremented after use, so the next call reads the next slot of each table.
            indexCounter_++;
            return (waitTime, spawnCostTime);
        }

        public override async UniTask AfterDoneSpawnEffect(CancellationTokenSource cts)
        {
            if (!UseAutoRecord)
            {
                await UniTask.CompletedTask;
                return;
            }

            await UniTask.CompletedTask;
        }

        public IEnumerable<KeyValuePair<string, string>> GetEffectInfoByQuabetroGame()
        {
            // The fixed list below is used first; only without it does a null preset list return null.
            if (getSpawnEffectNameFromStringArray(out var data)) return data;
            if (Game.G.EffectPresets == null) return null;
            return Game.G.EffectPresets.Select(i => new KeyValuePair<string, string>(i.Id, i.EffectAssetsName));
        }

        /// <summary>
        /// Returns false only when the fixed list is empty, which lets GetEffectInfoByQuabetroGame
        /// fall back to the presets.
        /// </summary>
        bool getSpawnEffectNameFromStringArray(out IEnumerable<KeyValuePair<string, string>> result)
        {
            var data = new string[]
            {
                "200_MoveSmoke", "201_AbsorptionVortex", "202_HeadMushroom", "203_Portal", "204_GuardCrash",
                "204_GuardCrashChip", "204_GuardCrashWind", "205_SpinBlow", "206_SpinSmoke", "207_SpinAbsorption",
                "208_SoulLight", "208_SoulLightDisappear", "209_Recover", "209_RecoverSimple", "210_UseRecover",
                "210_UseRecoverSimple", "211_RecoverLight", "212_RecoverShine", "213_PlayerRecover", "214_PlayerRecoverShine",
                "215_RecoverFlashShine", "216_UseSkill", "217_BurntGround", "218_RecoverAnimationDate", "219_BodyLightly",
                "219_BodyLightlyDisappear", "220_Metalfoes", "221_MetalfoesAnimationDate", "222_BuffLine", "223_FireBeam",
                "224_BoneFragment", "225_BigMushroomSmoke", "226_MushroomHit", "227_GolemHit", "228_FreezingBeam",
                "228_FreezingBeamNoCollision", "229_Alarm", "230_SmokeDisappear", "231_TrapBoxSmoke", "232_FireHand",
                "233_PotionRecover", "233_PotionRecoverGreen", "233_PotionRecoverWhite", "234_PotionShine", "235_ChestLight",
                "236_SpearTrapCircleSmoke", "236_SpearTrapSmoke", "237_GoddessBuff", "238_BigMagic", "238_MushroomTrap",
                "239_HeadTsuno", "239_HeadTsunoDisappear", "240_BackThorn", "241_SpearTrapStab", "242_SpearFlash",
                "243_BodyBlackFire", "244_BlackGather", "245_Castle1FWallBreakable", "246_ChestMagicCircle", "247_BodyThorn",
                "247_BodyThornDisappear", "248_SoilSmoke", "249_PoisonHit", "250_DaggerLightning", "251_SquidThaw",
                "252_FishIngArea"
            };
            if (data.Length == 0)
            {
                result = null;
                return false;
            }
            // The key is the text before the first underscore, so "204_GuardCrash" and
            // "204_GuardCrashChip" both get the key "204"; the full name becomes the value.
            result = data.Select(i => new KeyValuePair<string, string>(i.Split('_')[0], i));
            return true;
        }
    }
}
