/*
 * A scalable light region. Setup copies LightSetting and both blend durations onto the
 * LocalDirectionLightEventTrigger on the given GameObject, and IScalable.Apply stretches that
 * object by Scale and HeightScale. A null GameObject makes Setup return without work. Both
 * durations default to 1, and HeightScale defaults to 1 with a private setter.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Quabetro.Dungeon;


namespace Quabetro.Dungeon.Tiled
{
    public class LocalDirectionLight : Object, IScalable
    {
        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
        {
            return (palette.LocalDirectionLight, string.Empty);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="g"></param>
        public override void Setup(GameObject g)
        {
            if (g == null)
            {
                return;
            }

            // GetComponent checks only g itself, so the trigger has to be on the root object, not
            // on a child.
            var t = g.GetComponent<LocalDirectionLightEventTrigger>();
            t.EnterBlendDuration = this.EnterBlendDuration;
            t.ExitBlendDuration = this.ExitBlendDuration;
            t.LocalLightSetting = this.LightSetting;
        }

        /// <summary>
        /// スケールを適用
        /// </summary>
        /// <param name="g"></param>
        void IScalable.Apply(GameObject g)
        {
            // Scale's second component drives z, so Scale (4, 6) with HeightScale 1 gives
            // localScale (4, 1, 6).
            var scale = new Vector3(Scale.x, HeightScale, Scale.y);
            g.transform.localScale = scale;
        }
        //=================================================
        // フィールド
        //=================================================
        public string LightSetting { get; set; } = "";

        public float EnterBlendDuration { get; set; } = 1.0f;

        public float ExitBlendDuration { get; set; } = 1.0f;


        public float HeightScale { get; private set; } = 1.0f;

    }

}
