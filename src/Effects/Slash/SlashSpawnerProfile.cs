/*
 * Stores one serialized SlashSpawner.Info as a project asset, creatable from the Effect menu.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Effects.Slash
{
    [CreateAssetMenu(fileName = "SlashSpawnerProfile", menuName = "Effect/Slash Spawner Profile")]
    public class SlashSpawnerProfile : ScriptableObject
    {
        #region field

        [SerializeField, Label("設定")]
        private SlashSpawner.Info info_;

        #endregion field

        #region property

        /// <summary>
        /// Read-only access; callers get the stored Info.
        /// </summary>
        public SlashSpawner.Info Info => info_;

        #endregion property
    }
}
