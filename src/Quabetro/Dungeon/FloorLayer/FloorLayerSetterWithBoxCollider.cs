/*
 * Prepares a map for floor layering. Start initializes the shared FloorLayer data, then
 * SetupFloorSetting sets its spawn direction and snaps visibility. It also builds one floor chunk
 * per FloorLayers entry and tags each mesh renderer's materials with the number of the chunk that
 * contains it. The chunks carry FloorLayerTriggerChecker, which moves the player between floors,
 * and LateUpdate cycles them off and on every tenth frame while the player is on the ground.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Serialization;

namespace Quabetro.Dungeon.FloorLayer
{
    public class FloorLayerSetterWithBoxCollider : MonoBehaviour
    {

        /// <summary>
        /// Renderers whose name contains this text are tagged two floors lower in the shader,
        /// clamped at 0.
        /// </summary>
        private const string DarkZone = "DarkZone";

        readonly string FLOOR_LAYER = "_USEFLOORLAYER_ON";
        readonly int USE_FLOOR_LAYER = Shader.PropertyToID("_UseFloorLayer");
        readonly int OBJECT_FLOOR_LAYER = Shader.PropertyToID("_ObjectFloorLayer");

        [SerializeField,LabelAttribute("親の原点から階層を作成する方向")]
        public Vector3 FloorSpawnDirection = Vector3.down;

        [SerializeField,LabelAttribute("階層のチャンク（高さはScaleYを使う）")]
        public GameObject BaseFloor;

        [Serializable]
        public struct FloorInfo
        {
            public int FloorNumber;
            public MeshRenderer FloorBounds;
        }

        public List<FloorInfo> Floors = new List<FloorInfo>();

        /// <summary>
        /// Every chunk made by createFloors, in creation order; ReactivateFloorObjects toggles all
        /// of them.
        /// </summary>
        public List<GameObject> floorObjects_ = new List<GameObject>();

        public bool AutoStart = true;

        public void Start()
        {
            if (AutoStart == false)
            {
                return;
            }
            // The map's floor layers: the data first (SetupFloorSetting reads its floor count), then the floor chunks.
            GameManager.FloorLayerManager.FloorLayer.Initialize();
            SetupFloorSetting();
        }

        public void LateUpdate()
        {
            if (GameMaster.Instance.GameStarted == false)
            {
                return;
            }

            // Skipped as well while the player is not on the ground.
            if (GameMaster.Player.Figure.OnGround != true)
            {
                return;
            }

            //10フレームに１回通る
            if (Time.frameCount % 10 == 0)
            {
                ReactivateFloorObjects().Forget();
            }
        }
        /// <summary>
        /// 階段チェック用の表示非表示を演出ではなく使ってチェック
        /// </summary>
        /// <returns></returns>
        private async UniTaskVoid ReactivateFloorObjects()
        {
            // Every chunk is turned off, then back on after one frame; the call is not awaited, so
            // LateUpdate carries on at once.
            foreach (var obj in floorObjects_)
            {
                obj.SetActiveEx(false);
            }
            await UniTask.DelayFrame(1);
            foreach (var obj in floorObjects_)
            {
                obj.SetActiveEx(true);
            }
        }

        public void SetupFloorSetting(Transform transform = null)
        {
            // Renderers are collected before createFloors runs, so the chunks made below are not
            // in this list; with no transform, every MeshRenderer in the loaded scenes is scanned,
            // inactive ones included.
            var meshRenders = transform == null ? GameObject.FindObjectsOfType<MeshRenderer>(true) : transform.GetComponentsInChildren<MeshRenderer>(true);

            var totalFloors = GameManager.FloorLayerManager.FloorLayer.TotalFloorCount;
            GameManager.FloorLayerManager.FloorLayer.SetFloorSpawnDirection(FloorSpawnDirection);
            GameManager.FloorLayerManager.FloorLayer.ShowFloorNearByInstant();
            // Calling this again appends a further set of chunks and FloorInfo entries.
            createFloors(totalFloors);
            Shader.EnableKeyword(FLOOR_LAYER);
            //フロア判定を追加したオブジェクトすべてを取得
            foreach (var mr in meshRenders)
            {
                foreach (var flr in Floors)
                {
                    //そのオブジェクトが今位置しているフロアの検出を行う
                    if (flr.FloorBounds.bounds.Contains(mr.transform.position))
                    {
                        var isDark = mr.name.Contains(DarkZone);

                        //そのオブジェクトのMaterialを取得し、FloorLayerのシェーダー機能を使える状態になる
                        foreach (var mat in mr.materials)
                        {
                            mat.EnableKeyword(FLOOR_LAYER);
                            // Materials without the _UseFloorLayer float get only the keyword.
                            if (mat.HasFloat(USE_FLOOR_LAYER))
                            {
                                mat.SetFloat(USE_FLOOR_LAYER, 1);
                                // Example: a DarkZone renderer inside floor 5 is tagged 3, and one
                                // inside floor 1 is tagged 0.
                                if (isDark)
                                {
                                    //ダークネスゾーンは２上のフロアを構成する
                                    mat.SetFloat(OBJECT_FLOOR_LAYER, Mathf.Max(flr.FloorNumber - 2, 0));
                                }
                                else
                                {
                                    mat.SetFloat(OBJECT_FLOOR_LAYER, flr.FloorNumber);
                                }
                            }
                        }
                        //見つけたら他のFloorでループ処理行うの必要ないため
                        break;
                    }
                }
            }
        }
        private void createFloors(int totalFloors)
        {
            // Moves this object by a third of the chunk's world height before the chunks are
            // placed under it, so every call moves it again.
            transform.position += Vector3.up * (BaseFloor.transform.lossyScale.y / 3);
            for (var i = 0; i < totalFloors; i++)
            {
                var newFloor = Instantiate(BaseFloor, transform);
                newFloor.name = $"Floor{i}";
                // Chunk i sits i local heights along FloorSpawnDirection; for example with a local
                // y scale of 4 and direction down, Floor3 is at (0, -12, 0).
                newFloor.transform.localPosition = FloorSpawnDirection * i * BaseFloor.transform.localScale.y;
                // The template must carry FloorLayerTriggerChecker and MeshRenderer; the chunk's
                // index becomes its floor number.
                newFloor.GetComponent<FloorLayerTriggerChecker>().FloorNumber = i;
                var mr = newFloor.GetComponent<MeshRenderer>();
                // The chunk is not drawn; its renderer serves as the bounds for the lookup in
                // SetupFloorSetting.
                mr.enabled = false;

                Floors.Add(new FloorInfo() { FloorNumber = i, FloorBounds = mr });

                newFloor.SetActive(true);

                floorObjects_.Add(newFloor);
            }
        }
    }
}
