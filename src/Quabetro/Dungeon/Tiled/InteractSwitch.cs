/*
 * A switch that, when linked, collects an IWorker from each referenced target and hands them to
 * the IOwner component on its own GameObject. Link returns early when References is empty and
 * throws when the first reference is not an Object. It then takes the GameObjects in the objects
 * map whose keys are in References, adds one worker from each to the owner's Workers, and calls
 * Own once at the end.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Quabetro.Dungeon.Tiled
{
    public class InteractSwitch : Object, IOwner, ILinkable, IParser
    {
        //=============================================================
        // プロパティ
        //=============================================================
        HashSet<IObject> ILinkable.References { get; } = new HashSet<IObject>();

        HashSet<int> IOwner.Members { get; } = new HashSet<int>();


        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (palette.InteractSwitch, string.Empty);
        }

        /// <summary>
        /// オブジェクト間の結合処理
        /// </summary>
        /// <param name="objects">元上位。所有権を持つオブジェクトと、Gidに持つオブジェクトが渡される</param>
        void ILinkable.Link(GameObject self, Dictionary<Object, GameObject> objects)
        {
            var values = ((ILinkable)this).References;
            if (values.Count() == 0)
            {
                // 繋がれている対象、つまり対象者がいない時は何もしない。
                return;
            }

            // Only the first entry in the set's enumeration order is type-checked.
            var value = values.FirstOrDefault() as Object;

            if (value == null)
            {
                throw new Exception(Game.Marker.D($"不正な参照設定がおこなわれています.\n参照設定を見直してください.\n{this}").Text);
            }

            var owner = self.GetComponent<global::IOwner>();
            // References missing from objects are skipped without error, because the filter runs
            // over the map's keys.
            var targets = objects
                .Where(v => values.Contains(v.Key))
                .Select(v => v.Value);

            foreach ( var g in targets)
            {
                // The true argument includes inactive children; a target without any IWorker
                // throws, and Own is then never reached.
                var worker = g.GetComponentInChildren<IWorker>(true);
                if (worker == null)
                {
                    throw new Exception($"{g} には、{nameof(IWorker)} インタフェースを継承したコンポーネントがアタッチされていません.\n{this}");
                }

                owner.Workers.Add(worker);
            }

            // Own runs only after every worker has been added.
            owner.Own();
        }
    }
}
