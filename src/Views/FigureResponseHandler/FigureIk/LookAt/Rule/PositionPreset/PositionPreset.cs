/*
 * Inspector list of named transforms used as look-at positions. The first entry is the default,
 * and TryGetPosition scans for the first entry whose key matches exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule.PositionPreset
{
    [Serializable]
    public class PositionPreset
    {
        [NaughtyAttributes.ValidateInput(nameof(isListValid_), "一個以上設定してください！")]
        [SerializeField] [Label("位置リスト")] [AllowNesting]
        private List<Info> infoList_;

        private bool isListValid_(List<Info> infoList) => infoList.Valid();

        /// <summary>
        /// First() throws when the list is empty, which the inspector validation asks the user to
        /// avoid.
        /// </summary>
        public Transform GetDefaultPosition() => infoList_.First().Position;

        public bool TryGetPosition(string key,out Transform position)
        {
            position = null;
            foreach (var info in infoList_)
            {
                // With duplicate keys, the earliest entry wins.
                if (info.Key == key)
                {
                    position = info.Position;
                    break;
                }
            }

            // A matching entry with no Transform assigned also reports false.
            return position != null;
        }

        [Serializable]
        private struct Info
        {
            [Label("Key")][AllowNesting]
            public string Key;
            [Label("位置")][AllowNesting]
            public Transform Position;
        }
    }
}
