/*
 * Gives the figure a ground shadow: it creates the shadow object asynchronously after init, then
 * every frame casts a ray down onto the field layer to place it and shrinks it as the figure
 * rises. View model events hide the shadow on death, show it again on revive, and destroy it when
 * the figure leaves the world. Update does nothing until creation has set shadow_.
 */
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

// キャラクターの影を生成して、定期的に配置場所と大きさを更新する
public class FigureShadow : FigureCommandResponseHandler
{
    /// <summary>
    /// Lifts the shadow slightly above the hit point on the ground.
    /// </summary>
    static Vector3 shadowPositionOffset_ = new Vector3(0f, 0.025f, 0f);
    private Transform shadow_;
    private float shadowRadius_;

    protected override void afterInit()
    {
        createShadow().Forget();
    }

    public override void SetupSubscribe()
    {
        figureViewModel_.OnLeaveFromWorld.Subscribe(leaveFromWorld).AddTo(gameObject);
        figureViewModel_.OnDeath.Subscribe(a => shadow_.gameObject.SetActive(false)).AddTo(gameObject);
        figureViewModel_.OnRevive.Subscribe(a => shadow_.gameObject.SetActive(true)).AddTo(gameObject);
    }

    private void leaveFromWorld(Command.LeaveFromWorldResponse a)
    {
        if (shadow_ != null)
            Destroy(shadow_.gameObject);
    }

    async UniTaskVoid createShadow()
    {
        var shadowObject = await gameBoard_.CreateFieldUi("CharacterShadow");
        shadow_ = shadowObject.transform;
        Collider bodyCollider = figure_.PushBox;
        if (bodyCollider is CapsuleCollider capsule)
        {
            shadowRadius_ = capsule.radius;
        }
        updateScale();
    }

    void updateScale(float size = 1f)
    {
        shadow_.transform.localScale = Vector3.one * size;
    }

    private void Update()
    {
        if (shadow_ == null) return;
        Ray ray = new Ray(figure_.Avatar.ModelCenter.position, -transform.up);
        // If the ray misses, the shadow keeps its last position and this default of 1 is used for
        // scaling.
        float distanceSq = 1f;
        if (Physics.Raycast(ray, out var raycastHit, Mathf.Infinity, LayerTagPack.FieldLayer.Mask))
        {
            shadow_.position = shadowPositionOffset_ + raycastHit.point;
            distanceSq = (figure_.CorrectDirCenter.position - shadow_.transform.position).sqrMagnitude;
        }
        float shadowScaleMaximumHeight = Game.G.ActionConfig.ShadowScaleMaximumHeight;
        // The squared distance is compared with the squared maximum height; for example, with a
        // maximum height of 2 and a distance of 1, the ratio is 1 - 1/4 = 0.75, and at 2 or more
        // it reaches 0.
        float newShadowSizeRatio = 1f - distanceSq / (shadowScaleMaximumHeight * shadowScaleMaximumHeight);
        // The ratio is clamped to 0..1, so the shadow never grows past its full size
        // and never turns negative.
        var clampedShadowSize = Mathf.Clamp(newShadowSizeRatio, 0f, 1f);
        updateScale(clampedShadowSize);
    }
}
