using NaughtyAttributes;

namespace Views.FigureResponseHandler
{
    /// <summary>
    /// 足の接地判定に使う位置の名前を保持します
    /// </summary>
    public class FootStepKeyHandler : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// 左足
        /// </summary>
        public string LeftFoot => leftFoot_;

        /// <summary>
        /// 右足
        /// </summary>
        public string RightFoot => rightFoot_;

        /// <summary>
        /// 左足判定の接地ポイント
        /// </summary>
        [UnityEngine.SerializeField]
        [Label("左足のRayHit位置")]
        private string leftFoot_ = "LeftFoot";

        /// <summary>
        /// 右足判定の接地ポイント
        /// </summary>
        [UnityEngine.SerializeField]
        [Label("右足のRayHit位置")]
        private string rightFoot_ = "RightFoot";
    }
}
