/*
 * Pushes a trap name, or a skill's Id and Prefab, into every matching component under a
 * GameObject, inactive ones included.
 */
using Quabetro.Protocol;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface ITrapExecutable : ITrap
  {
    public void Apply (GameObject g)
    {
      // An empty Name leaves the trap components as they are.
      if (Name.IsNullOrEmpty())
      {
        return;
      }
      
      foreach (var skill in g.GetComponentsInChildren<ITrapInvokable>(true))
      {
        skill.Name = Name;
      }
    }
  }
  
  public interface ISkillExecutable : ISkill
  {
   public void Apply (GameObject g)
    {
      foreach (var skill in g.GetComponentsInChildren<ISkill>(true))
      {
        skill.Id = Id;
        skill.Prefab = Prefab;
      }
    }
  }
}
