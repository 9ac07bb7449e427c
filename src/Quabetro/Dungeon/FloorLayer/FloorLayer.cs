/*
 * Tracks which floor the player is on and a visibility value for each floor, and feeds both to
 * global shader properties so floor-aware materials can fade floors in and out. DataInitialize
 * builds one Vector4 per floor, and SetPlayerFloor records the current floor. UpdateFloorLayer or
 * ShowFloorNearByInstant then turn the visible range around that floor into alpha targets, either
 * tweened together in one DOTween sequence or set at once. SetVisibleFloor and
 * TryBackToLastVisibleFloor change that range through a stack of cached ranges. DataInitialize
 * must run before the other floor methods, since they index FloorLayers by floor number.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using DG.Tweening;
using UniRx;
using System.Linq;
using Quabetro.Middleware;
using Command;

namespace Quabetro.Dungeon.FloorLayer
{
    /// <summary>
    /// フロア毎のレイヤーを管理するクラス
    /// </summary>
    [Serializable]
    public class FloorLayer
    {
        /// <summary>
        /// Index into FloorLayers of the floor the player stands on; SetPlayerFloor only accepts
        /// values that index an existing entry.
        /// </summary>
        [field: SerializeField, LabelAttribute("キャラクター現在いる階層")]
        public int PlayerFloor { get; private set; } = 1;
        
        /// <summary>
        /// Floor given to the latest accepted SetPlayerFloor call, and -1 until the first one;
        /// FloorLayerTriggerChecker compares chunk floor numbers against it.
        /// </summary>
        public int EnterFloorId { get; private set; } = -1;
        /// <summary>
        /// Floor that PlayerFloor held before the latest accepted SetPlayerFloor call.
        /// </summary>
        public int ExitFloorId { get; private set; } = -1;
        
        /// <summary>
        /// Number of floors the loops walk; DataInitialize sets it together with FloorLayers so
        /// both stay the same length, which the index loops rely on.
        /// </summary>
        [field: SerializeField, LabelAttribute("階層数")]
        public int Floors { get; private set; } = 1;

        [field: SerializeField, LabelAttribute("地面としての階層")]
        public int GroundFloor { get; private set; } = 1;
        /// <summary>
        /// Taken from the list, so it is zero until DataInitialize runs; the tween slot list is
        /// sized from it.
        /// </summary>
        public int TotalFloorCount => FloorLayers.Count;

        /// <summary>
        /// Each entry is (floor index, alpha); the tween and instant paths write only the alpha in
        /// y, and rebuilding entries with the two-argument Vector4 constructor resets z and w to
        /// zero.
        /// </summary>
        [field: SerializeField, LabelAttribute("各階層の表示状況（X＝階層、Y＝表示状態[1表示0非表示]、ZW＝未実装）")]
        public List<Vector4> FloorLayers { get; private set; } = new List<Vector4>();

        /// <summary>
        /// x counts floors below the reference floor and y floors above it that stay visible; for
        /// example with (3, 1) and PlayerFloor 5, floors 2 through 6 are shown.
        /// </summary>
        [field: SerializeField, LabelAttribute("階層表示の幅（GroundFloorから、X＝下へ眺めるときX層まで、Y上へ眺めるときX層まで）")]
        public Vector2 VisibleFloor { get; private set; } = new Vector2(3, 1);
        /// <summary>
        /// Each entry pairs a range in the caller's orientation with the skipBlend flag it was set
        /// with, so TryBackToLastVisibleFloor can replay it.
        /// </summary>
        [field: SerializeField, LabelAttribute("階層表示の幅は一時的に変わるときのキャッシュ")]
        public Stack<KeyValuePair<Vector2, bool>> LastVisibleFloor { get; private set; } = new Stack<KeyValuePair<Vector2, bool>> { };
        /// <summary>
        /// Range that ResetToDefaultVisibleFloor returns to; zero means unset, which lets the next
        /// SetVisibleFloor fill it.
        /// </summary>
        public Vector2 DefaultVisibleFloor { get; private set; } = Vector2.zero;

        /// <summary>
        /// Only the sign of y is read here: a y of zero or below makes SetVisibleFloor swap the
        /// range's x and y.
        /// </summary>
        [field: SerializeField, LabelAttribute("階層の生成方向")]
        public Vector3 FloorSpawnDirection { get; private set; } = Vector3.up;

        [SerializeField, LabelAttribute("表示にするの演出設定")]
        public BlendData FadeIn;
        [SerializeField, LabelAttribute("非表示にするの演出設定")]
        public BlendData FadeOut;

        /// <summary>
        /// When set, the floor one index above PlayerFloor is drawn at a quarter alpha instead of
        /// fully; change it through the Enable/Disable methods so the layers refresh.
        /// </summary>
        public bool IsCurrentUpLayerToTransparent = false;
        
        /// <summary>
        /// Property ids are resolved once per instance so the setters below avoid string lookups.
        /// </summary>
        private readonly int PLAYER_FLOOR_LAYER = Shader.PropertyToID("PlayerFloorLayer");
        private readonly int FLOOR_LAYER_ARRAY = Shader.PropertyToID("FloorLayerArray");
        private readonly int PLAYER_POSITION = Shader.PropertyToID("PlayerPosition");

        public struct BlendData
        {
            public float Time;
            public Ease EaseType;
        }

        /// <summary>
        /// Configures the FloorLayer held by the global manager rather than going through this
        /// instance, in a fixed order: 50 floor entries with ground floor 0, the player on floor 0
        /// (valid only once the entries exist), alphas snapped at once, then a (4, 2) range made
        /// the new default and blended in.
        /// </summary>
        public void Initialize()
        {
            GameManager.FloorLayerManager.FloorLayer.DataInitialize(50, 0);
            GameManager.FloorLayerManager.FloorLayer.SetPlayerFloor(0);
            GameManager.FloorLayerManager.FloorLayer.ShowFloorNearByInstant();
            GameManager.FloorLayerManager.FloorLayer.SetVisibleFloor(new Vector2(4, 2), false, false, true);
        }

        /// <summary>
        /// 全階層の各データを初期化する
        /// </summary>
        /// <param name="totalFloors"></param>
        /// <param name="groundFloor"></param>
        public void DataInitialize(int totalFloors, int groundFloor)
        {
            // Example: with totalFloors 50, groundFloor 0 and VisibleFloor (3, 1), floors 0 and 1
            // start at alpha 1 and floors 2 to 49 at 0.
            Floors = totalFloors;
            GroundFloor = groundFloor;
            // Clearing first means repeated calls rebuild the list rather than append to it.
            FloorLayers.Clear();

            for (int i = 0; i < Floors; i++)
            {
                //もし表示される層であれば、空白でも初期値を与える
                if (IsFloorVisible(i, GroundFloor))
                {
                    FloorLayers.Add(new Vector4(i, 1, 0, 0));
                }
                else //そうでなければ表示させない
                {
                    FloorLayers.Add(new Vector4(i, 0, 0, 0));
                }
            }
            //シェーダー配列をアップデート
            UpdateFloorLayerArray(FloorLayers);
            // The range in use at this point becomes the default, so a later SetVisibleFloor only
            // replaces it when overrideDefault is set.
            DefaultVisibleFloor = VisibleFloor;
        }

        /// <summary>
        /// 指定階層が基準層の見える範囲にいるか？
        /// </summary>
        /// <param name="floor"></param>
        /// <param name="startFloor"></param>
        /// <returns></returns>
        protected bool IsFloorVisible(int floor, int startFloor)
        {
            // Inclusive on both ends, with the lower bound clamped to 0 and the upper bound to
            // Floors; for example floor 7 seen from startFloor 5 with range (3, 1) fails because 7
            // > 6.
            return
                //見える層より下の層ではないか
                floor >= Mathf.Max(startFloor - VisibleFloor.x, 0)
                 &&
                //見える層より上の層ではないか
                floor <= Mathf.Min(startFloor + VisibleFloor.y, Floors)
                ;
        }

        /// <summary>
        /// プレイヤーの現在いる階層をセットしてレイヤーを更新する
        /// レイヤーが更新されたかを返す
        /// </summary>
        /// <param name="floor">プレイヤーの階層</param>
        /// <returns>レイヤーの更新が出来たか</returns>
        public bool SetPlayerFloor(int floor)
        {
            // Out-of-range floors log an error and leave PlayerFloor, the entry and exit ids and
            // the shader value untouched.
            if (!IsValidFloor(floor))
            {
                return false;
            }
            ExitFloorId = PlayerFloor;
            EnterFloorId = floor;
            PlayerFloor = floor;
            // Only the shader's player-floor value changes here; callers run UpdateFloorLayer or
            // ShowFloorNearByInstant to refresh the alphas. True is returned even when the floor
            // is unchanged.
            UpdatePlayerFloorLayer(floor);
            return true;
        }

        private bool IsValidFloor(int floor)
        {
            // Bounds come from the list's count, so every floor is rejected before DataInitialize
            // has filled it.
            if (floor >= FloorLayers.Count || floor < 0)
            {
                Logger.LogError($"代入したフロアは不正な数字でした! {floor}");
                return false;
            }
            return true;
        }

        public void ResetToDefaultVisibleFloor()
        {
            // Only the range changes; the alphas stay as they are until the next UpdateFloorLayer
            // or ShowFloorNearByInstant.
            VisibleFloor = DefaultVisibleFloor;
        }

        /// <summary>
        /// 階層の生成方向を外で制御
        /// </summary>
        public void SetFloorSpawnDirection(Vector3 direction)
        {
            FloorSpawnDirection = direction;
        }

        #region Set Shader function
        //シェーダー側のプロパティのやり取りを行う場所
        public void UpdatePlayerFloorLayer(int floor) => Shader.SetGlobalFloat(PLAYER_FLOOR_LAYER, floor);
        /// <summary>
        /// Sends the whole list each time, so an alpha change reaches shaders only after this runs.
        /// </summary>
        public void UpdateFloorLayerArray(List<Vector4> data) => Shader.SetGlobalVectorArray(FLOOR_LAYER_ARRAY, data);
        /// <summary>
        /// Half a unit is added on the y axis to the player's position before it is sent.
        /// </summary>
        public void UpdatePlayerPosition() => Shader.SetGlobalVector(PLAYER_POSITION, GameMaster.ReadField.Player.Position.ToUnity() + new Vector3(0, 0.5f,0));
        public void ShaderInitialize(GameObject gameObject)
        {
            // AddTo ties the subscription's lifetime to the given GameObject, so it is disposed
            // when that object is destroyed.
            GameMaster.GameBoard.OnCreateFigureByPlayer.Subscribe(OnCreateFigureByPlayer).AddTo(gameObject);
        }

        /// <summary>
        /// The response is not read; any figure the player creates just triggers a position push.
        /// </summary>
        public void OnCreateFigureByPlayer(CreateFigureResponse res)
        {
            UpdatePlayerPosition();
        }
        #endregion
        #region VisibleAction

        /// <summary>
        /// One slot per floor holding that floor's pending tween, or null when the floor needs no
        /// change in this pass.
        /// </summary>
        private List<Tween> floorTweens_ = new List<Tween>();
        private Sequence blendManager_ = null;//すべてのデータを１セットに上げることにより更新間隔をなるべくそろえる
        /// <summary>
        /// A null sequence and a completed one both count as not blending.
        /// </summary>
        private bool IsBlending => blendManager_ != null && !blendManager_.IsComplete();

        public void VisibleInitialize()
        {
            // Fading in uses InBack easing and fading out runs linearly, both over 0.15 seconds;
            // FloorLayerManager.Awake calls this.
            FadeIn = new BlendData() { Time = 0.15f, EaseType = Ease.InBack };
            FadeOut = new BlendData() { Time = 0.15f, EaseType = Ease.Linear };
        }

        private void checkTweenIsValid()
        {
            // Rebuilds the slots with nulls whenever the floor count changed, so indexing by floor
            // number stays in range.
            if(floorTweens_.Count != TotalFloorCount)
            {
                floorTweens_ = Enumerable.Repeat<Tween>(null, TotalFloorCount).ToList();
            }
        }

        /// <summary>
        /// 範囲に基いて、指定したフロアを表示/非表示にする
        /// </summary>
        public void UpdateFloorLayer()
        {
            checkTweenIsValid();
            // Killing without completing leaves each alpha where the running tween stopped; the
            // new tweens read the current value, so they continue from there.
            if (IsBlending)
            {
                blendManager_.Kill(false);
            }

            blendManager_ = DOTween.Sequence();
            for (int i = 0; i < Floors; i++)
            {
                // The exact comparisons with 1 and 0 below mean an alpha left halfway by a killed
                // tween is tweened again.
                var floorAlpha = FloorLayers[i].y;

                // Clearing the slot keeps tweens from an earlier pass out of the new sequence.
                floorTweens_[i] = null;
                var isFloorVisible = IsFloorVisible(i, PlayerFloor);
                //遷移先も画面に表示される
                //レイヤーの上層を消すことかのチェック
                if (checkIsCurrentUpLayerToTransparent(i, isFloorVisible, floorAlpha))
                {
                    // The floor above the player was fully handled by the check, whatever its
                    // visibility.
                    continue;
                }
                //画面に表示すべき
                else if (isFloorVisible && floorAlpha != 1)
                {
                    showFloor(i);
                }
                //画面に表示しないべき
                else if (!isFloorVisible && floorAlpha != 0)
                {
                    hideFloor(i);
                }
            }

            // Join makes all floor tweens run side by side in the one sequence instead of one
            // after another.
            foreach (var t in floorTweens_)
            {
                if (t != null)
                {
                    blendManager_.Join(t);
                }
            }

            // Pushes the whole alpha list on every sequence update, so shaders see the blend as it
            // progresses; an empty sequence is still created and played.
            blendManager_.OnUpdate(() => UpdateFloorLayerArray(FloorLayers));
            blendManager_.Play();
        }

        private bool checkIsCurrentUpLayerToTransparent(int floorIndex, bool isFloorVisible, float floorAlpha, bool instantChange = false)
        {
            // Applies only to the floor whose index is PlayerFloor plus one, and only while the
            // flag is set; for example with PlayerFloor 3 it handles floor 4, fading it to 0.25
            // with the fade-out timing when it lies in range, or to 0 when it does not.
            if (IsCurrentUpLayerToTransparent && floorIndex - 1 == PlayerFloor)
            {
                float targetAlpha = 0.25f;
                if (isFloorVisible && floorAlpha != targetAlpha)
                {
                    if (instantChange)
                    {
                        // Instant mode writes the entry directly; the caller pushes the array
                        // afterward.
                        FloorLayers[floorIndex] = new Vector4(FloorLayers[floorIndex].x, targetAlpha);
                    }
                    else
                    {
                        showFloor(floorIndex, targetAlpha, FadeOut);
                    }
                }
                else if (!isFloorVisible && floorAlpha != 0)
                {
                    if (instantChange)
                    {
                        FloorLayers[floorIndex] = new Vector4(FloorLayers[floorIndex].x, 0);
                    }
                    else
                    {
                        hideFloor(floorIndex);
                    }
                }
                // True whenever this floor matched, even if it was already at its target, so the
                // caller skips the normal show and hide for it.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定階層の表示
        /// </summary>
        /// <param name="floor"></param>
        private void showFloor(int floor, float alpha, BlendData blendData)
        {
            if (!IsValidFloor(floor))
            {
                return;
            }
            // The getter and setter close over the list index, so the tween reads and writes the
            // live entry; the target keeps the floor index in x and sets the given alpha.
            floorTweens_[floor] = DOTween.To(() => FloorLayers[floor], x => FloorLayers[floor] = x, new Vector4(FloorLayers[floor].x, alpha), blendData.Time)
                .SetEase(blendData.EaseType);
        }

        private void showFloor(int floor)
        {
            if (!IsValidFloor(floor))
            {
                return;
            }
            // Same as the overload above with a target alpha of 1 and the fade-in settings.
            floorTweens_[floor] = DOTween.To(() => FloorLayers[floor], x => FloorLayers[floor] = x, new Vector4(FloorLayers[floor].x, 1f), FadeIn.Time)
                .SetEase(FadeIn.EaseType);
        }

        private void hideFloor(int floor)
        {
            if (!IsValidFloor(floor))
            {
                return;
            }
            // Target alpha 0 with the fade-out settings.
            floorTweens_[floor] = DOTween.To(() => FloorLayers[floor], x => FloorLayers[floor] = x, new Vector4(FloorLayers[floor].x, 0), FadeOut.Time)
                .SetEase(FadeOut.EaseType);
        }

        /// <summary>
        /// PlayerFloor視点で可視の階層を指定した範囲で変更
        /// </summary>
        /// <param name="range">設定階層の範囲</param>
        /// <param name="skipBlend">範囲変更は演出を使わないか</param>
        /// <param name="doCache">この設置を記録し、一時的変更として処理をするか</param>
        public void SetVisibleFloor(Vector2 range, bool skipBlend = false, bool doCache = false, bool overrideDefault = false)
        {
            if (doCache)
            {
                // The current range is pushed in its unswapped form, before the new range is
                // applied, so a restore applies the swap again.
                var lastRange = FloorSpawnDirection.y > 0 ? VisibleFloor : new Vector2(VisibleFloor.y, VisibleFloor.x);
                LastVisibleFloor.Push(new KeyValuePair<Vector2, bool>(lastRange, skipBlend));
            }

            //上への生成方向の場合、下への眺め方を表現
            if (FloorSpawnDirection.y > 0)
            {
                VisibleFloor = range;
            }
            else//逆の場合、上への眺め方を表現
            {
                // Example: with FloorSpawnDirection.y at 0 or below, a range of (4, 2) is stored
                // as (2, 4).
                VisibleFloor = new Vector2(range.y, range.x);
            }

            //一番最初の値は空白もしくはoverrideで強制的に変えられる
            if (DefaultVisibleFloor == Vector2.zero || overrideDefault)
            {
                // After DataInitialize the default is already non-zero unless the range was zero,
                // so from then on only overrideDefault replaces it.
                DefaultVisibleFloor = VisibleFloor;
            }

            if (skipBlend)
            {
                // Skipping the blend kills any running blend and snaps every alpha.
                ShowFloorNearByInstant();
                return;
            }
            UpdateFloorLayer();
        }

        /// <summary>
        /// SetVisibleFloorの演出設定
        /// </summary>
        public void TryBackToLastVisibleFloor()
        {
            KeyValuePair<Vector2, bool> result = default;
            // An empty stack does nothing. The popped range goes back through SetVisibleFloor with
            // caching off, so restoring does not push again, and the saved skipBlend flag decides
            // whether it blends.
            if (LastVisibleFloor.TryPop(out result))
            {
                SetVisibleFloor(result.Key, result.Value);
            }
        }

        public void EnableSetCurrentUpLayerToTransparent()
        {
            // Refreshes only on an actual change, so repeated calls start no new sequence.
            if (!IsCurrentUpLayerToTransparent)
            {
                IsCurrentUpLayerToTransparent = true;
                UpdateFloorLayer();
            }
        }
        public void DisableSetCurrentUpLayerToTransparent()
        {
            if(IsCurrentUpLayerToTransparent)
            {
                IsCurrentUpLayerToTransparent = false;
                UpdateFloorLayer();
            }
        }



        #endregion

        /// <summary>
        /// (FloorLayers)非表示状態即セット
        /// </summary>
        public void ShowFloorNearByInstant()
        {
            // Applies the same range and transparency rules as UpdateFloorLayer, but writes the
            // final alphas at once and pushes the array a single time.
            checkTweenIsValid();
            if (IsBlending)
            {
                blendManager_.Kill(false);
            }

            // Clearing the sequence keeps IsBlending false until the next UpdateFloorLayer.
            blendManager_ = null;
            for (int i = 0; i < Floors; i++)
            {
                floorTweens_[i] = null;
                var floorAlpha = FloorLayers[i].y;
                var isFloorVisible = IsFloorVisible(i, PlayerFloor);
                if (checkIsCurrentUpLayerToTransparent(i, isFloorVisible, floorAlpha, true))
                {
                    continue;
                }

                //遷移先も画面に表示される
                if (isFloorVisible)
                {
                    FloorLayers[i] = new Vector4(FloorLayers[i].x, 1);
                }
                else //遷移先に画面から見切れる
                {
                    FloorLayers[i] = new Vector4(FloorLayers[i].x, 0);
                }
            }
            UpdateFloorLayerArray(FloorLayers);
        }
    }
}
