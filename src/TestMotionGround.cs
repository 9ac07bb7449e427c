using RootMotion.Dynamics;
using UnityEngine;

/// <summary>
/// 地面判定
/// </summary>
public class TestMotionGround : MonoBehaviour
{
    /// <summary>
    /// 衝突判定
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {

    }

    /// <summary>
    /// 衝突判定
    /// </summary>
    void OnCollisionStay(Collision collision)
    {

    }

    /// <summary>
    /// 衝突判定
    /// </summary>
    void OnCollisionExit(Collision other)
    {
    }

    /// <summary>
    /// 衝突のトリガー判定
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
    }

    /// <summary>
    /// 衝突のトリガー判定
    /// </summary>
    private void OnTriggerStay(Collider other)
    {

    }

    /// <summary>
    /// 衝突のトリガー判定
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
    }

}
