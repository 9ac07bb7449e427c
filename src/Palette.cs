/*
 * Holds map-building prefab and asset references that are assigned in the Inspector; no method
 * acts on them here. Single fields hold one asset of a kind, and List fields hold any number of
 * variants, including none. Header attributes only label groups in the Inspector, and RootPath is
 * a fixed project path kept in code.
 */
using System.Collections.Generic;
using UnityEngine;

public class Palette : MonoBehaviour
{
	/// <summary>
	/// Static fields are not serialized by Unity, so this value comes only from the code and cannot
	/// differ per instance or be edited in the Inspector.
	/// </summary>
	public static readonly string RootPath = "Assets/Fendelix/Map/Tiled/Palettes";

	/// <summary>
	/// Area1 to Area9 are nine separate fields rather than a list, so a tenth area needs a new
	/// field. As public serialized fields, renaming any of these drops values already assigned in
	/// scenes and prefabs.
	/// </summary>
	public GameObject Area1;

	public GameObject Area2;

	public GameObject Area3;

	public GameObject Area4;

	public GameObject Area5;

	public GameObject Area6;

	public GameObject Area7;

	public GameObject Area8;

	public GameObject Area9;

	/// <summary>
	/// FogOfWar through FloorPattern carry no Header, so the Inspector lists them ungrouped ahead
	/// of the first labelled field.
	/// </summary>
	public GameObject FogOfWar;

	public GameObject Pointer;

	public GameObject ViewPoint;

	public GameObject FigureMarker;

	/// <summary>
	/// Assigned as a list, so the number of event triggers is free; an empty list is a valid value.
	/// </summary>
	public List<GameObject> EventTriggers;

	public GameObject FloorPattern;

	/// <summary>
	/// Typed as UnityEngine.Object rather than GameObject, so an asset that is not a GameObject,
	/// such as a project folder, can be assigned.
	/// </summary>
	[Header("パレットフォルダ")]
	public Object Folder;

	[Header("床")]
	public GameObject Floor;

	[Header("壁の基礎部分")]
	public GameObject WallBase;

	[Header("壁の本体")]
	public GameObject Wall;

	/// <summary>
	/// Has no Header of its own, so the Inspector shows it directly under the wall body label.
	/// </summary>
	public List<GameObject> WallValiant;

	[Header("水")]
	public GameObject Water;

	[Header("地面")]
	public GameObject Ground;

	[Header("欄干")]
	public GameObject Balustrade;

	[Header("橋")]
	public GameObject Bridge;

	/// <summary>
	/// The dev-mode restriction exists only in this label; nothing here stops the field from being
	/// used.
	/// </summary>
	[Header("松明付きの壁(Dev Mode Only)")]
	public GameObject WallWithTorch;

	/// <summary>
	/// The IronFence fields here and the IronFenceWall fields further down are separate slots, each
	/// needing its own assignment.
	/// </summary>
	[Header("4m の鉄格子")]
	public GameObject IronFence4m;

	[Header("8m の鉄格子")]
	public GameObject IronFence8m;

	[Header("2m の扉")]
	public GameObject Door2m;

	[Header("4m の扉")]
	public GameObject Door4m;

	[Header("6m の扉")]
	public GameObject Door6m;

	[Header("8m の扉")]
	public GameObject Door8m;

	[Header("2m の門")]
	public GameObject Gate2m;

	[Header("4m の門")]
	public GameObject Gate4m;

	[Header("6m の門")]
	public GameObject Gate6m;

	[Header("8m の門")]
	public GameObject Gate8m;

	[Header("6m の一方通行ドア")]
	public GameObject OneWayDoor6m;

	[Header("8m の一方通行ドア")]
	public GameObject OneWayDoor8m;

	[Header("のぞき窓")]
	public GameObject Peephole;

	[Header("特定のパーティへの警報装置")]
	public GameObject AlarmToParty;

	/// <summary>
	/// A list of camp variants, distinct from the single Bonfire field further down.
	/// </summary>
	[Header("キャンプ")]
	public List<GameObject> Campfire;

	[Header("キャンプ予定地")]
	public GameObject CampZone;

	[Header("岩")]
	public GameObject Rock;

	[Header("草")]
	public GameObject Grass;

	[Header("草（範囲と数を指定できる）")]
	public List<GameObject> GrassSpecs;

	/// <summary>
	/// Shares its label with the Barrels list below, so the Inspector shows the same label twice;
	/// the field names tell them apart in code.
	/// </summary>
	[Header("タル")]
	public GameObject Barrel;

	[Header("木箱")]
	public List<GameObject> WoodenBox;

	[Header("ツボ")]
	public List<GameObject> Pot;

	[Header("蛇口")]
	public List<GameObject> Faucet;

	[Header("長机と椅子")]
	public List<GameObject> TableSets;

	[Header("天井の明かり")]
	public List<GameObject> SpotLight;

	/// <summary>
	/// Kept apart from the SpotLight list, so lights inside the dark view are assigned on their
	/// own.
	/// </summary>
	[Header("天井の明かり（黒視界の中）")]
	public GameObject SpotLightInFog;

	[Header("焚き火")]
	public GameObject Bonfire;

	[Header("落下防止壁")]
	public GameObject Guardwall;

	[Header("石棺")]
	public List<GameObject> Coffin;

	[Header("落ちているアイテム")]
	public GameObject DropItem;

	[Header("石像")]
	public List<GameObject> Statues;

	[Header("NPC")]
	public List<GameObject> Npcs;

	[Header("キャンプ中の仲間")]
	public List<GameObject> CompanionsOnCamp;

	[Header("血痕")]
	public List<GameObject> BloodStain;

	[Header("血痕（壁）")]
	public List<GameObject> BloodStainOnWall;

	[Header("傷ついた仲間")]
	public List<GameObject> PainedCompanions;

	[Header("墓石")]
	public List<GameObject> Tombstones;

	/// <summary>
	/// The list counterpart of Barrel, under the same label.
	/// </summary>
	[Header("タル")]
	public List<GameObject> Barrels;

	[Header("でっちあげの背景")]
	public GameObject MattePaint;

	[Header("霧")]
	public List<GameObject> Fog;

	[Header("矢の罠")]
	public GameObject ArrowTrap;

	[Header("地面からの罠")]
	public List<GameObject> GroundTrap;

	[Header("釣りポイント")]
	public GameObject FishingPoint;

	[Header("木")]
	public List<GameObject> Tree;

	[Header("割れた地面")]
	public List<GameObject> CollapseGround;

	[Header("割れた壁")]
	public GameObject CollapseWall;

	/// <summary>
	/// A single door, separate from the BossDoors list that follows; each is assigned
	/// independently.
	/// </summary>
	[Header("ボス部屋のドア")]
	public GameObject BossDoor;

	[Header("ボス部屋のドア群")]
	public List<GameObject> BossDoors;

	[Header("地形オブジェクト")]
	public List<GameObject> TerrainObject;

	[Header("階段")]
	public List<GameObject> Stair;

	[Header("台座")]
	public List<GameObject> Pedestals;

	[Header("壊れた(壊せる)オブジェクト")]
	public List<GameObject> BrokenObject;

	[Header("テント")]
	public List<GameObject> Tent;

	[Header("柵")]
	public List<GameObject> Fence;

	[Header("ポイントライト")]
	public GameObject PointLight;

	[Header("やみつきの穴2m")]
	public List<GameObject> WallWithHole2m;

	[Header("やみつきの穴4m")]
	public List<GameObject> WallWithHole4m;

	[Header("武器の棚")]
	public List<GameObject> WeaponRacks;

	[Header("デカ背景オブジェクト")]
	public List<GameObject> MegaGiantObject;

	[Header("テレポート装置")]
	public List<GameObject> Teleporter;

	[Header("風景が見えるエリア")]
	public List<GameObject> CameraViewSpot;

	[Header("破壊可能の壁")]
	public List<GameObject> BreakableWall;

	[Header("火鉢")]
	public List<GameObject> Brazier;

	/// <summary>
	/// One object, so only a single stage-start point can be assigned.
	/// </summary>
	[Header("ステージ開始時の演出ポイント")]
	public GameObject Entrance;

	[Header("出口前のドア6m")]
	public List<GameObject> ExitGate6m;

	[Header("高低差区画階段")]
	public List<GameObject> AreaStair;

	[Header("宝箱")]
	public GameObject Chest;

	[Header("看板")]
	public List<GameObject> Signboard;

	[Header("段差オブジェクト")]
	public List<GameObject> ClimbableObject;

	[Header("霊魂")]
	public GameObject Soul;

	[Header("天井からの光")]
	public List<GameObject> GodLight;

	[Header("レイヤー内高低差実験オブジェクト")]
	public List<GameObject> StructureObject;

	[Header("梯子")]
	public List<GameObject> Ladder;

	/// <summary>
	/// Separate from IronFence4m above despite the similar label.
	/// </summary>
	[Header("鉄格子4m")]
	public GameObject IronFenceWall4m;

	[Header("鉄格子8m")]
	public GameObject IronFenceWall8m;

	[Header("作動スイッチ")]
	public GameObject InteractSwitch;

	[Header("水門")]
	public GameObject FloodGate;

	[Header("画廊の壁")]
	public GameObject WallArch4m;

	[Header("壁に飾る絵画")]
	public List<GameObject> Paints;

	[Header("滝")]
	public GameObject Waterfall;

	[Header("紐")]
	public GameObject Rope;

	[Header("天井罠")]
	public List<GameObject> CeilingTrap;

	[Header("椅子")]
	public List<GameObject> Chairs;

	[Header("ランドマーク")]
	public List<GameObject> LandMarks;

	[Header("拷問台")]
	public List<GameObject> TortureDevices;

	[Header("金属製の机")]
	public List<GameObject> MetalTables;

	[Header("壺やらなにやらの小物群")]
	public List<GameObject> Props;

	[Header("棚")]
	public List<GameObject> Cabinets;

	[Header("ジャンプ台")]
	public GameObject JumpRamp;

	[Header("小物群（破壊可能")]
	public List<GameObject> Sundries;

	[Header("幅 2m の暖炉")]
	public GameObject FirePlace2m;

	[Header("幅 4m の暖炉")]
	public List<GameObject> FirePlaces4m;

	[Header("壁の中のくぼみ")]
	public List<GameObject> Niches;

	[Header("金属製の椅子")]
	public List<GameObject> MetalChairs;

	[Header("絨毯")]
	public List<GameObject> Carpets;

	[Header("金属製の像")]
	public List<GameObject> MetalStatues;

	[Header("金属製の柵")]
	public List<GameObject> MetalFences;

	[Header("タペストリー")]
	public List<GameObject> Tapestries;

	/// <summary>
	/// A single slot, so only one elevator asset can be assigned.
	/// </summary>
	[Header("昇降機")]
	public GameObject Elevator;

	[Header("窓")]
	public List<GameObject> WallWindows;

	[Header("ドラゴン戦落とし格子")]
	public GameObject DragonPortcullis;

	/// <summary>
	/// A list, so several local volumes can be assigned, whereas the directional light below takes
	/// only one object.
	/// </summary>
	[Header("ローカルVolume")]
	public List<GameObject> LocalVolume;

	[Header("ローカルDirectionLight")]
	public GameObject LocalDirectionLight;
}
