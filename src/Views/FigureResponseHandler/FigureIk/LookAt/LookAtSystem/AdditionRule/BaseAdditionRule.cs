/*
 * Base component for rules that add look-at targets to a LookAtSystem: SetUp stores the system
 * taken from Info, then hands the same Info to the subclass's selfSetUp.
 */
using Game;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem.AdditionRule
{
    /// <summary>
    /// LookAtSystem に注目対象の追加ルールを設定する
    /// ex: プレーヤーを注目対象に設定するとき・味方注目システム
    /// </summary>
    public abstract class BaseAdditionRule : MonoBehaviour
    {
        protected LookAtSystem lookAtSystem_;
        
        public void SetUp(Info info)
        {
            lookAtSystem_ = info.LookAtSystem;
            // The system is stored first so that subclasses can already use lookAtSystem_ inside
            // selfSetUp.
            selfSetUp(info);
        }
        protected abstract void selfSetUp(Info info);

        public struct Info
        {
            public LookAtSystem LookAtSystem;
            public IReadOnlyFigureModel FigureData;
            public Transform PlayerTransform;
        }
    }
}
