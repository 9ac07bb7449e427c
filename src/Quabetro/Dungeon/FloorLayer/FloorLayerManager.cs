/*
 * Hosts one FloorLayer on its own GameObject. Awake creates it, sets its fade settings and
 * subscribes it to player figure creation, and LateUpdate pushes the player position to shaders
 * every frame once the game has started.
 */
using CodeStage.AdvancedFPSCounter;
using DG.Tweening;
using Quabetro.Dungeon.FloorLayer;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;

namespace Quabetro.Dungeon.FloorLayer
{
    public class FloorLayerManager : MonoBehaviour
    {
        [SerializeField]
        public FloorLayer FloorLayer;

        public static FloorLayerManager Create()
        {
            return new GameObject(nameof(FloorLayerManager)).AddComponent<FloorLayerManager>();
        }
        
        public void Awake()
        {
            FloorLayer = new FloorLayer();
            FloorLayer.VisibleInitialize();
            FloorLayer.ShaderInitialize(gameObject);
        }


        private void LateUpdate()
        {
            if (GameMaster.Instance.GameStarted == false)
            {
                return;
            }
            FloorLayer.UpdatePlayerPosition();

        }
    }
}
