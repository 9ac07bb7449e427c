/*
 * Applies per-object map settings to a spawned GameObject: an actor key to a TalkGimmick,
 * identification tags, figure hashes for figure-locked gimmicks and a required key item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IActor
  {
    string ActorKey { get; set; }

    public void ApplyActor (GameObject g)
    {
      var talk = g.GetComponentInChildren<TalkGimmick> (); 
      // Neither a key nor a TalkGimmick means there is nothing to do. A key without a gimmick, or
      // a gimmick without a key, is logged as an error and skipped.
      if (ActorKey.IsNullOrEmpty() && talk.IsNull())
      {
        return;
      }

      if (ActorKey.IsNullOrEmpty() && talk != null)
      {
        Logger.LogError(Game.Marker.D($"{g.name} は TalkGimmick を付けているけど、TMX に ActorKey が設定されていない！").Text);
      }
      else if (!ActorKey.IsNullOrEmpty() && talk == null)
      {
        Logger.LogError(Game.Marker.D($"{g.name} は TMX に ActorKey \"{ActorKey}\" を設定されているけど、Prefab に TalkGimmick を付けていない！").Text);
      }
      else
      {
        talk.SetActorInfo(ActorKey);
      }
    }
  }

  public interface IIdentificationTag
  {
    List<string> IdentificationTags { get; }

    /// <summary>
    /// Replaces the contents of the existing list, not the list itself.
    /// </summary>
    public void SetIdentificationTags (List<string> identificationTags)
    {
      IdentificationTags.Clear();
      IdentificationTags.AddRange(identificationTags);
    }
    
    public void Apply(GameObject g)
    {
      if (!IdentificationTags.Valid())
      {
        return;
      }

      g.AddComponentSingle<IdentificationTag>().SetIdTags(IdentificationTags);
    }
  }

  public interface ILockableByFigure : ILinkable, IParser
  {
    List<int> LockFigureIds { get; }

    void IParser.Parse (XElement element)
    {
      // Each parsed element appends its value attribute as an int, so duplicates are kept.
      LockFigureIds.Add(element.Attribute("value").Value.ToInt());
    }

    public void SetUp (GameObject g, HashSet<IObject> References)
    {
      // Only Figure references contribute, and nothing happens if g lacks the component.
      if (g.TryGetComponent<Gimmick.IHasFigureHash>(out var component))
      {
        component.hashCodes.AddRange(
          References
            .Where(v => v is Figure)
            .Select(v => (v as Figure).ObjectHash)
        );
      }
    }
  }

  public interface ILockableByItem
  {
    int KeyId { get; set; }

    public void Apply (GameObject g)
    {
      // A zero or negative KeyId leaves the gimmick unchanged; BaseGimmick is looked up on g
      // itself, not on its children.
      if (KeyId > 0)
      {
        g.GetComponent<BaseGimmick> ().RequireItemTemplateId = KeyId;
      }
    }
  }
}
