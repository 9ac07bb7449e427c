/*
 * Turns the effect and sound tables into flat lookup lists, then plays particle effects and sound
 * effects for character actions, object hits, ground contact and ground particles. Init must run
 * first. It expands every comma-separated table row into one entry per combination of values and
 * stores those entries in lists. Per-entry flags go into parallel lists at the same indices, and
 * each source or avatar key maps to the indices of its entries. The Play methods find those
 * indices by name, match hit or target names against each entry, and hand the chosen effect name
 * to a SpawnEffect overload that creates the object asynchronously without being awaited, while
 * sounds go straight to AudioSystem. Ground and particle lookups cast a short downward ray into
 * reused hit buffers and stop at the first entry and hit that match.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using NaughtyAttributes;
using Cysharp.Threading.Tasks;

using UnityEngine.Serialization;
using System;
using System.Text;
using static TELSALIA.EffectSystemUtility;
using System.Text.RegularExpressions;

namespace TELSALIA
{
    /// <summary>
    /// エフェクト・SEを生成・再生する
    /// </summary>
    public class EffectSystem : MonoSingleton<EffectSystem>
    {
        #region variables
        /// <summary>
        /// Set only at the very end of Init, so IsReady stays false until every list and map below
        /// has been built.
        /// </summary>
        bool isReady_ = false;
        public bool IsReady { get { return isReady_; } }

        //----------------
        // キャラ
        public Dictionary<string, List<int>> effectCharacterAnimationKeyForAvatarKeys_ { get; private set; }
        /// <summary>
        /// One entry per combination of avatar key, action string, ray key, hit layer and hit name.
        /// An entry's index here is also its index in effectCharacterAnimationAdditionalData_, and
        /// the avatar-key map above stores these indices.
        /// </summary>
        public List<Master.EffectCharacterAnimation> effectCharacterAnimation_ { get; private set; }
        /// <summary>
        /// Parallel to effectCharacterAnimation_: element i holds the option, layer mask and
        /// name-matching flags for entry i, so the two lists must always grow together.
        /// </summary>
        public List<EffectCharacterAnimationAdditionalData> effectCharacterAnimationAdditionalData_ { get; private set; }
        //----------------
        // 薬品・オブジェクト/当たり判定・地面/パーティクル
        public Dictionary<string, List<int>> effectAnimationKeyForSourceNames_ { get; private set; }
        /// <summary>
        /// One entry per source, target and hit layer combination, reached through
        /// effectAnimationKeyForSourceNames_. These entries keep their names in original case and
        /// have no flag list.
        /// </summary>
        public List<Master.EffectAnimation> effectAnimation_ { get; private set; }
        //----------------
        // 薬品・オブジェクト/当たり判定・地面/追加
        public Dictionary<string, List<int>> effectAdditionalGroundKeyForSourceNames_ { get; private set; }
        /// <summary>
        /// Entries hold lowercased hit names and exclusion names with any parentheses removed, so
        /// they can be compared against lowercased collider names.
        /// </summary>
        public List<Master.EffectAdditionalGround> effectAdditionalGround_ { get; private set; }
        /// <summary>
        /// Parallel to effectAdditionalGround_ and indexed the same way; the flags choose Contains
        /// or equality for each of the three name comparisons.
        /// </summary>
        public List<EffectAdditionalGroundAdditionalData> effectAdditionalGroundAdditionalData_ { get; private set; }
        //----------------
        // 薬品・オブジェクト/当たり判定・地面/追加/パーティクル
        public Dictionary<string, List<int>> effectAdditionalParticleKeyForSourceNames_ { get; private set; }
        /// <summary>
        /// Built exactly like the ground entries, but read by PlayParticleGround instead of
        /// GroundPlayObjectEffect.
        /// </summary>
        public List<Master.EffectAdditionalParticle> effectAdditionalParticle_ { get; private set; }
        /// <summary>
        /// Parallel to effectAdditionalParticle_, with the same three Contains-or-equality flags.
        /// </summary>
        public List<EffectAdditionalParticleAdditionalData> effectAdditionalParticleAdditionalData_ { get; private set; }
        //----------------
        /// <summary>
        /// アニメーション・ブレンドツリー
        /// </summary>
        public BlendTreeParams[] blendTreeParams_ { get; private set; }
        #endregion  
        #region func

        /// <summary>
        /// Assigned in Init. Until then it is the zero vector, so PlayParticleGround depends on
        /// Init having run.
        /// </summary>
        Vector3 Vector3Down;
        /// <summary>
        /// Length of the downward ray in GroundPlayObjectEffect.
        /// </summary>
        const float GroundSearchDistance = 4.0f;
        /// <summary>
        /// When true, PlayParticleGround first logs how every entry's hit name compares with every
        /// collider under the point, and only then does its real work.
        /// </summary>
        [SerializeField] static bool DebugEffectLog = false;
        /// <summary>
        /// Length of the downward ray in PlayParticleGround, one eighth of the ground search
        /// length.
        /// </summary>
        const float  ParticleGroundSearchDistance = 0.5f;

        /// <summary>
        /// Builds every collection from scratch with new instances, so a second call replaces the
        /// earlier data instead of appending to it. No lookup or Play method can work before this
        /// has run once.
        /// </summary>
        public void Init()
        {
            Vector3Down = new Vector3(0.0f, -1.0f, 0.0f);
            //---------
            // キャラ
            // 薬品・オブジェクト/当たり判定
            effectCharacterAnimation_ = new List<Master.EffectCharacterAnimation>();
            effectCharacterAnimationAdditionalData_ = new List<EffectCharacterAnimationAdditionalData>();
            effectCharacterAnimationKeyForAvatarKeys_ = new Dictionary<string, List<int>>();
            // Expands each row as a cartesian product. For example, AvatarKeys "A, B",
            // ActionStrings "Walk", RayKeys "L,R", and one hit layer and one hit name give
            // 2×1×2×1×1 = 4 entries, and keys A and B each map to two indices.
            foreach (var (item, index) in Game.G.EffectCharacterAnimations.Select((item, index) => (item, index)))
            {
                // Splitting an empty field yields one empty string. An empty column therefore
                // still produces one entry with an empty value, and the row is never dropped.
                var avatarKeys = System.Array.ConvertAll(item.AvatarKeys.Split(','), p => p.Trim());
                foreach (var avatarKey in avatarKeys)
                {
                    var actionStrings = System.Array.ConvertAll(item.ActionStrings.Split(','), p => p.Trim());
                    foreach (var actionString in actionStrings)
                    {
                        var rayKeys = System.Array.ConvertAll(item.RayKeys.Split(','), p => p.Trim());
                        foreach (var rayKey in rayKeys)
                        {
                            var hitLayers = System.Array.ConvertAll(item.HitLayers.Split(','), p => p.Trim());
                            foreach (var hitLayer in hitLayers)
                            {
                                // Hit names are lowercased here because the lookups compare them
                                // with lowercased collider names.
                                var hitNames = System.Array.ConvertAll(item.HitNames.Split(','), p => p.Trim().ToLower());
                                foreach (var hitName in hitNames)
                                {
                                    // ---------
                                    // 配列用に名前を置いて
                                    if (!effectCharacterAnimationKeyForAvatarKeys_.ContainsKey(avatarKey))
                                    {
                                        effectCharacterAnimationKeyForAvatarKeys_.Add(avatarKey, new List<int>());
                                    }
                                    // Count read before the Add is the index the entry about to be
                                    // added will take. This has to come before the Adds to both
                                    // parallel lists so the map, the data list and the flag list
                                    // all agree.
                                    effectCharacterAnimationKeyForAvatarKeys_[avatarKey].Add(effectCharacterAnimation_.Count);
                                    // ---------
                                    // () ある場合は取り出す
                                    var hitName_ = hitName;
                                    // The lazy group takes the text inside the first pair of
                                    // parentheses only. "(grass)" becomes "grass", and "a(b)c"
                                    // becomes "b". Names with no parentheses pass through
                                    // unchanged.
                                    var match = System.Text.RegularExpressions.Regex.Match(hitName, @"\((.*?)\)", RegexOptions.Singleline);
                                    if (match.Success)
                                    {
                                        hitName_ = match.Groups[1].Value;
                                    }
                                    // ---------
                                    // データ
                                    Master.EffectCharacterAnimation data = new Master.EffectCharacterAnimation();
                                    data.AvatarKeys = avatarKey;
                                    data.ActionStrings = actionString;
                                    data.RayKeys = rayKey;
                                    // RayTypes is copied whole and not split, so every expanded
                                    // entry carries the row's full value.
                                    data.RayTypes = item.RayTypes;
                                    data.HitLayers = hitLayer;
                                    data.HitNames = hitName_;
                                        // Effect and sound lists stay unsplit, so each expanded
                                        // entry passes the complete comma list to Lottery or to
                                        // AudioSystem when it plays.
                                        data.EffectNames = item.EffectNames;
                                        data.SoundGroupName = item.SoundGroupName;
                                        data.SoundNames = item.SoundNames;
                                    effectCharacterAnimation_.Add(data);
                                    // --------
                                    // 追加データ
                                    var additionalData = new EffectCharacterAnimationAdditionalData();
                                    additionalData.SetOption(item.EffectGenerateOptions);
                                    // Receives the row's full HitLayers list, not the single
                                    // hitLayer of this entry. The layer mask is therefore the same
                                    // for every entry the row produced, while data.HitLayers holds
                                    // just one name.
                                    additionalData.SetHitLayer(item.HitLayers);
                                    additionalData.IsFootSteps = EffectSystemUtility.IsFootSteps(actionString);
                                    // True only when parentheses were found and stripped. Lookups
                                    // then test whether the collider name contains the hit name
                                    // instead of requiring equality: "(grass)" gives true with
                                    // "grass", while "grass" gives false.
                                    additionalData.IsCheckHitNamesContains = (hitName != hitName_);
                                    effectCharacterAnimationAdditionalData_.Add(additionalData);
                                }
                            }
                        }
                    }
                }
            }
            //---------
            // 薬品・オブジェクト/当たり判定・地面
            // 薬品・オブジェクト/当たり判定・地面/パーティクル
            effectAnimation_ = new List<Master.EffectAnimation>();
            effectAnimationKeyForSourceNames_ = new Dictionary<string, List<int>>();
            // Object rows get no lowercasing and no parenthesis handling, so PlayObjectEffect
            // needs exact, case-sensitive names. Sources "Fire, Ice", target "Slime" and layer
            // "Default" give two entries.
            foreach (var (item, index) in Game.G.EffectAnimations.Select((item, index) => (item, index)))
            {
                var sourceNames = System.Array.ConvertAll(item.SourceNames.Split(','), p => p.Trim());
                foreach (var sourceName in sourceNames)
                {
                    var targetNames = System.Array.ConvertAll(item.TargetNames.Split(','), p => p.Trim());
                    foreach (var targetName in targetNames)
                    {
                        var hitLayers = System.Array.ConvertAll(item.HitLayers.Split(','), p => p.Trim());
                        foreach (var hitLayer in hitLayers)
                        {
                            if (!effectAnimationKeyForSourceNames_.ContainsKey(sourceName))
                            {
                                effectAnimationKeyForSourceNames_.Add(sourceName, new List<int>());
                            }
                            // Index recorded before the Add, as in the character section, so the
                            // map points at the entry created just below.
                            effectAnimationKeyForSourceNames_[sourceName].Add(effectAnimation_.Count);
                            Master.EffectAnimation data = new Master.EffectAnimation();
                            data.SourceNames = sourceName;
                            data.TargetNames = targetName;
                            data.HitLayers = hitLayer;

                            data.EffectNames = item.EffectNames;
                            data.SoundGroupName = item.SoundGroupName;
                            data.SoundNames = item.SoundNames;
                            effectAnimation_.Add(data);
                        }
                    }
                }
            }
            //-------
            // 薬品・オブジェクト/当たり判定・地面/追加
            effectAdditionalGround_ = new List<Master.EffectAdditionalGround>();
            effectAdditionalGroundAdditionalData_ = new List<EffectAdditionalGroundAdditionalData>();
            effectAdditionalGroundKeyForSourceNames_ = new Dictionary<string, List<int>>();
            // Each row expands over source names × hit names only. The exclusion names are not
            // split, so one exclusion per row applies to every entry it produces.
            foreach (var (item, index) in Game.G.EffectAdditionalGrounds.Select((item, index) => (item, index)))
            {
                var sourceNames = System.Array.ConvertAll(item.SourceNames.Split(','), p => p.Trim());
                foreach (var sourceName in sourceNames)
                {
                    var hitNames = System.Array.ConvertAll(item.HitNames.Split(','), p => p.Trim().ToLower());
                    foreach (var hitName in hitNames)
                    {
                        // ---------
                        // () ある場合は取り出す
                        var hitName_ = hitName;
                        var match = System.Text.RegularExpressions.Regex.Match(hitName, @"\((.*?)\)", RegexOptions.Singleline);
                        if (match.Success)
                        {
                            hitName_ = match.Groups[1].Value;
                        }
                        // Exclusion names are trimmed and lowercased whole, then have their
                        // parentheses removed the same way as hit names. This is recomputed for
                        // each hit name, with the same result each time.
                        var effectExclusionHitName = item.EffectExclusionHitName.Trim().ToLower();
                        var effectExclusionHitName_ = effectExclusionHitName;
                        match = System.Text.RegularExpressions.Regex.Match(effectExclusionHitName, @"\((.*?)\)", RegexOptions.Singleline);
                        if (match.Success)
                        {
                            effectExclusionHitName_ = match.Groups[1].Value;
                        }
                        var soundExclusionHitName = item.SoundExclusionHitName.Trim().ToLower();
                        var soundExclusionHitName_ = soundExclusionHitName;
                        match = System.Text.RegularExpressions.Regex.Match(soundExclusionHitName, @"\((.*?)\)", RegexOptions.Singleline);
                        if (match.Success)
                        {
                            soundExclusionHitName_ = match.Groups[1].Value;
                        }
                        // --------
                        // 配列用に名前を置いて
                        if (!effectAdditionalGroundKeyForSourceNames_.ContainsKey(sourceName))
                        {
                            effectAdditionalGroundKeyForSourceNames_.Add(sourceName, new List<int>());
                        }
                        // Recorded before the Adds below so the map index matches both
                        // effectAdditionalGround_ and its flag list.
                        effectAdditionalGroundKeyForSourceNames_[sourceName].Add(effectAdditionalGround_.Count);
                        Master.EffectAdditionalGround data = new Master.EffectAdditionalGround();
                        data.HitNames = hitName_;

                        data.EffectExclusionHitName = effectExclusionHitName_;
                        data.EffectNames = item.EffectNames;

                        data.SoundExclusionHitName = soundExclusionHitName_;
                        data.SoundGroupName = item.SoundGroupName;
                        data.SoundNames = item.SoundNames;
                        effectAdditionalGround_.Add(data);

                        // --------
                        // 追加データ
                        var additionalData = new EffectAdditionalGroundAdditionalData();
                        // Each flag is true only when its name had parentheses. That turns the
                        // matching test in GroundPlayObjectEffect into a substring check.
                        additionalData.IsCheckHitNamesContains = (hitName != hitName_);
                        additionalData.IsCheckEffectExclusionHitNameContains = (effectExclusionHitName != effectExclusionHitName_);
                        additionalData.IsCheckSoundExclusionHitNameContains = (soundExclusionHitName != soundExclusionHitName_);
                        effectAdditionalGroundAdditionalData_.Add(additionalData);
                    }
                }
            }
            //-------
            // 薬品・オブジェクト/当たり判定・地面/追加/パーティクル
            effectAdditionalParticle_ = new List<Master.EffectAdditionalParticle>();
            effectAdditionalParticleAdditionalData_ = new List<EffectAdditionalParticleAdditionalData>();
            effectAdditionalParticleKeyForSourceNames_ = new Dictionary<string, List<int>>();
            // Same expansion, lowercasing, parenthesis handling and parallel-list order as the
            // ground section above.
            foreach (var (item, index) in Game.G.EffectAdditionalParticles.Select((item, index) => (item, index)))
            {
                var sourceNames = System.Array.ConvertAll(item.SourceNames.Split(','), p => p.Trim());
                foreach (var sourceName in sourceNames)
                {
                    var hitNames = System.Array.ConvertAll(item.HitNames.Split(','), p => p.Trim().ToLower());
                    foreach (var hitName in hitNames)
                    {
                        // ---------
                        // () ある場合は取り出す
                        var hitName_ = hitName;
                        var match = System.Text.RegularExpressions.Regex.Match(hitName, @"\((.*?)\)", RegexOptions.Singleline);
                        if (match.Success)
                        {
                            hitName_ = match.Groups[1].Value;
                        }
                        var effectExclusionHitName = item.EffectExclusionHitName.Trim().ToLower();
                        var effectExclusionHitName_ = effectExclusionHitName;
                        match = System.Text.RegularExpressions.Regex.Match(effectExclusionHitName, @"\((.*?)\)", RegexOptions.Singleline);
                        if (match.Success)
                        {
                            effectExclusionHitName_ = match.Groups[1].Value;
                        }
                        var soundExclusionHitName = item.SoundExclusionHitName.Trim().ToLower();
                        var soundExclusionHitName_ = soundExclusionHitName;
                        match = System.Text.RegularExpressions.Regex.Match(soundExclusionHitName, @"\((.*?)\)", RegexOptions.Singleline);
                        if (match.Success)
                        {
                            soundExclusionHitName_ = match.Groups[1].Value;
                        }
                        // --------
                        // 配列用に名前を置いて
                        if (!effectAdditionalParticleKeyForSourceNames_.ContainsKey(sourceName))
                        {
                            effectAdditionalParticleKeyForSourceNames_.Add(sourceName, new List<int>());
                        }
                        // Recorded before the Adds below so the map index matches both
                        // effectAdditionalParticle_ and its flag list.
                        effectAdditionalParticleKeyForSourceNames_[sourceName].Add(effectAdditionalParticle_.Count);
                        Master.EffectAdditionalParticle data = new Master.EffectAdditionalParticle();
                        data.HitNames = hitName_;

                        data.EffectExclusionHitName = effectExclusionHitName_;
                        data.EffectNames = item.EffectNames;

                        data.SoundExclusionHitName = soundExclusionHitName_;
                        data.SoundGroupName = item.SoundGroupName;
                        data.SoundNames = item.SoundNames;
                        effectAdditionalParticle_.Add(data);

                        // --------
                        // 追加データ
                        var additionalData = new EffectAdditionalParticleAdditionalData();
                        additionalData.IsCheckHitNamesContains = (hitName != hitName_);
                        additionalData.IsCheckEffectExclusionHitNameContains = (effectExclusionHitName != effectExclusionHitName_);
                        additionalData.IsCheckSoundExclusionHitNameContains = (soundExclusionHitName != soundExclusionHitName_);
                        effectAdditionalParticleAdditionalData_.Add(additionalData);
                    }
                }
            }

            //---------
            // アニメーション/ブレンドツリー

            var tmpBlendTreeParams = new List<BlendTreeParams>();
            // One BlendTreeParams per row, kept in table order.
            foreach (var (item, index) in Game.G.AnimationBlendTreeParams.Select((item, index) => (item, index)))
            {
                tmpBlendTreeParams.Add(new BlendTreeParams(item.BlendTreeString, item.FloatXValue, item.FloatYValue));
            }
            blendTreeParams_ = tmpBlendTreeParams.ToArray();


            //---------
            // マスタ参照用
            isReady_ = true;
        }
        /// <summary>
        /// Uses the preset found for effectName. When none is returned, it falls back to a preset
        /// that uses effectName as the asset name with scale 1. The preset's scale multiplies the
        /// created object's existing local scale.
        /// </summary>
        async UniTaskVoid SpawnEffect(string effectName, Vector3 position, Quaternion rotation)
        {
            var presetData = Game.G.FindEffectPresetById(effectName, false) ?? new Master.EffectPreset()
            {
                EffectAssetsName = effectName,
                Scale = 1.0f,
            };
            // The token source is local to this call and nothing else holds it.
            var cts = new CancellationTokenSource();
            var effectObject = await Toybox.Instance.CreateEffect(presetData.EffectAssetsName, cts.Token);
            effectObject.transform.position = position;
            effectObject.transform.rotation = rotation;
            // A prefab scale of (1, 2, 1) with a preset scale of 1.5 gives (1.5, 3, 1.5).
            var scale = effectObject.transform.localScale * presetData.Scale;
            effectObject.transform.SetLocalScale(scale);
        }
        /// <summary>
        /// Same as the overload above, except that rotation is left as created.
        /// </summary>
        async UniTaskVoid SpawnEffect(string effectName, Vector3 position)
        {
            var presetData = Game.G.FindEffectPresetById(effectName, false) ?? new Master.EffectPreset()
            {
                EffectAssetsName = effectName,
                Scale = 1.0f,
            };
            var cts = new CancellationTokenSource();
            var effectObject = await Toybox.Instance.CreateEffect(presetData.EffectAssetsName, cts.Token);
            effectObject.transform.position = position;
            var scale = effectObject.transform.localScale * presetData.Scale;
            effectObject.transform.SetLocalScale(scale);
        }
        /// <summary>
        /// Started without awaiting, so this returns before the effect object exists.
        /// </summary>
        public void PlayEffect(string effectName, Vector3 position)
        {
            SpawnEffect(effectName, position).Forget();
        }
        /// <summary>
        /// Reads entry effectCharacterAnimationsIndex directly, so the index must be valid in
        /// effectCharacterAnimation_. An empty effect list or sound list after trimming skips that
        /// half only.
        /// </summary>
        public void PlayActorEffect(string avatarKey, GameObject sourceObject, Vector3 hitPoint, int effectCharacterAnimationsIndex)
        {
            string effectNames = effectCharacterAnimation_[effectCharacterAnimationsIndex].EffectNames.Trim();
            if (effectNames != "")
            {
                // The entry's whole comma list goes to Lottery, and whatever name it returns is
                // spawned at hitPoint.
                SpawnEffect(AudioSystem.RandomUtility.Lottery(effectNames), hitPoint).Forget();
            }

            string soundNames = effectCharacterAnimation_[effectCharacterAnimationsIndex].SoundNames.Trim();
            if (soundNames != "")
            {
                // Passes avatarKey and the full sound list, with sourceObject as the third
                // argument.
                AudioSystem.Instance.PlaySe(avatarKey, soundNames, sourceObject);
            }
        }
        /// <summary>
        /// Like PlayActorEffect, but the effect takes the given rotation and the sound goes through
        /// PlayFootsteps along with the entry's SoundGroupName.
        /// </summary>
        public void PlayActorFootstepsEffect(string avatarKey, GameObject sourceObject, Vector3 hitPoint, Quaternion rotation, int effectCharacterAnimationIndex)
        {
            string effectNames = effectCharacterAnimation_[effectCharacterAnimationIndex].EffectNames.Trim();
            if (effectNames != "")
            {
                SpawnEffect(AudioSystem.RandomUtility.Lottery(effectNames), hitPoint, rotation).Forget();
            }

            string soundNames = effectCharacterAnimation_[effectCharacterAnimationIndex].SoundNames.Trim();
            if (soundNames != "")
            {
                AudioSystem.Instance.PlayFootsteps(effectCharacterAnimation_[effectCharacterAnimationIndex].SoundGroupName, avatarKey, soundNames, sourceObject);
            }
            else
            {
                // With no sound names configured, a fixed "Bare" group and fixed sound name are
                // used instead, so every call still makes one PlayFootsteps call.
                AudioSystem.Instance.PlayFootsteps("Bare", avatarKey, "067_Laiosaruki", sourceObject);
            }
        }
        /// <summary>
        /// Plays every entry whose source matches name and whose target equals targetObject.name;
        /// there is no early exit, so several entries can fire at once. Effects spawn at the
        /// source's position, and sounds are tied to sourceObject.
        /// </summary>
        public void PlayObjectEffect(string name, GameObject sourceObject, GameObject targetObject)
        {
            // Unity appends "(Clone)" to instantiated copies. Removing it lets "Rock(Clone)" find
            // entries for "Rock". The target name is not stripped, so a cloned target matches only
            // if the table spells out the suffix.
            name = name.Replace("(Clone)", "");
            if (effectAnimationKeyForSourceNames_.ContainsKey(name))
            {
                foreach (var index in effectAnimationKeyForSourceNames_[name])
                {
                    if (effectAnimation_[index].TargetNames == targetObject.name)
                    {
                        if (effectAnimation_[index].EffectNames != "")
                        {
                            SpawnEffect(AudioSystem.RandomUtility.Lottery(effectAnimation_[index].EffectNames), sourceObject.transform.position).Forget();
                        }
                        if (effectAnimation_[index].SoundNames != "")
                        {
                            AudioSystem.Instance.PlaySeG(effectAnimation_[index].SoundGroupName, effectAnimation_[index].SoundNames, sourceObject);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reduces skillName to its bracketed tag and targetName to the text before the first
        /// colon, then plays every matching entry at hurtPosition.
        /// </summary>
        public void PlayObjectEffect(string skillName, string targetName, Vector3 hurtPosition, Vector3 hitPosition)
        {
            // Example: "[Fire] Ball" becomes "[Fire  Ball", splits to "[Fire", and ends as "Fire".
            // A name with no brackets keeps its text up to the first space.
            skillName = skillName.Replace("]", " ").Split(' ')[0].Replace("[", "");
            // Example: "Slime:3" becomes "Slime". A name with no colon is kept whole.
            targetName = targetName.Split(':')[0];
            if (effectAnimationKeyForSourceNames_.ContainsKey(skillName))
            {
                foreach (var index in effectAnimationKeyForSourceNames_[skillName])
                {
                    if (effectAnimation_[index].TargetNames == targetName)
                    {
                        if (effectAnimation_[index].EffectNames != "")
                        {
                            SpawnEffect(AudioSystem.RandomUtility.Lottery(effectAnimation_[index].EffectNames), hurtPosition).Forget();
                        }
                        if (effectAnimation_[index].SoundNames != "")
                        {
                            // This overload places the sound at hurtPosition instead of on an
                            // object.
                            AudioSystem.Instance.PlaySeG(effectAnimation_[index].SoundGroupName, effectAnimation_[index].SoundNames, hurtPosition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns UniTask rather than UniTaskVoid, but its caller still starts it without
        /// awaiting. The token comes from GetCancellationTokenOnDestroy, so creation is cancelled
        /// if this component is destroyed.
        /// </summary>
        async UniTask SpawnEffect(string effectName, Vector3 position, Vector3 lookAtPosition, Vector3 objectPosition)
        {
            var effectObject = await Toybox.Instance.CreateEffect(effectName, this.GetCancellationTokenOnDestroy());
            effectObject.transform.position = position;
            // LookAt runs while the object sits at position and the position changes afterwards.
            // The facing is therefore the direction from position toward lookAtPosition, even
            // though the object ends up at objectPosition.
            effectObject.transform.LookAt(lookAtPosition);
            effectObject.transform.position = objectPosition;
            effectObject.SetActive(true);
        }
        /// <summary>
        /// Finds the ground under lookAtPosition and plays the first entry for name whose hit name
        /// matches a collider hit there. The effect and the sound can each be suppressed separately
        /// by exclusion names.
        /// </summary>
        public void GroundPlayObjectEffect(string name, Vector3 position, Vector3 lookAtPosition)
        {
            // When IsZero is true for either vector, nothing is cast or played.
            if (position.IsZero() || lookAtPosition.IsZero())
            {
                return;
            }
            if (!effectAdditionalGroundKeyForSourceNames_.ContainsKey(name))
            {
                return;
            }
            // A layer mask with every bit set except bit 2.
            var mask = -5;
            // The ray starts at lookAtPosition, not at position, and points straight down.
            var ray = new Ray(lookAtPosition, Vector3.down);
            // At most 10 hits are kept and the rest are dropped. Triggers are ignored, and the
            // hits come back in no guaranteed order.
            var rayHitsCount = Physics.RaycastNonAlloc(ray, groundRayHits_, GroundSearchDistance, mask, QueryTriggerInteraction.Ignore);
            if (rayHitsCount > 0)
            {
                // Entries are tried in table order, and for each entry every hit is tried. The
                // first entry with any matching hit wins, and later entries are never checked.
                foreach (var index in effectAdditionalGroundKeyForSourceNames_[name])
                {
                    for (int i = 0; i < rayHitsCount; i++)
                    {
                        // Collider names are lowercased to match the lowercased hit names built in
                        // Init.
                        var targetName = groundRayHits_[i].collider.name.ToLower();
                        bool isSameObject = false;

                        if (effectAdditionalGroundAdditionalData_[index].IsCheckHitNamesContains)
                        {
                            isSameObject = targetName.Contains(effectAdditionalGround_[index].HitNames);
                        }
                        else
                        {
                            isSameObject = (targetName == effectAdditionalGround_[index].HitNames);
                        }
                        if (isSameObject)
                        {
                            // Example: lookAtPosition (2, 1, 3) with a hit at y 0.2 gives (2, 0.2,
                            // 3), placing the effect and sound on the ground under the look
                            // target.
                            var newPosition = new Vector3(lookAtPosition.x, groundRayHits_[i].point.y, lookAtPosition.z);
                            if (effectAdditionalGround_[index].EffectNames != "")
                            {
                                // isSameObject is reused here to mean that the collider matches
                                // the exclusion name. True suppresses only the effect, and the
                                // sound check below recomputes the value on its own.
                                if (effectAdditionalGroundAdditionalData_[index].IsCheckEffectExclusionHitNameContains)
                                {
                                    isSameObject = targetName.Contains(effectAdditionalGround_[index].EffectExclusionHitName);
                                }
                                else
                                {
                                    isSameObject = (targetName == effectAdditionalGround_[index].EffectExclusionHitName);
                                }
                                if (!isSameObject)
                                {
                                    // The look target is raised or lowered to position's height,
                                    // so the effect faces horizontally from position toward
                                    // lookAtPosition. Example: position (0, 1, 0) and
                                    // lookAtPosition (2, 1, 3) face along (2, 0, 3).
                                    SpawnEffect(AudioSystem.RandomUtility.Lottery(effectAdditionalGround_[index].EffectNames), position, new Vector3(lookAtPosition.x, position.y, lookAtPosition.z), newPosition).Forget();
                                }
                            }
                            if (effectAdditionalGround_[index].SoundNames != "")
                            {
                                if (effectAdditionalGroundAdditionalData_[index].IsCheckSoundExclusionHitNameContains)
                                {
                                    isSameObject = targetName.Contains(effectAdditionalGround_[index].SoundExclusionHitName);
                                }
                                else
                                {
                                    isSameObject = (targetName == effectAdditionalGround_[index].SoundExclusionHitName);
                                }
                                if (!isSameObject)
                                {
                                    AudioSystem.Instance.PlaySeG(effectAdditionalGround_[index].SoundGroupName, effectAdditionalGround_[index].SoundNames, newPosition);
                                }
                            }
                            // Returns after the first matching hit even when both effect and sound
                            // were excluded.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes an object from EffectPool with _cts's token and places it at position. It turns
        /// the object to a random angle around the up axis and scales it horizontally by scale.
        /// velocity only steers the gizmo arrow.
        /// </summary>
        async UniTaskVoid SpawnEffect(string effectName, Vector3 position, Vector3 velocity, float scale)
        {
            var effectObject = await EffectPool.Get(_cts.Token, effectName);
            effectObject.transform.position = position;
            // The integer Range excludes its upper bound, so the angle is a whole number of
            // degrees from 0 to 359.
            effectObject.transform.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.up);
            var localScale = effectObject.transform.localScale * scale;
            // Only x and z are scaled, and y is forced to 1. A localScale of (2, 5, 2) with scale
            // 1.5 gives (3, 1, 3).
            localScale.y = 1.0f;
            effectObject.transform.SetLocalScale(localScale);
            effectObject.SetActiveEx(true);

            // Only objects that have an EasyDecalShaderController get CanPool set; any others are
            // left as they come from the pool.
            if (effectObject.TryGetComponent(out EasyDecalShaderController decal))
            {
                decal.CanPool = true;
            }

            RenriRia.GameGizmos.Instance.AddSetting("SpawnEffect", RenriRia.GameGizmos.GizmosType.Arrow, new Color(0.8f, 0.8f, 0.2f, 0.6f), 5f);
            // velocity is normalized and stretched to length 3, so only its direction shows in the
            // arrow.
            RenriRia.GameGizmos.Instance.Add("SpawnEffect", position, velocity.normalized * 3f);
        }
        /// <summary>
        /// Casts 0.5 units down from position, plays the first entry for name whose hit name
        /// matches a collider there, and filters the effect and sound separately by exclusion
        /// names. The gizmo calls run on every call, before any lookup.
        /// </summary>
        public void PlayParticleGround(string name, Vector3 position, Vector3 velocity, float scale)
        {
            RenriRia.GameGizmos.Instance.AddSetting("PlayParticleGround", RenriRia.GameGizmos.GizmosType.Arrow, new Color(0.0f, 0.5f, 0.0f, 0.6f), 5f);
            RenriRia.GameGizmos.Instance.Add("PlayParticleGround", position, Vector3Down);

            // This logging pass is separate from the real pass below and overwrites the same hit
            // buffer before the real pass reuses it.
            if (DebugEffectLog)
            {
                if (!effectAdditionalParticleKeyForSourceNames_.ContainsKey(name))
                {
                    // These early returns change nothing. A missing key also makes the real pass
                    // return, and the -1 mask here covers every layer the real pass's -5 mask
                    // does, so zero hits here means zero hits there.
                    Debug.Log($"== [PlayParticleGround] base name `{name}` >> no source name (`{effectAdditionalParticleKeyForSourceNames_}`)");
                    return;
                }
                var ray2 = new Ray(position, Vector3Down);
                // Mask -1 includes all layers, so this pass can log hits that the real pass
                // ignores.
                int rayHitsCount2 = Physics.RaycastNonAlloc(ray2, particleGroundRayHits_, ParticleGroundSearchDistance, -1, QueryTriggerInteraction.Ignore);

                if (rayHitsCount2 == 0)
                {
                    Debug.Log("== [PlayParticleGround] base name `" + name + "` >> no rayHitsCount2");
                    return;
                }
                var sb = new StringBuilder();
                sb.AppendLine("== [PlayParticleGround] base name `" + name + "` ======================");
                // Always true at this point, because the zero-hit case returned above.
                if (rayHitsCount2 > 0)
                {
                    foreach (var index in effectAdditionalParticleKeyForSourceNames_[name])
                    {
                        for (int i = 0; i < rayHitsCount2; i++)
                        {
                            var targetName = particleGroundRayHits_[i].collider.name.ToLower();

                            if (effectAdditionalParticleAdditionalData_[index].IsCheckHitNamesContains)
                            {
                                var isSameObject = targetName.Contains(effectAdditionalParticle_[index].HitNames);
                                sb.AppendLine($">> ({index}/{i}) EffectNames:`{effectAdditionalParticle_[index].EffectNames}` <<= targetName:`{targetName}` == HitNames:`{effectAdditionalParticle_[index].HitNames}` => {isSameObject}");
                            }
                            else
                            {
                                var isSameObject = (targetName == effectAdditionalParticle_[index].HitNames);
                                sb.AppendLine($">> ({index}/{i})  EffectNames:`{effectAdditionalParticle_[index].EffectNames}` <<= targetName:`{targetName}` == HitNames:`{effectAdditionalParticle_[index].HitNames}` => {isSameObject}");
                            }
                        }
                    }
                }
                Debug.Log(sb.ToString());
            }
            if (!effectAdditionalParticleKeyForSourceNames_.ContainsKey(name))
            {
                return;
            }
            var ray = new Ray(position, Vector3Down);
            // The same one-bit-cleared mask used in GroundPlayObjectEffect, with a 16-entry
            // buffer.
            var rayHitsCount = Physics.RaycastNonAlloc(ray, particleGroundRayHits_, ParticleGroundSearchDistance, -5, QueryTriggerInteraction.Ignore);
            if (rayHitsCount > 0)
            {
                // Entries are tried in table order and hits in buffer order. The first match
                // decides, as in GroundPlayObjectEffect.
                foreach (var index in effectAdditionalParticleKeyForSourceNames_[name])
                {
                    for (int i = 0; i < rayHitsCount; i++)
                    {
                        var targetName = particleGroundRayHits_[i].collider.name.ToLower();
                        bool isSameObject = false;

                        if (effectAdditionalParticleAdditionalData_[index].IsCheckHitNamesContains)
                        {
                            isSameObject = targetName.Contains(effectAdditionalParticle_[index].HitNames);
                        }
                        else
                        {
                            isSameObject = (targetName == effectAdditionalParticle_[index].HitNames);
                        }
                        if (isSameObject)
                        {
                            if (effectAdditionalParticle_[index].EffectNames != "")
                            {
                                if (effectAdditionalParticleAdditionalData_[index].IsCheckEffectExclusionHitNameContains)
                                {
                                    isSameObject = targetName.Contains(effectAdditionalParticle_[index].EffectExclusionHitName);
                                }
                                else
                                {
                                    isSameObject = (targetName == effectAdditionalParticle_[index].EffectExclusionHitName);
                                }
                                if (!isSameObject)
                                {
                                    // Spawned at the query position itself, not at the hit point.
                                    SpawnEffect(AudioSystem.RandomUtility.Lottery(effectAdditionalParticle_[index].EffectNames), position, velocity, scale).Forget();
                                }
                            }
                            if (effectAdditionalParticle_[index].SoundNames != "")
                            {
                                if (effectAdditionalParticleAdditionalData_[index].IsCheckSoundExclusionHitNameContains)
                                {
                                    isSameObject = targetName.Contains(effectAdditionalParticle_[index].SoundExclusionHitName);
                                }
                                else
                                {
                                    isSameObject = (targetName == effectAdditionalParticle_[index].SoundExclusionHitName);
                                }
                                if (!isSameObject)
                                {
                                    // The cast chooses the GameObject overload of PlaySeG, so this
                                    // sound is tied to no object and no position.
                                    AudioSystem.Instance.PlaySeG(effectAdditionalParticle_[index].SoundGroupName, effectAdditionalParticle_[index].SoundNames, (GameObject)null);
                                }
                            }
                            // Stops after the first matching hit even if both effect and sound
                            // were excluded.
                            return;
                        }
                    }
                }
            }
        }
        #endregion
        #region data
        /// <summary>
        /// Extra data for each character entry: how the effect is oriented, whether it is laid
        /// parallel to the ground, the layer mask and the name-matching mode.
        /// </summary>
        public class EffectCharacterAnimationAdditionalData
        {
            /// <summary>
            /// Tokens are trimmed, lowercased and read left to right, and unknown tokens are
            /// ignored. "Body" and "RayObject" overwrite each other, so the last one wins. "Body,
            /// Ground" gives Body and Ground, while "rayobject, body" gives Body.
            /// </summary>
            public void SetOption(string effectGenerateOptions)
            {
                var split = effectGenerateOptions.Split(',')
                    .Select(s => s.Trim().ToLower())
                    .Where(s => !string.IsNullOrEmpty(s));

                foreach (var s in split)
                {
                    switch (s)
                    {
                        case "body":
                            rotateInfo = RotateInfo.Body;
                            break;
                        case "rayobject":
                            rotateInfo = RotateInfo.RayObject;
                            break;
                        case "ground":
                            parallelInfo = ParallelInfo.Ground;
                            break;
                    }
                }
            }
            /// <summary>
            /// Builds HitLayer left to right, so order matters. "any, !water" sets every bit except
            /// bit 2 and then clears the water layer. "water, none" ends at 0. "!water" on its own
            /// clears a bit that is already 0.
            /// </summary>
            public void SetHitLayer(string hitLayers)
            {
                var split = hitLayers.Split(',')
                    .Select(s => s.Trim().ToLower())
                    .Where(s => !string.IsNullOrEmpty(s));

                foreach (var s in split)
                {
                    // A lone "!" is skipped before the prefix check below could read it as a layer
                    // to remove.
                    if (s == "!") // 何もしない優先
                    {
                        continue;
                    }
                    else if (s == "" || s == "any")
                    {
                        // ORs in the same mask with only bit 2 cleared that the raycasts use.
                        HitLayer |= -5;
                    }
                    else if (s == "none")
                    {
                        // Wipes every layer added before it, though tokens after it still apply.
                        HitLayer = 0;
                    }
                    // `!`から始まったら、NameをReverse
                    else if (s[0] == '!')
                    {
                        // The text after the "!" is treated as a layer name, and that layer's bits
                        // are cleared from the mask built so far.
                        HitLayer &= ~LayerMask.GetMask(s.Substring(1));
                    }
                    else
                        HitLayer |= LayerMask.GetMask(s);
                }
            }
            /// <summary>
            /// 向く方向
            /// </summary>
            public RotateInfo rotateInfo = RotateInfo.None;
            public enum RotateInfo
            {
                None,
                /// <summary>
                /// Body
                /// </summary>
                Body,
                /// <summary>
                /// エフェクト自身の向く方向
                /// </summary>
                RayObject,
            }

            /// <summary>
            /// 並列
            /// </summary>
            public ParallelInfo parallelInfo = ParallelInfo.None;
            public enum ParallelInfo
            {
                None,
                /// <summary>
                /// 地面
                /// </summary>
                Ground,
            }

            /// <summary>
            /// ヒットレイヤー
            /// </summary>
            public int HitLayer = 0;
            /// <summary>
            /// 足音
            /// </summary>
            public bool IsFootSteps = false;
            // ヒット名
            public bool IsCheckHitNamesContains = false;
        }

        /// <summary>
        /// A blend-tree name paired with a 2D point.
        /// </summary>
        public class BlendTreeParams
        {
            public string blendTreeString;
            public Vector2 position;

            public BlendTreeParams(string blendTreeString, float x, float y)
            {
                // Trimmed on the way in, so stray spaces in the table do not stop a later
                // comparison from matching.
                this.blendTreeString = blendTreeString.Trim();
                position = new Vector2(x, y);
            }
            /// <summary>
            /// Both sides are trimmed and compared case-sensitively.
            /// </summary>
            public bool IsSameBlendTreeString(string blendTreeString) => this.blendTreeString == blendTreeString.Trim();
            /// <summary>
            /// Squared distance, which avoids a square root. Comparisons between distances keep
            /// their order. Position (4, 6) and pos (1, 2) differ by (-3, -4), giving 25.
            /// </summary>
            public float SqrMagnitude(Vector2 pos) => Vector2.SqrMagnitude(pos - position);
        }

        /// <summary>
        /// Built in Init and read in GroundPlayObjectEffect to choose Contains or equality for the
        /// hit, effect-exclusion and sound-exclusion names.
        /// </summary>
        public class EffectAdditionalGroundAdditionalData
        {
            public bool IsCheckHitNamesContains = false;
            public bool IsCheckEffectExclusionHitNameContains = false;
            public bool IsCheckSoundExclusionHitNameContains = false;
        }
        RayDistanceCompare Comparison = new RayDistanceCompare();
        /// <summary>
        /// Reused by every ground query instead of allocating. Its contents describe only the most
        /// recent cast, and at most 10 hits fit.
        /// </summary>
        RaycastHit[] groundRayHits_ = new RaycastHit[10];
        /// <summary>
        /// Shared by both raycasts in PlayParticleGround, and holds up to 16 hits.
        /// </summary>
        RaycastHit[] particleGroundRayHits_ = new RaycastHit[16];

        /// <summary>
        /// Supplies the token that the pooled SpawnEffect passes to EffectPool.Get.
        /// </summary>
        readonly CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Same three Contains-or-equality flags as the ground version, read by PlayParticleGround.
        /// </summary>
        public class EffectAdditionalParticleAdditionalData
        {
            public bool IsCheckHitNamesContains = false;
            public bool IsCheckEffectExclusionHitNameContains = false;
            public bool IsCheckSoundExclusionHitNameContains = false;
        }
        #endregion
    }
}
