/*
 * Declares the contracts the theme objects build on: a before/main/end processing cycle over a
 * stored input, data replacement, a spawn container and binding of theme data that turns theme
 * markers into randomly chosen props. Most members are default interface methods, so they can only
 * be called through a reference typed as the interface, not through the implementing class.
 */
using System.Reflection;
using Quabetro.Dungeon.Theme.Item;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// Implementers store the input in ProcessData and then run BeforeProcess, MainProcess and
    /// EndProcess in that order, so each stage can read what the one before it left behind.
    /// </summary>
    public interface IThemeProcess<T>
    {
        public T ProcessData { get; set; }

        /// <summary>
        /// Check Three Steps
        /// ・Start、Start the decision proceses.
        ///　・Main  　,Main of the decision proceses.
        /// ・End    　,End the decision proceses.
        /// </summary>
        public void DoProcess(T data);

        public void BeforeProcess();

        public void MainProcess();

        public void EndProcess();
    }

    public interface IThemeReplaceable<T>
    {
        public void Replace(T targetType);
    }

    public interface IReflectionProcess
    {
        /// <summary>
        /// Returns the assembly of the runtime type, not of the interface, so an implementer in
        /// another assembly reports its own.
        /// </summary>
        public Assembly GetClassType()
        {
            return this.GetType().Assembly;
        }
    }

    /// <summary>
    /// 生成場所容器Transformのインターフェース
    /// </summary>
    public interface ISpawnContainer
    {
        public Transform Container { get; set; }

        public void SetContainer(Transform container)
        {
            // A null argument is ignored and the current Container is kept.
            if (container != null)
            {
                this.Container = container;
            }
        }
    }

    public interface IBindThemeMaker
    {
        public DungeonThemeData DungeonThemeData { get; set; }

        public void BindThemeData(DungeonThemeData dungeonThemeData)
        {
            DungeonThemeData = dungeonThemeData;
        }

        /// <summary>
        /// Does nothing until BindThemeData has supplied data, and does nothing for a null marker,
        /// so callers need no null checks of their own.
        /// </summary>
        public void RandomCreateThemeItem(DungeonThemeMarker dungeonThemeMarker, bool checkPropIsValid = false)
        {
            if (this.DungeonThemeData == null || dungeonThemeMarker == null)
            {
                return;
            }

            this.DungeonThemeData.RandomCreateTargetThemeItemProp(dungeonThemeMarker);
        }
    }

    public interface IThemeMaker
    {
        /// <summary>
        /// Searches inactive children too. For each marker found, the item is registered with
        /// themeData before a prop is created from it. themeData must not be null.
        /// </summary>
        public void ApplyThemeMarker(GameObject g, DungeonThemeData themeData)
        {
            if (g.IsNull())
            {
                return;
            }

            DungeonThemeMarker[] markers = g.GetComponentsInChildren<DungeonThemeMarker>(true);
            foreach (var tm in markers)
            {
                themeData.AddThemeData(tm.ThemeItem);
                themeData.RandomCreateTargetThemeItemProp(tm);
            }
        }
    }
}
