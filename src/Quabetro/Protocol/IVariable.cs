/*
 * Lets an implementer expose a list of parts whose visibility is toggled from a sequence of flags.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Protocol
{
    /// <summary>
    /// 見た目の粒度制御インターフェース
    /// 違いを出す方法は使用者の自由とする
    /// e.g. 外部からの接続で敵装備を切り替えたりとか
    /// </summary>
    public interface IVariable
    {
        List<GameObject> Parts
        {
            get;
            set;
        }
        public void Switch(IEnumerable<bool> switches)
        {
            foreach (var (b, i) in switches.Indexed())
            {
                // Flag i controls Parts[i]; more flags than parts throws.
                Parts[i].SetActive(b);
            }
        }

    }
}
