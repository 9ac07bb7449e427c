/*
 * Gives each child renderer of this object its own trail, copied from the TrailEffect on this
 * object, and switches those trails on or off from animation frame events. afterInit saves the
 * source settings into a profile and hands them to the attach strategy that isSpecify_ selects,
 * which returns the created effects; SetupSubscribe routes matching events to setEffectActive,
 * which walks that list.
 */
using System.Collections.Generic;
using System.Linq;
using Effects.Common.TrailEffectEx.AttachToChildStrategy;
using NaughtyAttributes;
using TrailsFX;
using UniRx;
using UnityEngine;

namespace Effects.Common.TrailEffectEx
{
    [RequireComponent(typeof(TrailEffect))]
    public class TrailEffectEx : FigureCommandResponseHandler
    {
        #region field

        [SerializeField, Label("指定する対象のみ")]
        private bool isSpecify_ = true;

        private TrailEffectProfile sourceProfile_ = null;

        private List<TrailEffect> effectList_ = new List<TrailEffect>();

        [SerializeField, Label("指定対象"), ShowIf(nameof(isSpecify_)), DeepNaughty]
        private AttachToChildStrategy.SpecifyAttach specifyAttach_;
        [SerializeField, Label("排除対象"), HideIf(nameof(isSpecify_)), AllowNesting]
        private AttachToChildStrategy.ExceptAttach exceptAttach_;
        [SerializeField, Label("デフォルトのActive")]
        private bool defaultActive_;
        [SerializeField, Label("Animation Event Key"), AllowNesting]
        private string animationKey_;

        /// <summary>
        /// Picks the strategy by isSpecify_; the inspector shows only the selected one through
        /// ShowIf and HideIf.
        /// </summary>
        private AttachToChildBase attachToChildProcess_
            => isSpecify_ ? specifyAttach_ as AttachToChildBase : exceptAttach_;

        #endregion field

        protected override void afterInit()
        {
            log($"{figure_.GameObject.name} {gameObject.name} Init trail");
            var trail_effect = GetComponent<TrailEffect>();
            // The source component stays disabled; only the effects returned by the strategy are
            // toggled by events.
            trail_effect.enabled = false;
            // オリジナルの状態をsaveする
            this.sourceProfile_ = ScriptableObject.CreateInstance<TrailEffectProfile>();
            this.sourceProfile_.Save(trail_effect);
            // Passing true includes inactive children, and the result also covers a renderer on
            // this object itself.
            var target_renderer_list = GetComponentsInChildren<Renderer>(true);
            effectList_ = attachToChildProcess_.AddEffectToChild(sourceProfile_,
                target_renderer_list.Select(c => c.gameObject).ToList(),
                defaultActive_
            );
        }

        public override void SetupSubscribe()
        {
            // AddTo ties the subscription to this GameObject, so it is disposed when the object is
            // destroyed.
            figure_.OnAnimationFrameEvent.Subscribe(onAnimationFrameEvent).AddTo(gameObject);
        }

        private void onAnimationFrameEvent(AnimationFrameEvent ev)
        {
            // Keys are compared with case-sensitive string equality; event types other than the
            // two trail ones are ignored below.
            bool is_right_key = ev.Key == animationKey_;
            if (!is_right_key) return;
            switch (ev.Event)
            {
                case AnimationFrameEvent.EventType.TrailEffectOn:
                    setEffectActive(true);
                    break;
                case AnimationFrameEvent.EventType.TrailEffectOff:
                    setEffectActive(false);
                    break;
            }
        }

        private void setEffectActive(bool active)
        {
            log($"{figure_.GameObject.name} Set trail : {active}");
            // Until afterInit fills effectList_ it is empty, so On and Off events change nothing.
            foreach (var effect in effectList_)
            {
                effect.active = active;
            }
        }

        private void log(string msg)
        {
            Logger.Log(msg, "TrailEffect");
        }
    }
}
