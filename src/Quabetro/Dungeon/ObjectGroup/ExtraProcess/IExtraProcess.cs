using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ExtraProcess {
/// <summary>
/// Placing SerializeField on an interface has no effect at runtime.
/// </summary>
[SerializeField]
public interface IExtraProcess
    {
        /// <summary>
        /// プロセス名
        /// </summary>
        /// <value></value>
        ExtraProcessCommands ProcessName { get; set; }
        /// <summary>
        /// 処理実行
        /// </summary>
        /// <param name="groupPoint"></param>
        void Process(GroupPoint groupPoint);
    }
    }
