/*
 * Declares camera settings for an interaction and gives a default method. The method places the
 * camera a set distance in front of a figure, unless a fixed point is set for the current front or
 * back approach.
 */
using UnityEngine;

namespace Quabetro.Dungeon
{
    public interface IMoveCameraToPoint
    {
        string CameraSetting { get; set; }
        float MoveCameraDistance { get; set; }
        Vector3 MoveCameraToTargetPointFront { get; set; }
        Vector3 MoveCameraToTargetPointBack { get; set; }
        Vector2 ViewRange { get; set; }

        /// <param name="isInterationWithFront">true: 対面した, false: 背後を取った </param>
        public void CalculateMoveToPosition(Transform figure, bool isInterationWithFront, out (Vector3 position, bool fixLook) result)
        {
            // The default lies MoveCameraDistance along the figure's forward, with fixLook false.
            result = new()
            {
                Item1 = figure.position + figure.forward * MoveCameraDistance,
                Item2 = false,
            };

            // A zero vector means no fixed front point; the non-short-circuit & still gives the
            // same result.
            if (MoveCameraToTargetPointFront != Vector3.zero & isInterationWithFront)
            {
                result.position = MoveCameraToTargetPointFront;
                result.fixLook = true;
            }

            // Only one override can apply, since the flag picks either front or back.
            if (MoveCameraToTargetPointBack != Vector3.zero && !isInterationWithFront)
            {
                result.position = MoveCameraToTargetPointBack;
                result.fixLook = true;
            }
        }
    }
}
