/*
 * Declares read-only access to integer amounts stored under string keys, and groups three such
 * key-amount stores behind one progression interface.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    /// <summary>
    /// 進行数など。
    /// </summary>
    public interface IReadOnlyKeyAmountDatabase
    {
        List<IReadOnlyKeyAmountRecord> KeyAmountRecords { get; }

        /// <summary>
        /// 以下、略記用 :-(
        /// </summary>
        int GetAmount(string key);
        bool IsEqual(string key, int amount);
        bool IsGreaterThan(string key, int amount);
        bool IsGreaterThanOrEqual(string key, int amount);
        bool IsLessThan(string key, int amount);
        bool IsLessThanOrEqual(string key, int amount);

        bool ContainsKey(string key);
        
    }


    /// <summary>
    /// Bundles separate key-amount databases so a caller can read achievement, player progression
    /// and battle progression through one reference.
    /// </summary>
    public interface IReadOnlyGameProgression
    {
        IReadOnlyKeyAmountDatabase Achievement { get; }
        IReadOnlyKeyAmountDatabase PlayerProgression { get; }
        IReadOnlyKeyAmountDatabase BattleProgression { get; }
    }
}
