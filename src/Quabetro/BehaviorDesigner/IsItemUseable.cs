/*
 * Behavior tree condition that returns Success when the owner's item box reports itemId as usable,
 * and Failure otherwise.
 */
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using CriMana;
using Game;

namespace Quabetro.BehaviorDesigner
{
	[TaskName("アイテムが使えるか")]
	[TaskDescription("アイテムが使えるか判定。.\n" +
		"success: 使えわない.\n" +
		"failure: 使える.")]
	public class IsItemUseable : ConditionalBase
	{
		public  int itemId;

		public override TaskStatus OnUpdate()
		{

			return figureViewModel_.Figure.Inventory.ItemBox.CanUseItem(itemId) ? TaskStatus.Success : TaskStatus.Failure;
		}
	}
}
