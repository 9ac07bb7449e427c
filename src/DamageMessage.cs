/*
 * Shows floating damage numbers for a figure, driven by damage responses from its view model.
 * Single hits arriving within four FixedUpdate frames are summed into one message, while each
 * multi-hit response gets its own. Each message comes from the shared pool, is placed at a random
 * offset around the hit point and is released after one second.
 */
using System.Collections.Generic;
using System.Linq;
using Command;
using Cysharp.Threading.Tasks;
using Game;
using UniRx;
using UnityEngine;
using Views.FigureUi;
using FigureTextMessageView = Views.FigureUi.FigureTextMessageView;
using Random = UnityEngine.Random;

public class DamageMessage : FigureTextMessageView.Message.FigureMessage
{
    /// <summary>
    /// Static, so it applies to every instance. When false, only monsters show numbers; when true,
    /// non-monsters show them too, in magenta.
    /// </summary>
    public static bool ShowAll;

    private FigureTextMessageView.TextMessagePool msgPool_;

    public DamageMessage(FigureTextMessageView.TextMessagePool msgPool, FigureTextMessageView.Message.FigureMessage.CommonInfo info) : base(info)
    {
        msgPool_ = msgPool;
    }

    public override void SetSubscribe()
    {
        if (figureData_.IsMonster || ShowAll)
        {
            // Buffers single hits for four FixedUpdate frames so that hits landing together show
            // as one total.
            figureViewModel_.OnReceiveDamage
                .Where(res => !res.MultipleHits)
                .BatchFrame(4, FrameCountType.FixedUpdate)
                .Subscribe(resList => doTotalDamageEvent(resList))
                .AddTo(figure_.CancellationTokenWhenDestroyed);

            figureViewModel_.OnReceiveDamage
                .Where(res => res.MultipleHits)
                .Subscribe(doDamageEvent)
                .AddTo(figure_.CancellationTokenWhenDestroyed);
        }
    }

    private void doTotalDamageEvent(IList<DamageResponse> resList)
    {
        int total = 0;
        for (int i = 0; i < resList.Count; i++)
        {
            total += resList[i].Damage;
        }
        DamageResponse last = resList.Last();
        // The last response carries the sum, so its Damaged flag and hit position decide the
        // display; batched damage of 10, 25 and 5 shows one message reading 40.
        last.Damage = total;
        doDamageEvent(last);
    }

    private void doDamageEvent(DamageResponse res)
    {
        if (res.Damaged)
        {
            showDamageByHitPosition(res.Damage, res.HitPosition, res.MultipleHits).Forget();
        }
    }

    private async UniTask showDamageByHitPosition(int damage, QuabetroVector3 hitPosition, bool multipleHits)
    {
        if (multipleHits || hitPosition.IsZero)
        {
            // A random wait of up to 1.5 seconds staggers these messages so they don't all appear
            // at once.
            await UniTask.Delay(Random.Range(0, 1500), false, PlayerLoopTiming.Update, figure_.CancellationTokenWhenDestroyed);
        }

        FigureTextMessageView.TextMessagePool newMsg;
        if (ShowAll && !figureData_.IsMonster)
        {
            newMsg = msgPool_.CreateNewMessage(damage.ToString(), Color.magenta);
        }
        else
        {
            newMsg = msgPool_.CreateNewMessage(damage.ToString());
        }
        setMsgPosition(newMsg, hitPosition, multipleHits);

        await UniTask.Delay(1000, false, PlayerLoopTiming.Update, figure_.CancellationTokenWhenDestroyed);
        msgPool_.Release(newMsg.gameObject);
    }

    private void setMsgPosition(FigureTextMessageView.TextMessagePool msg, QuabetroVector3 hitPosition, bool multipleHits)
    {
        float radius = Random.Range(0.5f, 1f);
        int degrees = Random.Range(0, 360);
        float radians = (float)RenriRia.Math.DToR(degrees);
        // Places the point on a ring 0.5 to 1 units from the hit position in X and Y, at a random
        // angle.
        float x = hitPosition.X + radius * Mathf.Cos(radians);
        float y = hitPosition.Y + radius * Mathf.Sin(radians);
        // These cases are set in the parent's local space through the RectTransform; the others
        // are set in world space, keeping the hit's Z.
        if (multipleHits || hitPosition.IsZero)
        {
            RectTransform rectTransform = msg.transform as RectTransform;
            rectTransform.localPosition = new Vector2(x, y);
        }
        else
        {
            msg.transform.position = new Vector3(x, y, hitPosition.Z);
        }
    }
}
