/*
 * Parses lettered on/off switches from map data and hands the whole list to the Protocol.IVariable
 * component under a GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Quabetro.Protocol;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IVariable : IParser
  {
    List<bool> Switches { get; }

    public void Apply (GameObject g)
    {
      var variable = g.GetComponentInChildren<Protocol.IVariable>();
      if (variable == null)
      {
        throw new System.Exception(Game.Marker.D($"[{g.name}] パーツのアクティブ制御をおこなうためには、{nameof(Protocol.IVariable)} を継承したスクリプトが必要です." ).Text);
      }

      variable.Switch(Switches);
    }

    void IParser.Parse (XElement element)
    {
      // The first letter of the first attribute gives the index, so "C" is 2. Insert needs at
      // least that many entries already and shifts later ones, so parse order matters.
      int idx = element.FirstAttribute.Value.First() -'A';
      // Only the exact lowercase "true" counts as on.
      bool isOn = element.LastAttribute.Value.Equals("true");

      Switches.Insert(idx, isOn);
    }
  }
}
