/*
 * Records one cooking session: the dish chosen, the ingredients in the order picked, and an error
 * flag for every pick, including null picks. Undo pops the latest flag and removes the ingredient,
 * and ClearData empties everything for the next session.
 */
using System.Collections.Generic;
using System.Linq;
using Master;

namespace ViewModels.CookingSystem
{
   /// <summary>
   /// 料理画面の操作記録
   /// </summary>
   public class CookingRecorder
   {
      private List<Master.CookingElement> elementList_ = new List<Master.CookingElement>();
      private Master.ItemTemplate selectedDish_;
      private Stack<bool> selectElementErrorStack_ = new Stack<bool>();

      /// <summary>
      /// 料理で選択された食材の登録
      /// </summary>
      /// <param name="element"></param>
      /// <param name="withElementDataError">選択された食材がデータとして過不足しているか</param>
      public void RegisterElement(Master.CookingElement element, bool withElementDataError)
      {
         // The flag is pushed even for a null element, so the flag stack can be deeper than the
         // ingredient list.
         selectElementErrorStack_.Push(withElementDataError);
         if (element == null)
            return;

         elementList_.Add(element);
      }

      /// <summary>
      /// 調理で選ばれた食材の取り消し
      /// </summary>
      /// <param name="element"></param>
      public void UnregisterSelectedElement(Master.CookingElement element)
      {
         // Pops one flag per undo, so undo calls must match earlier registers, because Pop on an
         // empty stack throws. Remove drops the first equal entry, which is not necessarily the
         // one added last.
         selectElementErrorStack_.Pop();
         //戻すだけなのでエラーはない
         elementList_.Remove(element);
      }

      public void RegisterSelectedFood(Master.ItemTemplate food)
      {
         selectedDish_ = food;
      }

      /// <summary>
      /// 記録の削除
      /// </summary>
      public void ClearData()
      {
         selectElementErrorStack_.Clear();
         elementList_.Clear();
         selectedDish_ = null;
      }

      /// <summary>
      /// 料理で指定した順番の食材リスト取得
      /// </summary>
      public List<Master.CookingElement> GetSelectedElementList()
      {
         // Returns a copy, so callers cannot change the recorded order.
         return elementList_.ToList();
      }

      public Master.ItemTemplate GetSelectedDish()
      {
         return selectedDish_;
      }

      /// <summary>
      /// どれか１回でも選んだ食材にデータエラーがあったかどうか
      /// </summary>
      public bool IsAnyDataError()
      {
         // True if any flag still on the stack is set; undone picks no longer count.
         return selectElementErrorStack_.Any(s => s);
      }
   }
}
