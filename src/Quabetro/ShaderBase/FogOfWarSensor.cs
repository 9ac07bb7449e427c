/*
 * Tracks whether an object sits inside unexplored fog, and hides or shows it as the fog clears.
 * Setup samples fog volumes within 1 unit, stores their colliders and subscribes to each one's
 * clear event. As each volume clears it is dropped, and when none remain the object's visibility
 * is rechecked and the fog flag is cleared. An optional FogOfWarSensorStaging can replace both the
 * visibility rule and the surrounding-fog query. Setup must run first, since removals are ignored
 * and queries answer false until IsInited is set.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using System.Collections.Generic;
using System.Threading;
using UniRx;
using UnityEngine;

namespace Quabetro.ShaderBase
{
    public abstract class FogOfWarSensorStaging
    {
        FogOfWarSensor base_;

        public void Bind(FogOfWarSensor fogOfWarSensor)
        {
            base_ = fogOfWarSensor;
        }

        /// <summary>
        /// フィールドの霧に使用されるとき、エネミー自身に近くの霧が晴れた時、霧に隠れるか
        /// </summary>
        public virtual bool FogOfWarDisappearCheckProcess() => false;

        /// <summary>
        /// エネミーが外部から呼ばれるとき、外部が渡した範囲内に霧に覆われたサブエネミーがいるか
        /// </summary>
        public virtual async UniTask<bool> CheckAroundIsFogOfWar(CancellationToken cancellationToken)
        {
            // The default answer is false, meaning no fog around.
            await UniTask.CompletedTask;
            return false;
        }

    }

    /// <summary>
    /// 霧の中にいるキャラクターや消えるオブジェクトの霧状態, 及びアニメーションをコントロール
    /// 霧の晴れがエネミーに近づいたら消える、アイテム一部の、パッシブ状態になると姿を現す、みたいな設定が可能
    /// </summary>
    public class FogOfWarSensor : MonoBehaviour, System.IDisposable, IFogOfWarInfo
    {
        public bool IsInited { get; private set; } = false;
        public bool IsInFogOfWar { get; private set; } = false;
        HashSet<Collider> fogOfWarColliders_ = new HashSet<Collider>();
        FogOfWarSensorStaging fogOfWarSensorStaging_ = null;

        /// <summary>
        /// Five slots: overlaps beyond the fifth are not seen by the query below.
        /// </summary>
        Collider[] fogOfWarOverlapResultBuffer_ = new Collider[5];
        
        public FogOfWarSensor(FogOfWarSensorStaging process = null)
        {
            SetNewProcessStaging(process);
        }


        public virtual void Setup()
        {
            var beforeState = IsInFogOfWar;
            // Triggers are included, so fog volumes built from trigger colliders count.
            var hitColliders = Physics.OverlapSphere(transform.position, 1f, LayerTagPack.FogOfWayLayerMask, QueryTriggerInteraction.Collide);
            fogOfWarColliders_ = new HashSet<Collider>();
            foreach (var hit in hitColliders)
            {
                if (hit == null) { continue; }
                if (hit.TryGetComponent(out AnimationFogVoid animationFog))
                {
                    // Already explored fog, and fog without its own collider, are ignored.
                    if (animationFog.IsExplored) { continue; }
                    if(animationFog.SelfCollider == null) { continue; }
                    // AddTo ties the subscription to this component's GameObject, so it is
                    // disposed when that object is destroyed.
                    animationFog.OnFogOfWarDisappearChange.Subscribe(coll => RemoveFogOfWarCollider(coll)).AddTo(this);
                    fogOfWarColliders_.Add(animationFog.SelfCollider);
                }
            }
            // One or more fog colliders put the object in fog; none takes it out.
            if (fogOfWarColliders_.Count > 0) 
            { 
                EnterFogOfWarOnce(); 
            }
            else { ExitFogOfWarOnce(); }
            IsInited = true;
        }

        public void SetNewProcessStaging(FogOfWarSensorStaging newProcess)
        {
            fogOfWarSensorStaging_ = newProcess;
            // A null staging is allowed and brings back the default rules.
            fogOfWarSensorStaging_?.Bind(this);
        }

        public bool EnterFogOfWar()
        {
            return doIsInFogOfWarStateChange(true);
        }


        public bool EnterFogOfWarOnce()
        {
            // The Once variants write only on a change and return the resulting state; the plain
            // ones always write and return the requested state.
            if(!IsInFogOfWar)
            {
                doIsInFogOfWarStateChange(true);
            }
            return IsInFogOfWar;
        }


        public bool ExitFogOfWar()
        {
            return doIsInFogOfWarStateChange(false);
        }

        public bool ExitFogOfWarOnce()
        {
            if (IsInFogOfWar)
            {
                doIsInFogOfWarStateChange(false);
            }
            return IsInFogOfWar;
        }

        bool doIsInFogOfWarStateChange(bool nextState)
        {
            IsInFogOfWar = nextState;
            return nextState;
        }

        public virtual async UniTask<bool> CheckAroundIsFogOfWar(CancellationToken cancellationToken)
        {
            if (!IsInited) { return false; }//全否定
            if (fogOfWarSensorStaging_ != null)
            {
                return await fogOfWarSensorStaging_.CheckAroundIsFogOfWar(cancellationToken);
            }
            //デフォルト:自分自身が霧にいて、範囲が被ってない
            foreach (var collider in fogOfWarColliders_)
            {
                // Uses axis-aligned bounds, so a point in a corner of a rotated or round volume
                // can still count as inside.
                if (collider.bounds.Contains(transform.position)) { return true; }
            }
            // When no stored volume contains the position, fog is sampled again around the current
            // position, and any unexplored fog among the first five hits answers true.
            var resultCount = Physics.OverlapSphereNonAlloc(
                transform.position, 1f, fogOfWarOverlapResultBuffer_,
                LayerTagPack.FogOfWayLayerMask, QueryTriggerInteraction.Collide);
            for (int i = 0; i < resultCount; i++)
            {
                var hit = fogOfWarOverlapResultBuffer_[i];
                if (hit == null) { continue; }
                if (hit.TryGetComponent(out AnimationFogVoid animationFog))
                {
                    if (animationFog.IsExplored) { continue; }
                    return true;
                }
            }
            return false;
        }


        public virtual void RemoveFogOfWarCollider(Collider collider)
        {
            // Clear events that arrive before Setup finishes are dropped.
            if (!IsInited) { return; }

            if (fogOfWarColliders_.Contains(collider))
            {
                fogOfWarColliders_.Remove(collider);
            }

            // The check runs once, on the change from some colliders to none while still in fog.
            if (fogOfWarColliders_.Count == 0 && IsInFogOfWar)
            {
                FogOfWarDisappearCheckProcess();
                ExitFogOfWarOnce();
            }

        }

        public virtual bool FogOfWarDisappearCheckProcess()
        {
            bool isVisible = false;
            if (fogOfWarSensorStaging_ != null)
            {
                isVisible = fogOfWarSensorStaging_.FogOfWarDisappearCheckProcess();
                // SetActiveEx hides or shows the whole GameObject according to the result.
                gameObject.SetActiveEx(isVisible);
                return isVisible;
            }
            else
            {
                // Example: with a configured distance of 20 and the player 15 away, the object is
                // shown; at 20 or more it is hidden.
                isVisible = Vector3.Distance(transform.position, GameMaster.Player.Figure.Position.ToUnity()) < G.PlayerConfig.FigureObjectActiveDistanceFromPlayer;
                gameObject.SetActiveEx(isVisible);
                return isVisible;
            }
        }

        private void OnDestroy()
        {
            Dispose();

        }

        public void Dispose()
        {
            // Clears the references and disables the component; OnDestroy calls this.
            fogOfWarColliders_ = null;
            fogOfWarSensorStaging_ = null;
            enabled = false;
        }
    }

}
