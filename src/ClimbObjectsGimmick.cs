/*
 * Lets a figure climb onto whatever field surface lies just ahead of it. At Start, a downward ray
 * from rayHeightPoint_ to the ground sets how far later rays may reach. When acted on, the
 * figure's position is moved 0.7 units forward and raised to that reference height, then a ray is
 * cast down. On a hit, the figure faces the point horizontally, is placed on it and plays the
 * climb animation. CanActGimmick allows this only for an airborne, moving figure that is not
 * mostly above the gimmick.
 */
using BehaviorDesigner.Runtime;
using Cysharp.Threading.Tasks;
using Quabetro;
using Quabetro.Middleware;
using NaughtyAttributes;
using UnityEngine;
/// <summary>
/// なんでも登れるギミック
/// </summary>
public class ClimbObjectsGimmick : BaseGimmick, IActGimmickRule
{
    /// <summary>
    /// Stays infinite if the Start ray finds no ground.
    /// </summary>
    private float maxDistance_ = float.PositiveInfinity;
    
    private const float MOVE_DISTANCE = 0.7f;
    private const float MAX_DISTANCE_OFFSET = 0.3f;
    
    [SerializeField]
    [Label("Rayの高さ基準点")]
    private Transform rayHeightPoint_;
    /// <summary>
    /// isRayHit writes this buffer, and callers read the hit point right after the call.
    /// </summary>
    private RaycastHit onGroundRayBuffer_;
    
    protected override void initByAwake()
    {
    }
    
    protected override void initByStart()
    {
        var isHit = isRayHit(rayHeightPoint_.position);
        // If the height point is 2.0 units above the ground, rays may reach 2.3 units down.
        if (isHit) maxDistance_ = Vector3.Distance(rayHeightPoint_.position, onGroundRayBuffer_.point) + MAX_DISTANCE_OFFSET; 
    }

    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        var foward = figure.Transform.forward;
        var rayStartPos = figure.Transform.position + MOVE_DISTANCE * foward;
        // Casting from the calibrated height means hits come only from surfaces within the Start
        // distance plus 0.3.
        rayStartPos.y = rayHeightPoint_.position.y;
        var isHit = isRayHit(rayStartPos);
        
        if (isHit)
        {
            // The direction is flattened onto the horizontal plane, so the figure turns without
            // tilting.
            figure.Transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(onGroundRayBuffer_.point - figure.Transform.position, Vector3.up));
            figure.Transform.position = onGroundRayBuffer_.point;
            await figure.CharaAnime.Ex.PlayEmotionAsync("ClimbUp");
        }
    }
    
    private bool isRayHit(Vector3 position)
    {
        var onGroundRay = new Ray(position, Vector3.down);
        return Physics.Raycast(onGroundRay, out onGroundRayBuffer_, maxDistance_, LayerTagPack.FieldLayerMask);
    }

    bool IActGimmickRule.CanActGimmick(IReadOnlyFigure figure)
    {
        if (!figure.Data.FoundInteraction)
            return false;
        // A y below 0.8 on the normalized offset keeps out figures that are steeply above the
        // gimmick, at an elevation of about 53° or more.
        Vector3 diff = (figure.Transform.position - this.transform.position).normalized;        
        return diff.y < 0.8f && !figure.Data.OnGround && !figure.Data.MoveVelocity.IsZero && figure.Data.IsMatchingInteractionAvailable(interactionEntity_.EntityInfo.InteractionKey);
    }
}
