using System.Collections.Generic;
using Master;
using static Master.SituationActors.Types;

namespace Quabetro.Dungeon.Tiled {
    /// <summary>
    /// ロールIDで識別されるオブジェクト
    /// </summary>
    public interface IRole : IStandBy {

    /// <summary>
    /// ロールId
    /// </summary>
    int RoleId { get; }

    /// <summary>
    /// ロールIdで識別されるロールに必要なものを設定する。
    /// </summary>
    /// <param name="actors"></param>

    void Set(List<Actor> actors);

    }
}
