/*
 * Lets callers set Animator parameters by name, checking each name and its type against the
 * controller's declared parameters, and sends a value only when it differs from the last one sent
 * through this wrapper. The name-to-parameter table is built lazily on the first read of
 * AnimatorParams. Every value sent is kept in a per-name cache, and the getters read only that
 * cache, so they return the default for any name never successfully set here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CharacterSystem
{
    internal class AnimatorParameter
    {
        // Animator のパラメータとキャッシュ用のデータを管理するためのクラス
        // 変更された時のみ Animator に値を送る
        private class ParamData
        {
            /// <summary>
            /// One ParamData exists per name and holds all three slots, but each Set overload reads
            /// and writes only the slot of its own type.
            /// </summary>
            public int IntValue;
            public float FloatValue;
            public bool BoolValue;
        }

        Animator animator_;

        /// <summary>
        /// Stays null until AnimatorParams is first read, so the Animator's parameter list is read
        /// at most once per instance.
        /// </summary>
        Dictionary<string, AnimatorControllerParameter> animatorParams_;

        public Dictionary<string, AnimatorControllerParameter> AnimatorParams
        {
            get
            {
                if (animatorParams_ == null)
                {
                    animatorParams_ = new Dictionary<string, AnimatorControllerParameter>();
                    // Parameters are read once, so a controller swapped in later is not reflected;
                    // on duplicate names the indexer keeps the last one.
                    foreach (var param in animator_.parameters)
                    {
                        animatorParams_[param.name] = param;
                    }
                }

                return animatorParams_;
            }
        }

        // 変更された時のみ Animator に送るためのキャッシュ
        // IL2CPP差異吸収の為intのObject譲りのGetHashCodeを使用しない
        Dictionary<string, ParamData> cacheAnimeParams_ = new Dictionary<string, ParamData>();

        public AnimatorParameter(Animator animator)
        {
            animator_ = animator;
        }

        /// <summary>
        /// Reads only the cache and never queries the Animator.
        /// </summary>
        public float GetFloat(string name, float defaultValue = 0)
        {
            if (cacheAnimeParams_.TryGetValue(name, out var value))
            {
                return value.FloatValue;
            }

            return defaultValue;
        }

        public int GetInt(string name, int defaultValue = 0)
        {
            if (cacheAnimeParams_.TryGetValue(name, out var value))
            {
                return value.IntValue;
            }

            return defaultValue;
        }

        public bool GetBool(string name, bool defaultValue = false)
        {
            if (cacheAnimeParams_.TryGetValue(name, out var value))
            {
                return value.BoolValue;
            }

            return defaultValue;
        }

        /// <summary>
        /// Triggers are not cached, so each call fires again; an unknown name or a non-trigger
        /// parameter is ignored silently.
        /// </summary>
        public void Set(string name)
        {
            if (AnimatorParams.TryGetValue(name, out var param) &&
                param.type == AnimatorControllerParameterType.Trigger)
            {
                animator_.SetTrigger(param.nameHash);
            }
        }

        // Bool のパラメータを設定
        public bool Set(string name, bool value)
        {
            if (AnimatorParams.TryGetValue(name, out var param) &&
                param.type == AnimatorControllerParameterType.Bool)
            {
                // The return value is false both for an unchanged value and for an unknown or
                // mistyped name, so callers cannot tell the two apart.
                if (cacheAnimeParams_.TryGetValue(name, out var cacheValue))
                {
                    if (cacheValue.BoolValue == value) { return false; }
                    cacheValue.BoolValue = value;
                }
                else
                {
                    // The first Set for a name always reaches the Animator, even if it already
                    // holds that value.
                    cacheAnimeParams_.Add(name, new ParamData() { BoolValue = value });
                }

                // nameHash is taken from the controller's parameter entry, so no string hashing
                // happens per call.
                animator_.SetBool(param.nameHash, value);
                return true;
            }

            return false;
        }

        // Int のパラメータを設定
        public bool Set(string name, int value)
        {
            if (AnimatorParams.TryGetValue(name, out var param) &&
                param.type == AnimatorControllerParameterType.Int)
            {
                if (cacheAnimeParams_.TryGetValue(name, out var cacheValue))
                {
                    if (cacheValue.IntValue == value) { return false; }
                    cacheValue.IntValue = value;
                }
                else
                {
                    cacheAnimeParams_.Add(name, new ParamData() { IntValue = value });
                }

                animator_.SetInteger(param.nameHash, value);
                return true;
            }

            return false;
        }

        // Float のパラメータを設定
        public bool Set(string name, float value)
        {
            if (AnimatorParams.TryGetValue(name, out var param) &&
                param.type == AnimatorControllerParameterType.Float)
            {
                if (cacheAnimeParams_.TryGetValue(name, out var cacheValue))
                {
                    // Floats are compared exactly, so 0.5f followed by 0.5000001f counts as a
                    // change and is sent.
                    if (cacheValue.FloatValue == value) { return false; }
                    cacheValue.FloatValue = value;
                }
                else
                {
                    cacheAnimeParams_.Add(name, new ParamData() { FloatValue = value });
                }

                animator_.SetFloat(param.nameHash, value);
                return true;
            }

            return false;
        }
    }
}
