using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// The scene's view of the board (GameMaster.GameBoard). On CreateMapResponse it builds the floor: a
/// dungeon stage through the scene's DungeonGenerator, or the map prefab of MapTemplate.Prefab through
/// Toybox; then its global volume and light, Map.Init, MapObjectGenerator.GenerateObjects, and MapComplete once the figures scheduled
/// before the game start exist. On CreateFigureResponse it creates the figure's model ("Figure/&lt;model&gt;")
/// with a Figure on it and starts the model's command handlers (an actor's figure gets its FigureScenarioActor).
/// </summary>
public class GameBoard : MonoBehaviour
{
    [SerializeField] Quabetro.Dungeon.DungeonGenerator dungeonGenerator_;

    readonly Dictionary<int, Figure> figures_ = new Dictionary<int, Figure>();
    readonly Subject<IReadOnlyFigure> onCreatePlayer_ = new Subject<IReadOnlyFigure>();

    public IReadOnlyMap Map { get; private set; }

    public IObservable<IReadOnlyFigure> OnCreatePlayer => onCreatePlayer_;

    /// <summary>Asks the board (GameBoardManager) to create a figure; its view follows.</summary>
    public static CreateFigureResponse CreateFigure(CreateFigureCommand command) => GameMaster.GameBoard.CreateFigure(command);

    void Awake()
    {
        var token = this.GetCancellationTokenOnDestroy();
        GameMaster.GameBoard.OnCreateMap.Subscribe(_ => createMap(token).Forget()).AddTo(this);
        GameMaster.GameBoard.OnCreateFigure.Subscribe(res => createFigure(res, token).Forget()).AddTo(this);
    }

    public bool TryGetFigure(int figureId, out IReadOnlyFigure figure)
    {
        figure = figures_.TryGetValue(figureId, out var f) && f ? f : null;
        return figure != null;
    }

    public IReadOnlyFigure GetFigure(int figureId) => TryGetFigure(figureId, out var figure) ? figure : null;

    public UniTask WaitCreateFigure(int figureId, CancellationToken token)
        => UniTask.WaitUntil(() => figures_.ContainsKey(figureId), cancellationToken: token);

    public UniTask<GameObject> CreateFieldUi(string name)
        => Toybox.Instance.CreateFieldUi(name, this.GetCancellationTokenOnDestroy(), transform);

    async UniTaskVoid createMap(CancellationToken token)
    {
        var model = GameMaster.ReadField.Map;
        global::Map map;
        if (string.IsNullOrEmpty(model.Template.Prefab))
        {
            var dungeon = dungeonGenerator_ ? dungeonGenerator_ : FindObjectOfType<Quabetro.Dungeon.DungeonGenerator>();
            if (!dungeon) throw new InvalidOperationException($"Map {model.TemplateId} is a dungeon, and the scene has no DungeonGenerator.");
            // The debug menu's area test (LoadDungenArea) names one area to build alone.
            if (!string.IsNullOrEmpty(Quabetro.Dungeon.DungeonGenerator.DebugAreaName)) await dungeon.Generate(token, Quabetro.Dungeon.DungeonGenerator.DebugAreaName);
            else await dungeon.Generate(token, model.TemplateId, model.CurrentStageId, Home.Narrative.GetStoryNodesByMap(model.CurrentStage));
            // The generated floor lies under the generator, so the map and the marker generator sit on it or above.
            map = dungeon.GetComponentInParent<global::Map>();
            if (!map) map = dungeon.gameObject.AddComponent<SimpleMap>();
        }
        else
        {
            // The game's randomizer (RandomAt…) is seeded with the map's seed, as DungeonGenerator seeds it for a floor.
            Quabetro.Randomizer.Initialize(model.Seed);
            map = await Toybox.Instance.CreateMap(model.Template.Prefab, token);
            // The prefab's gimmicks get the scene's bindings (the board), as the dungeon's get them in BaseGimmick.Setup.
            ProjectContext.Instance.Container.Resolve<SceneContextRegistry>().GetContainerForScene(gameObject.scene).InjectGameObject(map.gameObject);
        }
        Map = map;
        // The floor's look: the stage's global volume and light, else the map template's.
        var stage = model.CurrentStage;
        await Quabetro.ShaderBase.Graphics.GlobalVolumeSetter.Instance.TryLoadGlobal(
            string.IsNullOrEmpty(stage?.DefaultGlobalVolume) ? model.Template.DefaultGlobalVolume : stage.DefaultGlobalVolume, token);
        await Quabetro.ShaderBase.Graphics.GlobalLightSetter.Instance.TryLoadGlobal(
            string.IsNullOrEmpty(stage?.DefaultGlobalLight) ? model.Template.DefaultGlobalLight : stage.DefaultGlobalLight, token);
        await map.Init();
        var generator = map.GetComponentInParent<MapObjectGenerator>();
        if (!generator) generator = map.gameObject.AddComponent<MapObjectGenerator>();
        generator.GenerateObjects();
        await UniTask.WaitUntil(() => model.FigureCreateCompleted, cancellationToken: token);
        GameMaster.GameBoard.MapComplete();
    }

    async UniTaskVoid createFigure(CreateFigureResponse res, CancellationToken token)
    {
        // The model loads as Addressables load: after the response has reached every view (the party HUD sees the player first).
        await UniTask.Yield(token);
        var avatar = res.Template.Avatar;
        var model = await Toybox.Instance.CreateModel(string.IsNullOrEmpty(avatar.Model) ? avatar.AvatarKey : avatar.Model, token);
        // Built inactive so that the figure is constructed before its Awake/OnEnable, as Zenject injects.
        model.SetActive(false);
        model.transform.SetPositionAndRotation(res.Position.ToUnity(), Quaternion.Euler(res.Rotation.ToUnity()));
        if (!model.TryGetComponent(out Figure figure)) figure = model.AddComponent<Figure>();
        figure.Construct(res.FigureViewModel, this);
        // The model's command handlers are injected with the figure too; once awake, each is initialised, then each
        // subscribes (as FigureEquipment does for a weapon's), and the AI takes its spawn data.
        var handlers = model.GetComponentsInChildren<FigureCommandResponseHandler>(true);
        foreach (var handler in handlers) handler.Construct(figure, res.FigureViewModel, this);
        figures_[res.FigureId] = figure;
        model.SetActive(true);
        await UniTask.WhenAll(handlers.Select(h => h.Init()));
        foreach (var c in model.GetComponentsInChildren<ISubscribeComponent>(true)) c.SetupSubscribe();
        if (model.TryGetComponent(out FigureAi ai))
            ai.InitBlackBoard(res.BehaviorType, res.PatrolWayName, res.Position.ToUnity(), Quaternion.Euler(res.Rotation.ToUnity()), res.PatrolPoints, res.DefaultAnimation);
        // A figure created as an actor (a situation's role, a scenario's CreateActor) plays its part as that actor.
        if (!string.IsNullOrEmpty(res.ActorKey))
        {
            var actor = model.AddComponent<FigureScenarioActor>();
            actor.Construct(figure, res.FigureViewModel, this);
            await actor.Init();
            actor.SetActorInfo(res.ActorKey);
        }
        GameMaster.GameBoard.CompletedFigureObjectCreation(res.FigureId);
        if (res.FigureData.IsPlayer) onCreatePlayer_.OnNext(figure);
    }
}
