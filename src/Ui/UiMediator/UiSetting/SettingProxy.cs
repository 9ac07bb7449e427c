/*
 * Pairs a SettingTarget with a SettingProcess: Set asks the target about each member's wrapper
 * HolderType and calls the matching process. UiSort gives the draw order that UiMediator turns
 * into sorting orders.
 */
using System;
using System.Collections.Generic;
using Ui.UiMediator.UiSetting.Process;

namespace Ui.UiMediator.UiSetting
{
    /// <summary>
    /// 設定情報を保持する
    /// Processに処理を分散することでViewとしてどのように振舞うべきかをViewクラスには持たせないようにした
    /// </summary>
    public class SettingProxy
    {
        /// <summary>
        /// どのタグに対してほどくを渡すかを決める
        /// </summary>
        private SettingTarget target_;
        
        /// <summary>
        /// ほどいたものに対してすべき処理を決める
        /// </summary>
        private SettingProcess process_;

        public UiMediatorSettingType Type { get; set; }
        /// <summary>
        /// A later index means a higher sorting order, so by default the browser draws above the
        /// resident UI.
        /// </summary>
        public virtual List<UiMediator.UiType> UiSort { get; set; } = new List<UiMediator.UiType>
        {
            UiMediator.UiType.ResidentUi,
            UiMediator.UiType.Browser,
        };
        
        public SettingProxy(SettingTarget target, SettingProcess process)
        {
            this.target_ = target;
            this.process_ = process;
        }
        
        /// <summary>
        /// 持たされているタグでパターン化した処理を判断し、処理する
        /// </summary>
        public void Set<T>(List<T> targetList) where T : IMediatorSettingMember
        {
            foreach (var controlTarget in targetList)
            {
                // Each member needs a wrapper; UiMediator prunes null wrappers before calling Set.
                if (target_.Valid(controlTarget.MediatorControlTarget.HolderType))
                {
                    process_.ValidProcess(controlTarget);
                }
                else
                {
                    process_.FailProcess(controlTarget);
                }
            }
        }
    }
}
