/*
 * Loads assets by label into a helper that later looks entries up by name, and defines the data
 * containers the object combiner passes between link logic steps. Init must complete before
 * TryGetDataByName, because the lookup reads the init pack that Init stores. Depending on
 * UseLocalDatas, the lookup reads the helper's own copy of the loaded assets or the caller's Datas
 * list, and subclasses supply the actual matching.
 */
namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    using Cysharp.Threading.Tasks;
    using GraphProcessor;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using UnityEngine;

    /// <summary>
    /// Init settings: the asset label to load, whether lookups use the helper's own copy, and a
    /// list that receives the loaded assets.
    /// </summary>
    public class LoadDataInitDataPack<T>
    {
        public string LoadLabelName;
        public bool UseLocalDatas;
        public List<T> Datas;
    }

    public abstract class LoadDataHelperBase<T>
    {
        protected List<T> LocalDatas = new List<T>();

        protected LoadDataInitDataPack<T> initData_;

        /// <summary>
        /// The loaded assets are appended to data.Datas even when UseLocalDatas is set, so the
        /// caller's list grows on every Init, while LocalDatas is cleared and refilled.
        /// </summary>
        public virtual async UniTask Init(LoadDataInitDataPack<T> data, CancellationToken cancellationToken)
        {
            var loadedDatas = await Singleton<Toybox>.Instance.LoadAssetsByLabel<T>(data.LoadLabelName, cancellationToken);

            if(data.UseLocalDatas)
            {
                LocalDatas.Clear();
                LocalDatas.AddRange(loadedDatas);
            }

            if (data.Datas.IsEmpty())
            {
                data.Datas = new List<T>();
            }

            data.Datas.AddRange(loadedDatas);
            // Keeps a reference to the caller's pack rather than a copy, so later changes to its
            // Datas show up in lookups.
            initData_ = data;
            await UniTask.CompletedTask;
        }

        /// <summary>
        /// Nameが指定した名前に一致するリンクロジックデータを返す
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public T TryGetDataByName(string name)
        {
            // When the chosen source is empty, returns default(T) without calling the overridable
            // getter.
            if (initData_.UseLocalDatas)
            {
                if (LocalDatas.IsEmpty())
                {
                    return default(T);
                }

                return getDataFromLocal(name);
            }
            else
            {
                if (initData_.Datas.IsEmpty())
                {
                    return default(T);
                }
                return getData(name);
            }
        }

        /// <summary>
        /// The base getters return default(T), so a subclass that doesn't override them never finds
        /// anything.
        /// </summary>
        protected virtual T getDataFromLocal(string name)
        {
            return default(T);
        }

        protected virtual T getData(string name)
        {
            return default(T);
        }
    }

    public sealed class LinkLogicDataHelper : LoadDataHelperBase<LinkLogicData>
    {
        /// <summary>
        /// Returns the first entry whose Name equals name exactly, or null when none matches.
        /// </summary>
        protected override LinkLogicData getDataFromLocal(string name)
        {
            LinkLogicData target;
            if (LocalDatas.TryFind((x) => x.Name == name, out target))
            {
                return target;
            }

            return null;
        }

        protected override LinkLogicData getData(string name)
        {
            LinkLogicData target;
            if (initData_.Datas.TryFind((x) => x.Name == name, out target))
            {
                return target;
            }

            return null;
        }
    }

    /// <summary>
    /// Graph type with no members of its own; the attribute lets one be created from the asset menu
    /// under ObjectCombiner/DataLinkGraph.
    /// </summary>
    [CreateAssetMenu(fileName = "DataLink", menuName = "ObjectCombiner/DataLinkGraph", order = 0)]
    public class DataLink : BaseGraph
    {

    }

    public class PickedLogicData
    {
        public string GroupName;
        public TileTypePackData LinkLogic;

        /// <summary>
        /// ランダムで抽選されたGroupのタイル情報
        /// </summary>
        public Quabetro.Dungeon.Tiled.TileTypes TileType;
        public List<SubGroupInfo> SubGroupInfos;
        public PartInfo PartInfo;
    }

    /// <summary>
    /// LinkLogicの中でも最後に解決されたロジックの区画情報をまとめたもの
    /// </summary>
    public class LastPickedLogicSubGroupData
    {
        public TileTypePackData LinkLogic;
        public List<SubGroupInfo> SubGroupInfos;

        /// <summary>
        /// このリンクロジックの１つ前の次リンクロジックデータ
        /// </summary>
        public TileTypePackData NextPickedLogicData;
    }

    public abstract class LinkLogicDataDataBase : ScriptableObject
    {

    }
}
