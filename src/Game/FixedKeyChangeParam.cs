/*
 * Holds a single string key taken from entries of one configured type; the first non-empty key
 * after a Reset is kept and later entries are ignored until Reset empties it again.
 */
using System;
using Master;

namespace Game
{
    /// <summary>
    /// キー指定で変更を行う
    /// </summary>
    public class FixedKeyChangeParam : BaseChangeParam<string>
    {
        private string displayMessage_ = "";

        /// <summary>
        /// If left at NoneChangeParamType, this parameter never receives entries, since
        /// BaseChangeParam skips that type before match.
        /// </summary>
        private ChangeParamType changeParamType_ = ChangeParamType.NoneChangeParamType;

        public FixedKeyChangeParam(string displayMessage, ChangeParamType changeParamType = ChangeParamType.NoneChangeParamType)
        {
            displayMessage_ = displayMessage;
            Value = string.Empty;
            changeParamType_ = changeParamType;
        }

        public override string ToDisplayText()
        {
            return displayMessage_ + ": " + Value;
        }

        protected override bool match(ChangeParamType type)
        {
            if ( type == changeParamType_ )
            {
                return true;
            }

            return false;
        }

        public override void Reset()
        {
            Value = string.Empty;
        }

        /// <summary>
        /// 更新を行う
        /// </summary>
        protected override void update(ChangeParam param, int count)
        {
            if ( param.Type != changeParamType_ )
            {
                return;
            }

            // An entry with an empty or null key leaves Value empty, so a later entry can still
            // set it.
            if ( !string.IsNullOrEmpty( Value ) )
            {
                return;
            }

            Value = param.Key;
            return;
        }
    }
}
