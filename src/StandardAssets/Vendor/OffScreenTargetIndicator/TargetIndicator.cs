// An arrow icon pinned to the screen edge in the direction of a target that is off screen.
using UnityEngine;
using UnityEngine.UI;

namespace StandardAssets.Vendor.OffScreenTargetIndicator
{
    public class TargetIndicator : MonoBehaviour
    {
        [SerializeField] private Image icon_;
        [SerializeField] private float edgeMargin_ = 40f;

        public GameObject Target { get; private set; }

        public void SetTarget(GameObject target, Sprite icon)
        {
            Target = target;
            if (icon_ != null) icon_.sprite = icon;
        }

        /// <summary>
        /// Hides the indicator while the target is on screen; otherwise puts it on the screen edge towards the target,
        /// turned to point at it. Positions are screen pixels (an overlay canvas).
        /// </summary>
        public void UpdatePosition(Camera camera, Vector2 screenSize)
        {
            if (Target == null) return;
            var point = camera.WorldToScreenPoint(Target.transform.position);
            var behind = point.z < 0f;
            if (behind) point = -point;
            var onScreen = !behind && point.x >= 0f && point.x <= screenSize.x && point.y >= 0f && point.y <= screenSize.y;
            if (gameObject.activeSelf == onScreen) gameObject.SetActive(!onScreen);
            if (onScreen) return;

            var center = screenSize / 2f;
            var direction = new Vector2(point.x, point.y) - center;
            if (direction == Vector2.zero) direction = Vector2.down;
            var half = center - new Vector2(edgeMargin_, edgeMargin_);
            var scale = Mathf.Min(Mathf.Abs(half.x / direction.x), Mathf.Abs(half.y / direction.y));
            var edge = center + direction * scale;
            transform.position = new Vector3(edge.x, edge.y, 0f);
            transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f);
        }
    }
}
