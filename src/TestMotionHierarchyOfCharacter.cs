/*
 * Prepares one character that is already placed in the scene. Start takes the enabled entry from
 * the serialized list and deactivates the others. It places the chosen character at (0, 2, 0) and
 * picks as root the direct child named like the object, or the object itself. It then removes the
 * Figure components, disables active "HitBox" descendants and adds TestMotionCharacterBase plus a
 * Type2 TestMotionJoypad bound to this GameObject. Update turns left clicks on the Ragdoll layer
 * into muscle hits.
 */
using RootMotion.Dynamics;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 階層構造
/// </summary>
public class TestMotionHierarchyOfCharacter : MonoBehaviour
{
    [System.Serializable]
    private class CharacterObject
    {
        public bool isEnable;
        public GameObject gameObject;
    }

    /// <summary>
    /// キャラクタの情報
    /// </summary>
    [SerializeField]
    private List<CharacterObject> characterObjects;

    private GameObject characterObject_;

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Start()
    {
        foreach (var tgt in characterObjects)
        {
            if (tgt.isEnable)
            {
                // If several entries are enabled, the last one in the list is kept.
                characterObject_ = tgt.gameObject;
            }
            else
            {
                tgt.gameObject.SetActive(false);
            }
        }

        if (characterObject_ == null)
        {
            Debug.LogException(new System.Exception("対象キャラクタが見つかりません。"));
        }

        characterObject_.transform.SetPositionAndRotation(new Vector3(0.0f, 2.0f, 0.0f), Quaternion.identity);

        // ルート位置情報
        var characterTransform = characterObject_.transform.Find(characterObject_.name);
        var rootObject = characterTransform ? characterTransform.gameObject : characterObject_;

        // プレハブからコンポーネント削除
        Destroy(rootObject.GetComponent<Figure>());
        foreach (var c in rootObject.GetComponents<FigureCommandResponseHandler>())
        {
            Destroy(c);
        }

        // 爆破コライダを非表示
        foreach (var child in rootObject.GetComponentsInChildren<Transform>())
        {
            if (child.name.EndsWith("HitBox"))
            {
                child.gameObject.SetActive(false);
            }
        }

        // キャラクタベース
        rootObject.AddComponent<TestMotionCharacterBase>();

        // 入力情報
        TestMotionJoypad joypad = rootObject.AddComponent<TestMotionJoypad>();
        joypad.ControllerType = TestMotionJoypad.ControllType.Type2;
        joypad.ParentObject = this.gameObject;
    }

    /// <summary>
    /// アップデート
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit result = new RaycastHit();
            // Only colliders on the layer named "Ragdoll" within 100 units of the camera are
            // tested.
            if (Physics.Raycast(ray, out result, 100, (1 << LayerMask.NameToLayer("Ragdoll"))))
            {
                var r = result.collider.attachedRigidbody.GetComponent<MuscleCollisionBroadcaster>();
                if (r != null)
                {
                    // The force is the ray direction times 1500, applied at the hit point with 5
                    // as the first argument.
                    r.Hit(5.0f, ray.direction * 1500.0f, result.point);
                }
            }
        }
    }
}
