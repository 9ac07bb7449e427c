/*
 * Decides, from a member's recorded holder type, whether a setting's valid process applies. SetAll
 * accepts every type, while SetOnSpecific accepts only types in its list.
 */
using System;
using System.Collections.Generic;

namespace Ui.UiMediator.UiSetting
{
    public abstract class SettingTarget
    {
        /// <summary>
        /// 有効とするかを判断する
        /// </summary>
        /// <returns> true:有効、有効ではない: false</returns>
        public abstract bool Valid(Type tag);
    }

    /// <summary>
    /// すべて適用する
    /// </summary>
    public class SetAll : SettingTarget
    {
        public override bool Valid(Type tag) => true;
    }

    /// <summary>
    /// 特定の対象にだけ適用する
    /// </summary>
    public class SetOnSpecific : SettingTarget
    {
        /// <summary>
        /// The list is kept by reference, so later changes made by the caller change the result.
        /// </summary>
        private List<Type> validList_;
        public SetOnSpecific(List<Type> validList)
        {
            validList_ = validList;
        }
        
        /// <summary>
        /// Type equality is exact: a subclass of a listed type is not accepted.
        /// </summary>
        public override bool Valid(Type tag) => validList_.Contains(tag);
    }
}
