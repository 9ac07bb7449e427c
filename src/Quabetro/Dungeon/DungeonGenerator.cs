/*
 * Builds a dungeon stage as Unity scene objects, either from master data or from a single Tmx for
 * tests. The master-data Generate seeds the randomizer, rebuilds the scene hierarchy through
 * Clear, loads a palette and theme, then hands layout to an IDungeonGenerator chosen by stage
 * type. It feeds the resulting Blueprint.Param into createMap, which builds the UI map, the stage
 * geometry, the tiled objects and finally the shader door array, in that order. Clear's
 * transforms, labels_, dungeonThemeData_ and the managers found by setTheme are shared by all of
 * these steps. Static debug fields override inspector values, and setStatus yields a frame at each
 * phase change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Quabetro.Dungeon.Cubic;
using Quabetro.Dungeon.Patterned;
using Quabetro.Dungeon.Map;
using Quabetro.Dungeon.RoomGroup;
using Quabetro.Dungeon.RoomGroup.Data;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme;
using Quabetro.Dungeon.Theme.Item;
using Quabetro.Dungeon.Theme.ObjectData;
using NaughtyAttributes;
using PCGSharp;
using TNRD;
using UniRx;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Rendering;
using Object = Quabetro.Dungeon.Tiled.Object;
using Random = UnityEngine.Random;

namespace Quabetro.Dungeon
{
	public class DungeonGenerator : MonoBehaviourEx
	{
		public enum Status_
		{
			// 準備中
			Initializing,
			// テーマ
			SetupTheme,
			// ステージ作成中
			CreatingStage,
			// UI マップインスタンス化
			InstancingUiMap,
			// ステージインスタンス化
			InstancingStage,
			// ステージオブジェクトインスタンス化
			InstancingObjects,
		}
		
		/// <summary>
		/// Written only by setStatus, which yields a frame after each change so subscribers see
		/// every phase.
		/// </summary>
		public ReactiveProperty<Status_> Status { get; } = new ReactiveProperty<Status_>();
		
		/// <summary>
		/// デバック用シード値
		/// </summary>
		/// <remarks>
		/// 0以外が指定された場合にこの値でRandomizerを初期化する
		/// </remarks>
		public static int DebugSeed = 0;
		
		/// <summary>
		/// デバック用パレット名
		/// </summary>
		public static string DebugPalette = null;

        /// <summary>
        /// デバック用グローバルライティング
        /// </summary>
        public static string DebugGlobalVolme = null;

        /// <summary>
        /// デバック用霧の設定 (1: 有効, 2: 無効, それ以外: インスペクタの設定)
        /// </summary>
        public static int DebugFogEnabled;

        /// <summary>
        /// Read by the Tmx overload of Generate: StageId selects the master data and each
        /// AvailableSection name is activated on the tmx before rooms are placed.
        /// </summary>
        public class UnitTestParam
        {
            public int StageId { get; set; }
            public string AreaName { get; set; }
            
            public List<string> AvailableSection { get; } = new List<string>();
        }
        
        public static UnitTestParam UnitTestParam_ = new UnitTestParam();
        
		[Header("Ui 表示用のマップを生成する？")]
		public bool IsCreateUiMap = true;

		public UiMap UiMap;
        /// <summary>
        /// The clone of UiMap made in createMap. createMap checks it for null before adding debug
        /// icons.
        /// </summary>
        private UiMap uiMap_;

		[Header("霧を配置するか")]
		public bool FogEnabled = true;
		
		[Header("諸々の出現判定をするか\n無効にするとすべてが 100% 出現になる")]
		public bool Filtering = true;
		
		/// <summary>
		/// 環境
		/// </summary>
		/// <remarks>
		/// Game を含まないシーンを開始すると, 何もせず終了する仕様への対応
		/// </remarks>
		public enum EnvironmentTypes
		{
			AutoDetect,
			Production,
			Develop
		}
		[Header("グラフィックス環境")]
		public EnvironmentTypes Environment = EnvironmentTypes.Production;
		/// <summary>
		/// When not AutoDetect, this static value replaces the inspector Environment in the
		/// master-data Generate; createFloor also reads it directly.
		/// </summary>
		public static EnvironmentTypes Env = EnvironmentTypes.AutoDetect;
		/// <summary>
		/// Reads the instance field, which the master-data Generate may already have rewritten from
		/// Env.
		/// </summary>
		private bool isProduction_ =>
			Environment == EnvironmentTypes.Production;

        public static int MaxAreaNum = 0;

        /// <summary>
        /// 処理継続チェック対象のエリア名（サブダンジョン名）
        /// </summary>
        public static string DebugAreaName;

        /// <summary>
        /// Sゲートの初回進入用tmxを読み込むかどうか.
        /// </summary>
        public static bool TmxSgate = false;

        /// <summary>
        /// 散歩モードであるか
        /// </summary>
        /// <remarks>
        /// DungeonEntryResultが生成された結果
        /// </remarks>
        public static bool StrollMode = false;

        /// <summary>
        /// 出力するフロア番号
        /// </summary>
        public static int StartFloorNumber;

        /// <summary>
        /// 置き換え機能用のデータ
        /// </summary>
        readonly DungeonThemeData dungeonThemeData_ = new DungeonThemeData();

		[Header("ダンジョン Id")]
		public int DungeonId;
		/// <summary>
		/// Set from the resolved master data, then passed to the blueprint, to the stage dump file
		/// name and to ISetupByStageId objects.
		/// </summary>
		public int StageId;

		[Header("ダンジョン生成に用いるシード値")]
		public int Seed;

		/// <summary>
		/// Any non-zero value wins over DebugSeed and over a fresh random seed in
		/// initializeRandomizer.
		/// </summary>
		[Header("ダンジョン生成に用いるシード値（優先度:最強）")]
		public int OverrideSeed;

		[Header("見た目のアセット")]
		[HideInInspector]
		public Palette Palette;
		
		/// <summary>
		///パーツ置き換え 12/4追加 
		/// </summary>
		[Header("置換パーツのデータ")]
		[ReadOnly]
		public ThemeManager ThemeManager;
		/// <summary>
		///部屋グループ管理 12/4追加 
		/// </summary>
		[Header("部屋のデータ")]
		[ReadOnly]
		public RoomGroupManager RoomGroupManager;

		[Header("生成したオブジェクトを格納する場所")]
		[HideInInspector]
		public Transform Container;

		[Header("ステージを格納する場所")]
		[HideInInspector]
		public Transform Stage;

		[Header("マップを格納する場所")]
		[HideInInspector]
		public Transform Map;

		[Header("移動先座標")]
		[HideInInspector]
		public Transform RelayPoints;

        /// <summary>
        /// When non-empty, this single node replaces the storyNodes argument of Generate.
        /// </summary>
        [Header("シナリオの進行状況")]
        public string StoryNode;

        [Header("Next Stage でシナリオを進める")]
        public bool ContinueStory;
        
        /// <summary>
        /// 各ラベルの引き継ぎ
        /// </summary>
        readonly Dictionary<Vector3, string> labels_ = new Dictionary<Vector3, string>();

        [Header("テレポートポイント")]
		[HideInInspector]
		public Transform TeleportPoint;

		[Header("TMXファイルをリストしているScriptableObject")]
		public TMXFilesObject tmxListObject;

		[Serializable]
		public class FileList
		{
			/// <summary>
			/// Cleared by Clear, given TmxFile by the test overload, and read by createMap's export
			/// step, which takes the name of the first entry.
			/// </summary>
			public List<UnityEngine.Object> List = new List<UnityEngine.Object>();
			public void Register(string path)
			{}
		}
		[Header("読み込んでいるファイル群")]
		public FileList UsedFiles;
		[Header("単体テスト用の参照")]
		public UnityEngine.Object TmxFile;

		[Header("デバッグ用に壁 Id をファイル出力する")]
		public bool DumpWallId;

		[Header("デバッグ用にステージを .tmx フォーマットで出力する")]
		public bool DumpStage;
		
        private CubicDungeonGenerator cubicDungeonGenerator__;
        
		/// <summary>
		/// Created on first use and then reused by every Cubic stage this component generates.
		/// </summary>
		private CubicDungeonGenerator cubicDungeonGenerator_ => cubicDungeonGenerator__ ?? (cubicDungeonGenerator__ = new CubicDungeonGenerator());

		private async void Start()
		{}

		/// <summary>
		/// Rebuilds the object tree that all later steps parent into, so it must finish before
		/// createMap runs. Children are destroyed one at a time, and while playing it waits a fixed
		/// update after each destroy. Any Transform anywhere in the scene whose name contains
		/// GroupPoint_ is destroyed too. The new tree is Container with Stage and Map below it, and
		/// RelayPoints and TeleportPoints below Stage.
		/// </summary>
		public async UniTask Clear(CancellationToken token)
		{
			while (transform.childCount > 0)
			{
				UnityExtensions.Destroy(transform.GetChild(0).gameObject, 0f);

				if (Application.isPlaying)
				{
					await UniTask.WaitForFixedUpdate(token);
				}
			}
            
			var groupObjects = FindObjectsOfType<Transform>();
			foreach (var groupObject in groupObjects)
			{
				if (groupObject.name.Contains("GroupPoint_"))
				{
					UnityExtensions.Destroy(groupObject.gameObject, 0f);
					
					if (Application.isPlaying)
					{
						await UniTask.WaitForFixedUpdate(token);
					}
				}
			}
			
			var go = new GameObject("Container");
			go.transform.SetParent(transform);
			Container = go.transform;

			var stage = new GameObject("Stage");
			stage.transform.SetParent(Container);
			Stage = stage.transform;

			var relayPoints = new GameObject("RelayPoints");
			relayPoints.transform.SetParent(Stage);
			RelayPoints = relayPoints.transform;

			var teleportPoints = new GameObject("TeleportPoints");
			teleportPoints.transform.SetParent(Stage);
			TeleportPoint = teleportPoints.transform;

			var map = new GameObject("Map");
			map.transform.SetParent(Container);
			Map = map.transform;

			UsedFiles.List.Clear();
		}
		
		private void initializeRandomizer()
		{
			// Precedence example: OverrideSeed 5 gives 5; OverrideSeed 0 with DebugSeed 7 gives 7;
			// both 0 draws from Pcg.Default. The result is kept in Seed so it can be read back.
			Seed = OverrideSeed != 0 ? OverrideSeed : DebugSeed.Equals(0) ? Pcg.Default.Next() : DebugSeed;
			// A DebugFogEnabled of 1 forces fog on and 2 forces it off; any other value keeps the
			// inspector setting.
			FogEnabled =
			DebugFogEnabled switch
			{
				1 => true,
				2 => false,
				_ => FogEnabled
			};
			// Runs before any generation step, so all layout randomness comes from this seed.
			Randomizer.Initialize(Seed);
		}

        public struct DebugOption
		{
			public string StoryNodeId;
		}
		
		/// <summary>
		/// Each step runs only after the previous one has been awaited: status, seed, clear, stage
		/// lookup, palette, theme, layout generation, then createMap.
		/// </summary>
		public async UniTask Generate(CancellationToken token, int dungeonId, int stageId = 0, IEnumerable<StoryNode> storyNodes = null, DebugOption debugOption = default)
		{
			await setStatus(Status_.Initializing);

			// 必要な情報を読み出しておく
			TmxPool.ListupSituationFiles().Forget();

			// Seeding happens before Clear and before the generators run, so a given seed
			// reproduces the layout.
			initializeRandomizer();
			
			DungeonId = dungeonId;

			// 古いステージを削除
			await Clear(token);

			// Kept hidden while it is being built and shown again once createMap has finished.
			Container.gameObject.SetActive(false);
			Container.rotation = default;

			{
				Logger.Log("Waiting for load Cfs.", nameof(DungeonGenerator));
				// Blocks until the game's file system exists, because the master-data lookups
				// below depend on it.
				await UniTask.WaitUntil(() => Game.G.FileSystem != null);
				Logger.Log("Done.", nameof(DungeonGenerator));
			}

			// The requested id is raised to the template's start stage, then moved forward by
			// StartFloorNumber - 1. Example: requested 0, StartStageId 100 and StartFloorNumber 3
			// give 102; StartFloorNumber 0 or 1 adds nothing.
			stageId = Math.Max(stageId, Game.G.FindMapTemplateById(dungeonId, true).StartStageId) + (StartFloorNumber >= 2 ? StartFloorNumber - 1 : 0);
			// Reset so the floor offset applies to one Generate call only.
			StartFloorNumber = 0;
			var masterData = Game.G.FindMapStageById(stageId, true);
			StageId = masterData.Id;
			
			// A non-empty DebugPalette replaces the stage's palette name.
			var paletteName = string.IsNullOrEmpty(DebugPalette) ? masterData.Palette : DebugPalette;
			Palette = await Singleton<Toybox>.Instance.Create<Palette>("Tiled/Palette/" + paletteName, token, transform); 

			// AutoDetect on the component resolves to Production; otherwise a non-AutoDetect
			// static Env overrides the inspector value. It is resolved before the theme is set up,
			// which prepares the theme and room managers only for Production.
			Environment = this.Environment == EnvironmentTypes.AutoDetect ? EnvironmentTypes.Production : (Env == EnvironmentTypes.AutoDetect ? this.Environment : Env);
			await setTheme(token, masterData.DefaultGlobalVolume);
			
			masterData.Detect();
			IDungeonGenerator.Param generatorParam = new IDungeonGenerator.Param()
			{
				UsedFiles = UsedFiles
			};
			generatorParam.StoryNodes = new StoryNodeCollection(
				!string.IsNullOrEmpty(StoryNode) ? new List<StoryNode>(){ Quabetro.Dungeon.StoryNode.Create(StoryNode) } : storyNodes);
			// True only when the resolved stage is the template's start stage.
			generatorParam.IsFirstTime = Game.G.FindMapTemplateById(dungeonId, true).StartStageId == masterData.Id;
			// Solid is added as a component and removed again after createMap; an unknown stage
			// type throws.
			IDungeonGenerator generator = masterData.StageType switch
			{
				Master.MapStage.StageTypes.Single => new SingleDungeonGenerator(),
				Master.MapStage.StageTypes.Solid => gameObject.AddComponent<SolidDungeonGenerator>(),
				Master.MapStage.StageTypes.Pattern => new PatternDungeonGenerator(),
				Master.MapStage.StageTypes.Cubic => cubicDungeonGenerator_,
				_ => throw new NotImplementedException(),
			};
			await setStatus(Status_.CreatingStage);
			var (parameter, error) = await generator.GenerateAsync(token, masterData, generatorParam);

			// A non-empty error string from the generator aborts generation with an exception
			// carrying the stage id.
			if (!string.IsNullOrEmpty(error))
			{
				throw new Exception(Game.Marker.D($"[{masterData.Id}] {error}").Text);
			}
			
			// Inspector settings are written over the generator's output before it is handed to
			// the master data and to createMap.
			var blueprintParam = parameter;
			blueprintParam.Filtering = Filtering;
			blueprintParam.FogEnabled = FogEnabled;
			blueprintParam.DumpTmx = DumpWallId;
			blueprintParam.StageId = StageId;
			var bluePrintParam = blueprintParam;
			masterData.SetBlueprintParam(bluePrintParam);
			// Starts empty; createStage's theme pass fills it, and createObject reuses its entries
			// instead of spawning torches again.
			bluePrintParam.AllTorch = new Dictionary<Torch, GameObject>();
			await createMap(token, bluePrintParam);
			
			Container.gameObject.SetActive(true);

			// レイアウトステージだったかも知れないので消す
			var model = gameObject.GetComponent<SolidDungeonGenerator>();
			if (!model.IsNull())
			{
				UnityExtensions.Destroy(model, 0f);
			}

			Logger.Log("Finished", nameof(DungeonGenerator));
		}
		
		/// <summary>
		/// Does nothing outside Production. TryGetComponent writes ThemeManager and
		/// RoomGroupManager from components on this GameObject, or null when absent. createStage
		/// and setupRoomData check for that null.
		/// </summary>
		private async UniTask setTheme(CancellationToken token, string volume)
		{
			await setStatus(Status_.SetupTheme);

			if (Environment == EnvironmentTypes.Production)
			{
				if (TryGetComponent(out ThemeManager))
				{
					await ThemeManager.PrepareMapThemeData(volume, token);
				}
				
				if (TryGetComponent(out RoomGroupManager))
				{
					// 部屋情報は後から追加するため、事前にはれるデータはない
				}
			}
		}

		/// <summary>
		/// UI マップを作成する
		/// </summary>
		/// <param name="sections">区画</param>
		private async UniTask createMap(CancellationToken token, IEnumerable<Layer> map, IEnumerable<ISection> sections, IEnumerable<Tmx> tmxes)
		{
            if (IsCreateUiMap == false || UiMap == null)
                return;
            uiMap_ = Instantiate(UiMap, Map);
            await uiMap_.Create(token, map, labels_, tmxes);
            // Section positions are truncated to ints, and the world z becomes the rect's y.
            uiMap_.AddSections(sections.Select(v => new UnityEngine.Rect
            {
                position = new Vector2Int((int)v.Position.x, (int)v.Position.z),
                size = v.Scale,
            }));
        }

		/// <summary>
		/// The order matters: the UI map comes before the stage, and the stage comes before objects
		/// because the theme pass fills param.AllTorch, which createObject reads. Door holes come
		/// after objects, and debug icons are added only when a UI map exists.
		/// </summary>
		private async UniTask createMap(CancellationToken token, Blueprint.Param param, bool export = false)
		{
            // 前回の各ラベルを削除する
            labels_.Clear();
            // The cleared dictionary is handed to the param, and the UI map later reads the same
            // instance.
            param.Labels = labels_;

            // The blueprint is sized from the param, merged, and has its wall heights aligned
            // before the optional dump sees it.
            var blueprint = new Blueprint(param.StageSize);
			blueprint.Merge(param);
            blueprint.AlignWallHeightMapping();
            {
				if (DumpStage)
				{
					// Writes the merged map to a file named after StageId.
					Tiled.Util.DumpToFile(blueprint.Tmx.Map, StageId.ToString());
				}
			}

			// デバッグ出力が必要な Tmx データ
			Tiled.Util.Clean(blueprint.Tmx.Map);

			// ギミックに区切りタイルごとの更新をさせるためのもの
			// Areas only: the generators' object containers (Solid's doors, Pattern's curtains) have no layers, so no size.
			var section = param.Tmxes.Where(t => t.Map.Count > 0).Select(t => new MapUiCurtain()
			{
				Position = t.Position,
				Scale = t.Size
			});

			// The status changes before the UI map is built.
			await setStatus(Status_.InstancingUiMap);
			await createMap
			(
				token,
				blueprint.Tmx.Map,
				section,
                param.Tmxes
			);
			
			// Only logs; fog objects themselves are filtered out in createObject.
			if (!FogEnabled && !export)
				Logger.Log("[Debug] FogEnabled の設定により、戦場の霧の生成をスキップしました.",nameof(DungeonGenerator));
			
			await setStatus(Status_.InstancingStage);
			await createStage(token, blueprint.Tmx, param.AllTorch, blueprint.WallMap, export);
			
			await setStatus(Status_.InstancingObjects);
			await createObject(token, blueprint.Tmx, param.AllTorch, export);

			await setupFogOfWarHole(token, blueprint.Tmx);
			
			if (uiMap_ is not null)
			{
				await createDebugMapIcon(token, blueprint.Tmx.GetObjects<Object>());
			}
			
			if (export)
			{
				// Needs at least one entry in UsedFiles.
				this.export(UsedFiles.List.First().name);
			}
		}

		private async UniTask createDebugMapIcon(CancellationToken token, IEnumerable<Object> objects)
		{
			await uiMap_.CreateDebugIcon(token, objects);
		}

		private void export(string name)
		{
			
		}
		/// <summary>
		/// Relay and teleport points go under their own containers; every other object goes under
		/// Stage.
		/// </summary>
		private Transform getInstanceParent(Object o)
		{
			return o switch
			{
				RelayPorint _ => RelayPoints,
				TeleportPoint _ => TeleportPoint,
				_ => Stage,
			};
		}
		/// <summary>
		/// Point objects are never instantiated. Fog objects are dropped when fog is off, and
		/// Production skips torches because the theme pass already made them.
		/// </summary>
		private async UniTask createObject(CancellationToken token, Tmx tmx, Dictionary<Torch, GameObject> allTorch, bool export)
		{
			var objects = tmx.GetObjects<Object>()
				.Where(v => v is not Point)
				;
            
			if (!FogEnabled)
				objects = objects.Where(v => v is not Tiled.FogOfWar);
			
			if (StrollMode)
				objects = objects.Where(v => v is not Tiled.Figure figure || figure.RoleId != 0 || (v is not Tiled.Figure || v is Start));
			
			var allObjects = new Dictionary<Object, GameObject>();
			switch (Environment)
			{
				// Torch objects are filtered out here and the already-built torches are put in
				// allObjects so they can be linked. Control then falls through to the shared
				// instancing code.
				case EnvironmentTypes.Production:
					objects = objects.Where(v => v is not Torch);
					foreach (var kv in allTorch)
					{
						allObjects.Add(kv.Key, kv.Value);
					}
					goto default;
				case EnvironmentTypes.Develop:
				default:
					// When exporting, only Structure objects other than PeepHole are kept.
					if (export)
						objects = objects.Where(v =>
							v is Structure
							&& v is not PeepHole
						);
					// Measures work time so the loop can yield once 16 ms have passed, which
					// spreads large stages over several frames.
					var timer = new Stopwatch();
					timer.Start();
					// Only objects marked IsSubstance and not IsLoser are built.
					foreach (var o in objects.Where(v => v.IsSubstance && !v.IsLoser))
					{
						Profiler.BeginSample($"createObject: {o.Id}");
						// IMultipleSpec objects are built Count times. Each pass overwrites
						// allObjects[o], so only the last instance is kept for the pointer and
						// link passes.
						var count = o is IMultipleSpec ? (o as IMultipleSpec).Count : 1;
						for (var i = 0; i < count; ++i)
						{
							Palette palette = getPalette((int) o.Position.x, (int) o.Position.z);
							(GameObject Prefab, string AssetName) original = o.UnityPrefab(palette);

							// A direct prefab is used first; otherwise the asset is loaded by
							// name; with neither, g is null.
							var g = original.Prefab is not null
								? Instantiate(original.Prefab, o.UnityPosition(), o.UnityRotate(),
									getInstanceParent(o))
								: original.AssetName != null
									? await instantiate(token, original.AssetName, o.UnityPosition(), o.UnityRotate(),
										getInstanceParent(o))
									: null;
							try
							{
								foreach (var v in g.GetComponentsInChildren<ITiledObject>())
								{
									v.Setup(o);
								}
							}
							catch (Exception)
							{

							}

							// The object configures its instance first, then each optional
							// interface hook runs in this fixed order.
							o.Setup(g);
							(o as IThemeMaker)?.ApplyThemeMarker(g, dungeonThemeData_);
							(o as ILockableByItem)?.Apply(g);
							(o as IScalable)?.Apply(g);
							(o as ILight)?.SetLightProperty(g);
							(o as IColor)?.SetColor(g);
							(o as IHeight)?.Apply(g);
							(o as IAnimatable)?.SetState(g);
							(o as IIdentificationTag)?.Apply(g);
							(o as Tiled.IActor)?.ApplyActor(g);
							(o as ISize)?.Set(g);
							(o as ISkillExecutable)?.Apply(g);
							(o as IMessagable)?.Apply(g);
							(o as IDispenser)?.Apply(g);
							(o as ITrapExecutable)?.Apply(g);
							(o as IInitializable)?.Init(g);
							(o as ISerializable)?.Serialize(g);
							(o as IVariable)?.Apply(g);
							(o as IReversible)?.Apply(g);
							(o as IReuse)?.Apply(g);
                            // エリアが指定されていない時のみ実行(テストマップで問題起きるため)
							if (DebugAreaName.IsNullOrEmpty())
								(o as ISetupByStageId)?.Apply(g, StageId);

							// In Production, structures attach to a theme group point,
							// non-structures join a room group, and ISingleGroup objects create
							// their group point.
							if (isProduction_)
							{
								if (o is Structure)
									ThemeManager.AttachSelfToGroupPoint(o, g, tmx);
								if (o is not Structure)
									(o as IRoomGroup)?.SetRoomGroup(g, RoomGroupManager);
								if (o is ISingleGroup)
									ThemeManager.SetupGroupPoint(g);
							}
							allObjects[o] = g;
						}
						Profiler.EndSample();

						// Checked after each object rather than each instance, so one object with
						// a large Count can run past 16 ms.
						if (timer.ElapsedMilliseconds >= 16)
						{
							await UniTask.Yield(PlayerLoopTiming.Update);
							timer.Restart();
						}
					}
					/// 2重loop対策 対象のオブジェクトが該当オブジェクトを取得している場合のインスタンスが存在しない状態でApply関数が実行されるのを防ぐ
					foreach (var o in allObjects.Where(v => v.Key is IPointerable)) {
						(o.Key as IPointerable).Apply(o.Value, allObjects);
					}
                    
					// Runs after every object and torch is in allObjects, so link targets already
					// exist.
					foreach (var v in allObjects.Where(v=> v.Key is ILinkable)) {
						(v.Key as ILinkable).Link(v.Value, allObjects);
					}

					break;
			}
		}
		
		/// <summary>
		/// Fills a 512-slot array in which slot i belongs to the i-th Door object, and zero means
		/// no hole. Loser doors and doors whose Gid is not one of the listed types keep zero. The w
		/// component is 2.5 * Length / 2, so a door of Length 2 gets 2.5. Doors past slot 512 are
		/// not written.
		/// </summary>
		private async UniTask setupFogOfWarHole(CancellationToken token, Tmx tmx)
		{
			var door = tmx.GetObjects<Door>();
			Vector4[] gates = Enumerable.Repeat(Vector4.zero, 512).ToArray();
            
			var doorLength = door.Count();
			for (int doorTmxId = 0; doorTmxId < gates.Length; doorTmxId++)
			{
				// 配列内に現存しているかチェック
				if (doorTmxId < doorLength)
				{
					var currentDoor = door.ElementAt(doorTmxId);

					// loser の場合は処理を通さない
					if (currentDoor.IsLoser)
					{
						continue;
					}

					switch (((TileTypes)currentDoor.Gid))
					{
						case TileTypes.DoorUD:
						case TileTypes.DoorLR:
						case TileTypes.GateUD:
						case TileTypes.GateLR:
						case TileTypes.RandomDoorLR:
						case TileTypes.OneWayDoorU:
						case TileTypes.OneWayDoorD:
						case TileTypes.OneWayDoorL:
						case TileTypes.OneWayDoorR:
						case TileTypes.DoorVerticalUD:
						case TileTypes.DoorVerticalLR:
							{
								Vector3 pos = currentDoor.UnityPosition();
								gates[doorTmxId] = new Vector4(pos.x, pos.y, pos.z, 2.5f * (currentDoor.Length / 2f));
								break;
							}
					}
				}
				else
				{
					// The loop ends at the last door, and the remaining slots stay zero.
					break;
				}
			}

			// The array is published as a global shader property under this name.
			Shader.SetGlobalVectorArray("GatePositionArray", gates);

			await UniTask.CompletedTask;
		}
		
        /// <summary>
        /// When the prefab has an Anchor, even an inactive one, the spawn y is lowered by the
        /// anchor's y: an anchor at 0.5 and a requested y of 2 give 1.5. A rotation with all-zero
        /// Euler angles keeps the prefab's own rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original
            , Vector3 position
            , Quaternion quaternion
            , Transform parent)
        {
            var anchor = original.GetComponentInChildren<Anchor>(true);
            if (anchor)
            {
                position.y -= anchor.transform.position.y;
            }
            
            return UnityEngine.Object.Instantiate(original, position, quaternion.eulerAngles.IsZero() ? original.transform.rotation : quaternion, parent);
        }


        /// <summary>
        /// Loads the asset through Toybox, passing an empty string for a null name, then spawns it
        /// with the same anchor and rotation rules.
        /// </summary>
        private async UniTask<GameObject> instantiate(CancellationToken token
            , string assetName
            , Vector3 position
            , Quaternion quaternion
            , Transform parent)
		{
			var g = await Singleton<Toybox>.Instance.LoadAsset<GameObject>(assetName ?? "", token);
            return Instantiate(g, position, quaternion.eulerAngles.IsZero() ? g.transform.rotation : quaternion, parent);
		}

		/// <summary>
		/// Returns the single loaded Palette for any coordinates.
		/// </summary>
		private Palette getPalette(int x, int y)
		{
			return Palette;
		}
		
		private void createWall(Layer map
            , GridData<int> wallMap
            , Transform parent)
		{
			foreach (var rect in map.GetWalls(wallMap))
			{
				// Tile y maps to negative Unity z: a rect centred at (3.5, 2) is placed at (3.5,
				// UnityY, -2), and the piece is then scaled to the rect's size.
				var position = new Vector3(rect.center.x, map.UnityY, -rect.center.y);
				Palette palette = getPalette((int) position.x, (int) position.z);
				var g = Instantiate(palette.Wall, position, default, parent);
				g.transform.SetLocalScale(new Vector3(rect.size.x, 1, rect.size.y));
			}
		}

		/// <summary>
		/// Ground uses palette.Ground and other ground or edge types use palette.Floor. Any other
		/// type throws once GetFloors yields a rect for it. mapEnabled receives createStage's
		/// export flag.
		/// </summary>
		private void createFloor(Layer map, TileTypes type, bool mapEnabled, Transform parent)
		{
			foreach (var rect in map.GetFloors(null, type))
			{
				var position = new Vector3(rect.center.x, map.UnityY, -rect.center.y);
				Palette palette = getPalette((int) position.x, (int) position.z);
				GameObject prefab;
				var typeId = (int) type;
				if (type == TileTypes.Ground)
				{
					prefab = palette.Ground;
				}
				else if (Tiled.Util.IsGround(typeId) || Tiled.Util.IsEdge(typeId))
				{
					prefab = palette.Floor;
				}
				else
				{
					throw new NotImplementedException();
				}

				var g = Instantiate(prefab, position, default, parent);
				g.transform.SetLocalScale(new Vector3(rect.size.x, 1, rect.size.y));
				
				// With fog off, when not exporting and with the static Env set to Production, the
				// floor's sprite is hidden.
				if (!FogEnabled && !mapEnabled && Env is EnvironmentTypes.Production)
				{
					g.GetComponentInChildren<SpriteRenderer>().enabled = false;
				}
				
				// Ground tiles get no theme items; other floors get random theme props for each
				// marker.
				if (type == TileTypes.Ground) continue;
				foreach (var themeMarker in g.GetComponentsInChildren<DungeonThemeMarker>())
				{
					dungeonThemeData_.RandomCreateTargetThemeItemProp(themeMarker);
				}
			}
		}

		private void createWater(Layer map)
		{
			var parent = new GameObject("Waters").transform;
			parent.SetParent(Stage);
			foreach (var rect in map.GetWaterts())
			{
				var position = new Vector3(rect.center.x, map.UnityY, -rect.center.y);
				Palette palette = getPalette((int) position.x, (int) position.z);
				var g = Instantiate(palette.Water, position, default, parent);
				var scale = new Vector3(rect.size.x, 1, rect.size.y);
				g.transform.SetLocalScale(scale);
			}
		}
		
		/// <summary>
		/// Production replaces the stage with theme modules placed by ThemeManager under the named
		/// parents. Other environments build floors, water, per-tile wall bases, balustrades,
		/// guardwalls and walls straight from the palette.
		/// </summary>
		private async UniTask createStage(CancellationToken token, Tmx tmx, Dictionary<Torch
			, GameObject> allTorch, WallMap wallMap = null, bool export = false)
		{
			var parentFloor = new GameObject("Floors").transform;
			parentFloor.SetParent(Stage);
			
			var parentWallBase = new GameObject("WallBases").transform;
			parentWallBase.SetParent(Stage);
			
			var parentWall = new GameObject("Walls").transform;
			parentWall.SetParent(Stage);
			
			var parentWallWithTorch = new GameObject("WallWithTorchs").transform;
			parentWallWithTorch.SetParent(Stage);
			
			var parentWater = new GameObject("Waters").transform;
			parentWater.SetParent(Stage);
			
			var groupPoint = new GameObject("GroupPoints").transform;
			groupPoint.SetParent(Stage);
			
			tmx.Deformation();

			if (isProduction_)
			{
				// Rooms are registered before MakeMapTheme runs.
				setupRoomData(tmx);
				
				var timer = new Stopwatch();
				timer.Start();
				if (ThemeManager)
				{
					// 置き換え先の親
					var parentMap = new Dictionary<ThemeModuleTypes, Transform>()
					{
						{ThemeModuleTypes.WalkableFloor, parentFloor},
						{ThemeModuleTypes.NotWalkableFloor, parentWater},
						{ThemeModuleTypes.Straight, parentWall},
						{ThemeModuleTypes.Corner, parentWall},
						{ThemeModuleTypes.Special, parentWall},
						{ThemeModuleTypes.GroupPoint, groupPoint},
						{ThemeModuleTypes.WallWithTorch, parentWallWithTorch},
                    };

					ThemeManager.MakeMapTheme(tmx, wallMap, parentMap, dungeonThemeData_,uiMap_,allTorch);
				}
				else
				{
					Logger.LogError("モザイク処理が失敗しました！");
				}
				
				timer.Stop();
				// Logs the replacement time in seconds.
				Logger.Log($"マップ置換機能の処理時間：{timer.ElapsedMilliseconds / 1000f}", nameof(DungeonGenerator));
			}
			else
			{
				// 床系
				foreach (var map in tmx.Map.Where(m => !m.IsEmpty))
				{
					createFloor(map, TileTypes.FloorA, export, parentFloor);
					
					for (var i = TileTypes.FloorB; (int) i <= 100; i++)
					{
						createFloor(map, i, export, parentFloor);
					}
					
					createFloor(map, TileTypes.Ground, export, parentFloor);
					createFloor(map, TileTypes.EdgeA, export, parentFloor);
					
					for (var i = TileTypes.EdgeB; (int) i <= 120; i++)
					{
						createFloor(map, i, export, parentFloor);
					}
					
					createWater(map);
					
					// LRU
					for (var z = 0; z < map.Depth; z++)
					{
						for (var x = 0; x < map.Width; x++)
						{
							var position = new Vector3(x, map.UnityY, -z);
							var v = map.Get(x, z);
							var palette = getPalette(x, z);
							GameObject g = null;
							if (Tiled.Util.IsWall(v))
								g = Instantiate(palette.WallBase, position, default, parentWallBase);
							if (Tiled.Util.IsBalustrade(v))
								g = Instantiate(palette.Balustrade, position, default, Stage);
							switch ((TileTypes) v)
							{
								case TileTypes.Guardwall:
									g = Instantiate(palette.Guardwall, position, default, Stage);
									break;
								case TileTypes.Undefined:
								case TileTypes.Void:
									continue;
							}
                            
							// 位置を補正する処理
							if (g is not null)
							{
								// Shifts the piece by half its scale toward +x and -z: a scale of
								// (2, 1, 2) moves it 1 in x and -1 in z.
								var offset = g.transform.localScale / 2f;
								g.transform.position +=
									new Vector3(offset.x, 0, -offset.z);
							}

							g = null;
						}
					}

					createWall(map, wallMap, parentWall);
				}
				
			}
			
			await UniTask.CompletedTask;
		}
		
		/// <summary>
		/// Makes one RoomInfo per FogOfWar object, using its id, its Unity position and the tile
		/// points of its fog data, and registers each with RoomGroupManager. Nothing is registered
		/// when no manager was found.
		/// </summary>
		private void setupRoomData(Tmx tmx)
		{
			if(RoomGroupManager.IsNull())
			{
				UnityEngine.Debug.LogError("RoomGroupManagerが設定されていません！ setupRoomDataの処理が飛ばした");
				return;
			}
			
			// Fogの設定からRoomIDとRoomPositionの設定
			List<RoomInfo> infos = tmx.GetObjects<Tiled.FogOfWar>()
				.Select(i=> new RoomInfo()
				{
					RoomGroupId = i.Id,
					RoomPosition = i.UnityPosition(),
					// Fog設定からEnemyを配置する部屋床情報を設定（各mapIDから西座標を求められるから、そこから求める)
					IncludedTiles = i.FogData.SelectMany(b => b.GetPoints()).ToList(), 
				}).ToList();

			// 作成したデータ反映
			foreach (var info in infos)
			{
				RoomGroupManager.AddNewRoom(info);
			}
		}

        /// <summary>
        /// Builds a single Tmx without the master-data flow: it activates the sections in
        /// UnitTestParam_, places attached rooms with an int.MaxValue limit, and leaves Environment
        /// unresolved. The item caps are ranges up to int.MaxValue, filtering applies only when
        /// master data was found, and exporting forces fog on.
        /// </summary>
        public async UniTask Generate(CancellationToken token, Tmx tmx, bool export = false, string volume = null)
		{
			await setStatus(Status_.Initializing);

			initializeRandomizer();
			await Clear(token);
			Container.rotation = default;

			{
				var masterData = Game.G.FindMapStageById(UnitTestParam_.StageId, false);
				foreach (var v in UnitTestParam_.AvailableSection)
				{
					tmx.Activate(v);
				}
				await AttachRoomPlacer.Place(token, new List<Tmx>() { tmx }, Game.G.FindMapStageById(UnitTestParam_.StageId, false), int.MaxValue, Enumerable.Empty<string>());
            
				// The palette comes from master data, then DebugPalette, then "Basic".
				var paletteName = masterData?.Palette ?? DebugPalette ?? "Basic";
				
				Palette = await Singleton<Toybox>.Instance.Create<Palette>("Tiled/Palette/" + paletteName, token, transform); 

				var param = new Blueprint.Param
				{
					StageSize = new Vector2Int(tmx.Map.First().Width, tmx.Map.First().Depth),
					Tmxes = new List<Tmx>() { tmx },
					Filtering = masterData is not null,
					TresureMaxCount = Enumerable.Range(0, int.MaxValue),
					CampMaxCount = Enumerable.Range(0, int.MaxValue),
					WoodenBoxMaxCount = Enumerable.Range(0, int.MaxValue),
					PotMaxCount = Enumerable.Range(0, int.MaxValue),
					FogEnabled = export || FogEnabled,
					DumpTmx = DumpWallId,
					StageId = masterData?.Id ?? StageId,
					AllTorch = new Dictionary<Torch, GameObject>()
				};
				UsedFiles.List.Add(TmxFile);

				// An explicit volume wins; otherwise the stage's default, then DebugGlobalVolme,
				// then "3DCastleDungeon".
				await setTheme(token, volume.IsNullOrEmpty() ? masterData?.DefaultGlobalVolume ?? DebugGlobalVolme ?? "3DCastleDungeon" : volume);

				await createMap(token, param, export);
			}
		}

		/// <summary>
		/// Loads the named Tmx from TmxPool, then builds it with the default export and volume
		/// arguments.
		/// </summary>
		public async UniTask Generate(CancellationToken token, string fileName)
		{
			var tmx = await TmxPool.Get<Tmx>(token, fileName);

			await Generate(token, tmx);
		}
        /// <summary>
        /// Yields to the next Update after the change so observers and rendering get a frame for
        /// each phase.
        /// </summary>
        private async UniTask setStatus(Status_ newStatus)
        {
            Status.Value = newStatus;

            await UniTask.Yield(PlayerLoopTiming.Update);
        }
    }
}
