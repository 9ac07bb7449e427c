/*
 * Moves a CharacterController from axis input taken relative to its current facing, turning that
 * facing toward the input direction at no more than rotationSpeed degrees per second.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    CharacterController characterController;
    public float moveSpeed = 3.5f;      // 移動速度[m/s]
    public float rotationSpeed = 180f;  // 回頭速度[deg/s]

    // Start is called before the first frame update
    private void Start()
    {
        characterController = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    private void Update()
    {
        // WSADの入力から水平移動方向を計算
        Vector3 nextDirection =
            Input.GetAxis("Vertical") * transform.forward +
            Input.GetAxis("Horizontal") * transform.right;

        // 少しでも入力がある場合、現在の移動方向から移動入力方向に指定の角速度で移動方向を回転する
        if (nextDirection.sqrMagnitude > 0.01f)
        {
            // 「指定の角速度」を実現するために球面線形補間(Slerp)の比率引数tを調整する
            Vector3 forward = Vector3.Slerp(
                transform.forward,
                nextDirection,
                rotationSpeed * Time.deltaTime / Vector3.Angle(transform.forward, nextDirection));
            // The Slerp ratio is the allowed turn this frame over the remaining angle, e.g. 180
            // deg/s × 0.02 s = 3.6° of a 90° gap gives t = 0.04; Slerp clamps t to 1 when the gap
            // is smaller.
            transform.LookAt(transform.position + forward);
        }

        // キャラクタを移動する
        //  ・速度の単位が「秒」
        //  ・移動させるフレーム分の時間で制限
        characterController.Move(nextDirection * moveSpeed * Time.deltaTime);
    }
}
