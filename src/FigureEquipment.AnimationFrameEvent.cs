/*
 * Turns animation frame events into weapon and equipment changes: a trail started or stopped, the
 * main weapon shown or hidden, an equipment prefab set or deleted. Any other event type changes
 * nothing.
 */
using Cysharp.Threading.Tasks;

public partial class FigureEquipment
{
  /// <summary>
  /// アニメーションのフレームイベントで武器の表示・軌跡・差し替えプレハブを切り替える
  /// </summary>
  private void onAnimationFrameEvent(AnimationFrameEvent ev)
  {
    switch (ev.Event)
    {
      case AnimationFrameEvent.EventType.StartByWeaponTrail:
        // Not awaited: the switch returns at once and the trail start may finish later on its own.
        // The same holds for setEquipmentPrefab below.
        activeWeaponTrail(ev.Key).Forget();
        break;
      case AnimationFrameEvent.EventType.EndByWeaponTrail:
        inactiveWeaponTrail();
        break;
      case AnimationFrameEvent.EventType.SetWeaponOn:
        setActiveMainWeapon(true);
        break;
      case AnimationFrameEvent.EventType.SetWeaponOff:
        setActiveMainWeapon(false);
        break;
      case AnimationFrameEvent.EventType.SetEquipmentPrefab:
        setEquipmentPrefab(ev).Forget();
        break;
      case AnimationFrameEvent.EventType.DeleteEquipmentPrefab:
        deleteEquipmentPrefab(ev);
        break;
    }
  }
}
