/*
 * Trader menu command that reads a single required integer, the shop lot template ID, from Arg1 at
 * construction.
 */
using Cysharp.Threading.Tasks;
using Utage;

namespace Quabetro.Scenario
{
    public class ScenarioCommandTraderMenu : AdvCommand
    {
        /// <summary>
        /// 商品ロットテンプレートID
        /// </summary>
        public int ShopLottId { get; private set; }

        public ScenarioCommandTraderMenu(StringGridRow row) : base(row)
        {
            this.ShopLottId = ParseCell<int>(AdvColumnName.Arg1);
        }

        public override void DoCommand(AdvEngine engine)
        {
        }
    }
}
