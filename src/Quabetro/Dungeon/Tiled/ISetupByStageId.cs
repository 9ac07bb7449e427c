/*
 * Apply receives the created GameObject along with the stage id, to finish setting it up.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled {
    /// <summary>
    /// 生成者が生成が終わった時に呼ばれるインターフェース
    /// （各生成者での取得情報に影響するので必ず闇実装する者の生成処理に引っかかるように注意！）
    /// </summary>
    public interface ISetupByStageId {
        void Apply(GameObject g, int stageId);
    }
}
