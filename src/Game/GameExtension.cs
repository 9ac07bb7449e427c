/*
 * Extension helpers for the three-state BoolParam. TrueFalseOrDefault maps NoneBoolParam to a
 * default the caller chooses, and the Is checks test each single state.
 */
using UnityEngine;

namespace Game
{
    public static class GameExtension
    {
        public static bool TrueFalseOrDefault(this BoolParam param, bool defaultValue = false)
        {
            if (param == BoolParam.NoneBoolParam) {
                return defaultValue;
            }
            // Any value other than True, including False, gives false.
            return param == BoolParam.True;
        }

        public static bool IsNone(this BoolParam param) => param == BoolParam.NoneBoolParam;
        public static bool IsTrue(this BoolParam param) => param == BoolParam.True;
        public static bool IsFalse(this BoolParam param) => param == BoolParam.False;
    }
}
