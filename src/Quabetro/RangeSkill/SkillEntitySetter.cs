/*
 * Once the game has started, turns a scene collider into a range-skill hit box. Awake acts at once
 * if the game is already running; otherwise it waits for OnGameStart. It then adds a SkillEntity
 * to the collider's object, creates a skill context for actionSkillId_, and sets the entity up
 * with that context's id.
 */
using UnityEngine;
using Quabetro.Middleware;
using NaughtyAttributes;
using UniRx;

namespace Quabetro.RangeSkill
{
  public class SkillEntitySetter : MonoBehaviour
  {
    [SerializeField]
    [Label("当たった効果のアクションスキルID")]
    [ValidateInput("isNotEmpty")]
    private string actionSkillId_;

    [SerializeField]
    [Label("判定コライダー")]
    [ValidateInput("isNotEmpty")]
    private Collider collider_;

    private void Awake()
    {
      if (GameMaster.Instance.GameStarted)
      {
        onGameStart();
      }
      else
      {
        // The subscription is disposed with this GameObject, so a setter destroyed before start
        // never runs onGameStart.
        GameMaster.Instance.OnGameStart
          .Subscribe(_ => onGameStart())
          .AddTo(gameObject);
      }
    }

    private void onGameStart()
    {
      // Adds a new component on every run; onGameStart runs once per Awake.
      var entity = collider_.gameObject.AddComponent<SkillEntity>();
      var skillContext = GameMaster.Instance.CreateSkillContext(actionSkillId_, 0);
      var data = new SkillEntity.Data(skillContext.Id);
      entity.Setup(data);
    }
  }
}
