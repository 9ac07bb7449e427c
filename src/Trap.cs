/*
 * Triggers the IObjectCreator on the same GameObject, either immediately or once a warning sign
 * effect is destroyed, and can then tear down the invoking parent.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Protocol;
using UnityEngine;

// 一定時間後に効果を発動するオブジェクト
public class Trap : MonoBehaviour, ISkillEffector, ITrap
{
    [SerializeField, Header("罠発動時に呼び出し元を破壊する？")]
    public bool DestroyServer;

    [field: SerializeField, Header("罠の prefab 名\n別途当たり判定用のオブジェクトを使用する場合に必要")]
    public string Name { get; set; }

    [field: SerializeField, Header("前兆エフェクトの prefab 名")]
    public string Sign { get; set; }

    string ISkillEffector.PrefabName { get => Sign; set => Sign = value; }

    public IObjectCreator Skill { get; set; }

    void Awake()
    {
        // IsReady and Invoke both go through Skill, so an IObjectCreator component has to be on
        // this object.
        Skill = GetComponent<IObjectCreator>();
    }

    public bool IsReady => Skill.CanCreate;

    public async UniTask Invoke(CancellationToken token, IReadOnlyFigure target, Transform parent, Vector3 signPosition, Vector3 effetcPosition)
    {
        if (Sign.IsNullOrEmpty())
        {
            await Skill.Invoke(target, effetcPosition);
        }
        else
        {
            // In this branch the skill runs only from the sign's DestroyMethod callback, which
            // also releases the sign; Invoke polls until the sign is gone before continuing.
            var sign = await (this as ISkillEffector).Play(token, parent);
            sign.transform.position = signPosition;
            sign.DestroyMethod = async g =>
            {
                await Skill.Invoke(target, effetcPosition);
                Toybox.Release(sign.gameObject);
            };
            await UniTask.WaitUntil(() => sign.IsNull(), PlayerLoopTiming.PostLateUpdate);
        }
        // Runs after the skill in both branches.
        if (DestroyServer)
        {
            await parent.gameObject.GetComponent<ITrapInvokable>().Destroy();
        }
    }
}
