/*
 * Picks the interaction target for a figure from the colliders the base sensor finds within the
 * configured interaction distance: interaction spots and other figures. Candidates are tried
 * nearest first, and the first that is walled off or accepted by the view model ends the search;
 * if none is accepted, the interaction is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;

public class FigureInteractionSensor : FigureSensor {
    protected override float getRadius() => G.PlayerConfig.InteractionDistance;

    protected override bool matchCollider(Collider other) {
        return other.CompareTag("InteractionSpot") || other.gameObject.IsFigure();
    }

    /// <summary>
    ///     yを無視して水平距離を計算する
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private float calcPlaneDistance(Vector3 a, Vector3 b)  {
        // Zeroing y on the copies makes the result horizontal: (0,5,0) and (3,0,4) give 5.
        a.y = 0;
        b.y = 0;
        return Vector3.Distance(a, b);
    }
    
    
    protected override void updateViewModel(IEnumerable<Collider> colliders) {
        if (colliders.Valid() && figureData_.CanInteraction) {
            // Ordering uses full 3D distance, while the value passed on is horizontal distance.
            foreach (var colliderInfo in colliders
                         .OrderBy(c => Vector3.Distance(transform.position, c.transform.position))) {
                //壁にあたってるかチェック
                var hits = getRayHitsBetweenTarget(colliderInfo, LayerTagPack.FieldLayerMask);
                var isWallHit = hits.Where(v => v.transform.IsEveryWallAndGround()).Valid();
                var dist = calcPlaneDistance(transform.position, colliderInfo.transform.position);

                //スポットの場合
                if (colliderInfo.CompareTag("InteractionSpot")) {
                    if (colliderInfo.TryGetComponent(out IInteractionEntity readOnlyInteractionEntity)) {
                        // A spot marked IgnoreWall stays usable even with a wall in between.
                        if (isWallHit && !readOnlyInteractionEntity.EntityInfo.IgnoreWall) {
                            //InteractionDataを消去して終了
                            figureViewModel_.ClearInteraction();
                            // Returning here means a farther candidate is not tried once a nearer
                            // one is walled off.
                            return;
                        }
                        //有効なinteractionなら更新して終了
                        if (figureViewModel_.UpdateInteraction(readOnlyInteractionEntity.EntityInfo.InteractionKey, readOnlyInteractionEntity.EntityInfo.MapId,
                                readOnlyInteractionEntity.EntityInfo.Text, dist)) {
                            // When the view model rejects this spot, the loop moves on to the next
                            // nearest collider.
                            return;
                        }
                    }
                }
                //モブの場合
                else {
                    if (colliderInfo.gameObject.TryGetFigureByFigureTag(out IReadOnlyFigure figure)) {
                        // Figures have no wall exemption, unlike spots.
                        if (isWallHit) {
                            //InteractionDataを消去して終了
                            figureViewModel_.ClearInteraction();
                            return;
                        }
                        //有効なinteractionなら更新して終了
                        if (figureViewModel_.UpdateInteraction(figure.FigureId, dist)) {
                            return;
                        }
                    }
                }
            }
            //何も最後までhitしなかったなら
            figureViewModel_.ClearInteraction();
        }
        else {
            figureViewModel_.ClearInteraction();
        }
    }

    protected override LayerMask sensorLayerMask_ { get; } = LayerTagPack.PushBoxLayerMask;
}
