/*
 * Links map objects by id. An owner collects member ids while parsing and resolves them into
 * References. A group owner then pushes one group id into those members of a given type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IGroupable : IOwner
  {
    void SetGroupId (int groupId);

    public void SetGroupId<T> (int groupId)
    {
      // References of type T are cast to IGroupElement before the id is set on them.
      var groupMembers = References
        .Where(v => v is T)
        .Select(v => v as IGroupElement);

      foreach (var member in groupMembers)
      {
        member.SetGroupId(groupId);
      }
    }
  }

  public interface IGroupElement
  {
    int GroupId { get; set; }

    public void SetGroupId (int groupId)
    {
      GroupId = groupId;
    }
  }

  public interface IOwner : ILinkable, IParser
  {
    HashSet<int> Members { get; }

    void ILinkable.Link (IEnumerable<IObject> objects)
    {
      foreach (var id in Members)
      {
        Link(objects, id);
      }
    }

    /// <summary>
    /// Members is a set, so a repeated id is stored once.
    /// </summary>
    void IParser.Parse (XElement element)
    {
      Members.Add(element.Attribute("value").Value.ToInt());
    }
  }

  public interface ILinkable
  {
    HashSet<IObject> References { get; }

    void Link (IEnumerable<IObject> objects);

    public void Link (IEnumerable<IObject> source, int target)
    {
      // An id of 0 means no link.
      if (target == 0)
      {
        return;
      }

      // An id with no match adds null to References.
      var linkObj = source.FirstOrDefault(v => v.Id.Equals(target));
      References.Add(linkObj);
    }

    public void Link (GameObject self, Dictionary<Object, GameObject> objects)
    {
    }
  }
}
