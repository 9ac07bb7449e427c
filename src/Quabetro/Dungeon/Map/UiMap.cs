/*
 * Builds and runs a layered dungeon minimap. Create turns each non-empty layer into fog tiles,
 * grouped under one child transform of Container per level. Update then periodically hides the fog
 * tiles near the player that share its section, and drops them from cells_ so they stay cleared.
 * Levels are keyed by height × Tmx.HierarchyCount + hierarchy, and CreateDebugIcon uses the same
 * key to place its icons. DebugIconChangeActive swaps between a fog view and a debug view with
 * icons, area tiles and labels. UpHeightMap and DownHeightMap hide upper levels by index into
 * maps_. Create must run before CreateDebugIcon, because Create destroys the level transforms and
 * clears debugIcons_.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.Tiled;
using Quabetro.Middleware;
using Quabetro.MiniMap;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.U2D;

namespace Quabetro.Dungeon.Map
{
    /// <summary>
    ///    ダンジョン中の地図関連管理クラス
    ///    仕様上ミニマップと呼称しているがタイトルでも使う可能性がある
    /// </summary>
    public class UiMap : MonoBehaviourEx
    {
        /// <summary>
        /// Meshes built from atlas sprites, keyed by sprite name and shared by every cell that
        /// shows that sprite.
        /// </summary>
        private readonly Dictionary<string, Mesh> meshCache_ = new();
        private readonly string chipNameBase_ = $"{"mapchip_".ToPascal()}_";
        /// <summary>
        /// Update runs its fog pass once per refreshRate_ + 1 calls: the counter returns on values
        /// 0 to 19, passes at 20 and resets to 0, so with 20 it runs every 21st frame.
        /// </summary>
        private readonly int refreshRate_ = 20;

        [field: SerializeField]
        private SpriteAtlas mapchip_ { get; set; }
        [field: SerializeField]
        public Transform Container { get; protected set; }
        [field: SerializeField]
        [field: Header("プレイヤーキャラクター")]
        private Transform player_ { get; set; }
        [SerializeField]
        [Header("区画名表示用オブジェクトの格納場所")]
        private Transform labels_;
        [SerializeField]
        [Header("Tmxの範囲を表示するオブジェクト格納場所")]
        private Transform areas_;
        [field: SerializeField]
        [field: Header("視界範囲")]
        public int Range { get; set; } = 15;
        private readonly List<GameObject> debugIcons_ = new();
        private readonly SectionTable sectionTable_ = new();

        /// <summary>
        /// Fog cells still covering the map, keyed by level; a cell that Update clears is removed
        /// from here for good.
        /// </summary>
        private Dictionary<int, HashSet<Cell>> cells_ = new();
        private List<Cell> ignoerCells_ = new();

        /// <summary>
        /// Level transforms created by GetHeightMap, kept sorted from highest level key to lowest,
        /// so index 0 is the top level.
        /// </summary>
        private List<Transform> maps_ = new();
        private int frameCounter_ = 0;
        /// <summary>
        /// An index into maps_, not a level key: the first activeHeight_ entries, the highest
        /// levels, are the hidden ones, and the value stays between 0 and maps_.Count - 1.
        /// </summary>
        private int activeHeight_ = 0;
        public Transform GetHeightMap(int height)
        {
            Transform map = Container.Find($"{height}");

            if(map is null)
            {
                map = new GameObject($"{height}").transform;
                map.parent = Container;
                map.localRotation = Quaternion.Euler(Vector3.zero);
                maps_.Add(map);

                // The sort parses each level's name back to its key, so it relies on every level
                // being named by its number; levels 0, 1 and 2 sort as 2, 1, 0.
                maps_ = maps_.OrderByDescending(m => m.name.ToInt()).ToList();
                foreach (var (m, i) in maps_.Indexed())
                {
                    m.SetSiblingIndex(maps_.Count() - i);
                }
            }

            return map;
        }

        public void UpHeightMap()
        {
            // Moving up lowers the index by one, not below 0, and reactivates every level from
            // that index on; with four levels and activeHeight_ at 2 it becomes 1 and maps_[1] to
            // maps_[3] are shown.
            activeHeight_ -= 1;
            if(activeHeight_ < 0) { activeHeight_ = 0; }

            foreach (var map in maps_.Skip(activeHeight_))
            {
                map.gameObject.SetActive(true);
            }

            // Only MiniMapIconSetParent fills this dictionary; the icons stored under the key
            // equal to activeHeight_ are enabled.
            if (uiMapIcons_.TryGetValue(activeHeight_, out List<UiMapIcon> icons))
            {
                foreach (var icon in icons)
                {
                    icon.enabled = true;
                }
            }
        }
        public void DownHeightMap()
        {
            // Moving down raises the index, capped at the last entry, and deactivates the first
            // activeHeight_ levels; with no levels the cap gives -1, and Take(-1) hides nothing.
            activeHeight_ += 1;
            if(activeHeight_ >= maps_.Count()) { activeHeight_ = maps_.Count() - 1; }

            foreach (var map in maps_.Take(activeHeight_))
            {
                map.gameObject.SetActive(false);
            }

            if (uiMapIcons_.TryGetValue(activeHeight_, out List<UiMapIcon> icons))
            {
                foreach (var icon in icons)
                {
                    icon.enabled = false;
                }
            }
        }

        /// <summary>
        /// Builds one flat tile per Tmx that has layers, covering its footprint plus a margin and
        /// hidden until the debug view turns it on. areaRenderers_ is replaced before the first
        /// await, so it is non-null as soon as Create has called this unawaited method, even while
        /// the asset is still loading.
        /// </summary>
        async private void createTmxArea(CancellationToken token, IEnumerable<Tmx> tmxes)
        {
            areaRenderers_ = new();
            GameObject cellBase = await Toybox.Instance.LoadAsset<GameObject>("Dungeon/UiMap/Cell", token);
            // The previous area material is destroyed before the new one is made, so repeated
            // calls keep only one.
            if(areaMat_ is not null) { Destroy(areaMat_); }
            areaMat_ = new Material(Shader.Find("Quabetro/URP/MapObject/Common"));
            areaMat_.color = Color.black;
            foreach (var tmx in tmxes.Where(t => t.Layers.Count > 0))
            {
                GameObject cell = Instantiate(cellBase);
                cell.transform.SetParent(areas_);
                cell.SetLayer("MiniMap");
                int width = tmx.Size.x;
                int depth = tmx.Size.y;
                // The +5 adds a margin: a 10 × 6 area becomes 15 × 11. The centring uses integer
                // halving, so that area sits at x = Position.x + 5 and z = -(Position.z + 3), and
                // a width of 7 halves to 3.
                Vector3 scale = new Vector3(width + 5, depth + 5, 1);
                cell.transform.localScale = scale;
                cell.transform.SetPositionX(tmx.Position.x + width / 2);
                // The tile sits 0.01 below the floor of the Tmx's lowest hierarchy, under the
                // cells drawn on that floor.
                cell.transform.SetPositionY(tmx.Position.y * Tmx.AreaHeight + tmx.Layers.Min(l => l.Hierarchy) * Layer.CeilingHeight - 0.01f);
                cell.transform.SetPositionZ(-(tmx.Position.z + depth / 2));
                cell.transform.Rotate(90f, 0f, 0f);

                if(cell.TryGetComponent(out Collider col))
                {
                    Destroy(col);
                }
                Renderer r = cell.GetComponent<Renderer>();
                r.material = areaMat_;
                r.sortingOrder = 0;
                // DebugIconChangeActive enables these renderers together with the debug icons.
                r.enabled = false;
                areaRenderers_.Add(r);
            }

            Toybox.Release(cellBase);
        }
        private Material? areaMat_;
        private List<Renderer>? areaRenderers_;

        /// <summary>
        /// Labels exist only outside final builds; each is a TextMeshPro object named after its
        /// text, placed at the given world position on Container's layer.
        /// </summary>
        private void createAreaLabel(IReadOnlyCollection<KeyValuePair<Vector3, string>> labels)
        {
            if(GameSetting.IsFinal) { return; }

            List<TextMeshPro> texts = new(labels.Count());
            foreach (var item in labels)
            {
                GameObject label = new(item.Value) { layer = Container.gameObject.layer };
                label.transform.position = item.Key;
                label.transform.SetlocalRotationX(45f);
                label.transform.SetlocalRotationY(-45f);
                // SetParent with one argument keeps the world pose, so the position and rotation
                // set above stay as they are under labels_.
                label.transform.SetParent(labels_);
                TextMeshPro text = label.AddComponent<TextMeshPro>();
                text.fontSize = 24f;
                text.alignment = TextAlignmentOptions.BottomRight;
                text.SetText(item.Value);
                texts.Add(text);

                // Adding TextMeshPro brings a MeshRenderer, and order 100 draws the labels over
                // the area tiles, which use 0.
                label.GetComponent<MeshRenderer>().sortingOrder = 100;
            }

            setLabelWidth(texts).Forget();
        }
        /// <summary>
        /// Waits until the map is active in the hierarchy, then fits each label's rect to its
        /// text's preferred width with zero height.
        /// </summary>
        async private UniTask setLabelWidth(IEnumerable<TextMeshPro> items)
        {
            await UniTask.WaitUntil(() => gameObject.activeInHierarchy);
            foreach (var i in items)
            {
                i.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, i.preferredWidth);
                i.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
            }
        }

        /// <summary>
        /// Rebuilds the fog tiles per floor. Existing height maps are destroyed first, and cells_
        /// and debugIcons_ are cleared with them.
        /// </summary>
        async public UniTask Create(CancellationToken token, IEnumerable<Layer> grids, IReadOnlyCollection<KeyValuePair<Vector3, string>> labels, IEnumerable<Tmx> tmxes)
        {
            while (maps_.Count > 0)
            {
                // Taken out of the container first: Destroy waits for the frame's end, and until
                // then GetHeightMap would find the old level by name and build into it.
                maps_[0].SetParent(null);
                Destroy(maps_[0].gameObject);
                maps_.RemoveAt(0);
            }
            // The old levels' fog cells and debug icons are destroyed with them.
            cells_.Clear();
            debugIcons_.Clear();

            GameObject cell = await Toybox.Instance.LoadAsset<GameObject>("Dungeon/UiMap/Cell", token);

            // Layers are built from the lowest key to the highest, so every layer of Height 0
            // comes before Height 1, Hierarchy 0.
            foreach(Layer grid in grids.Where(g => !g.IsEmpty).OrderBy(g => g.Height * Tmx.HierarchyCount + g.Hierarchy))
            {
                HashSet<Cell> cells = new(grid.Width * grid.Depth);
                Stopwatch sw = new();
                sw.Start();

                int height = grid.Height.ToInt() * Tmx.HierarchyCount + grid.Hierarchy;
                // The level's elevation: it is the world y of the tiles and the third component of
                // Cell.position.
                int z = height * Layer.CeilingHeight;
                Transform heightMap = GetHeightMap(height);
                (Mesh mesh, Sprite sprite) = GetMapchipMesh("Fog");
                for (int y = 0; y < grid.Depth; y++)
                {
                    for (int x = 0; x < grid.Width; x++)
                    {
                        // Tile values are 1-based, so 0 (id -1) is empty and gets no fog cell.
                        int id = grid.Get(x, y) - 1;

                        if (id < 0)
                        {
                            continue;
                        }

                        var cellObject = Instantiate(cell, heightMap);
                        cellObject.name = $"{x}, {y}, {z}";
                        // The tile is centred in its square and raised 0.01 above the floor, and
                        // grid row y runs toward negative world z.
                        Vector3 position = new(x + 0.5f, z + 0.01f, -y - 0.5f);
                        cellObject.transform.position = position;
                        
                        cellObject.GetComponent<MeshFilter>().sharedMesh = mesh;
                        // Reading .material gives each renderer its own material instance, so the
                        // texture is set per cell and the prefab's material is left untouched.
                        cellObject.GetComponent<MeshRenderer>().material.mainTexture = sprite.texture;
                        cells.Add(new Cell() { position = new(x, y, z), obj = cellObject });

                        // 1000 / 60 is 16 in integer division: after 16 ms of work the loop yields
                        // a frame and restarts the timer.
                        if (sw.ElapsedMilliseconds >= (1000 / 60))
                        {
                            await UniTask.Yield();
                            sw.Restart();
                        }
                    }
                }

                // セル情報を登録
                if (cells_.TryGetValue(height, out HashSet<Cell> cs))
                {
                    // A level can already exist in cells_ from an earlier layer of the same level,
                    // in which case the new cells are merged into it.
                    cs.AddRange(cells);
                }
                else
                {
                    cells_.Add(height, cells);
                }
            }

            Toybox.Release(cell);
            createAreaLabel(labels);

            // TMXの範囲を作成
            createTmxArea(token, tmxes);

            // Set to true so that the toggle on game start flips it to false. That hides the debug
            // items and shows the fog. The toggle of an earlier Create is dropped, so it flips once.
            debugIconVisible_ = true;
            gameStartToggle_?.Dispose();
            gameStartToggle_ = Quabetro.Middleware.GameMaster.Instance.OnGameStart.Subscribe(_ => DebugIconChangeActive()).AddTo(gameObject);
            // The map's player icon stands for the floor's player: fog clears around it.
            GameManager.GameBoard.OnCreatePlayer.Subscribe(player => { SetPlayer(); player_.GetComponent<UiMapIcon>().Source = player.Transform; }).AddTo(gameObject);
        }

        /// <summary>
        /// A numbered chip sprite is looked up by chipNameBase_ followed by the id.
        /// </summary>
        public Sprite GetMapchip(int id) => mapchip_.GetSpriteByCache($"{chipNameBase_}{id}");
        public Sprite GetMapchip(string name) => mapchip_.GetSpriteByCache(name);
        /// <summary>
        /// Returns the named atlas sprite with a mesh made from its geometry, built once per name
        /// and then cached. The sprite's vertices are placed on the z = 0 plane, its ushort
        /// triangle indices are widened to int and its UVs are copied.
        /// </summary>
        public (Mesh mesh, Sprite sprite) GetMapchipMesh(string name)
        {
            Sprite sprite = mapchip_.GetSpriteByCache(name);
            if (meshCache_.ContainsKey(name))
            {
                return (meshCache_[name], sprite);
            }
            else
            {
                Mesh m = new()
                {
                    vertices = sprite.vertices.Select(i => new Vector3(i.x, i.y, 0)).ToArray(),
                    triangles = sprite.triangles.Select(i => (int)i).ToArray(),
                    uv = sprite.uv
                };

                m.RecalculateNormals(MeshUpdateFlags.DontValidateIndices);
                m.RecalculateTangents(MeshUpdateFlags.DontValidateIndices);
                m.RecalculateBounds();
                // UploadMeshData(true) frees the CPU copy and makes the mesh unreadable, so a
                // cached mesh can't be edited afterwards.
                m.UploadMeshData(true);

                meshCache_.Add(name, m);
                return (m, sprite);
            }
        }
        /// <summary>
        /// Update uses these sections through sectionTable_.IsSame to clear fog only where it pairs
        /// the player's position with a cell's.
        /// </summary>
        public void AddSections(IEnumerable<UnityEngine.Rect> sections)
        {
            foreach (var section in sections)
            {
                sectionTable_.Add(section);
            }
        }

        private Dictionary<int, List<UiMapIcon>>? uiMapIcons_;
        private bool initialized_ = false;
        /// <summary>
        /// Takes the first child UiMapIcon marked Player and moves it under Container, so Update
        /// reads its position in Container's local space; Update does nothing until player_ is set.
        /// </summary>
        public void SetPlayer()
        {
            player_ = GetComponentsInChildren<UiMapIcon>().FirstOrDefault(v => v.MarkType == UiMapMarkType.Player)?.transform;
            player_.SetParent(Container);
        }
        /// <summary>
        /// Hides every fog tile but leaves each in cells_, so a later toggle back to the fog view
        /// shows them again.
        /// </summary>
        public void OpenAll()
        {
            foreach (var cell in cells_.Values.SelectMany(v => v))
            {
                cell.obj.SetActive(false);
            }
        }

        /// <summary>
        /// Runs once; later calls return at once. It groups every non-player UiMapIcon in the scene
        /// by floor(y / Tmx.AreaHeight), yielding every 16 ms, without reparenting any of them. For
        /// example, y = 1.5 × AreaHeight gives key 1, and any negative y gives -1 or lower.
        /// </summary>
        public async UniTask MiniMapIconSetParent()
        {
            if(initialized_) { return; }

            Stopwatch sw = new();
            uiMapIcons_ = new();
            sw.Start();
            foreach (var icon in FindObjectsOfType<UiMapIcon>())
            {
                if (icon.MarkType == UiMapMarkType.Player) { continue; }

                int height = Mathf.FloorToInt(icon.transform.position.y / Tmx.AreaHeight);
                if (!uiMapIcons_.ContainsKey(height))
                {
                    uiMapIcons_.Add(height, new());
                }

                uiMapIcons_[height].Add(icon);

                if (sw.ElapsedMilliseconds >= (1000 / 60))
                {
                    await UniTask.Yield();
                    sw.Restart();
                }
            }

            initialized_ = true;
        }

        #region
        /// <summary>
        /// Places one hidden debug icon for each named target object, under the level transform
        /// that has the same key Create uses.
        /// </summary>
        public async UniTask CreateDebugIcon(CancellationToken token, IEnumerable<Tiled.Object> objects)
        {
            var prefab = await Toybox.Instance.LoadAsset<GameObject>("Map/Object/DebugIcon", token);

            foreach (var o in objects.Where(v => IsDebugIconTarget(v) && !v.Name.IsEmpty()))
            {
                var newIcon = Instantiate(prefab, GetHeightMap((o.LayerNo * Tmx.HierarchyCount) + o.Hierarchy));
                newIcon.transform.position = o.UnityPosition();
                var info = newIcon.GetComponentInChildren<TextMeshPro>();
                if (o is Tiled.EventTrigger)
                {
                    // Event triggers show their event name and other objects their own name, with
                    // null shown as empty.
                    info.text = (o as Tiled.EventTrigger).EventName ?? "";
                }
                else
                {
                    info.text = o.Name ?? "";
                }

                debugIcons_.Add(newIcon);
                newIcon.SetActive(false);
            }
        }
        /// <summary>
        /// A target is a non-loser substance object of one of the listed kinds, with Torch and
        /// Connection excluded even when derived from one of them.
        /// </summary>
        internal static bool IsDebugIconTarget(Tiled.Object o) => !o.IsLoser && o.IsSubstance && (o is Tiled.Figure || o is Tiled.Statues || o is Tiled.ArrowTrap || o is Tiled.FireTrap || o is Tiled.FishingPoint || o is Tiled.GroundTrap || o is Tiled.Treasure
                        ) && o is not Tiled.Torch && o is not Tiled.Connection;

        private bool debugIconVisible_ = false;
        private IDisposable? gameStartToggle_;
        /// <summary>
        /// Flips between two views: the debug view shows icons, area tiles and labels and hides
        /// fog, and the other view does the reverse. Only the icon loop yields. Cells in
        /// ignoerCells_ are left as they are, and cells Update already cleared are no longer in
        /// cells_, so they stay hidden.
        /// </summary>
        public async UniTask DebugIconChangeActive()
        {
            debugIconVisible_ = !debugIconVisible_;

            Stopwatch timer = new();
            timer.Start();

            // ダンジョン内のオブジェクト表示
            foreach (var o in debugIcons_)
            {
                o.SetActive(debugIconVisible_);

                if (timer.ElapsedMilliseconds >= 16)
                {
                    await UniTask.Yield();
                    timer.Restart();
                }
            }
            foreach(var o in areaRenderers_)
            {
                o.enabled = debugIconVisible_;
            }

            // ダンジョンマップ表示
            foreach (var cell in cells_.Values.SelectMany(v => v).Except(ignoerCells_))
            {
                cell.obj.SetActive(!debugIconVisible_);
            }

            labels_.gameObject.SetActive(debugIconVisible_);
        }
        /// <summary>
        /// The flag is set and then inverted by the toggle, so debug items end up shown only when
        /// visible is false; passing true leaves the fog view.
        /// </summary>
        public async UniTask DebugIconChangeActive(bool visible)
        {
            debugIconVisible_ = visible;
            await DebugIconChangeActive();
        }

        /// <summary>
        /// Scratch list for Update. Cells are collected here first because a HashSet can't change
        /// while it is being enumerated.
        /// </summary>
        private readonly List<Cell> removeCells_ = new();
        #endregion

        private void Update()
        {
            if (player_ == null) { return; }

            if (frameCounter_++ < refreshRate_) { return; }
            frameCounter_ = 0;

            // The player's local position has y and z negated before it is compared with
            // Cell.position, whose components are column, row and elevation.
            Vector3 playerPos = player_.transform.localPosition;
            playerPos.y = -playerPos.y;
            playerPos.z = -playerPos.z;

            foreach (var grid in cells_.Values)
            {
                foreach (var cell in grid)
                {
                    Vector3 cellPosition = cell.position;

                    // A cell is cleared when it lies within Range of that point and sectionTable_
                    // reports the same section for the first two components of both.
                    if (Vector3.Distance(playerPos, cellPosition) > Range) { continue; }
                    if (!sectionTable_.IsSame(new Vector2(playerPos.x, playerPos.y), new Vector2(cellPosition.x, cellPosition.y))) { continue; }

                    GameObject obj = cell.obj;
                    obj.SetActive(false);
                    removeCells_.Add(cell);
                }

                // Removing a cell from its level's set means later passes and fog toggles skip it.
                for (int i = 0; i < removeCells_.Count; i++)
                {
                    grid.Remove(removeCells_[i]);
                }
            }
        }

        /// <summary>
        /// A fog tile: position holds its grid column, grid row and level elevation, and obj is its
        /// scene object.
        /// </summary>
        private class Cell
        {
            public Vector3 position;
            public GameObject obj;
        }
    }
}
