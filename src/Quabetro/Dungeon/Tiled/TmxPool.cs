/*
 * Caches map XML text and parsed map objects per file name. Get first asks that file's pool for a
 * released object and otherwise loads the XML through getXml and parses it with TmxParser. Release
 * returns objects to the pool named by their FileName. getXml keeps each TextAsset in files_,
 * reading it from RogueFileSystem when UseCfs is set or from Toybox assets otherwise, and Clear
 * empties both caches.
 */
using Game;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

using Cysharp.Threading.Tasks;
using RenriRia;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.ResourceLocations;
using Object = UnityEngine.Object;

namespace Quabetro.Dungeon.Tiled
{
    public static class TmxPool
    {

        public static bool UseCfs = true;

        public const string SituationFilesRoot = "Assets/Toybox/Map/Tiled/Tmx/Situation";
        public static IEnumerable<string> SituationFiles { get; private set; }

        private static readonly Dictionary<string, TextAsset> files_ = new Dictionary<string, TextAsset>();
        private static readonly Dictionary<string, ObjectPool<ITmx>> pool_ = new Dictionary<string, ObjectPool<ITmx>>();

        /// <summary>
        /// Waits until Addressables has at least one resource locator, then keeps every key
        /// containing the situation prefix with Tiled/Xml/ cut off, so Tiled/Xml/Situation/A
        /// becomes Situation/A, the form getXmlAsync prefixes again. Keys found in several locators
        /// appear more than once.
        /// </summary>
        public static async UniTask ListupSituationFiles()
        {

            await UniTask.WaitUntil(() =>
            { return Addressables.ResourceLocators.Count() > 0; }, cancellationToken: default);

            var files = new List<string>();
            const string prefix = "Tiled/Xml/Situation/";
            foreach (var locator in Addressables.ResourceLocators)
            {
                files.AddRange(locator.Keys.Select(v => v.ToString()).Where(v => v.Contains(prefix)).Select(v => v.Replace("Tiled/Xml/", string.Empty)));
            }
            SituationFiles = files;
        }

        private static async UniTask<T> getObject<T>(CancellationToken token, string fileName) where T : class, ITmx
        {
            var asset = await getXml(token, fileName);
            return TmxParser.Parse<T>(asset.text,fileName);
        }

        public static async UniTask<FloorMeta> GetFrame(CancellationToken token, string fileName)
        {
            var xml = await getXml(token, fileName);
            // A null asset from the loader is turned into an exception that names the file.
            if(xml is null)
            {
                throw new Exception(("存在しないファイル: " + fileName).D().Text);
            }
            return TmxParser.ParseFrame(xml.text);
        }

        private static async UniTask<TextAsset> getXml(CancellationToken token, string fileName)
        {
            // A null entry counts as a miss, so a failed load is tried again on the next request.
            if (files_.TryGetValue(fileName, out var asset) && asset is not null)
            {
                return asset;
            }
            else
            {
                asset = await getXmlAsync(token, fileName);
                files_[fileName] = asset;
                return asset;
            }
        }

        private static async UniTask<TextAsset> getXmlAsync(CancellationToken token, string fileName)
        {
            if (UseCfs)
            {
                // The CFS path reads the text at once from tmx/<name>.xml and wraps it in a new
                // TextAsset; the token is used only on the Toybox path.
                var file = RogueFileSystem.Instance.ReadAllText("tmx/" + fileName + ".xml");
                return new TextAsset(file);
            }
            else
            {
                return await Toybox.Instance.LoadAsset<TextAsset>("Tiled/Xml/" + fileName, token);
            }
        }

        private static ObjectPool<ITmx> getPool(string fileName)
        {
            if (pool_.ContainsKey(fileName) is false)
            {
                pool_[fileName] = new ObjectPool<ITmx>();
            }
            return pool_[fileName];
        }

        public static async UniTask<T> Get<T>(CancellationToken token, string fileName) where T : class, ITmx
        {
            // A pooled object is returned without parsing again; as T yields null if it is not a
            // T.
            var v = getPool(fileName).GetOrDefault();
            if (v is null) v = await getObject<T>(token, fileName);
            return v as T;
        }

        public static void Release(ITmx tmx)
        {
            // The pool is chosen by tmx.FileName, so the object is handed out again only to Get
            // calls with that same name.
            var pool = getPool(tmx.FileName);
            pool.Release(tmx);
        }


        public static void Release(IEnumerable<ITmx> tmxes)
        {
            foreach (var t in tmxes)
            {
                var pool = getPool(t.FileName);
                pool.Release(t);
            }
        }

        public static void Clear()
        {
            // Pools are emptied but stay in pool_, so later Get and Release calls reuse the same
            // pool objects.
            files_.Clear();

            foreach (var p in pool_.Values)
            {
                p.Clear();
            }
        }
    }

}
