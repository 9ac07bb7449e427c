/*
 * Resolves a destination object, by linked Target id or by a Key shared with TeleportPoint
 * objects. It then points every active ITargetTransForm under a GameObject at that destination.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IPointerable : ILinkable
  {
    int Target { get; set; }
    float Height { get; set; }
    string Key { get; set; }

    void ILinkable.Link (IEnumerable<IObject> objects)
    {
      if (Target == 0)
      {
        return;
      }

      Link(objects, Target);
    }

    public void Apply (GameObject g, Dictionary<Tiled.Object, GameObject> allObjects)
    {
      if (Target == 0 && Key.IsNullOrEmpty())
      {
        return;
      }

      // A non-zero Target takes priority over Key; with Target 0, one TeleportPoint whose Key
      // equals this Key is picked at random.
      var destination =
        Target != 0 ?
          References
            .FirstOrDefault(v =>
              {
                // Link adds null when Target has no match, so reaching a null entry here raises.
                if (v == null)
                {
                  throw new System.NullReferenceException(
                    Game.Marker.D($"移動先に不正なオブジェクト Id {Target} が設定されています.\n {this}")
                      .Text
                    );
                }

                return v.Id.Equals(Target);
              }) as Tiled.Object :
          allObjects
            .Select(v => v.Key as TeleportPoint)
            .Where(v => (v != null) && v.Key.Equals(Key))
            .RandomAt()
        ;

      if (destination == null)
      {
        throw new System.Exception(Game.Marker.D($"移動先を確定できません.\n参照がない、もしくは {nameof(Key)} に対応する移動先がありません.\n{this}").Text);
      }

      // If the destination has no spawned GameObject, target stays null and the pointer child is
      // used instead.
      allObjects.TryGetValue(destination, out var target);

      foreach (var pointerable in g.GetComponentsInChildren<Protocol.ITargetTransForm>())
      {
        // A pointer child is made for each component, Height above the destination, even when the
        // destination's own transform ends up being used.
        var point = new GameObject($"{nameof(IPointerable)}.Pointer");
        point.transform.SetParent(g.transform);

        var pos = destination.UnityPosition();
        point.transform.position = pos + Vector3.up * Height;

        pointerable.Target = target == null ? point.transform : target.transform;
      }
    }
  }
}
