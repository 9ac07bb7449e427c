/*
 * Moves this object from the movement axes or from a middle-mouse drag, and turns Container to
 * face the direction of travel.
 */
using UnityEngine;

namespace InGameEditor
{
    public class EditorSimpleMove : MonoBehaviour
    {
        public float speed = 10.0f;
        public float rotationSpeed = 40f;
        public Transform Container;
        private Vector3 mouseDownPosition;
        public void Update()
        {
            // 1. 入力値を取得
            float z = Input.GetAxis("Vertical") * speed;
            float x = Input.GetAxis("Horizontal") * speed;
            // While the middle button is held, the drag direction replaces the axis input.
            mouseMiddleMoving(ref x, ref z);
            // With no input the method returns before the rotation, so Container keeps its last
            // facing.
            if (z == 0 && x == 0) return;
            z *= Time.deltaTime;
            x *= Time.deltaTime;

            // 4. 方向を向く
            Container.rotation = Quaternion.Slerp(Container.rotation, Quaternion.LookRotation(new Vector3(x, 0, z).normalized), Time.deltaTime * rotationSpeed);
            // 5. 方向へ移動
            transform.Translate(x, 0, z);
            

        }
        private void mouseMiddleMoving(ref float x, ref float z)
        {
            if (Input.GetMouseButtonDown(2))
            {
                mouseDownPosition = Input.mousePosition;
            }
            if (Input.GetMouseButton(2))
            {
                // Only the direction from the press point counts, scaled to speed, and screen y
                // becomes forward z. Holding still at the press point gives zero, so nothing
                // moves.
                Vector3 position = (Input.mousePosition - mouseDownPosition).normalized * speed;
                x = position.x;
                z = position.y;
            }
        }
    }
}
